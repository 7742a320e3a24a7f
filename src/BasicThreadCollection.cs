/*
 * Keeps a lock-guarded list of IBasicThread instances that can be added, removed, enumerated and
 * killed together, and passes debug-trace events on to DebugTrace subscribers. Mutations and
 * KillAll lock the inner list's SyncRoot. That same lock is exposed so callers can hold it while
 * enumerating.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FendaLin.Basic.Classic;

namespace FendaLin.Basic
{
    public class BasicThreadCollection : IBasicThreadCollection, ICollection, IEnumerable
    {
        public event EventHandler<TextEventArgs> DebugTrace;

        ArrayList _list = new ArrayList();

        public BasicThreadCollection()
        {
        }

        /// <summary>
        /// Kills entries from the last index toward the first and stops at the first Kill that
        /// returns false. It returns true only when the list is empty afterwards, so a thread that
        /// reports success but stays listed still yields false.
        /// </summary>
        public bool KillAll()
        {
            int idx = Int32.MaxValue;
            while (true)
            {
                IBasicThread thread = null;
                lock (_list.SyncRoot)
                {
                    // Re-clamping on each pass keeps the index valid when entries were removed
                    // meanwhile. With three entries idx becomes 2, then 1 and 0, and it drops to
                    // the new last index whenever the list shrank.
                    if (idx >= _list.Count)
                    {
                        idx = _list.Count - 1;
                    }
                    if (idx < 0)
                    {
                        break;
                    }
                    thread = (_list[idx] as IBasicThread);
                    --idx;
                }
                // Kill runs outside the lock, so other threads can add or remove entries while it
                // runs.
                if (!thread.Kill())
                {
                    break;
                }
            }

            lock (_list.SyncRoot)
            {
                return _list.Count == 0;
            }
        }

        public void AddBasicThread(IBasicThread basicThread)
        {
            lock (_list.SyncRoot)
            {
                _list.Add(basicThread);
            }
        }

        public void RemoveBasicThread(IBasicThread basicThread)
        {
            lock (_list.SyncRoot)
            {
                _list.Remove(basicThread);
            }
        }

        public void OnDebugTrace(object sender, TextEventArgs e)
        {
            if (DebugTrace != null)
            {
                DebugTrace(sender, e);
            }
        }

        #region ICollection Members

        /// <summary>
        /// Reports the inner ArrayList's own flag, which is false for a plain ArrayList, even
        /// though the add and remove methods lock.
        /// </summary>
        public bool IsSynchronized
        {
            get { return _list.IsSynchronized; }
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public void CopyTo(Array array, int index)
        {
            _list.CopyTo(array, index);
        }

        public object SyncRoot
        {
            get { return _list.SyncRoot; }
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion
    }
}
