using System;
using System.Runtime.InteropServices;
using System.Text;

namespace FendaLin.Basic.MC {
	/// <summary>
	/// Call back interface to interact with the host environment
	/// </summary>
	[ComVisible(true)]
	public class CallBack: IDisposable {
		/// <summary>
		/// Only code in this assembly can create the callback. The loader, host and fire objects it
		/// receives are released together by Dispose.
		/// </summary>
		internal CallBack(Basic.Internal.NativeLoader loader, Basic.Internal.IBasicHost host, IFire fire) {
			_loader = loader;
			_host = host;
			_fire = fire;
		}

		/// <summary>
		/// An exception escaping a finalizer ends the process, so any failure during finalization
		/// is swallowed.
		/// </summary>
		~CallBack() {
			try {
				Dispose(false);
			}
			catch {
				;
			}
		}

		/// <summary>
		/// Raised to adjust the return type of a .Net method.
		/// </summary>
		/// <param name="fullTypeName">full name of the type</param>
		/// <param name="method">method name</param>
		/// <param name="returnType">proposed return type</param>
		/// <returns>return type as left by the event handler</returns>
		[DispId(1)]
		public string AdjustReturnType(string fullTypeName, string method, string returnType) {
			// Each event passes an object array that the handler may overwrite in place. Results
			// are read back by slot position, so slot order is the contract with handlers. Here
			// slot 2 starts as the proposed type and the handler's replacement comes back.
			object[] x = _fire.Fire(EventCode.AdjustReturnType, new object[] { fullTypeName, method, returnType });
			return (string)x[2];
		}

		/// <summary>
		/// Raised when a macro code sheet is about to close.
		/// </summary>
		/// <param name="sheet">ID of the code sheet</param>
		/// <returns>value set by the event handler (-1 by default)</returns>
		/// <seealso cref="OpenSheet"/>
		[DispId(2)]
		public int CloseSheet(int sheet) {
			// Slot 1 starts at -1, which is returned if no handler changes it.
			object[] x = _fire.Fire(EventCode.CloseSheet, new object[] { sheet, (int)SheetCloseConstants.CancelSheetClose });
			return (int)x[1];
		}

		/// <summary>
		/// Raised when the window is about to close.
		/// </summary>
		/// <returns>value set by the event handler (false by default)</returns>
		[DispId(22)]
		public bool CloseWindow() {
			object[] x = _fire.Fire(EventCode.CloseWindow, new object[] { false });
			return (bool)x[0];
		}

		/// <summary>
		/// Raised to print text to the debug output.
		/// </summary>
		/// <param name="text">text to be printed</param>
		[DispId(3)]
		public void DebugPrint(string text) {
			_fire.Fire(EventCode.DebugPrint, new object[] { text });
		}

		/// <summary>
		/// Writes trace output through the loader.
		/// </summary>
		/// <param name="kind">kind of trace output</param>
		/// <param name="text">text to trace</param>
		[DispId(4)]
		public void DebugTrace(int kind, string text) {
			// The raw integer is cast without a range check, so values outside these five states
			// are ignored.
			switch ((Basic.Internal.HostState) kind) {
				case Basic.Internal.HostState.Idle:
					_loader.OpenScope(text);
					break;
				case Basic.Internal.HostState.Running:
					_loader.CloseScope();
					break;
				case Basic.Internal.HostState.Paused:
					_loader.TraceArgument(null, text);
					break;
				case Basic.Internal.HostState.Stopped:
					_loader.TraceValue(null, text);
					break;
				case Basic.Internal.HostState.Faulted:
					_loader.TraceEscapedText(text);
					break;
			}
		}

		/// <summary>
		/// Raised to signal design mode status changing
		/// </summary>
		/// <param name="designMode">new value of design mode</param>
		/// <returns>whether the change is accepted (default value)</returns>
		[DispId(5)]
		public bool DesignModeChanging(bool designMode) {
			// The handler writes true into slot 0 to refuse the change. The result is inverted, so
			// the default of false means the change is accepted.
			EventCode ec = designMode ? EventCode.EnterDesignMode : EventCode.LeaveDesignMode;
			var x = _fire.Fire(ec, new object[] { false });
			return !(bool)x[0];
		}

		/// <summary>
		/// Raised when immediate updating of UI is required.
		/// </summary>
		[DispId(6)]
		public void DoEvents() {
			_fire.Fire(EventCode.DoEvents, new object[] { });
		}

		/// <summary>
		/// Raised to get the caption of a code sheet.
		/// </summary>
		/// <param name="fileName">path of the code sheet</param>
		/// <returns>caption set by the event handler</returns>
		[DispId(7)]
		public string GetMacroCaption(string fileName) {
			object[] x = _fire.Fire(EventCode.GetMacroCaption, new object[] { fileName });
			return (string)x[0];
		}

