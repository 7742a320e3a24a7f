/*
 * Declares the public contract of a Basic macro editor: event-argument classes passed between the
 * editor and a host, enums for menu command IDs, event codes, COM HRESULT values and result codes,
 * and the IBasicIde interface listing the editor's events, properties and methods. Each args class
 * stores its constructor arguments in readonly fields that handlers can only read. Its
 * non-readonly fields are slots a handler may fill in. Because an args object is a reference type,
 * a value one handler writes is seen by later handlers and by whoever raised the event once the
 * call returns. The Description attributes hold text that tools such as a property grid display.
 */
namespace FendaLin.Basic.Classic {
	using System;
	using System.ComponentModel;
	using System.Runtime.InteropServices;
	using System.Drawing;
	using System.Reflection;
	using System.Diagnostics;


	/// <summary>
	/// Reports which IDE element changed. Its one field is fixed in the constructor, so a handler
	/// can read it but cannot send anything back.
	/// </summary>
	public class IdeUpdateEventArgs : EventArgs {
		public readonly IdeElementConstants IdeElement;

		public IdeUpdateEventArgs(IdeElementConstants ideElement) {
			this.IdeElement = ideElement;
		}
	}

	/// <summary>
	/// Carries only a macro file name as a readonly field, so handlers can inspect the name but
	/// cannot replace it.
	/// </summary>
	public class MacroEventArgs : EventArgs {
		public readonly string FileName;

		public MacroEventArgs(string fileName) {
			this.FileName = fileName;
		}
	}

	/// <summary>
	/// Mixes a fixed input with a writable output: BaseName is readonly, while FileName starts as
	/// the constructor's value and a handler may overwrite it. If no handler assigns FileName,
	/// reading it back gives exactly the string that was passed in.
	/// </summary>
	public class MapMacroNameEventArgs : EventArgs {
		public readonly string BaseName;
		public string FileName;

		public MapMacroNameEventArgs(string baseName, string fileName) {
			this.BaseName = baseName;
			this.FileName = fileName;
		}
	}

	/// <summary>
	/// This is the args type of the ModalIdeDialog event, whose description covers a dialog about
	/// to be shown and one that has been removed. Displayed is the only field that tells those two
	/// cases apart.
	/// </summary>
	public class ModalDialogEventArgs : EventArgs {
		public readonly bool Displayed;

		public ModalDialogEventArgs(bool displayed) {
			this.Displayed = displayed;
		}
	}

	/// <summary>
	/// FileName and Param are fixed inputs. Obj is not set by the constructor, so it stays null
	/// unless a handler stores an object in it, and code reading it afterwards must handle null.
	/// </summary>
	public class NewInstanceEventArgs : EventArgs {
		public readonly string FileName;
		public readonly string Param;
		public object Obj;

		public NewInstanceEventArgs(string fileName, string param) {
			this.FileName = fileName;
			this.Param = param;
		}
	}

	/// <summary>
	/// Sheet is a plain int with no range check here. It uses the same numbering as ActiveSheet,
	/// FindSheet, SelectSheet and CloseSheet on IBasicIde.
	/// </summary>
	public class OpenSheetEventArgs : EventArgs {
		public readonly int Sheet;

		public OpenSheetEventArgs(int sheet) {
			this.Sheet = sheet;
		}
	}

	/// <summary>
	/// Gives handlers a veto over a command. Cancel starts false, the bool default, and stays false
	/// unless a handler sets it. All handlers share one args object, so a later handler sees, and
	/// can reset, a Cancel set by an earlier one.
	/// </summary>
	public class OverrideMenuCommandEventArgs : EventArgs {
		public readonly CommandConstants CmdId;
		public bool Cancel;

		public OverrideMenuCommandEventArgs(CommandConstants cmdId) {
			this.CmdId = cmdId;
		}
	}

	/// <summary>
	/// The only field is writable. It arrives holding the constructor's handle, and a handler may
	/// replace it with another window handle; IntPtr.Zero is not rejected here.
	/// </summary>
	public class OverrideModalWindowOwnerEventArgs : EventArgs {
		public IntPtr OwnerHandle;

		public OverrideModalWindowOwnerEventArgs(IntPtr ownerHandle) {
			this.OwnerHandle = ownerHandle;
		}
	}

