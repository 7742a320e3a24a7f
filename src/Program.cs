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
#region class: ComBasicNoUIWrapper
namespace FendaLin.Basic
{
	/// <summary>
	/// This class is only used when the BasicObject is handled directly by a CoClass rather than a thin C++ ATL wrapper (in the case of !ComWrappedBasicObject_)
	/// </summary>
	public class ComBasicNoUIWrapper : IComBasicNoUI, IDisposable
	{
		private IBasicNoUI _basic_;
		/// <summary>
		/// Subscribes to Disconnected so that the wrapper drops its reference when the engine
		/// disconnects; any later member call then fails on the null reference.
		/// </summary>
		public ComBasicNoUIWrapper(IBasicNoUI basicNoUI)
		{
			_basic_ = basicNoUI;
			// BasicNoUIObj notifies us on Disconnect
			_basic_.Disconnected += new EventHandler<EventArgs>(_object_Disconnected);
		}
		private void _object_Disconnected(object sender, EventArgs e)
		{
			_dispose_();
		}
		private void _dispose_()
		{
			if (_basic_ != null)
			{
				_basic_.Disconnected -= _object_Disconnected;
				_basic_ = null;
			}
		}
		#region utility
		private static object _from_punk_(IntPtr punk)
		{
			// A null interface pointer maps to null, and any other pointer to its runtime callable
			// wrapper.
			return (punk == IntPtr.Zero) ? null : System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(punk);
		}
		private static void _not_supported_()
		{
			throw new System.Exception("Not supported by FendaLin Basic for COM.");
		}
		private static void _not_supported_via_interop()
		{
			throw new System.Exception("Not supported by interop to FendaLin Basic for COM.");
		}
		#endregion