		/// <summary>
		/// Raised when user selects <q>Open</q> or <q>Save</q> command.
		/// </summary>
		/// <param name="openDialog">true to open a macro, false to save a macro</param>
		/// <param name="handled">whether this event has been handled</param>
		/// <returns>name of the selected file</returns>
		/// <seealso cref="GetMacroName2"/>
		[DispId(8)]
		public string GetMacroName(bool openDialog, ref short handled) {
			// This raises the same event as GetMacroName2 but with null extension, filter and file
			// name. Slot 3 carries the chosen file name back, and slot 4 carries the handled flag.
			object[] x = _fire.Fire(EventCode.GetMacroName, new object[] { openDialog, null, null, null, false });
			// This unboxes slot 4, so the handler must leave a bool there. The bool becomes 1 or 0
			// for the short out parameter.
			handled = (short)((bool)x[4] ? 1 : 0);
			return (string)x[3];
		}

		/// <summary>
		/// Raised when user selects <q>Open</q> or <q>Save</q> command.
		/// </summary>
		/// <param name="openDialog">true to open a macro, false to save a macro</param>
		/// <param name="defaultExt">default file extension</param>
		/// <param name="filter">file filter</param>
		/// <param name="fileName">file name to be initially proposed</param>
		/// <param name="handled">whether this event has been handled</param>
		/// <returns>name of the selected file</returns>
		[DispId(25)]
		public string GetMacroName2(bool openDialog, string defaultExt, string filter, string fileName, ref short handled) {
			// Slot 3 is both the proposed file name going in and the selected name coming out.
			object[] x = _fire.Fire(EventCode.GetMacroName, new object[] { openDialog, defaultExt, filter, fileName, false });
			handled = (short)((bool)x[4] ? 1 : 0);
			return (string)x[3];

		}

		/// <summary>
		/// Raised when the user asks for help.
		/// </summary>
		/// <param name="text">text related to the context</param>
		/// <returns>true if the event handler handled the help request</returns>
		[DispId(9)]
		public bool Help(string text) {
			object[] x = _fire.Fire(EventCode.Help, new object[] { text, false });
			return (bool)x[1];
		}

		/// <summary>
		/// Called when a reference to another macro code sheet is encountered to get a full file name out from relative name.
		/// </summary>
		/// <param name="baseName">base file name</param>
		/// <param name="fileName">relative name of the file</param>
		/// <returns>full name of the file</returns>
		[DispId(10)]
		public string MapMacroName(string baseName, string fileName) {
			object[] x = _fire.Fire(EventCode.MapMacroName, new object[] { baseName, fileName });
			return (string)x[1];
		}

		/// <summary>
		/// Raised to create a new instance.
		/// </summary>
		/// <param name="fileName">file name</param>
		/// <param name="param">parameter string</param>
		/// <returns>object supplied by the event handler</returns>
		[DispId(11)]
		public object NewInstance(string fileName, string param) {
			object[] x = _fire.Fire(EventCode.NewInstance, new object[] { fileName, param, null });
			// Slot 2 is returned uncast, so it is null when no handler sets it.
			return x[2];
		}

		/// <summary>
		/// Passes a notification to the host.
		/// </summary>
		/// <param name="kind">kind of notification</param>
		[DispId(12)]
		public void Notify(int kind) {
			_host.FireEvent(_fire, kind);
		}

		/// <summary>
		/// Raised when a code sheet is opened, or when the active sheet changes if <paramref name="sheet"/> is 0.
		/// </summary>
		/// <param name="sheet">Macro code sheet ID</param>
		/// <seealso cref="CloseSheet"/>
		[DispId(13)]
		public void OpenSheet(int sheet) {
			// Sheet ID 0 signals an active-sheet change, which is raised without an ID.
			if(sheet == 0)
				_fire.Fire(EventCode.ActiveSheetChange, new object[] { });
			else
				_fire.Fire(EventCode.OpenSheet, new object[] { sheet });
		}

		/// <summary>
		/// Overriding of menu command
		/// </summary>
		/// <param name="cmdId">command ID</param>
		[DispId(14)]
		public bool OverrideMenuCommand(int cmdId) {
			// While the host is disconnecting, no event is raised and false is returned. Otherwise
			// slot 1 is never read, so the result is true whenever the event fires.
			if(_host.IsDisconnecting()) return false;
			_fire.Fire(EventCode.OverrideMenuCommand, new object[] { (CommandConstants) cmdId, false });
			return true;
		}

		/// <summary>
		/// Override the owner of the modal window to be opened
		/// </summary>
		/// <param name="hWndOwner">Owner of the proposed modal window</param>
		/// <returns>owner window handle as set by the event handler</returns>
		[DispId(15)]
		public long OverrideModalWindowOwner(long hWndOwner) {
			// In a 32-bit process, new IntPtr(long) throws OverflowException for values that do
			// not fit in 32 bits.
			IntPtr owner = new IntPtr(hWndOwner);
			object[] x = _fire.Fire(EventCode.OverrideModalWindowOwner, new object[] { owner });
			return ((IntPtr)x[0]).ToInt64();

		}

		[DispId(23)]
		public bool OverrideTypeLibHelp(string typeLibGUID, int helpContext) {
			object[] x = _fire.Fire(EventCode.OverrideTypeLibHelp, new object[] { typeLibGUID, helpContext, false });
			return (bool)x[2];
		}

