/*
 * Runs a Windows Forms message loop on its own STA thread and, while the loop is idle, executes
 * callbacks queued through the SynchronizeInvoke base. Start blocks until the new thread has added
 * itself to the collection and run StartCallback. Kill sets a flag that the idle loop checks.
 * PumpCallback runs first and can cancel the request through ResetKillRequest; otherwise the loop
 * exits, StopCallback runs and the thread is removed from the collection.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace FendaLin.Basic.Internal
{
	internal class MessageLoopThread : SynchronizeInvoke, IBasicThread
	{
		public delegate void ThreadCallback(MessageLoopThread basicThread);
		public ThreadCallback StartCallback;
		public ThreadCallback StopCallback;
		public ThreadCallback PumpCallback;
		private IBasicThreadCollection basicThreadCollection;
		private Thread thread;
		private bool killRequested;
		private bool inKill;
		private AutoResetEvent startedEvent = new AutoResetEvent(false);
		private AutoResetEvent callbackEvent = new AutoResetEvent(false);

		public MessageLoopThread(IBasicThreadCollection basicThreadCollection)
		{
			this.basicThreadCollection = basicThreadCollection;
		}

		public void ResetKillRequest()
		{
			KillRequested = false;
		}

		/// <summary>
		/// Stops when no callback is pending, an exit is due or more than 10 ms have passed; a
		/// callback that starts at 9 ms still completes before the time check.
		/// </summary>
		public void ProcessCallbacksBriefly()
		{
			DateTime begin = DateTime.Now;
			while (!ShouldExit())
			{
				if (!ProcessOneCallback())
					break;
				if (DateTime.Now.Subtract(begin).TotalMilliseconds > 10)
					break;
			}
		}

		public override Thread GetThread()
		{
			lock (this)
			{
				return thread;
			}
		}

		public void Start()
		{
			lock (this)
			{
				// Calls made while the thread exists return without starting another thread.
				if (thread != null)
					return;
				thread = new Thread(ThreadMain);
				thread.SetApartmentState(ApartmentState.STA);
			}
			thread.Start();
			startedEvent.WaitOne();
		}

		protected bool KillRequested
		{
			get
			{
				lock (this)
				{
					return killRequested;
				}
			}
			set
			{
				lock (this)
				{
					killRequested = value;
				}
			}
		}

		/// <summary>
		/// PumpCallback gets one chance to clear the request; ExitThread only makes Application.Run
		/// return after OnIdle comes back.
		/// </summary>
		protected bool ShouldExit()
		{
			if (KillRequested)
			{
				OnPumping();
				if (KillRequested)
				{
					Application.ExitThread();
					return true;
				}
			}
			return false;
		}

		protected override void OnBeginInvoke()
		{
			callbackEvent.Set();
		}

		protected virtual void OnThreadStart()
		{
			basicThreadCollection.AddBasicThread(this);
			if (StartCallback != null)
				StartCallback(this);
		}

		protected virtual void OnThreadStop()
		{
			if (StopCallback != null)
				StopCallback(this);
			basicThreadCollection.RemoveBasicThread(this);
		}

		protected virtual void OnPumping()
		{
			if (PumpCallback != null)
				PumpCallback(this);
		}

		protected virtual void ThreadMain()
		{
			OnThreadStart();
			startedEvent.Set();
			EventHandler eventHandlerIdle = new EventHandler(OnIdle);
			Application.Idle += eventHandlerIdle;
			Application.Run();
			Application.Idle -= eventHandlerIdle;
			lock (this)
			{
				thread = null;
			}
			OnThreadStop();
		}

		private void OnIdle(object sender, EventArgs e)
		{
			DateTime begin = DateTime.Now;
			// Callbacks run back to back, but after 50 ms of them, or after waiting 50 ms with
			// none queued, pending Windows messages are pumped; OnBeginInvoke sets callbackEvent,
			// so a new callback ends the wait early.
			while (!ShouldExit())
			{
				if (ProcessOneCallback())
				{
					// After handling callbacks for 50 ms, let the current
					// thread process its Windows messages.
					if (DateTime.Now.Subtract(begin).TotalMilliseconds > 50)
					{
						BasicHelpers.ProcessMessages();
						begin = DateTime.Now;
					}
				}
				else if (!callbackEvent.WaitOne(50, false))
				{
					BasicHelpers.ProcessMessages();
					begin = DateTime.Now;
				}
			}
		}

		// BEGIN IBasicThread

		public IBasicThreadCollection BasicThreadCollection
		{
			get
			{
				lock (this)
				{
					return basicThreadCollection;
				}
			}
		}

		public bool InKill
		{
			get
			{
				lock (this)
				{
					return inKill;
				}
			}
		}

		public bool IsAlive
		{
			get
			{
				lock (this)
				{
					return thread != null;
				}
			}
		}

		public bool Kill()
		{
			// When no invoke is required, this call is running on the loop thread, and setting the
			// flag is enough because ShouldExit ends the loop after this call returns.
			if (!InvokeRequired)
			{
				KillRequested = true;
				return true;
			}
			Thread thread = null;
			lock (this)
			{
				if (this.thread == null)
					return KillRequested;
				thread = this.thread;
			}
			lock (this)
			{
				inKill = true;
			}
			KillRequested = true;
			// The caller keeps pumping its own messages while it waits in 100 ms joins; the wait
			// also ends if PumpCallback clears the request, and in that case the method returns
			// false.
			while (KillRequested)
			{
				BasicHelpers.ProcessMessages();
				if (thread.Join(100))
					break;
			}
			lock (this)
			{
				inKill = false;
				if (this.thread != null && !this.thread.IsAlive)
				{
					basicThreadCollection.RemoveBasicThread(this);
					this.thread = null;
				}
			}
			return KillRequested;
		}

		// END IBasicThread
	}
}