	/// <summary>
	/// TypeLibGUID is kept as a string rather than a Guid, so its format is whatever the caller
	/// passes. HelpContext is fixed, and Cancel starts false until a handler sets it.
	/// </summary>
	public class OverrideTypeLibHelpEventArgs : EventArgs {
		public readonly string TypeLibGUID;
		public readonly int HelpContext;
		public bool Cancel;

		public OverrideTypeLibHelpEventArgs(string typeLibGUID, int helpContext) {
			this.TypeLibGUID = typeLibGUID;
			this.HelpContext = helpContext;
		}
	}

	/// <summary>
	/// The file name and the property text are both readonly. Cancel, which starts false, is the
	/// only writable member, so a handler can reject the properties but cannot rewrite them through
	/// this object.
	/// </summary>
	public class ParsePropertiesEventArgs : EventArgs {
		public readonly string FileName;
		public readonly string Properties;
		public bool Cancel;

		public ParsePropertiesEventArgs(string fileName, string properties) {
			this.FileName = fileName;
			this.Properties = properties;
		}
	}

#pragma warning disable 67
	/// <summary>
	/// Unlike most args classes here, the constructor sets Cancel to true. A handler that supplies
	/// the macro must set Cancel to false and put the text in Code. Code starts null and Changed
	/// starts false until a handler assigns them.
	/// </summary>
	public class ReadMacroEventArgs : EventArgs {
		public readonly string FileName;
		public string Code;
		public bool Changed;
		public bool Cancel;

		public ReadMacroEventArgs(string fileName) {
			this.FileName = fileName;
			// With this default, Cancel still reads true when no handler is attached or when a
			// handler ignores the args.
			Cancel = true;
		}
	}
#pragma warning restore 67

	/// <summary>
	/// Both fields are readonly, so this object only reports the received data and its Id; a
	/// handler has no field through which to reply.
	/// </summary>
	public class ReceivedAppSyncMessageEventArgs : EventArgs {
		public readonly string Data;
		public readonly int Id;

		public ReceivedAppSyncMessageEventArgs(string data, int id) {
			this.Data = data;
			this.Id = id;
		}
	}

	/// <summary>
	/// Text and Alert are fixed. Handled starts false and stays false unless a handler sets it to
	/// true.
	/// </summary>
	public class StatusBarEventArgs : EventArgs {
		public readonly string Text;
		public readonly bool Alert;
		public bool Handled;

		public StatusBarEventArgs(string text, bool alert) {
			this.Text = text;
			this.Alert = alert;
		}
	}

	/// <summary>
	/// Same shape as ReceivedAppSyncMessageEventArgs, a string plus an int Id, and likewise
	/// read-only for handlers.
	/// </summary>
	public class SynchronizingEventArgs : EventArgs {
		public readonly string Param;
		public readonly int Id;

		public SynchronizingEventArgs(string param, int id) {
			this.Param = param;
			this.Id = id;
		}
	}

	/// <summary>
	/// Properties is writable and starts as the constructor's text. A handler can replace the whole
	/// string, and the new value is what reading the field afterwards returns. FileName stays
	/// fixed.
	/// </summary>
	public class UpdatePropertiesEventArgs : EventArgs {
		public readonly string FileName;
		public string Properties;

		public UpdatePropertiesEventArgs(string fileName, string properties) {
			this.FileName = fileName;
			this.Properties = properties;
		}
	}

	/// <summary>
	/// As in ReadMacroEventArgs, Cancel defaults to true and stays true unless a handler sets it to
	/// false. The code to store is readonly, so a handler cannot alter it through this object.
	/// </summary>
	public class WriteMacroEventArgs : EventArgs {
		public readonly string FileName;
		public readonly string Code;
		public bool Cancel;

		public WriteMacroEventArgs(string fileName, string code) {
			this.FileName = fileName;
			this.Code = code;
			Cancel = true;
		}
	}

	/// <summary>
	/// The empty constructor leaves AssemblyNames null. A handler assigns a whole array, so a
	/// second handler that assigns again replaces the first one's array unless it copies those
	/// names into its own.
	/// </summary>
	public class GetAssemblyNamesEventArgs : EventArgs {
		public string[] AssemblyNames;

		public GetAssemblyNamesEventArgs() {
		}
	}

	// The class below exists only to provide a namespace description.
	public class NamespaceDoc {
		/// <summary>
		/// The internal constructor means only code in this assembly can create an instance, and no
		/// class outside the assembly can derive from it.
		/// </summary>
		internal NamespaceDoc() {
		}
	}
}