		#region implementation
		public string BlockedKeywords
		{
			get { return _basic_.BlockedKeywords; }
			set { _basic_.BlockedKeywords = value; }
		}
		public string Caption { get { return _basic_.Caption; } set { _basic_.Caption = value; } }
		public string _Caption { get { return this.Caption; } set { this.Caption = value; } }
		/// <summary>
		/// Only sheet 0 exists here; any other sheet throws.
		/// </summary>
		public void SetCode(short Sheet, string Code) { if (Sheet != 0) { _not_supported_(); } _basic_.Code = Code; }
		public string Code(short Sheet) { if (Sheet != 0) { _not_supported_(); } return _basic_.Code; }
		public bool DesignMode_ { get { return _basic_.DesignMode_; } set { _basic_.DesignMode_ = value; } }
		public bool DesignModeVisible { get { return _basic_.DesignModeVisible; } set { _basic_.DesignModeVisible = value; } }
		/// <summary>
		/// The error members return an empty string or zero when there is no current error rather
		/// than throwing.
		/// </summary>
		public string ErrorFile { get { return _basic_.Error == null ? "" : _basic_.Error.File; } }
		public int ErrorHelpContext { get { return _basic_.Error == null ? 0 : _basic_.Error.HelpContext; } }
		public string ErrorHelpFile { get { return _basic_.Error == null ? "" : _basic_.Error.HelpFile; } }
		/// <summary>
		/// Narrowed to short for the COM signature; a value outside the short range does not fit.
		/// </summary>
		public short ErrorLimit { get { return (short)_basic_.ErrorLimit; } set { _basic_.ErrorLimit = value; } }
		public int ErrorLine { get { return _basic_.Error == null ? 0 : _basic_.Error.Line; } }
		public int ErrorNumber { get { return _basic_.Error == null ? 0 : _basic_.Error.Number; } }
		public short ErrorOffset { get { return (short)(_basic_.Error == null ? 0 : _basic_.Error.Offset); } }
		public string ErrorSource { get { return _basic_.Error == null ? "" : _basic_.Error.Source; } }
		public string ErrorText { get { return _basic_.Error == null ? "" : _basic_.Error.Text; } }
		public void Assign(string expression, string newValue) { _basic_.Assign(expression, newValue); }
		public string Evaluate(string expression) { return _basic_.Evaluate(expression); }
		/// <summary>
		/// The ComObject is disposed once its dispatch pointer has been taken, so the pointer that
		/// is returned must stay valid without it.
		/// </summary>
		public IntPtr EvaluateObject(string expression) { using (ComObject o = _basic_.EvaluateObject(expression)) { return o.GetDispatchPointer(); } }
		public bool EventMode { get { return _basic_.EventMode; } set { _basic_.EventMode = value; } }
		public string HelpFilePath { get { return _basic_.HelpFilePath; } set { _basic_.HelpFilePath = value; } }
		public string HiddenCode { get { return _basic_.HiddenCode; } set { _basic_.HiddenCode = value; } }
		/// <summary>
		/// This reads and writes a static setting in Util, so it applies to every engine and not
		/// only this wrapper.
		/// </summary>
		public bool IgnoreDialogs { get { return Util.IgnoreDialogs; } set { Util.IgnoreDialogs = value; } }
		public void LargeIcon_putref(IntPtr handle) { _not_supported_via_interop(); }
		public IntPtr LargeIcon { get { _not_supported_via_interop(); return default(IntPtr); } set { _not_supported_via_interop(); } }
		public bool MultiThreadingSupport { get { _not_supported_via_interop(); return default(bool); } set { _not_supported_via_interop(); } }
		public bool Pause { get { return _basic_.Pause; } set { _basic_.Pause = value; } }
		public bool Run { get { return _basic_.Run; } set { _basic_.Run = value; } }
		public string Secret { get { _not_supported_via_interop(); return default(string); } set { _not_supported_via_interop(); } }
		public void SmallIcon_putref(IntPtr handle) { _not_supported_via_interop(); }
		public IntPtr SmallIcon { get { _not_supported_via_interop(); return default(IntPtr); } set { _not_supported_via_interop(); } }
		public bool Synchronized { get { return _basic_.Synchronized; } set { _basic_.Synchronized = value; } }
		public bool SyntaxCheck { get { return _basic_.SyntaxCheck(); } }
		public void TaskbarIcon_putref(IntPtr handle) { _not_supported_via_interop(); }
		public IntPtr TaskbarIcon { get { _not_supported_via_interop(); return default(IntPtr); } set { _not_supported_via_interop(); } }
		public TaskbarIconModeConstants TaskbarIconMode { get { return _basic_.TaskbarIconMode; } set { _basic_.TaskbarIconMode = value; } }
		public bool AddExtension(string prefix, IntPtr extObj) { return _basic_.AddExtension(prefix, _from_punk_(extObj)); }
		public bool AddExtensionWithEvents(string name, IntPtr extObj) { return _basic_.AddExtensionWithEvents(name, _from_punk_(extObj)); }
		public IntPtr CreateHandler(string prototype) { using (ComObject o = _basic_.CreateHandler(prototype)) { return o.GetDispatchPointer(); } }
		public IntPtr CreateHandlers(string prefix, IntPtr eventObj) { using (ComObject o = _basic_.CreateHandlers(prefix, _from_punk_(eventObj))) { return o.GetDispatchPointer(); } }
		public string Decode64(string data) { return Util.Decode64(data); } // static utility function
		public string Decrypt64(string password, string data) { return Util.Decrypt64(password, data); } // static utility function
		public bool Disconnect() { return _basic_.Disconnect(); }
		public string Encode64(string data) { return Util.Encode64(data); } // static utility function
		public string Encrypt64(string password, string data) { return Util.Encrypt64(password, data); } // static utility function
		public bool InEvent { get { return _basic_.InEvent; } }
		public bool FreezeEvents(bool freeze) { _not_supported_via_interop(); return default(bool); }
		public bool IsModuleLoaded(string fileName) { return _basic_.IsModuleLoaded(fileName); }
		public bool LoadModule(string fileName) { return _basic_.LoadModule(fileName); }
		public string MacroCaption(string fileName) { return _basic_.MacroCaption(fileName); }
		public IntPtr ModuleInstance(string fileName, bool createNew) { using (ComObject o = _basic_.ModuleInstance(fileName, createNew)) { return o.GetDispatchPointer(); } }
		public IntPtr Query(string command, ref object[] args) { using (ComObject o = _basic_.Query(command, args)) { return o.GetDispatchPointer(); } }
		public bool RemoveExtensions(string fileName) { return _basic_.RemoveExtensions(fileName); }
		public bool ReportError(IntPtr err) { _not_supported_via_interop(); return default(bool); }
		public void RunFile(string fileName) { _basic_.RunFile(fileName); }
		public void RunThis(string code) { _basic_.RunThis(code); }
		public void SetCallback(IntPtr callbackObject) { _not_supported_via_interop(); }
		public void SetDialogIdle(IntPtr idleObject) { _not_supported_via_interop(); }
		public short Shutdown() { return (short)_basic_.Shutdown(); }
		public void Synchronize(ref string param, int id) { _basic_.Synchronize(param, id); }
		public void Trace(short categories) { _basic_.Trace((TraceConstants)categories); }
		public bool UnloadModule(string fileName) { return _basic_.UnloadModule(fileName); }
		public void Dispose() { _dispose_(); }
		#endregion
	}
}
#endregion
#region Class: Instance
namespace FendaLin.Basic
{
	/// <summary>
	/// An object passed into C#, typically from interface_
	/// </summary>
	public class Instance : ComObject
	{
		/// <summary>
		/// Get an object packaged for use in C#.  You should Dispose() of it, for performance, after using it,
		/// though it will Dispose of itself if the garbage collector finalizes on them and Dispose has not been
		/// called.
		/// </summary>
		/// <param name="loader"></param>
		/// <param name="pInstance"></param>
		internal Instance(Internal.NativeLoader loader, IntPtr pInstance, IFire fire) : base(loader, pInstance, "Instance.", fire, "__LastException") { }
		internal static Instance ConvertToInstance(Internal.NativeLoader loader, IntPtr pInstance, IFire fire)
		{
			return pInstance == IntPtr.Zero ? null : new Instance(loader, pInstance, fire);
		}
		public typeT Cast<typeT>()
		{
			// A null cast result is reported as NotImplementedException.
			var obj = TryCast(typeof(typeT));
			if (obj == null)
				throw new NotImplementedException();
			else
				return (typeT)obj;
		}
		/// <summary>
		/// Results are cached per type, including null results, so a failed cast is asked for only
		/// once per instance.
		/// </summary>
		public Object TryCast(Type type)
		{
			object result = null;
			if (_casts_.TryGetValue(type, out result))
				return result;

			result = MethPA("__TryCast", new object[] { type });

			_casts_.Add(type, result);
			return result;
		}
		public string FileName
		{ get { return (string)PropGet("__MacroName", new object[0]); } }
		public Type[] Interfaces
		{
			get
			{
				var names = (string)PropGet("__InterfaceNames", new object[0]);
				// The names are separated by newlines, with empty entries skipped. Type.GetType
				// returns null for a name it cannot resolve, so the array may contain null
				// entries.
				var s = names.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
				var results = new List<Type>();
				foreach (var ss in s)
				{
					results.Add(Type.GetType(ss));
				}
				return results.ToArray();
			}
		}