		/// <summary>
		/// Raised to parse the macro properties
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="properties">macro properties</param>
		[DispId(16)]
		public bool ParseMacroProperties(string fileName, string properties) {
			// A handler sets slot 2 to true to reject the properties, and the result is the
			// inverse.
			object[] x = _fire.Fire(EventCode.ParseProperties, new object[] { fileName, properties, false });
			return !(bool)x[2];
		}

		/// <summary>
		/// Invoked by the macro editor to get the content of a macro code sheet.
		/// </summary>
		/// <param name="fileName">The macro code sheet</param>
		/// <param name="changed">whether the event handler reported the macro as changed</param>
		/// <returns>Macro content, or null if the read was not handled</returns>
		[DispId(17)]
		public string ReadMacro(string fileName, ref int changed) {
			// Slot 3 starts true. While it stays true, null is returned and changed is left
			// untouched. The handler clears it after filling slot 1 with content and slot 2 with
			// the changed flag.
			object[] x = _fire.Fire(EventCode.ReadMacro, new object[] { fileName, "", false, true });
			if((bool)x[3]) return null;
			changed = (bool) x[2] ? 1 : 0;
			return (string) x[1];
		}

		[DispId(28)]
		public void ReceiveAppSyncMessage(string data, int id) {
			_fire.Fire(EventCode.ReceivedAppSyncMessage, new object[] { data, id });
		}

		/// <summary>
		/// Invoked by the macro editor to change the text in the status bar
		/// </summary>
		/// <param name="text">Text</param>
		/// <param name="alert">Whether to signal the user something important</param>
		/// <returns>value set by the event handler</returns>
		[DispId(18)]
		public bool StatusBar(string text, bool alert) {
			object[] x = _fire.Fire(EventCode.StatusBar, new object[] { text, alert, false });
			return (bool)x[2];
		}

		[DispId(24)]
		public void Synchronizing(string param, int id) {
			_fire.Fire(EventCode.Synchronizing, new object[] { param, id });
		}

		/// <summary>
		/// Retrieve or update the code sheet properties.
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="properties">current properties</param>
		/// <returns>properties as left by the event handler</returns>
		[DispId(19)]
		public string UpdateMacroProperties(string fileName, string properties) {
			object[] x = _fire.Fire(EventCode.UpdateProperties, new object[] { fileName, properties });
			return (string) x[1];
		}

		/// <summary>
		/// Maps a window handle.
		/// </summary>
		/// <param name="hWnd">actual window handle</param>
		/// <returns>the handle unchanged</returns>
		[DispId(20)]
		public long WindowHandle(long hWnd) {
			// No event is raised; the handle is returned as received.
			return hWnd;
		}

		/// <summary>
		/// Invoked by the macro editor to save the content of a macro.
		/// </summary>
		/// <param name="fileName">Target file name of the macro</param>
		/// <param name="code">Macro code to save</param>
		/// <returns>true if the event handler did not cancel the save</returns>
		[DispId(21)]
		public bool WriteMacro(string fileName, string code) {
			// Slot 2 starts true. Unless a handler sets it to false, the save reports false.
			object[] x = _fire.Fire(EventCode.WriteMacro, new object[] { fileName, code, true });
			return !(bool)x[2];
		}

		/// <summary>
		/// Raised to print text.
		/// </summary>
		/// <param name="text">text to be printed</param>
		[DispId(26)]
		public void Special1Print(string text) {
			_fire.Fire(EventCode.Special1Print, new object[] { text });
		}

		/// <summary>
		/// Retrieve the assembly names used by the active document
		/// </summary>
		/// <returns>Line-separated list of assembly names, or null if none are supplied</returns>
		[DispId(27)]
		public string GetAssemblyNames() {
			// Slot 0 must be null or a string[] when the handler returns, because any other value
			// fails the cast. For example, {"A","B"} yields "A" and "B" each followed by
			// Environment.NewLine. An empty array gives an empty string, not null.
			object[] x = _fire.Fire(EventCode.GetAssemblyNames, new object[] { null });
			if(x[0] == null)
				return null;
			var sb = new System.Text.StringBuilder();
			foreach(string i in (string[])x[0])
				sb.AppendLine(i);
			return sb.ToString();
		}

		/// <summary>
		/// Dispose-pattern of deterministic destruction.
		/// </summary>
		public void Dispose() {
			Dispose( true );
			// The fields are already released, so the finalizer has nothing left to do.
			GC.SuppressFinalize( this );
		}

		/// <summary>
		/// Dispose implementation.
		/// </summary>
		/// <param name="disposing">whether objects are explicitly destroyed</param>
		protected virtual void Dispose( bool disposing ) {
			// A null loader marks the object as disposed, which makes repeated calls no-ops. After
			// disposal, every callback that uses these fields throws NullReferenceException.
			if (_loader != null) {
				_loader = null;
				_host = null;
				_fire = null;
			}
		}

		Basic.Internal.NativeLoader _loader;
		Basic.Internal.IBasicHost _host;
		IFire _fire;
	}
}