namespace FendaLin.Basic {
	using System;
	using System.ComponentModel;
	using System.Runtime.InteropServices;
	using System.Drawing;

	/// <summary>
	/// The values are fixed numbers, not positions, and they do not follow declaration order; for
	/// example, FileNewCompiledLibraryProject is 95 but FileNewCompiledExecutableProject, declared
	/// before it, is 106. A new member needs its own unused number, and existing numbers must not
	/// change. The File, Edit, View, Macro, Debug, Sheet and Help commands use values up to 108,
	/// and the special commands at the end lie between 32753 and 32767.
	/// </summary>
	[Description("Basic menu command constants.")]
	public enum
		CommandConstants {

		[Description("File|New menu command.")]
		FileNew = 0,

		[Description("File|New Module|Code Module menu command.")]
		FileNewCodeModule = 47,

		[Description("File|New Module|Object Module menu command.")]
		FileNewObjectModule = 48,

		[Description("File|New Module|Class Module menu command.")]
		FileNewClassModule = 49,

		[Description("File|New Module|Macro menu command.")]
		FileNewMacro = 92,

		[Description("File|New|Executable Project menu command.")]
		FileNewExecutableProject = 93,

		[Description("File|New|Library Project menu command.")]
		FileNewLibraryProject = 94,

		[Description("File|New|Compiled Executable Project menu command.")]
		FileNewCompiledExecutableProject = 106,

		[Description("File|New|Compiled Library Project menu command.")]
		FileNewCompiledLibraryProject = 95,

		[Description("File|Open menu command.")]
		FileOpen = 1,

		[Description("File|Import menu command.")]
		FileImport = 98,

		[Description("File|Close menu command.")]
		FileClose = 33,

		[Description("File|Save menu command.")]
		FileSave = 2,

		[Description("File|Save All menu command.")]
		FileSaveAll = 34,

		[Description("File|Save As menu command.")]
		FileSaveAs = 3,

		[Description("File|Print menu command.")]
		FilePrint = 4,

		[Description("File|Print Setup menu command.")]
		FilePrintSetup = 5,

		[Description("File|Exit menu command.")]
		FileExit = 89,

		/// <summary>
		/// The description holds &amp;lt; and &amp;gt; as literal characters in the C# string, so a
		/// plain string display shows them exactly as written. The nine MRU commands use
		/// consecutive values 77 to 85, so entry n maps to 76 + n; for example, FileMRU4 is 80.
		/// </summary>
		[Description("File|1 &lt;MRU&gt; menu command.")]
		FileMRU1 = 77,

		[Description("File|2 &lt;MRU&gt; menu command.")]
		FileMRU2 = 78,

		[Description("File|3 &lt;MRU&gt; menu command.")]
		FileMRU3 = 79,

		[Description("File|4 &lt;MRU&gt; menu command.")]
		FileMRU4 = 80,

		[Description("File|5 &lt;MRU&gt; menu command.")]
		FileMRU5 = 81,

		[Description("File|6 &lt;MRU&gt; menu command.")]
		FileMRU6 = 82,

		[Description("File|7 &lt;MRU&gt; menu command.")]
		FileMRU7 = 83,

		[Description("File|8 &lt;MRU&gt; menu command.")]
		FileMRU8 = 84,

		[Description("File|9 &lt;MRU&gt; menu command.")]
		FileMRU9 = 85,

		[Description("Edit|Undo menu command.")]
		EditUndo = 22,

		[Description("Edit|Redo menu command.")]
		EditRedo = 63,

		[Description("Edit|Cut menu command.")]
		EditCut = 23,

		[Description("Edit|Copy menu command.")]
		EditCopy = 24,

		[Description("Edit|Paste menu command.")]
		EditPaste = 25,

		[Description("Edit|Delete menu command.")]
		EditDelete = 30,

		[Description("Edit|Select All menu command.")]
		EditSelectAll = 31,

		[Description("Edit|Indent menu command.")]
		EditIndent = 51,

		[Description("Edit|Outdent menu command.")]
		EditOutdent = 52,

		[Description("Edit|Comment menu command.")]
		EditComment = 107,

		[Description("Edit|Uncomment menu command.")]
		EditUncomment = 108,

		[Description("Edit|Tab As Spaces menu command.")]
		EditTabAsSpaces = 65,

		[Description("Edit|Find menu command.")]
		EditFind = 26,

		[Description("Edit|Replace menu command.")]
		EditReplace = 27,

		[Description("Edit|Again menu command.")]
		EditAgain = 28,

		[Description("Edit|Go To menu command.")]
		EditGoTo = 105,

		[Description("Edit|Complete Word menu command.")]
		EditCompleteWord = 75,

		[Description("Edit|Parameter Info menu command.")]
		EditParameterInfo = 76,

		[Description("Edit|Reference menu command.")]
		EditReferences = 64,

		[Description("Edit|User Dialog menu command.")]
		EditUserDialog = 32,

		[Description("Edit|Properties menu command.")]
		EditProperties = 50,

		[Description("View|Macro menu command.")]
		ViewMacro = 54,

		[Description("View|Immediate menu command.")]
		ViewImmediate = 55,

		[Description("View|Watch menu command.")]
		ViewWatch = 56,

		[Description("View|Stack menu command.")]
		ViewStack = 57,

		[Description("View|Loaded menu command.")]
		ViewLoaded = 58,

		[Description("View|Toolbar menu command.")]
		ViewToolbar = 59,

		[Description("View|Status Bar menu command.")]
		ViewStatusBar = 60,

		[Description("Vied|Edit Buttons menu command.")]
		ViewEditButtons = 61,

		[Description("View|Always Splitmenu command.")]
		ViewAlwaysSplit = 62,

		[Description("View|Font menu command.")]
		ViewFont = 29,

		[Description("View|LineNumbers menu command.")]
		ViewLineNumbers = 104,

		[Description("View|Outlining menu command.")]
		ViewOutlining = 100,

		[Description("View|Toggle Outlining menu command.")]
		ViewOutliningToggle = 101,

		[Description("View|Outlining Expand All menu command.")]
		ViewOutliningExpandAll = 102,

		[Description("View|Outlining Collapse All menu command.")]
		ViewOutliningCollapseAll = 103,

		/// <summary>
		/// The eight tab-width commands run from 66 to 73, so width w maps to 65 + w; for example,
		/// ViewTabWidth4 is 69.
		/// </summary>
		[Description("View|Tab Width|1 menu command.")]
		ViewTabWidth1 = 66,

		[Description("View|Tab Width|2 menu command.")]
		ViewTabWidth2 = 67,

		[Description("View|Tab Width|3 menu command.")]
		ViewTabWidth3 = 68,

		[Description("View|Tab Width|4 menu command.")]
		ViewTabWidth4 = 69,

		[Description("View|Tab Width|5 menu command.")]
		ViewTabWidth5 = 70,

		[Description("View|Tab Width|6 menu command.")]
		ViewTabWidth6 = 71,

		[Description("View|Tab Width|7 menu command.")]
		ViewTabWidth7 = 72,

		[Description("View|Tab Width|8 menu command.")]
		ViewTabWidth8 = 73,

		[Description("Macro|Run menu command.")]
		MacroRun = 6,

		[Description("Macro|Pause menu command.")]
		MacroPause = 7,

		[Description("Macro|End menu command.")]
		MacroEnd = 8,

		[Description("Macro|Check Syntax menu command.")]
		MacroCheckSyntax = 99,

		[Description("Macro|Design Mode menu command.")]
		MacroDesignMode = 74,

		[Description("Debug|Step Into menu command.")]
		DebugStepInto = 9,

		[Description("Debug|Step Over menu command.")]
		DebugStepOver = 10,

		[Description("Debug|Step Out menu command.")]
		DebugStepOut = 35,

		[Description("Debug|Step To menu command.")]
		DebugStepTo = 11,

		[Description("Debug|Break menu command.")]
		DebugBreak = 12,

		[Description("Debug|Clear All Breaks menu command.")]
		DebugClearAllBreaks = 53,

		[Description("Debug|Quick Watch menu command.")]
		DebugQuickWatch = 13,

		[Description("Debug|Add Watch menu command.")]
		DebugAddWatch = 14,

		[Description("Debug|Browse menu command.")]
		DebugBrowse = 15,

		[Description("Debug|Set Next menu command.")]
		DebugSetNext = 16,

		[Description("Debug|Show Next menu command.")]
		DebugShowNext = 17,

		[Description("Sheet|Open Uses menu command.")]
		SheetOpenUses = 36,

		[Description("Sheet|Close All menu command.")]
		SheetCloseAll = 37,

		[Description("Sheet|Expand menu command.")]
		SheetExpand = 96,

		[Description("Sheet|Collapse menu command.")]
		SheetCollapse = 97,

		[Description("Sheet|Next menu command.")]
		SheetNext = 90,

		[Description("Sheet|Previous menu command.")]
		SheetPrevious = 91,

		[Description("Help|App menu command.")]
		HelpApp = 18,

		[Description("Help|Language menu command.")]
		HelpLanguage = 19,

		[Description("Help|Browser menu command.")]
		HelpBrowser = 86,

		[Description("Help|References menu command.")]
		HelpReferences = 87,

		[Description("Help|User Dialog menu command.")]
		HelpUserDialog = 88,

		[Description("Help|Topic menu command.")]
		HelpTopic = 20,

		[Description("Help|About menu command.")]
		HelpAbout = 21,

		/// <summary>
		/// From here on the values sit just under 32767, the largest 16-bit signed integer, which
		/// is the value of Popup at the end of the list.
		/// </summary>
		[Description("End macro to edit.")]
		StopToEdit = 32753,

		[Description("Complete the '$Include statement")]
		CompeteInclude = 32754,

		[Description("Complete the ReferenceProject statement.")]
		CompeteReferenceProject = 32755,

		[Description("Complete the LoadModule statement.")]
		CompeteLoadModule = 32756,

		[Description("Procedure inserted by the proc drop down list.")]
		ProcInserted = 32758,

		[Description("Complete the '#Uses statement.")]
		CompeteUses = 32759,

		[Description("Show full popup menu (no mouse) command.")]
		Menu = 32760,

		[Description("Show the hover value.")]
		ShowHoverValue = 32761,

		[Description("Show the splash screen.")]
		ShowSplashScreen = 32762,

		[Description("Show form containing the IDE.")]
		ShowForm = 32763,

		[Description("Popup menu at top left")]
		PopupNoMouse = 32764,

		[Description("Show the current error line.")]
		ShowError = 32765,

		[Description("New module popup menu.")]
		NewModulePopup = 32766,

		[Description("Popup menu at mouse.")]
		Popup = 32767
	}

