/*
 * Implements ISynchronizeInvoke by queueing delegates for a thread chosen by a derived class.
 * BeginInvoke queues a call and then calls OnBeginInvoke so the derived class can react. The
 * derived class runs queued calls in order through ProcessOneCallback. EndInvoke waits for a call
 * and returns its result or throws its exception.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Security.Permissions;
using System.Threading;

namespace FendaLin.Basic
{
    [SecurityPermission(SecurityAction.Demand, ControlThread = true)]
    public abstract class SynchronizeInvoke : ISynchronizeInvoke
    {
        protected SynchronizeInvoke()
        {
        }

        public abstract Thread GetThread();

        Queue _funcs = new Queue();
        
        /// <summary>
        /// Runs at most one queued call on the calling thread. It returns false when the queue was
        /// empty, so looping until false drains it.
        /// </summary>
        protected virtual bool ProcessOneCallback()
        {
            Internal.DelegateAsyncResult func = GetNext();
            if (func == null)
            {
                return false;
            }

            func.Execute();

            return true;
        }
        
        private Internal.DelegateAsyncResult GetNext()
        {
            lock (_funcs.SyncRoot)
            {
                if (_funcs.Count == 0)
                {
                    return null;
                }
                return _funcs.Dequeue() as Internal.DelegateAsyncResult;
            }
        }

        protected abstract void OnBeginInvoke();

        #region ISynchronizeInvoke Members

        public object EndInvoke(IAsyncResult result)
        {
            result.AsyncWaitHandle.WaitOne();
            Internal.DelegateAsyncResult func = result as Internal.DelegateAsyncResult;
            object objret = func.Result;
            // A call that is still incomplete after the wait holds its exception in Result, which
            // is thrown here.
            if (!func.IsCompleted)
            {
                throw objret as Exception;
            }
            return objret;
        }

        public object Invoke(Delegate method, object[] args)
        {
            // Blocks until the queued call's wait handle is signalled.
            return EndInvoke(BeginInvoke(method, args));
        }

        public bool InvokeRequired
        {
            get
            {
                lock (this)
                {
                    return Thread.CurrentThread != GetThread();
                }
            }
        }

        public IAsyncResult BeginInvoke(Delegate method, params object[] args)
        {
            Internal.DelegateAsyncResult func = new Internal.DelegateAsyncResult(method, args);
            lock (_funcs.SyncRoot)
            {
                _funcs.Enqueue(func);
            }
            // Runs after the call is queued, so a handler reacting to it finds the entry.
            OnBeginInvoke();

            return func;
        }

        #endregion
    }
}
