/*
 * Adapts an IBasicNoUI object to the IComBasicNoUI interface by forwarding each member to the
 * wrapped object, turning COM-style shapes (IntPtr interface pointers, short numbers, sheet
 * arguments) into managed calls. The constructor subscribes to the wrapped object's Disconnected
 * event, and either that event or Dispose detaches the handler and drops the reference. Members
 * with no managed counterpart throw through the two not-supported helpers. The Base64 and
 * encryption members call static Util methods and never touch the wrapped object.
 */
using System;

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
		/// basicNoUI must not be null, since the subscription below dereferences it at once.
		/// </summary>
		public ComBasicNoUIWrapper(IBasicNoUI basicNoUI)
		{
			_basic_ = basicNoUI;
			// BasicNoUIObj notifies us on Disconnect
			_basic_.Disconnected += new EventHandler<EventArgs>(_object_Disconnected);
		}
		/// <summary>
		/// Called by the wrapped object when it disconnects; releases it exactly as Dispose does.
		/// </summary>
		private void _object_Disconnected(object sender, EventArgs e)
		{
			_dispose_();
		}
		/// <summary>
		/// The null check means a Disconnected event followed by Dispose, or two Dispose calls,
		/// unsubscribe only once.
		/// </summary>
		private void _dispose_()
		{
			if (_basic_ != null)
			{
				_basic_.Disconnected -= _object_Disconnected;
				_basic_ = null;
			}
		}
		#region utility
		/// <summary>
		/// Turns a raw IUnknown pointer into a managed object with Marshal.GetObjectForIUnknown; a
		/// zero pointer becomes null, which is what AddExtension, AddExtensionWithEvents and
		/// CreateHandlers then pass on.
		/// </summary>
		private static object _from_punk_(IntPtr punk)
		{
			return (punk == IntPtr.Zero) ? null : System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(punk);
		}
		/// <summary>
		/// Both helpers throw a plain System.Exception whose message tells the two kinds of
		/// unsupported member apart.
		/// </summary>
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
		/// <summary>
		/// Goes through the Caption property, so both names always read and write the same value.
		/// </summary>
		public string _Caption { get { return this.Caption; } set { this.Caption = value; } }
		/// <summary>
		/// Only sheet 0 is accepted; any other sheet number throws before the code is assigned,
		/// because the wrapped object holds one code text.
		/// </summary>
		public void SetCode(short Sheet, string Code) { if (Sheet != 0) { _not_supported_(); } _basic_.Code = Code; }
		public string Code(short Sheet) { if (Sheet != 0) { _not_supported_(); } return _basic_.Code; }
		public bool DesignMode_ { get { return _basic_.DesignMode_; } set { _basic_.DesignMode_ = value; } }
		public bool DesignModeVisible { get { return _basic_.DesignModeVisible; } set { _basic_.DesignModeVisible = value; } }
		/// <summary>
		/// Each Error property returns an empty string or 0 when no error is recorded, rather than
		/// throwing.
		/// </summary>
		public string ErrorFile { get { return _basic_.Error == null ? "" : _basic_.Error.File; } }
		public int ErrorHelpContext { get { return _basic_.Error == null ? 0 : _basic_.Error.HelpContext; } }
		public string ErrorHelpFile { get { return _basic_.Error == null ? "" : _basic_.Error.HelpFile; } }
		/// <summary>
		/// The cast to short is unchecked by default, so a limit above 32767 wraps; for example
		/// 40000 reads back as -25536.
		/// </summary>
		public short ErrorLimit { get { return (short)_basic_.ErrorLimit; } set { _basic_.ErrorLimit = value; } }
		public int ErrorLine { get { return _basic_.Error == null ? 0 : _basic_.Error.Line; } }
		public int ErrorNumber { get { return _basic_.Error == null ? 0 : _basic_.Error.Number; } }
		/// <summary>
		/// The offset is narrowed to short the same way as ErrorLimit.
		/// </summary>
		public short ErrorOffset { get { return (short)(_basic_.Error == null ? 0 : _basic_.Error.Offset); } }
		public string ErrorSource { get { return _basic_.Error == null ? "" : _basic_.Error.Source; } }
		public string ErrorText { get { return _basic_.Error == null ? "" : _basic_.Error.Text; } }
		public void Assign(string expression, string newValue) { _basic_.Assign(expression, newValue); }
		public string Evaluate(string expression) { return _basic_.Evaluate(expression); }
		/// <summary>
		/// The using block disposes the ComObject wrapper after its dispatch pointer is taken;
		/// CreateHandler, CreateHandlers, ModuleInstance and Query follow the same pattern.
		/// </summary>
		public IntPtr EvaluateObject(string expression) { using (ComObject o = _basic_.EvaluateObject(expression)) { return o.GetDispatchPointer(); } }
		public bool EventMode { get { return _basic_.EventMode; } set { _basic_.EventMode = value; } }
		public string HelpFilePath { get { return _basic_.HelpFilePath; } set { _basic_.HelpFilePath = value; } }
		public string HiddenCode { get { return _basic_.HiddenCode; } set { _basic_.HiddenCode = value; } }
		/// <summary>
		/// Reads and writes a static Util setting, so it changes shared state rather than anything
		/// on the wrapped object.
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
		/// <summary>
		/// A property that runs SyntaxCheck() on the wrapped object each time it is read.
		/// </summary>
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
		/// <summary>
		/// args is by ref only to match the interface; the array is passed on and never reassigned
		/// here.
		/// </summary>
		public IntPtr Query(string command, ref object[] args) { using (ComObject o = _basic_.Query(command, args)) { return o.GetDispatchPointer(); } }
		public bool RemoveExtensions(string fileName) { return _basic_.RemoveExtensions(fileName); }
		public bool ReportError(IntPtr err) { _not_supported_via_interop(); return default(bool); }
		public void RunFile(string fileName) { _basic_.RunFile(fileName); }
		public void RunThis(string code) { _basic_.RunThis(code); }
		public void SetCallback(IntPtr callbackObject) { _not_supported_via_interop(); }
		public void SetDialogIdle(IntPtr idleObject) { _not_supported_via_interop(); }
		/// <summary>
		/// The wrapped object's result is narrowed to short for the COM signature.
		/// </summary>
		public short Shutdown() { return (short)_basic_.Shutdown(); }
		/// <summary>
		/// param is by ref only to match the interface; its value is passed on and never
		/// reassigned.
		/// </summary>
		public void Synchronize(ref string param, int id) { _basic_.Synchronize(param, id); }
		/// <summary>
		/// The short is cast straight to TraceConstants, so any combination of category bits is
		/// passed through unchecked.
		/// </summary>
		public void Trace(short categories) { _basic_.Trace((TraceConstants)categories); }
		public bool UnloadModule(string fileName) { return _basic_.UnloadModule(fileName); }
		/// <summary>
		/// Only detaches from the wrapped object and drops the reference; the wrapped object itself
		/// is not disposed here.
		/// </summary>
		public void Dispose() { _dispose_(); }
		#endregion
	}
}
#endregion