	/// <summary>
	/// No member has an explicit value, so each one is numbered from 0 in declaration order:
	/// ActiveSheetChange is 0 and WriteMacro is 51. Inserting, removing or reordering a member
	/// shifts every value after it.
	/// </summary>
	public enum
		EventCode {
		ActiveSheetChange,
		AdjustReturnType,
		Begin,
		CaptionChange,
		Change,
		CloseSheet,
		CloseWindow,
		DebugClear,
		DebugPrint,
		DebugTrace,
		DialogIdle,
		Disconnected,
		Disconnecting,
		DoEvents,
		End,
		EnterDesignMode,
		ErrorAlert,
		ErrorLog,
		FileMRUChange,
		FileExit,
		FontChanged,
		GetAssemblyNames,
		GetMacroCaption,
		GetMacroName,
		HandleError,
		Help,
		IdeUpdate,
		LeaveDesignMode,
		MacroBegin,
		MacroEnd,
		MapMacroName,
		MenuCommandsEnableChanged,
		ModalDialog,
		ModalIdeDialog,
		NewInstance,
		OpenSheet,
		OverrideMenuCommand,
		OverrideModalWindowOwner,
		OverrideTypeLibHelp,
		ParseProperties,
		Pause,
		Pending,
		ReadMacro,
		ReceivedAppSyncMessage,
		Resume,
		SelChange,
		ShowForm,
		Special1Print,
		StatusBar,
		Synchronizing,
		UpdateProperties,
		WriteMacro,
		/// <summary>
		/// Max comes last, so its value, 52, equals the number of codes declared before it.
		/// </summary>
		Max
	}

