/*
 * Runs a delegate on request and records its return value or thrown exception, then signals a wait
 * handle so other threads can block on the outcome through IAsyncResult.
 */
using System;
using System.Threading;

namespace FendaLin.Basic.Internal
{
	[Serializable]
	internal class DelegateAsyncResult : IAsyncResult
	{
		private Delegate method;
		private object[] arguments;
		[NonSerialized()]
		private ManualResetEvent doneEvent = new ManualResetEvent(false);
		private bool completed;
		private object returnValue;

		public DelegateAsyncResult(Delegate method, object[] args)
		{
			this.method = method;
			arguments = args;
		}

		public void Execute()
		{
			try
			{
				// On failure the exception becomes Result while IsCompleted stays false; the event
				// is set in both cases, so waiters must check IsCompleted to tell success from
				// failure.
				object result = method.DynamicInvoke(arguments);
				lock (this)
				{
					returnValue = result;
					completed = true;
				}
			}
			catch (Exception e)
			{
				lock (this)
				{
					returnValue = e;
				}
			}
			doneEvent.Set();
		}

		public object Result
		{
			get
			{
				lock (this)
				{
					return returnValue;
				}
			}
		}

		// BEGIN IAsyncResult

		public object AsyncState
		{
			get { return null; }
		}

		public WaitHandle AsyncWaitHandle
		{
			get { return doneEvent; }
		}

		public bool CompletedSynchronously
		{
			get { return false; }
		}

		public bool IsCompleted
		{
			get
			{
				lock (this)
				{
					return completed;
				}
			}
		}

		// END IAsyncResult
	}
}
