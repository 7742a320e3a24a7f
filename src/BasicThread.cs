using System;
using System.Collections.Generic;
using System.Threading;
using FendaLin.Basic;

#region Class: BasicThread

namespace FendaLin.Basic
{
	/// <summary>
	/// A dedicated thread to execute BasicNoUIObj code.
	/// The existence of this thread is completely transparent to user code, which should always treat the control as if it is running on the main UI thread.
	/// However, developers that host this component may need to create a thread for component.
	/// The synchronous behavior of the Send() method is supposed to be that it blocks until the code has executed.  A Post() call returns immediately.
	/// </summary>
	public class BasicThread : SynchronizationContext, IDisposable
	{
		private Thread _thread_;
		private BasicNoUIObj _basic_;
		private bool _kill_ = false;

		/// <summary>
		/// A queued callback, optionally signalling a wait handle when it has run.
		/// </summary>
		internal class WorkItem
		{
			private SendOrPostCallback callback;
			private object state;
			private System.Exception exception;
			private ManualResetEvent wait_handle;

			/// <param name="callback"></param>
			/// <param name="state"></param>
			/// <param name="wait_handle">Set if you want to be notified, and wait, until the item has completed on the thread.</param>
			public WorkItem(SendOrPostCallback callback, object state, ManualResetEvent wait_handle)
			{
				this.callback = callback;
				this.state = state;
				this.wait_handle = wait_handle;
			}

			public void Execute()
			{
				// A posted item has no waiter, so its exception is not caught here and propagates
				// out of the worker loop.
				if (null == wait_handle)
				{
					callback(state);
					return;
				}

				// For a sent item the exception is kept and handed to the waiting caller, and the
				// handle is set in finally so the sender is released even when the callback
				// throws.
				try
				{
					callback(state);
				}
				catch (System.Exception e)
				{
					exception = e;
				}
				finally
				{
					wait_handle.Set();
				}
			}

			/// <summary>
			/// Must be called only on items queued with a wait handle; it rethrows the callback's
			/// exception on the calling thread, which replaces its original stack trace.
			/// </summary>
			public void WaitAndThrowIfException()
			{
				wait_handle.WaitOne();
				if (null != exception)
				{
					throw exception;
				}
			}
		}

		public BasicThread()
		{
			// This needs to wait till the thread has completed it's init before returning, otherwise we can call Post before sync is set.
			using (var ready = new EventWaitHandle(false, EventResetMode.AutoReset))
			{
				_thread_ = new Thread(delegate()
				{
					// The engine object is created on the worker thread so that all its calls are
					// made from that one thread.
					BasicNoUIObj o = _basic_ = new BasicNoUIObj();
					try
					{
						// Installing this context on the worker makes PostAction calls from script
						// code send their completion back through this same queue.
						SetSynchronizationContext(this);

						// If we catch a DoEvents from user-code, handle the suicide condition.
						_basic_.DoEvents += delegate(object sender, EventArgs e)
						{
							// A zero timeout drains only the items already queued, so a DoEvents
							// from user code never blocks waiting for new work.
							_thread_main_(0);
							// Re-check after pumping, because a queued item may have set the kill
							// flag; stopping Run then lets the user script unwind instead of
							// keeping the thread alive.
							if (_kill_)
								_basic_.Run = false;
						};

						// The ready signal comes only after the context and the DoEvents handler
						// are in place, and the constructor does not return until then.
						ready.Set();
						while (!_kill_)
						{
							_thread_main_(50);
						}
					}
					finally
					{
						o.Dispose();
					}
				});
				// A background worker lets the process exit even when this object is never disposed.
				_thread_.IsBackground = true;
				// The constructor blocks here until the worker has signalled that it is ready.
				_thread_.Start();
				ready.WaitOne();
			}
		}