	/// <summary>
	/// These are COM HRESULTs. A failure code has its high bit set, so a hex literal such as
	/// 0x80070057 is larger than int.MaxValue and needs unchecked((int)...) to keep its bit pattern
	/// as a negative int; 0x80070057 becomes -2147024809. S_OK is the only success value here.
	/// </summary>
	public enum
		HR {
		[Description("Successful.")]
					S_OK = 0,

		/// <summary>
		/// Codes starting 0x8007 wrap a Win32 error number in their low 16 bits, such as 0x000E
		/// here and 0x0057 for E_INVALIDARG.
		/// </summary>
		[Description("Ran out of memory.")]
					E_OUTOFMEMORY = unchecked((int)0x8007000E),

		[Description("One or more arguments are invalid")]
					E_INVALIDARG = unchecked((int)0x80070057),

		[Description("Invalid pointer.")]
					E_POINTER = unchecked((int)0x80004003),

		/// <summary>
		/// The DISP_E codes share the 0x8002 prefix used by IDispatch errors and differ only in
		/// their low word.
		/// </summary>
		[Description("Unknown name.")]
					DISP_E_UNKNOWNNAME = unchecked((int)0x80020006),

		[Description("Unknown language.")]
					DISP_E_UNKNOWNLCID = unchecked((int)0x8002000C),

		[Description("Invalid number of parameters.")]
					DISP_E_BADPARAMCOUNT = unchecked((int)0x8002000E),

		[Description("Bad variable type.")]
					DISP_E_BADVARTYPE = unchecked((int)0x80020008),

		[Description("Exception occurred.")]
					DISP_E_EXCEPTION = unchecked((int)0x80020009),

		[Description("Member not found.")]
					DISP_E_MEMBERNOTFOUND = unchecked((int)0x80020003),

		[Description("No named arguments.")]
					DISP_E_NONAMEDARGS = unchecked((int)0x80020007),

		[Description("Out of present range.")]
					DISP_E_OVERFLOW = unchecked((int)0x8002000A),

		[Description("Parameter not found.")]
					DISP_E_PARAMNOTFOUND = unchecked((int)0x80020004),

		[Description("Type mismatch.")]
					DISP_E_TYPEMISMATCH = unchecked((int)0x80020005),

		[Description("Unknown interface.")]
					DISP_E_UNKNOWNINTERFACE = unchecked((int)0x80020001),

		[Description("Parameter not optional.")]
					DISP_E_PARAMNOTOPTIONAL = unchecked((int)0x8002000F),

		[Description("Invalid index.")]
					DISP_E_BADINDEX = unchecked((int)0x8002000B),

		/// <summary>
		/// TYPE_E_ELEMENTNOTFOUND shares the 0x8002 prefix, but its low word, 0x802B, lies in a
		/// separate block from the DISP_E codes.
		/// </summary>
		[Description("Element not found.")]
					TYPE_E_ELEMENTNOTFOUND = unchecked((int)0x8002802B)
	}