		/// <summary>
		/// Causes all calls into the interface and out of it to be single stepped.
		/// </summary>
		public bool StepInto
		{
			get { return (bool)PropGet("__StepInto", new object[0]); }
			set { PropLet("__StepInto", new object[] { value }); }
		}

		private Dictionary<Type, object> _casts_ = new Dictionary<Type, object>();
	}
}
#endregion
#region Class: SandboxRules
namespace FendaLin.Basic
{
	public class SandboxRules
	{
		private Internal.SandboxChecker _impl_;

		/// <summary>
		/// Every Is* query requires Connect to have been called first.
		/// </summary>
		private void _connect_check_()
		{
			if (null == _impl_)
				throw new System.Exception("SandboxRules are not attached to a BasicIdeCtl, BasicNoUIObj or BasicIdeObj object.");
		}

		public SandboxRules()
		{
		}

		/// <summary>
		/// Attaching to the same checker again is allowed; a rule set that is already attached to a
		/// different checker throws.
		/// </summary>
		internal void Connect(Internal.SandboxChecker sandboximpl)
		{
			if (sandboximpl != _impl_ && _impl_ != null)
				throw new System.Exception("SandboxRules can't be shared by multiple BasicIdeCtl/BasicNoUIObj/BasicIdeObj controls.");
			_impl_ = sandboximpl;
		}