		~BasicThread()
		{
			try
			{
				Dispose(false);
			}
			catch
			{
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Kill runs during finalization as well; the wait handles are freed only when
			// disposing is true.
			Kill();
			if (disposing)
			{
				// The protected Dispose override in a derived class should call the base class Dispose method, but nothing in this class should reference something that can be null in that class.
				if (null != _semaphore_)
				{
					_semaphore_.Dispose();
					_semaphore_ = null;
					_complete_.Dispose();
					_complete_ = null;
				}
			}
		}

		/// <summary>
		/// Sets the kill flag and waits up to timeout milliseconds for the worker to exit. Returns
		/// false on timeout and keeps the thread reference, so a later call can wait again.
		/// </summary>
		public bool Kill(int timeout = 1000)
		{
			if (_thread_ != null)
			{
				_kill_ = true;
				if (!_thread_.Join(timeout))
					return false;
				_thread_ = null;
			}
			return true;
		}

		/// <summary>
		/// Post an action and, optionally, return to the calling thread a notification of completion.  You specify what happens when the action is complete.
		/// The action is executed on this BasicThread; the completed callback is posted back to the calling thread's synchronization context.
		/// </summary>
		/// <param name="action"></param>
		/// <param name="completed"></param>
		public void PostAction(Action<BasicNoUIObj> action, Action<System.Exception> completed = null)
		{
			// The caller's context is captured here, before queuing, because completed is posted
			// back to it; a caller with no context gets the default one, which posts to the pool.
			var sc = SynchronizationContext.Current ?? new SynchronizationContext();
			Post(delegate(object state)
			{
				System.Exception exception = null;
				try
				{
					action(_basic_);
				}
				catch (System.Exception e)
				{
					exception = e;
				}
				// The action's exception is handed only to completed; without a callback it is
				// dropped.
				if (null != completed)
					sc.Post(delegate(object state2)
					{
						completed(exception);
					}, null);
			}, null);
		}

		/// <summary>
		/// Blocks until the action has run on the worker, and any exception from it is rethrown on
		/// the caller.
		/// </summary>
		public void SendAction(Action<BasicNoUIObj> action)
		{
			Send(delegate(object state)
			{
				action(_basic_);
			}, null);
		}

		public override void Post(SendOrPostCallback d, object state)
		{
			// Just add the item to the queue, don't bother waiting.
			QueueWorkItem(d, state, null);
		}

		/// <summary>
		/// Queues the item with its own event and waits for it. Calling this from the worker thread
		/// itself would wait on an item that thread can never run.
		/// </summary>
		public override void Send(SendOrPostCallback d, object state)
		{
			using (var done = new ManualResetEvent(false))
			{
				var item = QueueWorkItem(d, state, done);
				item.WaitAndThrowIfException();
			}
		}

		/// <summary>
		/// Returning this means every copy posts to the same worker queue.
		/// </summary>
		public override SynchronizationContext CreateCopy()
		{
			// The model in WinForms is that each thread has it's own SynchronizationContext object.
			// A SynchronizationContext object is supposed to represent the what a thread needs to implement this task for itself.
			// I don't see why we can't just always return 'this', but it circumvents the built-in behavior of this function.
			return this;
		}

		#region private implementation
		/// <param name="d"></param>
		/// <param name="state"></param>
		/// <param name="wait_handle">Optional.</param>
		private WorkItem QueueWorkItem(SendOrPostCallback d, object state, ManualResetEvent wait_handle)
		{
			var item = new WorkItem(d, state, wait_handle);

			// The queue is shared between the calling threads and the worker, so every access
			// takes this lock.
			lock (_queue_)
			{
				_queue_.Enqueue(item);
			}

			// The release comes after the enqueue and outside the lock, so a woken thread always
			// finds the item it was signalled for.
			_semaphore_.Release();

			return item;
		}
		private void _thread_main_(int timeout)
		{
			while (!_kill_)
			{
				// Pending engine synchronization is serviced before each wait, so it runs even
				// while the queue is empty.
				if (_basic_.Synchronized) // rude sync notification stuff
					_basic_.Synchronize(null, 0);
				Util.DoEvents(); // important for ensuring we don't hang READ_MODAL (dialog)
				// On timeout this returns to the outer loop, which re-checks the kill flag; with a
				// timeout of 50 ms a Kill is noticed within about that long plus the running item.
				if (!_semaphore_.WaitOne(timeout))
					break;
				WorkItem item = null;
				lock (_queue_)
				{
					if (_queue_.Count > 0)
						item = _queue_.Dequeue();
				}
				// A semaphore count with no matching item ends this pass; the caller's loop or the
				// next DoEvents comes back to wait again.
				if (null == item) // have to wait again.
					break;
				item.Execute();
			}
		}

		private Queue<WorkItem> _queue_ = new Queue<WorkItem>();
		private Semaphore _semaphore_ = new Semaphore(0, int.MaxValue);
		private ManualResetEvent _complete_ = new ManualResetEvent(false);
		private object _lock_ = new object();
		#endregion
	}
}
#endregion