	/// <summary>
	/// Results of Shutdown, as a form's closing handler reads them.
	/// </summary>
	[Description("Event result constants.")]
	public enum
		EventReturnConstants {
		/// <summary>
		/// Only the sign matters between the three values: zero to go on, negative to retry later
		/// and positive when a handler has dealt with it.
		/// </summary>
		[Description("Nothing in progress: go on.")]
		EventResultOk = 0,

		[Description("An event is in progress: try again later.")]
		EventResultPending = -1,

		[Description("A handler took care of it: stop.")]
		EventResultHandled = 1
	}

	[Description("Sheet close constants.")]
	public enum
		SheetCloseConstants {
		/// <summary>
		/// The enum names only this value; no other int is given a name here.
		/// </summary>
		[Description("The sheet is not closed.")]
		CancelSheetClose = -1
	}

	/// <summary>
	/// Groups the editor's surface into events, properties and methods. Several events use args
	/// classes with writable fields (OverrideMenuCommand, WriteMacro, UpdateProperties and
	/// GetAssemblyNames), so a subscribing host can write answers back into those objects.
	/// </summary>
	public interface
		IBasicIde {

		/* EXTERNAL INTERFACE */

		[Description("Get additional assembly names to show in the Edit|References dialog.")]
		event EventHandler<FendaLin.Basic.Classic.GetAssemblyNamesEventArgs> GetAssemblyNames;

		[Description("The active sheet changed.")]
		event EventHandler<EventArgs> ActiveSheetChange;

		[Description("Adjust the return type text for a method.")]
		event EventHandler<FendaLin.Basic.Classic.AdjustReturnTypeEventArgs> AdjustReturnType;

		[Description("Caption has changed.")]
		event EventHandler<EventArgs> CaptionChange;

		[Description("Macro/module text or caption has changed.")]
		event EventHandler<EventArgs> Change;

		/// <summary>
		/// The trailing underscore is needed because the interface also declares a CloseSheet(int)
		/// method, and C# does not allow an event and a method with the same name in one type.
		/// </summary>
		[Description("A sheet is being closed.")]
		event EventHandler<FendaLin.Basic.Classic.CloseSheetEventArgs> CloseSheet_;

		[Description("File menu's MRU list has changed.")]
		event EventHandler<EventArgs> FileMRUChange;

		[Description("Font changed.")]
		event EventHandler<EventArgs> FontChanged;

		[Description("Gets a macro/module name to open or save.")]
		event EventHandler<FendaLin.Basic.Classic.GetMacroNameEventArgs> GetMacroName;

		[Description("Show help for text (if it is a language extension).")]
		event EventHandler<FendaLin.Basic.Classic.HelpEventArgs> Help;

		[Description("IDE element updated.")]
		event EventHandler<FendaLin.Basic.Classic.IdeUpdateEventArgs> IdeUpdate;

		[Description("One or more menu item's enabled state changed.")]
		event EventHandler<EventArgs> MenuCommandsEnableChanged;

		[Description("A modal Ide dialog is about to be displayed or has been removed.")]
		event EventHandler<FendaLin.Basic.Classic.ModalDialogEventArgs> ModalIdeDialog;

		[Description("A sheet has been opened.")]
		event EventHandler<FendaLin.Basic.Classic.OpenSheetEventArgs> OpenSheet;

		/// <summary>
		/// The args carry a Cancel flag that starts false, so a subscriber can cancel the command
		/// by setting it to true.
		/// </summary>
		[Description("Override a menu command issued by the control.")]
		event EventHandler<FendaLin.Basic.Classic.OverrideMenuCommandEventArgs> OverrideMenuCommand;

		[Description("Override how type library help is shown.")]
		event EventHandler<FendaLin.Basic.Classic.OverrideTypeLibHelpEventArgs> OverrideTypeLibHelp;

		[Description("Selection changed.")]
		event EventHandler<EventArgs> SelChange;

		[Description("The form needs to be displayed.")]
		event EventHandler<EventArgs> ShowForm;

		[Description("Show status bar text.")]
		event EventHandler<FendaLin.Basic.Classic.StatusBarEventArgs> StatusBar;

		[Description("An object module's properties need to be updated.")]
		event EventHandler<FendaLin.Basic.Classic.UpdatePropertiesEventArgs> UpdateProperties;

		/// <summary>
		/// The args start with Cancel set to true, so a subscriber that stores the code must set it
		/// to false.
		/// </summary>
		[Description("Write a macro/module to storage.")]
		event EventHandler<FendaLin.Basic.Classic.WriteMacroEventArgs> WriteMacro;


		/* EXTERNAL PROPERTIES */

		int ActiveSheet { get; set; }

		[Description("Gets or sets the split mode.")]
		bool AlwaysSplit { get; set; }

		[Description("Gets or sets the module's attribute instancing.")]
		InstancingConstants AttributeInstancing { get; set; }

		[Description("Gets or sets the module's attribute name.")]
		string AttributeName { get; set; }

		[Description("Gets or sets the background color of the normal text.")]
		Color BackColor { get; set; }

		[Description("Gets or sets the break point line numbers.")]
		int[] BreakPoints { get; set; }

		[Description("Gets or sets the debug window height.")]
		int DebugHeight { get; set; }

		[Description("Gets or sets the default data type for the browser.")]
		string DefaultDataType { get; set; }

		[Description("Gets or sets the default name for new macros.")]
		string DefaultMacroName { get; set; }

		[Description("Gets or sets the default name for new object modules.")]
		string DefaultObjectName { get; set; }

		[Description("Gets or sets the default name for new projects.")]
		string DefaultProjectName { get; set; }

		[Description("Gets or sets the edit tool visibility in the toolbar.")]
		bool EditTools { get; set; }

		[Description("Gets or sets the enabled flag.")]
		bool Enabled { get; set; }

		[Description("Gets or sets the file change directory mode for open and save.")]
		bool FileChangeDir { get; set; }

		[Description("Gets or sets the file type description for open and save.")]
		string FileDesc { get; set; }

		[Description("Gets or sets the file directory for open and save.")]
		string FileDir { get; set; }

		[Description("Gets or sets the file extension for open and save.")]
		string FileExt { get; set; }

		[Description("Gets or sets the file MRU list.")]
		string[] FileMRU { get; set; }

		[Description("Gets or sets the MRU limit.")]
		int FileMRULimit { get; set; }

		[Description("Gets or sets the fix keywords mode.")]
		bool FixKeywords { get; set; }

		[Description("Gets or sets the foreground color of the normal text.")]
		Color ForeColor { get; set; }

		[Description("Gets or sets the display font object.")]
		Font Font { get; set; }

		[Description("Gets or sets the popup menu full/small.")]
		bool FullPopupMenu { get; set; }

		/// <summary>
		/// Handle is get-only, as are HeaderLineCount, ModuleKind, ProjectSheetCount and
		/// SheetCount, so callers can read these values but cannot assign them through the
		/// interface.
		/// </summary>
		[Description("Gets the window handle.")]
		IntPtr Handle { get; }

		[Description("Gets the number of lines in the header.")]
		int HeaderLineCount { get; }
	
		[Description("Gets or sets the hide selection flag.")]
		bool HideSelection { get; set; }

		[Description("Gets or sets the color of the break point lines.")]
		Color HighlightBreak { get; set; }

		[Description("Gets or sets the color of the built-in keywords.")]
		Color HighlightBuiltin { get; set; }

		[Description("Gets or sets the color of the comment text.")]
		Color HighlightComment { get; set; }

		[Description("Gets or sets the color of the error line.")]
		Color HighlightError { get; set; }

		[Description("Gets or sets the color of the exec line.")]
		Color HighlightExec { get; set; }

		[Description("Gets or sets the color of the language extensions.")]
		Color HighlightExtension { get; set; }

		[Description("Gets or sets the color of the reserved keywords.")]
		Color HighlightReserved { get; set; }

		[Description("Gets or sets the color of literal strings.")]
		Color HighlightString { get; set; }

		[Description("Gets or sets the line number mode.")]
		bool LineNumbers { get; set; }

		[Description("Gets or sets the locked flag.")]
		bool Locked { get; set; }

		[Description("Gets the module kind.")]
		ModuleKindConstants ModuleKind { get; }

		[Description("Gets or sets the multiple sheet mode.")]
		bool MultiSheet { get; set; }

		[Description("Gets or sets the outlining mode.")]
		bool Outlining { get; set; }

		[Description("Gets or sets the object/proc list display mode.")]
		ProcDisplayModeConstants ProcDisplayMode { get; set; }

		[Description("Gets or sets the project mode.")]
		bool ProjectMode { get; set; }

		[Description("Gets the project's sheet count.")]
		int ProjectSheetCount { get; }

		[Description("Gets or sets the project window width.")]
		int ProjectWidth { get; set; }

		[Description("Gets or sets the background color of the selected text.")]
		Color SelBackColor { get; set; }

		[Description("Gets or sets the foreground color of the selected text.")]
		Color SelForeColor { get; set; }

		[Description("Gets or sets the selection's length.")]
		int SelLength { get; set; }

		[Description("Gets or sets the selection's starting offset.")]
		int SelStart { get; set; }

		[Description("Gets or sets the selection's text.")]
		string SelText { get; set; }

		[Description("Gets the sheet count.")]
		int SheetCount { get; }

		[Description("Gets or sets the status line visibility.")]
		bool StatusVisible { get; set; }

		[Description("Gets or sets the tab as spaces mode.")]
		bool TabAsSpaces { get; set; }

		[Description("Gets or sets the tab width.")]
		int TabWidth { get; set; }

		[Description("Gets or sets the macro/module text.")]
		string Text { get; set; }

		[Description("Gets or sets the toolbar visibility.")]
		bool ToolbarVisible { get; set; }


		/* EXTERNAL METHODS */

		[Description("Close a sheet.")]
		bool CloseSheet(int sheet);

		/// <summary>
		/// Takes the same CommandConstants as IsMenuCommandEnabled and IsMenuCommandChecked, so a
		/// caller can check a command's state before running it.
		/// </summary>
		[Description("Execute the menu command (if it is enabled).")]
		bool ExecuteMenuCommand(CommandConstants cmdId);

		[Description("Find or create a procedure.")]
		void FindOrCreateProc(string procName);

		/// <summary>
		/// Returns an int sheet number in the numbering that SelectSheet, CloseSheet and
		/// ActiveSheet use.
		/// </summary>
		[Description("Return a macro/module's sheet number.")]
		int FindSheet(string fileName);

		[Description("Return the index for the first char in a line.")]
		int IndexFromLine(int line);

		[Description("Return True if the menu command is checked.")]
		bool IsMenuCommandChecked(CommandConstants cmdId);

		[Description("Return True if the menu command is enabled.")]
		bool IsMenuCommandEnabled(CommandConstants cmdId);

		[Description("Return the line number of the line containing the char at the index.")]
		int LineFromIndex(int index);

		[Description("Select the sheet for the next operation.")]
		bool SelectSheet(int sheet);
	}
}