		/// <summary>
		/// Each of the three Allow members returns false by default, so nothing is allowed unless a
		/// derived class overrides it.
		/// </summary>
		public virtual bool AllowBuiltin(string name)
		{ return false; }

		public virtual bool AllowMember(System.Type type, System.Reflection.MemberInfo memberInfo)
		{ return false; }

		public virtual bool AllowType(Type type)
		{ return false; }

		protected internal virtual void FlushCaches() { }

		/// <summary>
		/// Determines whether user code is allowed to call the member on type by name.
		/// The name may be an operatorname (See Reflection.ExpandoOperatorNames).
		/// This method caches values (Allow/Block).
		/// </summary>
		/// <param name="type"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public bool IsDynamicAllowed(Type type, string name)
		{
			_connect_check_();
			return _impl_.IsDynamicAllowed(type, name);
		}

		/// <summary>
		/// Determines whether user code is allowed a reference to the member of type.
		/// This method caches values (Allow/Block).
		/// </summary>
		/// <param name="type"></param>
		/// <param name="memberInfo"></param>
		/// <returns></returns>
		public bool IsMemberAllowed(Type type, System.Reflection.MemberInfo memberInfo)
		{
			_connect_check_();
			return _impl_.IsMemberAllowed(type, memberInfo);
		}
		/// <summary>
		/// Determines if this type is required to pass through sandboxrules->AllowMember to return some result other than a scalar.
		/// This method caches values (Allow/Block).
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public bool IsResultAllowed(Type type)
		{
			_connect_check_();
			return _impl_.IsResultAllowed(type);
		}

		/// <summary>
		/// Determines whether user code is allowed to call this type by name.
		/// This method caches values (Allow/Block).
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public bool IsTypeAllowed(Type type)
		{
			_connect_check_();
			return _impl_.IsTypeAllowed(type);
		}
	}
}
#endregion
#region Class: Result
namespace FendaLin.Basic
{
	/// <summary>
	/// Provides read-only access to query result data.
	/// </summary>
	public class Result : ComObject
	{
		/// <summary>
		/// Get an object packaged for use in C#.  You should Dispose() of it, for performance, after using it,
		/// though it will Dispose of itself if the garbage collector finalizes on them and Dispose has not been
		/// called.
		/// </summary>
		/// <param name="loader"></param>
		/// <param name="pResult"></param>
		internal Result(Internal.NativeLoader loader, IntPtr pResult, IFire fire) : base(loader, pResult, "Result.", fire, null) { }
		internal static Result ConvertToResult(Internal.NativeLoader loader, IntPtr pResult, IFire fire)
		{
			return pResult == IntPtr.Zero ? null : new Result(loader, pResult, fire);
		}
		/// <summary>
		/// Narrowed to short, as the COM side uses short here.
		/// </summary>
		public short Count { get { return (short)PropGet("Count", new object[0]); } }
		public object this[System.Object index] { get { return PropGet("Item", new object[] { index }); } set { PropSet("Item", new object[] { index, value }); } }
		public string[] Keys { get { return (string[])PropGet("Keys", new object[0]); } }
		public object[] QueryArgs { get { return (object[])PropGet("QueryArgs", new object[0]); } }
		public string QueryCommand { get { return (string)PropGet("QueryCommand", new object[0]); } }
		/// <summary>
		/// Next and Rewind are read as properties, not called as methods.
		/// </summary>
		public bool Next() { return (bool)PropGet("Next", new object[0]); }
		public bool Rewind() { return (bool)PropGet("Rewind", new object[0]); }
	}
}
#endregion
