/*
 * Declares the contract between a Basic scripting engine and its host. The host subscribes to the
 * events to get notices about execution, output, errors, modal dialogs, design mode and macro
 * storage. It uses the properties to set up the engine and read its state, and calls the methods
 * to add language extensions, load modules, evaluate expressions and run code. The descriptions
 * pair Shutdown with Disconnect, and Disconnect with the Disconnecting and Disconnected events.
 */
#region Using Directives

using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using FendaLin.Basic.Classic;

#endregion
namespace FendaLin.Basic
{
/// <summary>
/// Members fall into events raised toward the host, configuration and state properties, and methods
/// the host calls; the Description attributes supply the text that component designers and property
/// grids show.
/// </summary>
public interface IBasicNoUI
{
#region Events

/// <summary>
/// Begin and End bracket execution, while Pause_, Pending and Resume mark pause states, so a host
/// tracking run state needs handlers for all of them.
/// </summary>
[Description("Execution is beginning.")]
event EventHandler<EventArgs> Begin;
[Description("Clear the window where Debug.Print prints.")]
event EventHandler<EventArgs> DebugClear;
[Description("Debug.Print instruction text to be printed.")]
event EventHandler<TextEventArgs> DebugPrint;
[Description("The trace text to be printed.")]
event EventHandler<TextEventArgs> DebugTrace;
/// <summary>
/// DialogIdle and DoEvents carry plain EventArgs, so handlers get no data and only react to the
/// notification.
/// </summary>
[Description("Do dialog idle processing.")]
event EventHandler<EventArgs> DialogIdle;
[Description("Disconnect has been called successfully.")]
event EventHandler<EventArgs> Disconnected;
[Description("Disconnect is being called.")]
event EventHandler<EventArgs> Disconnecting;
[Description("Call Application.DoEvents.")]
event EventHandler<EventArgs> DoEvents;
[Description("Execution is ending.")]
event EventHandler<EventArgs> End;
[Description("Enter design mode.")]
event EventHandler<DesignModeEventArgs> EnterDesignMode;
/// <summary>
/// ErrorAlert and HandleError carry no error details in their arguments; the Error property is the
/// member that exposes error information.
/// </summary>
[Description("A syntax or run-time error has occurred.")]
event EventHandler<EventArgs> ErrorAlert;
[Description("A syntax error has occurred.")]
event EventHandler<ErrorLogEventArgs> ErrorLog;
/// <summary>
/// Each naming and storage event has its own argument type, so the data exchanged with the handler
/// is defined by that type rather than by this interface.
/// </summary>
[Description("Gets a macro/module's caption.")]
event EventHandler<GetMacroCaptionEventArgs> GetMacroCaption;
[Description("An unhandled error has occurred.")]
event EventHandler<EventArgs> HandleError;
[Description("Leave design mode.")]
event EventHandler<DesignModeEventArgs> LeaveDesignMode;
[Description("A macro has been started or a module has been loaded.")]
event EventHandler<MacroEventArgs> MacroBegin;
[Description("A macro has been ended or a module has been unloaded.")]
event EventHandler<MacroEventArgs> MacroEnd;
[Description("Map a macro/module name.")]
event EventHandler<MapMacroNameEventArgs> MapMacroName;
[Description("A modal dialog is about to be displayed or has been removed.")]
event EventHandler<ModalDialogEventArgs> ModalDialog;
[Description("A new instance from an object or class module is being created.")]
event EventHandler<NewInstanceEventArgs> NewInstance;
/// <summary>
/// Both modal-dialog events carry their own argument types, one announcing display or removal and
/// the other letting the host choose the owning window.
/// </summary>
[Description("Override the window handle for a modal dialog.")]
event EventHandler<OverrideModalWindowOwnerEventArgs> OverrideModalWindowOwner;
[Description("An object module's properties need to be parsed.")]
event EventHandler<ParsePropertiesEventArgs> ParseProperties;
[Description("Execution is pausing.")]
event EventHandler<EventArgs> Pause_;
[Description("A pause is pending.")]
event EventHandler<EventArgs> Pending;
[Description("Read a macro/module from storage.")]
event EventHandler<ReadMacroEventArgs> ReadMacro;
[Description("Execution is resuming.")]
event EventHandler<EventArgs> Resume;
/// <summary>
/// Special1Print has the same argument type and description as DebugPrint, yet it is a separate
/// event, so a handler on only one of them misses text raised through the other.
/// </summary>
[Description("Debug.Print instruction text to be printed.")]
event EventHandler<TextEventArgs> Special1Print;
/// <summary>
/// Synchronizing works with the Synchronize method and the Synchronized property, which all refer
/// to the remote control or object.
/// </summary>
[Description("The remote Basic Control/Object needs to Synchronize.")]
event EventHandler<SynchronizingEventArgs> Synchronizing;
[Description("Write a macro/module to storage.")]
event EventHandler<WriteMacroEventArgs> WriteMacro;
#endregion
#region Properties

/// <summary>
/// Blocked keywords are held in one string rather than a collection.
/// </summary>
[Description("Gets or sets the blocked keywords.")]
string BlockedKeywords { get; set; }
[Description("Gets or sets the caption.")]
string Caption { get; set; }
[Description("Gets or sets the changed flag.")]
bool Changed { get; set; }
[Description("Gets or sets the macro/module code.")]
string Code { get; set; }
[Description("Gets or sets the design mode.")]
bool DesignMode_ { get; set; }
[Description("Gets or sets the design mode visibility.")]
bool DesignModeVisible { get; set; }
/// <summary>
/// Error is read-only, so the host can inspect error information but cannot replace it.
/// </summary>
[Description("Gets the syntax or execution error information object.")]
Error Error { get; }
[Description("Gets or sets the syntax error limit.")]
int ErrorLimit { get; set; }
[Description("Gets or sets the execution mode.")]
bool EventMode { get; set; }
/// <summary>
/// Assigning FileName is not a plain store, because its description says the file is loaded first.
/// </summary>
[Description("Gets or sets the macro/module's file name.  Set loads the file first.")]
string FileName { get; set; }
[Description("Gets or sets the file tools visibility in the toolbar.")]
bool FileTools { get; set; }
[Description("Gets or sets the help file path.")]
string HelpFilePath { get; set; }
[Description("Gets or sets the hidden code.")]
string HiddenCode { get; set; }
/// <summary>
/// InEvent is read-only and reports the current state only.
/// </summary>
[Description("Return true if in an event.")]
bool InEvent { get; }
[Description("Gets or sets the large icon object.")]
Icon LargeIcon { get; set; }
/// <summary>
/// Pause and Run are read-write flags, so the host can set them as well as read them.
/// </summary>
[Description("Gets or sets the paused execution flag.")]
bool Pause { get; set; }
[Description("Gets or sets the running execution flag.")]
bool Run { get; set; }
/// <summary>
/// Sandboxing is configured in two places: Sandboxed and SandboxRules here, and the optional
/// sandboxRules parameter of AddReference.
/// </summary>
[Description("Gets or sets sandboxed mode")]
bool Sandboxed { get; set; }
[Description("Gets or sets the sandbox rules")]
SandboxRules SandboxRules { get; set; }
[Description("Sets or sets the secret.")]
Guid Secret { get; set; }
[Description("Gets or sets the small icon object.")]
Icon SmallIcon { get; set; }
[Description("Gets or sets the synchronized mode.")]
bool Synchronized { get; set; }
[Description("Gets or sets the taskbar icon object.")]
Icon TaskbarIcon { get; set; }
[Description("Gets or sets the taskbar icon mode.")]
TaskbarIconModeConstants TaskbarIconMode { get; set; }
[Description("Gets or sets the virtual file system.")]
IVirtualFileSystem VirtualFileSystem { get; set; }
#endregion
#region Methods

/// <summary>
/// The four AddExtension methods cover COM versus .NET objects, each with and without events, and
/// all of them report the outcome as a bool. Only the first takes a prefix instead of a name.
/// </summary>
[Description("Add a COM object as a language extension.")]
bool AddExtension(string prefix, object extObj);
[Description("Add a .NET object as a language extension.")]
bool AddExtensionObject(string name, object extObj);
[Description("Add a .NET object with events as a language extension.")]
bool AddExtensionObjectWithEvents(string name, object extObj);
[Description("Add a COM object with events as a language extension.")]
bool AddExtensionWithEvents(string name, object extObj);
[Description("Add automatic imports to the language.")]
bool AddImports(string imports);
/// <summary>
/// Both imports and sandboxRules default to null, so a caller can pass only the assembly.
/// </summary>
[Description("Add an assembly reference as a language extension.")]
bool AddReference(Assembly assembly, string imports = null, SandboxRules sandboxRules = null);
[Description("Add a scriptable assembly reference as a language extension.")]
bool AddSafeReference(Assembly assembly, string imports = null);
[Description("Add a scriptable type and its namespace as a language extension.")]
bool AddScriptableObjectModel(Type type);
[Description("Add a scriptable assembly reference as a language extension.")]
bool AddScriptableReference(Assembly assembly, string imports = null);
/// <summary>
/// AttachToForm is the only member that takes a Windows Forms Form, along with a ManageConstants
/// value.
/// </summary>
[Description("Attach this object to the containing form.")]
void AttachToForm(Form form, ManageConstants manage);
[Description("Assign the expression.")]
void Assign(string expression, string newValue);
/// <summary>
/// CreateHandler takes a prototype string, while CreateHandlers takes a prefix together with the
/// object whose events are to be handled.
/// </summary>
[Description("Create an object that can invoke a module sub or function.")]
Handler CreateHandler(string prototype);
[Description("Create a collection of handlers.")]
Handlers CreateHandlers(string prefix, object eventObj);
[Description("Create an instance of an object implemented by a class module.")]
Instance CreateInstance(string fileName);
[Description("Disconnect language extensions.")]
bool Disconnect();
/// <summary>
/// Evaluation comes in three result shapes: a string here, a ComObject from EvaluateObject and a
/// plain object from EvaluateVariant.
/// </summary>
[Description("Evaluate the expression.")]
string Evaluate(string expression);
[Description("Evaluate the expression and return an object.")]
ComObject EvaluateObject(string expression);
[Description("Evaluate the expression and return an object.")]
object EvaluateVariant(string expression);
[Description("Returns the IBasicThread object.")]
IBasicThread GetBasicThread();
[Description("Return True if module is loaded.")]
bool IsModuleLoaded(string fileName);
[Description("Load a module.")]
bool LoadModule(string fileName);
[Description("Return a macro/module's caption")]
string MacroCaption(string fileName);
[Description("Return a macro/module's code")]
string MacroCode(string fileName);
/// <summary>
/// createNew chooses between getting an existing instance and creating one, as the description's
/// "gets or create" wording indicates.
/// </summary>
[Description("Gets or create an instance of an object implemented by a module.")]
Module ModuleInstance(string fileName, bool createNew);
/// <summary>
/// Because args is a params array, callers can pass any number of extra arguments, and passing none
/// gives an empty array rather than null.
/// </summary>
[Description("Query.")]
Result Query(string command, params object[] args);
[Description("Remove module specific language extensions.")]
bool RemoveExtensions(string fileName);
[Description("Report an error generated by the Handler object.")]
bool ReportError(Exception err);
[Description("Run a macro by name.")]
void RunFile(string fileName);
[Description("Run this macro text.")]
void RunThis(string code);
[Description("Set the macro source code in the cache as stale.")]
void SetMacroStale(string fileName);
/// <summary>
/// Shutdown returns an int, whereas Disconnect and most other operations here return bool.
/// </summary>
[Description("Shutdown the basic engine and prepare to disconnect.")]
int Shutdown();
[Description("Synchronize with the remote Basic Control/Object.")]
void Synchronize(string param, int id);
[Description("Return True if the macro/module text is without syntax errors.")]
bool SyntaxCheck();
/// <summary>
/// TraceConstants selects the categories, and DebugTrace is the event declared for trace text.
/// </summary>
[Description("Set the tracing categories.")]
void Trace(TraceConstants categories);
/// <summary>
/// LoadModule, UnloadModule, IsModuleLoaded and RemoveExtensions all identify a module by its file
/// name.
/// </summary>
[Description("Unload a module.")]
bool UnloadModule(string fileName);
#endregion
}
}
