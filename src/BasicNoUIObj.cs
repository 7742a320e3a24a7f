/*
 * Wraps a native Basic engine as a Windows Forms component. Its public properties and methods go
 * through PropGet, PropSet and InvokeMethod, which trace the call and pass it to the host. Before
 * Initialize, properties are served from a local default-value table. Initialize hands that table
 * over to the control unit, and Dispose shuts the engine down, disconnects it and releases it. The
 * engine calls back through Fire, which raises the matching event from the eventHandlers table and
 * writes any handler answers back into the parameter array. Attached forms and an optional
 * message-loop thread provide marshalling, window ownership and a close/shutdown handshake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using Action = System.Action;

namespace FendaLin.Basic
{
  /// <summary>
  /// The class implements IFire so the engine can call back into it. It implements
  /// ISynchronizeInvoke by forwarding to either the Basic thread or an attached form, whichever
  /// GetSynchronizeInvoke finds first.
  /// </summary>
  [ToolboxBitmap(typeof(BasicNoUIObj), "wwbnet.BasicNoUIObj.bmp")]
  [LicenseProvider(typeof(FendaLin.Basic.Internal.FendaLinLicenseProvider))]
  public class BasicNoUIObj : Component, IBasicNoUI, IFire, Internal.IOwnerAssemblyProvider, ISynchronizeInvoke
  {
    #region Private fields

    /// <summary>
    /// Created by InitializeComponent in every constructor path and disposed, then nulled, in
    /// Dispose.
    /// </summary>
    private System.ComponentModel.Container _components = null;

    /// <summary>
    /// Created lazily by the container constructor, Initialize, PropGet, PropSet or the thread
    /// start callback. It is set back to null when Connect fails and in Dispose. While it is null,
    /// InvokeMethod refuses every call and BeginBasicThread is still allowed.
    /// </summary>
    internal Internal.NativeLoader engine = null;
    /// <summary>
    /// Built by Initialize from the engine and this object, and connected there. On a failed
    /// Connect it is disposed and cleared, so the next Initialize builds a new one.
    /// </summary>
    internal CodeUnit.Internal.BasicObject controlUnit = null;
    /// <summary>
    /// Points at the control unit only after Connect succeeds, and is cleared in Dispose. Most
    /// calls check it before use: InvokeMethod throws without it, Fire returns early, and
    /// IsInitialized and Synchronized report false.
    /// </summary>
    internal Internal.IBasicHost host = null;

    /// <summary>
    /// Holds the engine's error text from the last failed Connect. InvokeMethod appends it to its
    /// "not initialized" message, so callers see why initialization stopped.
    /// </summary>
    private string _initIncompleteMsg_ = null;
    /// <summary>
    /// Exists only while a form is registered under ManageConstants.Disconnecting. OnFormClosing
    /// enables it when Shutdown is pending, and its tick retries the close once no event is
    /// running.
    /// </summary>
    private System.Windows.Forms.Timer _timer_ = null;
    /// <summary>
    /// Created at most once by BeginBasicThread. When it is non-null, ISynchronizeInvoke calls go
    /// to this thread instead of a form, and closing and shutdown are driven by the thread
    /// collection and TryShutdown.
    /// </summary>
    private Internal.MessageLoopThread _ibasicThread_ = null;
    /// <summary>
    /// Set to the managed id of the thread that completed Initialize. Synchronize and
    /// SendAppSyncMessage use it to choose between the traced InvokeMethod path and a direct host
    /// call.
    /// </summary>
    private int _initThreadId_ = 0;
    /// <summary>
    /// Maps property codes to values that are held locally instead of in the host. Before host
    /// exists, only codes present here can be read or written. Values replaced through PropSet,
    /// transferred by TransferProperty or dropped in DisposeValues are disposed when they are
    /// IDisposable.
    /// </summary>
    internal Hashtable propertyValues = null;
    /// <summary>
    /// Becomes true only at the end of a successful Initialize. A failed Connect leaves it false,
    /// so a later call can try again.
    /// </summary>
    private bool _initialized_ = false;
    /// <summary>
    /// Set to true by the container constructor and by Dispose before it disconnects. When true,
    /// the Secret setter may run a deferred Initialize, and Disconnect does not call Dispose again.
    /// </summary>
    private bool _disposed_ = false;
    /// <summary>
    /// Written by the Secret setter and passed to controlUnit.Connect in Initialize. The getter
    /// returns it only in design mode.
    /// </summary>
    internal System.Guid secretId;
    /// <summary>
    /// Backing value for EventDepth, which the EventDepthScope in Fire adjusts around each
    /// callback.
    /// </summary>
    private int _eventDepth_ = 0;
    private Assembly _ownerAssembly_ = null;

    /// <summary>
    /// Holds one form per single-bit ManageConstants category, filled by ManageForm. It is set to
    /// null in Dispose, after which ManageForms does nothing.
    /// </summary>
    internal Dictionary<ManageConstants, Form> forms_ = new Dictionary<ManageConstants, Form>();
    /// <summary>
    /// Maps each EventCode to its combined delegate. The event accessors store entries here and the
    /// On* methods read them. A code with no subscribers has no entry or a null value.
    /// </summary>
    internal Hashtable eventHandlers = new Hashtable();
    
    #endregion

    #region Internal methods

    /// <summary>
    /// An object that also implements IBasicIde reports BasicIdeObj. The default-value table and
    /// the traced type name then describe the IDE variant instead of this base type.
    /// </summary>
    internal Type GetTheRealType()
    {
      return (this is IBasicIde) ? typeof(BasicIdeObj) : typeof(BasicNoUIObj);
    }

    #endregion

    #region Public constructors

    /// <summary>
    /// Loads the per-type default property values, so property getters and setters work through
    /// propertyValues before any engine connection exists.
    /// </summary>
    public BasicNoUIObj()
    {
      InitializeComponent();

      // This call is required by the BasicNoUIObj.
      // Add any constructor code after InitializeComponent call
      propertyValues = Internal.DefinitionTables.GetDefaultValues(GetTheRealType()); // set non-object property default values
    }

    /// <summary>
    /// Creates the engine right away and marks the object as disposed-managed. This makes the
    /// Secret setter run Initialize itself, and stops Disconnect from calling Dispose, because the
    /// container owns disposal.
    /// </summary>
    public BasicNoUIObj(IContainer container)
      : this()
    {
      /// Required for Windows.Forms Class Composition Designer support
      _disposed_ = true;
      container.Add(this);
      engine = new Internal.NativeLoader(this);
    }

    #endregion

    #region Finalize

    private void InitializeComponent()
    {
      _components = new System.ComponentModel.Container();
    }

    #endregion

    #region Private methods
    
    /// <summary>
    /// Disposes every IDisposable value in the local property table, such as icons or other child
    /// objects, and then empties the table. It does nothing when the table has already been
    /// dropped.
    /// </summary>
    internal void DisposeValues()
    {
      // Dispose all the child objects.
      if (propertyValues != null)
      {
        foreach (object child in propertyValues.Values)
        {
          IDisposable disp = child as IDisposable;
          if (disp != null)
          {
            disp.Dispose();
          }
        }
        propertyValues.Clear();
      }
    }

    /// <summary>
    /// Reads the inherited Component.DesignMode, which comes from the component's site. It does not
    /// read the DesignMode_ property, which is an engine setting.
    /// </summary>
    private bool IsInDesignMode()
    {
      return DesignMode; // design-mode or runtime-mode
    }

    #endregion

    #region Public events

    /// <summary>
    /// Each event accessor below follows this pattern. The delegate is kept in eventHandlers under
    /// its EventCode, so the engine's Fire callback can find it by code.
    /// </summary>
    [Category("Exec")]
    [Description("Execution is beginning.")]
    public event EventHandler<EventArgs> Begin
    {
      // Delegate addition with a null stored value yields just the new handler, so the first
      // subscription needs no special case.
      add { eventHandlers[EventCode.Begin] = (EventHandler<EventArgs>)eventHandlers[EventCode.Begin] + value; }
      // Removing the last handler leaves null in the table, which the matching On* method treats
      // as having no subscribers.
      remove { eventHandlers[EventCode.Begin] = (EventHandler<EventArgs>)eventHandlers[EventCode.Begin] - value; }
    }

    [Category("Exec")]
    [Description("Clear the window where Debug.Print prints.")]
    public event EventHandler<EventArgs> DebugClear
    {
      add { eventHandlers[EventCode.DebugClear] = (EventHandler<EventArgs>)eventHandlers[EventCode.DebugClear] + value; }
      remove { eventHandlers[EventCode.DebugClear] = (EventHandler<EventArgs>)eventHandlers[EventCode.DebugClear] - value; }
    }

    [Category("Exec")]
    [Description("Debug.Print instruction text to be printed.")]
    public event EventHandler<Classic.TextEventArgs> DebugPrint
    {
      add { eventHandlers[EventCode.DebugPrint] = (EventHandler<Classic.TextEventArgs>)eventHandlers[EventCode.DebugPrint] + value; }
      remove { eventHandlers[EventCode.DebugPrint] = (EventHandler<Classic.TextEventArgs>)eventHandlers[EventCode.DebugPrint] - value; }
    }

    [Category("Trace")]
    [Description("The trace text to be printed.")]
    public event EventHandler<Classic.TextEventArgs> DebugTrace
    {
      add { eventHandlers[EventCode.DebugTrace] = (EventHandler<Classic.TextEventArgs>)eventHandlers[EventCode.DebugTrace] + value; }
      remove { eventHandlers[EventCode.DebugTrace] = (EventHandler<Classic.TextEventArgs>)eventHandlers[EventCode.DebugTrace] - value; }
    }

    [Category("Exec")]
    [Description("Do dialog idle processing.")]
    public event EventHandler<EventArgs> DialogIdle
    {
      add { eventHandlers[EventCode.DialogIdle] = (EventHandler<EventArgs>)eventHandlers[EventCode.DialogIdle] + value; }
      remove { eventHandlers[EventCode.DialogIdle] = (EventHandler<EventArgs>)eventHandlers[EventCode.DialogIdle] - value; }
    }

    [Category("Exec")]
    [Description("Disconnect has been called successfully.")]
    public event EventHandler<EventArgs> Disconnected
    {
      add { eventHandlers[EventCode.Disconnected] = (EventHandler<EventArgs>)eventHandlers[EventCode.Disconnected] + value; }
      remove { eventHandlers[EventCode.Disconnected] = (EventHandler<EventArgs>)eventHandlers[EventCode.Disconnected] - value; }
    }

    [Category("Exec")]
    [Description("Disconnect is being called.")]
    public event EventHandler<EventArgs> Disconnecting
    {
      add { eventHandlers[EventCode.Disconnecting] = (EventHandler<EventArgs>)eventHandlers[EventCode.Disconnecting] + value; }
      remove { eventHandlers[EventCode.Disconnecting] = (EventHandler<EventArgs>)eventHandlers[EventCode.Disconnecting] - value; }
    }

    [Category("Exec")]
    [Description("Call Application.DoEvents.")]
    public event EventHandler<EventArgs> DoEvents
    {
      add { eventHandlers[EventCode.DoEvents] = (EventHandler<EventArgs>)eventHandlers[EventCode.DoEvents] + value; }
      remove { eventHandlers[EventCode.DoEvents] = (EventHandler<EventArgs>)eventHandlers[EventCode.DoEvents] - value; }
    }

    [Category("Exec")]
    [Description("Execution is ending.")]
    public event EventHandler<EventArgs> End
    {
      add { eventHandlers[EventCode.End] = (EventHandler<EventArgs>)eventHandlers[EventCode.End] + value; }
      remove { eventHandlers[EventCode.End] = (EventHandler<EventArgs>)eventHandlers[EventCode.End] - value; }
    }

    [Category("Design")]
    [Description("Enter design mode.")]
    public event EventHandler<Classic.DesignModeEventArgs> EnterDesignMode
    {
      add { eventHandlers[EventCode.EnterDesignMode] = (EventHandler<Classic.DesignModeEventArgs>)eventHandlers[EventCode.EnterDesignMode] + value; }
      remove { eventHandlers[EventCode.EnterDesignMode] = (EventHandler<Classic.DesignModeEventArgs>)eventHandlers[EventCode.EnterDesignMode] - value; }
    }

    [Category("Error")]
    [Description("A syntax or run-time error has occurred.")]
    public event EventHandler<EventArgs> ErrorAlert
    {
      add { eventHandlers[EventCode.ErrorAlert] = (EventHandler<EventArgs>)eventHandlers[EventCode.ErrorAlert] + value; }
      remove { eventHandlers[EventCode.ErrorAlert] = (EventHandler<EventArgs>)eventHandlers[EventCode.ErrorAlert] - value; }
    }

    [Category("Error")]
    [Description("A syntax error has occurred.")]
    public event EventHandler<Classic.ErrorLogEventArgs> ErrorLog
    {
      add { eventHandlers[EventCode.ErrorLog] = (EventHandler<Classic.ErrorLogEventArgs>)eventHandlers[EventCode.ErrorLog] + value; }
      remove { eventHandlers[EventCode.ErrorLog] = (EventHandler<Classic.ErrorLogEventArgs>)eventHandlers[EventCode.ErrorLog] - value; }
    }

    [Category("Exec")]
    [Description("Gets a macro/module's caption.")]
    public event EventHandler<Classic.GetMacroCaptionEventArgs> GetMacroCaption
    {
      add { eventHandlers[EventCode.GetMacroCaption] = (EventHandler<Classic.GetMacroCaptionEventArgs>)eventHandlers[EventCode.GetMacroCaption] + value; }
      remove { eventHandlers[EventCode.GetMacroCaption] = (EventHandler<Classic.GetMacroCaptionEventArgs>)eventHandlers[EventCode.GetMacroCaption] - value; }
    }

    [Category("Error")]
    [Description("An unhandled error has occurred.")]
    public event EventHandler<EventArgs> HandleError
    {
      add { eventHandlers[EventCode.HandleError] = (EventHandler<EventArgs>)eventHandlers[EventCode.HandleError] + value; }
      remove { eventHandlers[EventCode.HandleError] = (EventHandler<EventArgs>)eventHandlers[EventCode.HandleError] - value; }
    }

    [Category("Design")]
    [Description("Leave design mode.")]
    public event EventHandler<Classic.DesignModeEventArgs> LeaveDesignMode
    {
      add { eventHandlers[EventCode.LeaveDesignMode] = (EventHandler<Classic.DesignModeEventArgs>)eventHandlers[EventCode.LeaveDesignMode] + value; }
      remove { eventHandlers[EventCode.LeaveDesignMode] = (EventHandler<Classic.DesignModeEventArgs>)eventHandlers[EventCode.LeaveDesignMode] - value; }
    }

    [Category("Exec")]
    [Description("A macro has been started or a module has been loaded.")]
    public event EventHandler<Classic.MacroEventArgs> MacroBegin
    {
      add { eventHandlers[EventCode.MacroBegin] = (EventHandler<Classic.MacroEventArgs>)eventHandlers[EventCode.MacroBegin] + value; }
      remove { eventHandlers[EventCode.MacroBegin] = (EventHandler<Classic.MacroEventArgs>)eventHandlers[EventCode.MacroBegin] - value; }
    }

    [Category("Exec")]
    [Description("A macro has been ended or a module has been unloaded.")]
    public event EventHandler<Classic.MacroEventArgs> MacroEnd
    {
      add { eventHandlers[EventCode.MacroEnd] = (EventHandler<Classic.MacroEventArgs>)eventHandlers[EventCode.MacroEnd] + value; }
      remove { eventHandlers[EventCode.MacroEnd] = (EventHandler<Classic.MacroEventArgs>)eventHandlers[EventCode.MacroEnd] - value; }
    }

    [Category("Exec")]
    [Description("Map a macro/module name.")]
    public event EventHandler<Classic.MapMacroNameEventArgs> MapMacroName
    {
      add { eventHandlers[EventCode.MapMacroName] = (EventHandler<Classic.MapMacroNameEventArgs>)eventHandlers[EventCode.MapMacroName] + value; }
      remove { eventHandlers[EventCode.MapMacroName] = (EventHandler<Classic.MapMacroNameEventArgs>)eventHandlers[EventCode.MapMacroName] - value; }
    }

    [Category("Exec")]
    [Description("A modal dialog is about to be displayed or has been removed.")]
    public event EventHandler<Classic.ModalDialogEventArgs> ModalDialog
    {
      add { eventHandlers[EventCode.ModalDialog] = (EventHandler<Classic.ModalDialogEventArgs>)eventHandlers[EventCode.ModalDialog] + value; }
      remove { eventHandlers[EventCode.ModalDialog] = (EventHandler<Classic.ModalDialogEventArgs>)eventHandlers[EventCode.ModalDialog] - value; }
    }

    [Category("Exec")]
    [Description("A new instance from an object or class module is being created.")]
    public event EventHandler<Classic.NewInstanceEventArgs> NewInstance
    {
      add { eventHandlers[EventCode.NewInstance] = (EventHandler<Classic.NewInstanceEventArgs>)eventHandlers[EventCode.NewInstance] + value; }
      remove { eventHandlers[EventCode.NewInstance] = (EventHandler<Classic.NewInstanceEventArgs>)eventHandlers[EventCode.NewInstance] - value; }
    }

    [Category("Exec")]
    [Description("Override the window handle for a modal dialog.")]
    public event EventHandler<Classic.OverrideModalWindowOwnerEventArgs> OverrideModalWindowOwner
    {
      add { eventHandlers[EventCode.OverrideModalWindowOwner] = (EventHandler<Classic.OverrideModalWindowOwnerEventArgs>)eventHandlers[EventCode.OverrideModalWindowOwner] + value; }
      remove { eventHandlers[EventCode.OverrideModalWindowOwner] = (EventHandler<Classic.OverrideModalWindowOwnerEventArgs>)eventHandlers[EventCode.OverrideModalWindowOwner] - value; }
    }

    [Category("Exec")]
    [Description("An object module's properties need to be parsed.")]
    public event EventHandler<Classic.ParsePropertiesEventArgs> ParseProperties
    {
      add { eventHandlers[EventCode.ParseProperties] = (EventHandler<Classic.ParsePropertiesEventArgs>)eventHandlers[EventCode.ParseProperties] + value; }
      remove { eventHandlers[EventCode.ParseProperties] = (EventHandler<Classic.ParsePropertiesEventArgs>)eventHandlers[EventCode.ParseProperties] - value; }
    }

    /// <summary>
    /// The event is named Pause_ so it does not clash with the Pause property, but it is stored and
    /// fired under EventCode.Pause.
    /// </summary>
    [Category("Exec")]
    [Description("Execution is pausing.")]
    public event EventHandler<EventArgs> Pause_
    {
      add { eventHandlers[EventCode.Pause] = (EventHandler<EventArgs>)eventHandlers[EventCode.Pause] + value; }
      remove { eventHandlers[EventCode.Pause] = (EventHandler<EventArgs>)eventHandlers[EventCode.Pause] - value; }
    }

    [Category("Exec")]
    [Description("A pause is pending.")]
    public event EventHandler<EventArgs> Pending
    {
      add { eventHandlers[EventCode.Pending] = (EventHandler<EventArgs>)eventHandlers[EventCode.Pending] + value; }
      remove { eventHandlers[EventCode.Pending] = (EventHandler<EventArgs>)eventHandlers[EventCode.Pending] - value; }
    }

    [Category("Exec")]
    [Description("Read a macro/module from storage.")]
    public event EventHandler<Classic.ReadMacroEventArgs> ReadMacro
    {
      add { eventHandlers[EventCode.ReadMacro] = (EventHandler<Classic.ReadMacroEventArgs>)eventHandlers[EventCode.ReadMacro] + value; }
      remove { eventHandlers[EventCode.ReadMacro] = (EventHandler<Classic.ReadMacroEventArgs>)eventHandlers[EventCode.ReadMacro] - value; }
    }

    [Category("Exec")]
    [Description("Execution is resuming.")]
    public event EventHandler<EventArgs> Resume
    {
      add { eventHandlers[EventCode.Resume] = (EventHandler<EventArgs>)eventHandlers[EventCode.Resume] + value; }
      remove { eventHandlers[EventCode.Resume] = (EventHandler<EventArgs>)eventHandlers[EventCode.Resume] - value; }
    }

    [Category("Exec")]
    [Description("Debug.Print instruction text to be printed.")]
    public event EventHandler<Classic.TextEventArgs> Special1Print
    {
      add { eventHandlers[EventCode.Special1Print] = (EventHandler<Classic.TextEventArgs>)eventHandlers[EventCode.Special1Print] + value; }
      remove { eventHandlers[EventCode.Special1Print] = (EventHandler<Classic.TextEventArgs>)eventHandlers[EventCode.Special1Print] - value; }
    }

    [Category("Exec")]
    [Description("The remote Basic Control/Object receives an app synchronizing message.")]
    public event EventHandler<Classic.ReceivedAppSyncMessageEventArgs> ReceivedAppSyncMessage
    {
      add { eventHandlers[EventCode.ReceivedAppSyncMessage] = (EventHandler<Classic.ReceivedAppSyncMessageEventArgs>)eventHandlers[EventCode.ReceivedAppSyncMessage] + value; }
      remove { eventHandlers[EventCode.ReceivedAppSyncMessage] = (EventHandler<Classic.ReceivedAppSyncMessageEventArgs>)eventHandlers[EventCode.ReceivedAppSyncMessage] - value; }
    }

    [Category("Exec")]
    [Description("The remote Basic Control/Object needs to Synchronize.")]
    public event EventHandler<Classic.SynchronizingEventArgs> Synchronizing
    {
      add { eventHandlers[EventCode.Synchronizing] = (EventHandler<Classic.SynchronizingEventArgs>)eventHandlers[EventCode.Synchronizing] + value; }
      remove { eventHandlers[EventCode.Synchronizing] = (EventHandler<Classic.SynchronizingEventArgs>)eventHandlers[EventCode.Synchronizing] - value; }
    }

    [Category("IDE")]
    [Description("Write a macro/module to storage.")]
    public event EventHandler<Classic.WriteMacroEventArgs> WriteMacro
    {
      add { eventHandlers[EventCode.WriteMacro] = (EventHandler<Classic.WriteMacroEventArgs>)eventHandlers[EventCode.WriteMacro] + value; }
      remove { eventHandlers[EventCode.WriteMacro] = (EventHandler<Classic.WriteMacroEventArgs>)eventHandlers[EventCode.WriteMacro] - value; }
    }

    #endregion

    #region Public properties

    /// <summary>
    /// Every property below follows this pattern. The value comes from the local table while it
    /// holds the code, otherwise from the host, with tracing around the access. Before Initialize,
    /// only codes that have a default value can be used.
    /// </summary>
    [Browsable(true)]
    [Category("Border")]
    [DefaultValue("")]
    [Description("Gets or sets the blocked keywords.")]
    public string BlockedKeywords
    {
      get { return (string)PropGet(PropCode.BlockedKeywords); }
      set { PropSet(PropCode.BlockedKeywords, value); }
    }

    [Browsable(true)]
    [Category("Appearance")]
    [DefaultValue("FendaLin Basic")]
    [Description("Gets or sets the caption.")]
    public string Caption
    {
      get { return (string)PropGet(PropCode.Caption); }
      set { PropSet(PropCode.Caption, value); }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("Gets or sets the changed flag.")]
    public bool Changed
    {
      get { return (bool)PropGet(PropCode.Changed); }
      set { PropSet(PropCode.Changed, value); }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("Gets or sets the macro/module code.")]
    public string Code //readwrite
    {
      get { return (string)PropGet(PropCode.Code); }
      set { PropSet(PropCode.Code, value); }
    }

    [Browsable(true)]
    [Category("Behavior")]
    [DefaultValue("")]
    [Description("Gets or sets the default name for new macros.")]
    public string DefaultMacroName //readwrite
    {
      get { return (string)PropGet(PropCode.DefaultMacroName); }
      set { PropSet(PropCode.DefaultMacroName, value); }
    }

    [Browsable(true)]
    [Category("Behavior")]
    [DefaultValue("")]
    [Description("Gets or sets the default name for new object modules.")]
    public string DefaultObjectName //readwrite
    {
      get { return (string)PropGet(PropCode.DefaultObjectName); }
      set { PropSet(PropCode.DefaultObjectName, value); }
    }

    [Browsable(true)]
    [Category("Behavior")]
    [DefaultValue("")]
    [Description("Gets or sets the default name for new projects.")]
    public string DefaultProjectName //readwrite
    {
      get { return (string)PropGet(PropCode.DefaultProjectName); }
      set { PropSet(PropCode.DefaultProjectName, value); }
    }

    /// <summary>
    /// This maps to PropCode.DesignMode in the engine. It is separate from Component.DesignMode,
    /// which IsInDesignMode reads.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("Gets or sets the design mode.")]
    public bool DesignMode_ // readwrite //avoid: warning CS0114: '?' hides inherited member '?DesignMode'. Use the new keyword if hiding was intended.
    {
      get { return (bool)PropGet(PropCode.DesignMode); }
      set { PropSet(PropCode.DesignMode, value); }
    }

    [Browsable(true)]
    [Category("Behavior")]
    [DefaultValue(false)]
    [Description("Gets or sets the design mode visibility.")]
    public bool DesignModeVisible //readwrite
    {
      get { return (bool)PropGet(PropCode.DesignModeVisible); }
      set { PropSet(PropCode.DesignModeVisible, value); }
    }

    [Browsable(true)]
    [Category("Behavior")]
    [DefaultValue(false)]
    [Description("Gets or sets the edit only mode.")]
    public bool EditOnly //readwrite
    {
      get { return (bool)PropGet(PropCode.EditOnly); }
      set { PropSet(PropCode.EditOnly, value); }
    }

    /// <summary>
    /// There is no setter. The object comes from the host or the local table, and CreateInstance
    /// wraps it in an ErrorException when creation fails.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("Gets the syntax or execution error information object.")]
    public Error Error //read
    {
      get { return (Error)PropGet(PropCode.Error); }
    }

    [Browsable(true)]
    [Category("Behavior")]
    [DefaultValue(1)]
    [Description("Gets or sets the syntax error limit.")]
    public int ErrorLimit //readwrite
    {
      get { return (int)PropGet(PropCode.ErrorLimit); }
      set { PropSet(PropCode.ErrorLimit, value); }
    }

    [Browsable(true)]
    [Category("Behavior")]
    [DefaultValue(false)]
    [Description("Gets or sets the execution mode.")]
    public bool EventMode //readwrite
    {
      get { return (bool)PropGet(PropCode.EventMode); }
      set { PropSet(PropCode.EventMode, value); }
    }

    [Browsable(true)]
    [Category("Behavior")]
    [DefaultValue("FendaLin Basic")]
    [Description("Gets or sets the file type description for open and save.")]
    public string FileDesc //readwrite
    {
      get { return (string)PropGet(PropCode.FileDesc); }
      set { PropSet(PropCode.FileDesc, value); }
    }

    [Browsable(true)]
    [Category("Behavior")]
    [DefaultValue("bas")]
    [Description("Gets or sets the file extension for open and save.")]
    public string FileExt //readwrite
    {
      get { return (string)PropGet(PropCode.FileExt); }
      set { PropSet(PropCode.FileExt, value); }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("Gets or sets the macro/module's file name.  Set loads the file first.")]
    public string FileName //readwrite
    {
      get { return (string)PropGet(PropCode.FileName); }
      set { PropSet(PropCode.FileName, value); }
    }

    [Browsable(true)]
    [Category("Behavior")]
    [DefaultValue(true)]
    [Description("Gets or sets the file tools visibility in the toolbar.")]
    public bool FileTools //readwrite
    {
      get { return (bool)PropGet(PropCode.FileTools); }
      set { PropSet(PropCode.FileTools, value); }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("Gets or sets the help file path.")]
    public string HelpFilePath //readwrite
    {
      get { return (string)PropGet(PropCode.HelpFilePath); }
      set { PropSet(PropCode.HelpFilePath, value); }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("Gets or sets the hidden code.")]
    public string HiddenCode //readwrite
    {
      get { return (string)PropGet(PropCode.HiddenCode); }
      set { PropSet(PropCode.HiddenCode, value); }
    }

    /// <summary>
    /// The close and kill timers poll this property and wait until it is false, so the form is not
    /// closed and the thread is not killed while an event is still running.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("Return true if in an event.")]
    public bool InEvent //read
    {
      get { return (bool)PropGet(PropCode.InEvent); }
    }

    [Browsable(true)]
    [Category("Appearance")]
    [DefaultValue(null)]
    [Description("Gets or sets the large icon object.")]
    public Icon LargeIcon //readwrite
    {
      get { return (Icon)PropGet(PropCode.LargeIcon); }
      set { PropSet(PropCode.LargeIcon, value); }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("Gets or sets the paused execution flag.")]
    public bool Pause //readwrite
    {
      get { return (bool)PropGet(PropCode.Pause); }
      set { PropSet(PropCode.Pause, value); }
    }

    [Browsable(true)]
    [Category("Behavior")]
    [DefaultValue(false)]
    [Description("Gets or sets the project mode.")]
    public bool ProjectMode //readwrite
    {
      get { return (bool)PropGet(PropCode.ProjectMode); }
      set { PropSet(PropCode.ProjectMode, value); }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("Gets or sets the running execution flag.")]
    public bool Run //readwrite
    {
      get { return (bool)PropGet(PropCode.Run); }
      set { PropSet(PropCode.Run, value); }
    }

    [Browsable(true)]
    [Category("Behavior")]
    [DefaultValue(false)]
    [Description("Gets or sets the sandboxed mode")]
    public bool Sandboxed //readwrite
    {
      get { return (bool)PropGet(PropCode.Sandboxed); }
      set { PropSet(PropCode.Sandboxed, value); }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("Gets or sets the sandbox rules")]
    public SandboxRules SandboxRules //readwrite
    {
      get { return (SandboxRules)PropGet(PropCode.SandboxRules); }
      set { PropSet(PropCode.SandboxRules, value); }
    }

    /// <summary>
    /// The secret is passed to Connect. Setting it on an object built by the container constructor
    /// triggers the deferred Initialize.
    /// </summary>
    [Browsable(true)]
    [Category("Initialization")]
    [Description("Gets or sets the secret.")]
    public Guid Secret // readwrite
    {
      get
      {
        // Outside design mode, reading the value calls ThrowApplicationError instead of exposing
        // it.
        if (!IsInDesignMode()) Internal.BasicHelpers.ThrowApplicationError("Secret Property get is not supported.");
        return secretId;
      }
      set
      {
        secretId = value;
        // This runs only for container-created or already-disposing objects that are not yet
        // initialized. An object built with the parameterless constructor must call Initialize
        // explicitly.
        if (_disposed_ && !_initialized_)
        {
          // The local named trace holds the engine's previous Buffering flag. Buffering is forced
          // on during Initialize and then restored to that value.
          bool trace = engine != null && engine.Buffering;
          if (engine != null) engine.Buffering = true;
          Initialize(); // Disposable control being used, and Initialize was deferred until the secret was known.
          if (engine != null) engine.Buffering = trace;
        }
      }
    }

    [Browsable(true)]
    [Category("Appearance")]
    [DefaultValue(null)]
    [Description("Gets or sets the small icon object.")]
    public Icon SmallIcon //readwrite
    {
      get { return (Icon)PropGet(PropCode.SmallIcon); }
      set { PropSet(PropCode.SmallIcon, value); }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("Gets or sets the synchronized mode.")]
    public bool Synchronized // readwrite
    {
      // This reports false before Initialize without touching PropGet, so reading it never fails
      // on an unconnected object.
      get { return host != null && (bool)PropGet(PropCode.Synchronized); }
      set { PropSet(PropCode.Synchronized, value); }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("Gets or sets the synchronized mode.")]
    public bool SynchronizedEdit //readwrite
    {
      get { return (bool)PropGet(PropCode.SynchronizedEdit); }
      set { PropSet(PropCode.SynchronizedEdit, value); }
    }

    [Browsable(true)]
    [Category("Appearance")]
    [DefaultValue(null)]
    [Description("Gets or sets the taskbar icon object.")]
    public Icon TaskbarIcon //readwrite
    {
      get { return (Icon)PropGet(PropCode.TaskbarIcon); }
      set { PropSet(PropCode.TaskbarIcon, value); }
    }

    [Browsable(true)]
    [Category("Behavior")]
    [DefaultValue(TaskbarIconModeConstants.IconNoneSysmenuBoth)]
    [Description("Gets or sets the taskbar icon mode.")]
    public TaskbarIconModeConstants TaskbarIconMode //readwrite
    {
      get { return (TaskbarIconModeConstants)PropGet(PropCode.TaskbarIconMode); }
      set { PropSet(PropCode.TaskbarIconMode, value); }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("Gets or sets the virtual file system.")]
    public IVirtualFileSystem VirtualFileSystem //readwrite
    {
      get { return (IVirtualFileSystem)PropGet(PropCode.VirtualFileSystem); }
      set { PropSet(PropCode.VirtualFileSystem, value); }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Each public method from here on forwards through InvokeMethod with its arguments in order.
    /// It fails there if Initialize has not connected a host, and casts the host's result to the
    /// declared type.
    /// </summary>
    [Description("Add a COM object as a language extension.")]
    public bool AddExtension(string prefix, object extObj)
    {
      return (bool)InvokeMethod(MethCode.AddExtension, prefix, extObj);
    }

    [Description("Add a .NET object as a language extension.")]
    public bool AddExtensionObject(string name, object extObj)
    {
      return (bool)InvokeMethod(MethCode.AddExtensionObject, name, extObj);
    }

    [Description("Add a .NET object with events as a language extension.")]
    public bool AddExtensionObjectWithEvents(string name, object extObj)
    {
      return (bool)InvokeMethod(MethCode.AddExtensionObjectWithEvents, name, extObj);
    }

    [Description("Add a COM object with events as a language extension.")]
    public bool AddExtensionWithEvents(string name, object extObj)
    {
      return (bool)InvokeMethod(MethCode.AddExtensionWithEvents, name, extObj);
    }

    [Description("Add automatic imports to the language.")]
    public bool AddImports(string imports)
    {
      return (bool)InvokeMethod(MethCode.AddImports, imports);
    }

    /// <summary>
    /// Omitted optional arguments are passed to the host as null entries in the parameter array.
    /// </summary>
    [Description("Add a assembly reference as a language extension.")]
    public bool AddReference(Assembly assembly, string imports = null, SandboxRules sandboxRules = null)
    {
      return (bool)InvokeMethod(MethCode.AddReference, assembly, imports, sandboxRules);
    }

    [Description("Add a scriptable assembly reference as a language extension.")]
    public bool AddSafeReference(Assembly assembly, string imports = null)
    {
      return (bool)InvokeMethod(MethCode.AddSafeReference, assembly, imports);
    }

    [Description("Add a scriptable type and its namespace as a language extension.")]
    public bool AddScriptableObjectModel(Type type)
    {
      // The imports string lists the namespace and then the full type name, separated by a space.
      // For System.Text.StringBuilder it is "System.Text System.Text.StringBuilder". It is sent
      // through the same method code as AddScriptableReference.
      string imports = type.Namespace + " " + type.FullName;
      return (bool)InvokeMethod(MethCode.AddScriptableReference, type.Assembly, imports);
    }

    [Description("Add a scriptable assembly reference as a language extension.")]
    public bool AddScriptableReference(Assembly assembly, string imports = null)
    {
      return (bool)InvokeMethod(MethCode.AddScriptableReference, assembly, imports);
    }
    #endregion

    #region Managed form management

    /// <summary>
    /// This method associates a form with one or more management objects.
    /// First, the existing association is removed (if not null).
    /// Second, the new association is added (if not null).
    /// The test for null is not a robust way to build the collection
    /// of associations.  This should be okay for the initial case and
    /// the final case where a form is closing and the form object is
    /// no longer available (likely disposed).
    /// </summary>
    private void ManageForms(Form form, ManageConstants category)
    {
      // After Dispose has set forms_ to null, every attach or detach request is ignored.
      if (forms_ == null) return;
      // None is turned into a request to clear every category with a null form, which removes all
      // existing associations. Disconnect and Dispose use this.
      if (category == ManageConstants.None)
      {
        category = ManageConstants.All;
        form = null;
      }
      // Unsupported flags are masked off first. If nothing recognised remains, no association
      // changes.
      category &=
        ManageConstants.Disconnecting | ManageConstants.ISynchronizeInvoke |
        ManageConstants.OnCaptionChange | ManageConstants.OnCloseWindow |
        ManageConstants.OnDoEvents |
        ManageConstants.OnEnd |
        ManageConstants.OnErrorAlert |
        ManageConstants.OnFileExit |
        ManageConstants.OnModalDialog | ManageConstants.OnModalIdeDialog |
        ManageConstants.OnOverrideModalWindowOwner | ManageConstants.OnPause |
        ManageConstants.OnShowForm;
      if (category == ManageConstants.None) return;
      // Each set bit from 1 up to 4096 is handled on its own. For example, a category with bits 1
      // and 8 set calls ManageForm twice, once with mask 1 and once with mask 8. Bits above 4096
      // are never visited.
      for (int mask = 1; mask <= 4096; mask <<= 1)
      {
        if (((int)category & mask) != 0)
          ManageForm(form, (ManageConstants)mask);
      }
    }

    /// <summary>
    /// Replaces the form stored under one single-bit category. The old association is removed
    /// first, then the new one is added unless form is null. Passing null therefore only detaches.
    /// </summary>
    private void ManageForm(Form form, ManageConstants category)
    {
      Form prevForm = null;
      if (forms_.TryGetValue(category, out prevForm))
      {
        // Only the Disconnecting category carries side effects. The old form's closing handlers
        // are unhooked and the retry timer is disposed, so a replaced form can no longer drive
        // shutdown.
        if (category == ManageConstants.Disconnecting)
        {
          prevForm.FormClosed -= OnFormClosed;
          prevForm.FormClosing -= OnFormClosing;
          if (_timer_ != null)
          {
            _timer_.Dispose();
            _timer_ = null;
          }
        }
        forms_.Remove(category);
      }
      if (form != null)
      {
        forms_[category] = form;
        // Registering a Disconnecting form hooks its close events and creates a disabled retry
        // timer with the default interval. OnFormClosing enables that timer when Shutdown is
        // pending.
        if (category == ManageConstants.Disconnecting)
        {
          form.FormClosed += OnFormClosed;
          form.FormClosing += OnFormClosing;
          _timer_ = new System.Windows.Forms.Timer();
          _timer_.Tick += OnCloseTimerTick;
        }
      }
    }

    /// <summary>
    /// Without a thread collection, the form's closing is tied to Shutdown. Ok lets the close
    /// proceed. Pending cancels the close and starts the retry timer. Handled cancels the close
    /// with no retry. Any other result lets the close proceed.
    /// </summary>
    private void OnFormClosing(object sender, FormClosingEventArgs e)
    {
      // When a Basic thread collection exists, closing the form does not call Shutdown. Shutdown
      // is then driven through OnThreadPump and TryShutdown instead.
      if (BasicThreadCollection == null)
      {
        Int32 result = Shutdown();
        switch (result)
        {
          case (Int32)EventReturnConstants.EventResultOk:
            break;
          case (Int32)EventReturnConstants.EventResultPending:
            _timer_.Enabled = true;
            e.Cancel = true;
            return;
          case (Int32)EventReturnConstants.EventResultHandled:
            e.Cancel = true;
            break;
        }
      }
    }

    /// <summary>
    /// Disconnect runs only when no thread collection is in charge. It detaches the engine and may
    /// dispose this object.
    /// </summary>
    private void OnFormClosed(object sender, FormClosedEventArgs e)
    {
      if (BasicThreadCollection == null)
      {
        Disconnect();
      }
    }

    /// <summary>
    /// Retries the close started by the user. Once no event is running, the timer stops and the
    /// registered form is closed again, which re-enters OnFormClosing and calls Shutdown once more.
    /// </summary>
    private void OnCloseTimerTick(object sender, EventArgs e)
    {
      if (!InEvent)
      {
        _timer_.Enabled = false;
        Form form = null;
        if (forms_.TryGetValue(ManageConstants.Disconnecting, out form))
          form.Close();
      }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Handled locally in InvokeMethod by ManageForms, not by the host. It still requires an
    /// initialized object.
    /// </summary>
    [Description("Attach this object to the containing form.")]
    public void AttachToForm(Form form, ManageConstants manage)
    {
      InvokeMethod(MethCode.AttachToForm, form, manage);
    }

    [Description("Assign the expression.")]
    public void Assign(string expression, string newValue)
    {
      InvokeMethod(MethCode.Assign, expression, newValue);
    }

    /// <summary>
    /// The thread must be started before any engine exists, because OnThreadStart creates the
    /// engine. A second call returns the already running thread instead of starting a new one.
    /// </summary>
    [Description("Creates and starts the IBasicThread object.")]
    public IBasicThread BeginBasicThread(IBasicThreadCollection basicThreadCollection)
    {
      // Any earlier PropGet, PropSet or Initialize creates an engine and blocks this call.
      if (engine != null)
        Internal.BasicHelpers.ThrowApplicationError("Basic Object has already been initialized.");
      if (_ibasicThread_ == null)
      {
        _ibasicThread_ = new Internal.MessageLoopThread(basicThreadCollection);
        _ibasicThread_.StartCallback += OnThreadStart;
        _ibasicThread_.StopCallback += OnThreadStop;
        _ibasicThread_.PumpCallback += OnThreadPump;
        _ibasicThread_.Start();
      }
      return _ibasicThread_;
    }

    /// <summary>
    /// Runs as the thread's start callback and creates the engine, so later Initialize and property
    /// calls find a non-null engine.
    /// </summary>
    private void OnThreadStart(Internal.MessageLoopThread basicThread)
    {
      engine = new Internal.NativeLoader(this); // now engine is non-null
    }

    /// <summary>
    /// When the thread stops, the engine is disconnected, which can also dispose this object.
    /// </summary>
    private void OnThreadStop(Internal.MessageLoopThread basicThread)
    {
      Disconnect();
    }

    /// <summary>
    /// While a Disconnecting form is registered, each pump of the thread's message loop attempts a
    /// shutdown through TryShutdown.
    /// </summary>
    private void OnThreadPump(Internal.MessageLoopThread basicThread)
    {
      if (forms_ != null && forms_.ContainsKey(ManageConstants.Disconnecting))
        TryShutdown();
    }

    /// <summary>
    /// Fires every 100 ms, as set up in TryShutdown, until no event is running. It then kills the
    /// thread and disposes the timer that raised this tick.
    /// </summary>
    private void OnKillTimerTick(object sender, EventArgs e)
    {
      if (!InEvent)
      {
        _ibasicThread_.Kill();
        ((System.Windows.Forms.Timer)sender).Dispose();
      }
    }

    [Description("Create an object that can invoke a module sub or function.")]
    public Handler CreateHandler(string prototype)
    {
      return InvokeMethod(MethCode.CreateHandler, prototype) as Handler;
    }

    [Description("Create a collection of handlers.")]
    public Handlers CreateHandlers(string prefix, object eventObj)
    {
      return InvokeMethod(MethCode.CreateHandlers, prefix, eventObj) as Handlers;
    }

    /// <summary>
    /// A result that is not an Instance is treated as failure, and the host's current Error object
    /// is thrown inside an ErrorException.
    /// </summary>
    [Description("Create an instance of an object implemented by a class module.")]
    public Instance CreateInstance(string fileName)
    {
      Instance res = InvokeMethod(MethCode.CreateInstance, fileName) as Instance;
      if (res == null) throw new ErrorException(Error);
      return res;
    }

    [Description("Disconnect language extensions.")]
    public bool Disconnect()
    {
      // Returns true at once when there is no engine or it is already detached, so repeated calls
      // during teardown are harmless.
      if ((engine == null) || engine.IsDetached) return true;

      bool res = (bool)InvokeMethod(MethCode.Disconnect);
      if (res)
      {
        // On success, all form associations are removed and the engine is detached. The object
        // then disposes itself unless Dispose or the container owns that step.
        ManageForms(null, ManageConstants.None);
        engine.Detach();
        if (!_disposed_)
          Dispose();
      }
      return res;
    }

    [Description("Evaluate the expression.")]
    public string Evaluate(string expression)
    {
      return (string)InvokeMethod(MethCode.Evaluate, expression);
    }

    [Description("Evaluate the expression and return an object..")]
    public ComObject EvaluateObject(string expression)
    {
      return InvokeMethod(MethCode.EvaluateObject, expression) as ComObject;
    }

    [Description("Evaluate the expression and return an object..")]
    public object EvaluateVariant(string expression)
    {
      return InvokeMethod(MethCode.EvaluateVariant, expression);
    }

    [Description("Returns the IBasicThread object.")]
    public IBasicThread GetBasicThread()
    {
      return _ibasicThread_;
    }

    /// <summary>
    /// Used by Initialize for each property definition. A value held locally that has a default for
    /// this base type is copied into the control unit, traced, disposed if IDisposable, and removed
    /// from the local table. Later accesses then go to the host. It returns true in every case.
    /// </summary>
    private bool TransferProperty(Internal.PropertyDefinition propdef, object[] parms)
    {
      if (propdef.HasDefaultValue(typeof(BasicNoUIObj)))
      {
        object obj = propertyValues[propdef.Code];
        controlUnit.SetProperty(propdef.Code, obj); // save the value in the control unit
        engine.TraceNamedValue(propdef.Name, obj);
        IDisposable child = obj as IDisposable;
        if (child != null)
          child.Dispose();
        propertyValues.Remove(propdef.Code);
      }
      return true;
    }

    /// <summary>
    /// Writes the runtime type, its assembly, the helper assembly, the engine version, the thread
    /// and the app domain to the trace. "(none)" is written where the helper assembly or the
    /// control unit is missing.
    /// </summary>
    private void TraceEnvironment()
    {
      engine.TraceNamedValue("*Type", GetTheRealType().ToString());
      engine.TraceNamedValue("*Assembly", GetTheRealType().Assembly.FullName);
      Assembly netUtilAssembly = Internal.NativeLoader.GetNetUtilAssembly();
      engine.TraceNamedValue("*NetUtilAssembly", netUtilAssembly == null ? "(none)" : netUtilAssembly.FullName);
      engine.TraceNamedValue("*DllVersion", controlUnit == null ? "(none)" : controlUnit.EngineVersion);
      engine.TraceNamedValue("*ThreadId", Thread.CurrentThread.ManagedThreadId);
      engine.TraceNamedValue("*DomainId", AppDomain.CurrentDomain.Id);
      engine.TraceNamedValue("*DomainName", AppDomain.CurrentDomain.FriendlyName);
    }

    [Description("Initialize the Basic Object.")]
    public void Initialize()
    {
      // All initialization runs under the loader's shared lock, so concurrent calls cannot create
      // two engines or connect twice.
      lock (Internal.NativeLoader.LoadLock)
      {
        // Initialize returns at once after a previous success, which makes repeated calls
        // harmless.
        if (_initialized_) return;
        if (engine == null) engine = new Internal.NativeLoader(this);
        // The engine's version is checked before the control unit is built and connected.
        engine.VerifyDllVersion();

        if (controlUnit == null) controlUnit = new CodeUnit.Internal.BasicObject(engine, this);

        bool isIde = (this is IBasicIde);
        // Connect can fail without throwing. On failure the engine and control unit are released
        // and the error text is kept, so later calls report why initialization stopped instead of
        // the component failing at design time.
        bool okay = controlUnit.Connect(isIde, IsInDesignMode(), secretId);

        if (!okay)
        {
          // The error text is read before the engine is released, because it comes from that
          // engine.
          _initIncompleteMsg_ = engine.GetErrorMessage();
          controlUnit.Dispose();
          engine.Detach();
          engine.Release();
          engine = null;
          controlUnit = null;
          return; // the show must go on in VS
        }

        // The host must be set before the Trace calls below, because Trace goes through
        // InvokeMethod, which refuses to run without a host.
        host = controlUnit;

        // Tracing is switched off while the property values are handed over, then the caller's
        // trace level is restored.
        TraceConstants saveTrace = engine.TraceLevel;
        Trace(TraceConstants.None);
        using (new Internal.TracingScope(engine, true))
        {
          engine.OpenScope("*Initialize");
          TraceEnvironment();
          Internal.DefinitionTables.InvokeForEachProperty(TransferProperty, new object[0]); // Hand the child objects over to the control unit.
        }
        Trace(saveTrace);

        // The initializing thread is recorded before the object is marked initialized. Synchronize
        // calls compare against this id.
        _initThreadId_ = Thread.CurrentThread.ManagedThreadId;
        _initialized_ = true;
      }
    }

    [Description("Return True if the Basic Object is initialized.")]
    public bool IsInitialized()
    {
      // Returns false without calling into the host when Connect has not succeeded, instead of
      // letting InvokeMethod fail.
      return host != null && (bool)InvokeMethod(MethCode.IsInitialized);
    }

    [Description("Return True if module is loaded.")]
    public bool IsModuleLoaded(string fileName)
    {
      return (bool)InvokeMethod(MethCode.IsModuleLoaded, fileName);
    }

    [Description("Load a module.")]
    public bool LoadModule(string fileName)
    {
      return (bool)InvokeMethod(MethCode.LoadModule, fileName);
    }

    [Description("Return a macro/module's caption")]
    public string MacroCaption(string fileName)
    {
      return (string)InvokeMethod(MethCode.MacroCaption, fileName);
    }

    [Description("Return a macro/module's code")]
    public string MacroCode(string fileName)
    {
      return (string)InvokeMethod(MethCode.MacroCode, fileName);
    }

    [Description("Gets or create an instance of an object implemented by a module.")]
    public Module ModuleInstance(string fileName, bool createNew)
    {
      return InvokeMethod(MethCode.ModuleInstance, fileName, createNew) as Module;
    }

    [Description("Query.")]
    public Result Query(string command, params object[] args)
    {
      // Because args is an array, the host receives a two-element parms array: the command and
      // then the whole args array as one element.
      return InvokeMethod(MethCode.Query, command, args) as Result;
    }

    [Description("Remove module specific language extensions.")]
    public bool RemoveExtensions(string fileName)
    {
      return (bool)InvokeMethod(MethCode.RemoveExtensions, fileName);
    }

    [Description("Report an error generated by the Handler object.")]
    public bool ReportError(Exception err)
    {
      ErrorException errEx = err as ErrorException;
      // An exception that is not an ErrorException is wrapped in a new Error, so the host always
      // receives an Error object.
      Error error = errEx != null ? errEx.Error : new Error(err);
      return (bool)InvokeMethod(MethCode.ReportError, error);
    }

    [Description("Run a macro by name.")]
    public void RunFile(string fileName)
    {
      InvokeMethod(MethCode.RunFile, fileName);
    }

    [Description("Run this macro text.")]
    public void RunThis(string code)
    {
      InvokeMethod(MethCode.RunThis, code);
    }

    [Description("Send app synchronize message to the remote Basic Control/Object.")]
    public void SendAppSyncMessage(string data, Int32 id)
    {
      // On a Basic-thread object called from another thread, the call is queued to the thread and
      // returns at once. Without a thread, InvokeRequired is never read, so no attached form is
      // needed.
      if (_ibasicThread_ != null && InvokeRequired)
      {
        BeginInvoke(new Action<string, Int32>(SendAppSyncMessage), data, id);
        return;
      }

      if (engine != null)
      {
        // On the initializing thread the call is traced through InvokeMethod. On any other thread
        // it goes straight to the host and skips tracing and the initialization checks. Nothing
        // happens when there is no engine.
        if (Thread.CurrentThread.ManagedThreadId == _initThreadId_)
          InvokeMethod(MethCode.SendAppSyncMessage, data, id);
        else if (host != null)
          host.InvokeMethod(MethCode.SendAppSyncMessage, new object[] { data, id });
      }
    }

    [Description("Set the macro source code in the cache as stale.")]
    public void SetMacroStale(string fileName)
    {
      InvokeMethod(MethCode.SetMacroStale, fileName);
    }

    [Description("Shutdown the basic engine and prepare to disconnect.")]
    public Int32 Shutdown()
    {
      // Without an engine there is nothing to stop, so Ok is returned and closing proceeds.
      if (engine == null) return (Int32)EventReturnConstants.EventResultOk;
      return (Int32)InvokeMethod(MethCode.Shutdown);
    }

    [Description("Return the symbol info")]
    public string SymbolInfo(string fileName, string expr, int index, bool publicOnly)
    {
      return (string)InvokeMethod(MethCode.SymbolInfo, fileName, expr, index, publicOnly);
    }

    [Description("Synchronize with the remote Basic Control/Object.")]
    public void Synchronize(string param, Int32 id)
    {
      if (_ibasicThread_ != null && InvokeRequired)
      {
        BeginInvoke(new Action<string, Int32>(Synchronize), param, id);
        return;
      }

      if (engine != null)
      {
        if (Thread.CurrentThread.ManagedThreadId == _initThreadId_)
          InvokeMethod(MethCode.Synchronize, param, id);
        else if (host != null)
          host.InvokeMethod(MethCode.Synchronize, new object[] { param, id });
      }
    }

    [Description("Return True if the macro/module text is without syntax errors.")]
    public bool SyntaxCheck()
    {
      return (bool)InvokeMethod(MethCode.SyntaxCheck);
    }

    [Description("Set the tracing categories.")]
    public void Trace(TraceConstants categories)
    {
      // The engine's level is set before the host is told, so the trace call that InvokeMethod
      // makes already uses the new categories.
      if (engine == null) Internal.BasicHelpers.ThrowApplicationError("Basic Object has not been initialized.");
      engine.TraceLevel = categories;
      InvokeMethod(MethCode.Trace, new Internal.TraceCategoryFormatter(categories));
    }

    [Description("Unload a module.")]
    public bool UnloadModule(string fileName)
    {
      return (bool)InvokeMethod(MethCode.UnloadModule, fileName);
    }

    public void Wait(double delay)
    {
      InvokeMethod(MethCode.Wait, delay);
    }
    #endregion

    #region Protected Event Invoke

    /// <summary>
    /// Raises the Begin event.
    /// </summary>
    /// <param name="e">An EventArgs that contains the event data.</param>
    protected virtual void OnBegin(EventArgs e)
    {
      // Invokes the delegates.
      EventHandler<EventArgs> handler = eventHandlers[EventCode.Begin] as EventHandler<EventArgs>;
      if (handler != null) handler(this, e);
    }

    protected virtual void OnDebugClear(EventArgs e)
    {
      EventHandler<EventArgs> handler = eventHandlers[EventCode.DebugClear] as EventHandler<EventArgs>;
      if (handler != null) handler(this, e);
    }

    protected virtual void OnDebugPrint(Classic.TextEventArgs e)
    {
      EventHandler<Classic.TextEventArgs> handler = eventHandlers[EventCode.DebugPrint] as EventHandler<Classic.TextEventArgs>;
      if (handler != null) handler(this, e);
    }

    protected virtual void OnDebugTrace(Classic.TextEventArgs e)
    {
      EventHandler<Classic.TextEventArgs> handler = eventHandlers[EventCode.DebugTrace] as EventHandler<Classic.TextEventArgs>;
      if (handler != null) handler(this, e);

      // Besides the local handlers, trace text is forwarded to the thread collection when this
      // object runs on a Basic thread.
      if (BasicThreadCollection != null)
        BasicThreadCollection.OnDebugTrace(_ibasicThread_, e);
    }

    protected virtual void OnDialogIdle(EventArgs e)
    {
      EventHandler<EventArgs> handler = eventHandlers[EventCode.DialogIdle] as EventHandler<EventArgs>;
      if (handler != null) handler(this, e);
    }

    protected virtual void OnDisconnected(EventArgs e)
    {
      EventHandler<EventArgs> handler = eventHandlers[EventCode.Disconnected] as EventHandler<EventArgs>;
      if (handler != null) handler(this, e);
    }

    protected virtual void OnDisconnecting(EventArgs e)
    {
      EventHandler<EventArgs> handler = eventHandlers[EventCode.Disconnecting] as EventHandler<EventArgs>;
      if (handler != null) handler(this, e);
    }

    protected virtual void OnDoEvents(EventArgs e)
    {
      EventHandler<EventArgs> handler = eventHandlers[EventCode.DoEvents] as EventHandler<EventArgs>;
      if (handler != null) handler(this, e);
      // Pumping Windows messages is added only when a form was attached for OnDoEvents. Pending
      // thread callbacks are also processed when a Basic thread exists.
      if (forms_.ContainsKey(ManageConstants.OnDoEvents))
        Internal.BasicHelpers.ProcessMessages();
      if (_ibasicThread_ != null)
        _ibasicThread_.ProcessCallbacksBriefly();
    }

    protected virtual void OnEnd(EventArgs e)
    {
      EventHandler<EventArgs> handler = eventHandlers[EventCode.End] as EventHandler<EventArgs>;
      if (handler != null) handler(this, e);
      // On a Basic thread with an OnEnd form registered, the thread is killed once execution ends
      // if the host reports that no window handle was created.
      if (_ibasicThread_!=null && forms_.ContainsKey(ManageConstants.OnEnd) &&
          !(bool)host.GetProperty(PropCode.IsHandleCreated))
        _ibasicThread_.Kill();
    }

    protected virtual void OnEnterDesignMode(Classic.DesignModeEventArgs e)
    {
      EventHandler<Classic.DesignModeEventArgs> handler = eventHandlers[EventCode.EnterDesignMode] as EventHandler<Classic.DesignModeEventArgs>;
      if (handler != null) handler(this, e);
    }

    protected virtual void OnErrorAlert(EventArgs e)
    {
      EventHandler<EventArgs> handler = eventHandlers[EventCode.ErrorAlert] as EventHandler<EventArgs>;
      if (handler != null) handler(this, e);
    }

    protected virtual void OnErrorLog(Classic.ErrorLogEventArgs e)
    {
      EventHandler<Classic.ErrorLogEventArgs> handler = eventHandlers[EventCode.ErrorLog] as EventHandler<Classic.ErrorLogEventArgs>;
      if (handler != null) handler(this, e);
    }

    protected virtual void OnGetMacroCaption(Classic.GetMacroCaptionEventArgs e)
    {
      EventHandler<Classic.GetMacroCaptionEventArgs> handler = eventHandlers[EventCode.GetMacroCaption] as EventHandler<Classic.GetMacroCaptionEventArgs>;
      if (handler != null) handler(this, e);
    }

    protected virtual void OnHandleError(EventArgs e)
    {
      EventHandler<EventArgs> handler = eventHandlers[EventCode.HandleError] as EventHandler<EventArgs>;
      if (handler != null) handler(this, e);
    }

    protected virtual void OnLeaveDesignMode(Classic.DesignModeEventArgs e)
    {
      EventHandler<Classic.DesignModeEventArgs> handler = eventHandlers[EventCode.LeaveDesignMode] as EventHandler<Classic.DesignModeEventArgs>;
      if (handler != null) handler(this, e);
    }

    protected virtual void OnMacroBegin(Classic.MacroEventArgs e)
    {
      EventHandler<Classic.MacroEventArgs> handler = eventHandlers[EventCode.MacroBegin] as EventHandler<Classic.MacroEventArgs>;
      if (handler != null) handler(this, e);
    }

    protected virtual void OnMacroEnd(Classic.MacroEventArgs e)
    {
      EventHandler<Classic.MacroEventArgs> handler = eventHandlers[EventCode.MacroEnd] as EventHandler<Classic.MacroEventArgs>;
      if (handler != null) handler(this, e);
    }

    protected virtual void OnMapMacroName(Classic.MapMacroNameEventArgs e)
    {
      EventHandler<Classic.MapMacroNameEventArgs> handler = eventHandlers[EventCode.MapMacroName] as EventHandler<Classic.MapMacroNameEventArgs>;
      if (handler != null) handler(this, e);
    }

    protected virtual void OnModalDialog(Classic.ModalDialogEventArgs e)
    {
      EventHandler<Classic.ModalDialogEventArgs> handler = eventHandlers[EventCode.ModalDialog] as EventHandler<Classic.ModalDialogEventArgs>;
      if (handler != null) handler(this, e);
    }

    protected virtual void OnNewInstance(Classic.NewInstanceEventArgs e)
    {
      EventHandler<Classic.NewInstanceEventArgs> handler = eventHandlers[EventCode.NewInstance] as EventHandler<Classic.NewInstanceEventArgs>;
      if (handler != null) handler(this, e);
    }

    protected virtual void OnOverrideModalWindowOwner(Classic.OverrideModalWindowOwnerEventArgs e)
    {
      Form form = null;
      // The registered form's handle is set as the default owner before the handlers run, so a
      // subscriber can still replace it.
      if (forms_.TryGetValue(ManageConstants.OnOverrideModalWindowOwner, out form))
        e.OwnerHandle = form.Handle;
      EventHandler<Classic.OverrideModalWindowOwnerEventArgs> handler = eventHandlers[EventCode.OverrideModalWindowOwner] as EventHandler<Classic.OverrideModalWindowOwnerEventArgs>;
      if (handler != null) handler(this, e);
    }

    protected virtual void OnParseProperties(Classic.ParsePropertiesEventArgs e)
    {
      EventHandler<Classic.ParsePropertiesEventArgs> handler = eventHandlers[EventCode.ParseProperties] as EventHandler<Classic.ParsePropertiesEventArgs>;
      if (handler != null) handler(this, e);
    }

    protected virtual void OnPause(EventArgs e)
    {
      EventHandler<EventArgs> handler = eventHandlers[EventCode.Pause] as EventHandler<EventArgs>;
      if (handler != null) handler(this, e);
    }

    protected virtual void OnPending(EventArgs e)
    {
      EventHandler<EventArgs> handler = eventHandlers[EventCode.Pending] as EventHandler<EventArgs>;
      if (handler != null) handler(this, e);
    }

    protected virtual void OnReadMacro(Classic.ReadMacroEventArgs e)
    {
      EventHandler<Classic.ReadMacroEventArgs> handler = eventHandlers[EventCode.ReadMacro] as EventHandler<Classic.ReadMacroEventArgs>;
      if (handler != null) handler(this, e);
    }

    protected virtual void OnReceivedAppSyncMessage(Classic.ReceivedAppSyncMessageEventArgs e)
    {
      EventHandler<Classic.ReceivedAppSyncMessageEventArgs> handler = eventHandlers[EventCode.ReceivedAppSyncMessage] as EventHandler<Classic.ReceivedAppSyncMessageEventArgs>;
      if (handler != null) handler(this, e);
    }

    protected virtual void OnResume(EventArgs e)
    {
      EventHandler<EventArgs> handler = eventHandlers[EventCode.Resume] as EventHandler<EventArgs>;
      if (handler != null) handler(this, e);
    }

    protected virtual void OnSynchronizing(Classic.SynchronizingEventArgs e)
    {
      EventHandler<Classic.SynchronizingEventArgs> handler = eventHandlers[EventCode.Synchronizing] as EventHandler<Classic.SynchronizingEventArgs>;
      if (handler != null) handler(this, e);
    }

    protected virtual void OnWriteMacro(Classic.WriteMacroEventArgs e)
    {
      EventHandler<Classic.WriteMacroEventArgs> handler = eventHandlers[EventCode.WriteMacro] as EventHandler<Classic.WriteMacroEventArgs>;
      if (handler != null) handler(this, e);
    }
    #endregion Event Invoke

    #region Protected Properties

    /// <summary>
    /// Null when no Basic thread was started. Closing and trace forwarding use that null to pick
    /// the form-driven path.
    /// </summary>
    private IBasicThreadCollection BasicThreadCollection
    {
      get
      {
        if (_ibasicThread_ == null ) return null;
        return _ibasicThread_.BasicThreadCollection;
      }
    }

    #endregion

    #region Internal methods

    /// <summary>
    /// Called from the thread's pump. Ok kills the thread now. Pending starts a 100 ms timer that
    /// kills it later. Handled resets the kill request and returns false. Any other result returns
    /// true without acting.
    /// </summary>
    internal bool TryShutdown()
    {
      int result = Shutdown();
      switch (result)
      {
        case (Int32)EventReturnConstants.EventResultPending:
          // Shutdown is pending, so a 100 ms timer keeps trying to kill the thread until no event
          // is active. The tick that kills the thread disposes the timer.
          System.Windows.Forms.Timer killTimer = new System.Windows.Forms.Timer();
          killTimer.Interval = 100;
          killTimer.Enabled = true;
          killTimer.Tick += OnKillTimerTick;
          break;
        case (Int32)EventReturnConstants.EventResultOk:
          _ibasicThread_.Kill();
          break;
        case (Int32)EventReturnConstants.EventResultHandled:
          _ibasicThread_.ResetKillRequest();
          return false;
      }
      return true;
    }

    internal object InvokeMethod(MethCode methCode, params object[] parms)
    {
      // The message gathers every known cause. For example, with no engine, no host and a stored
      // Connect error E, it reads "Basic Object has not been initialized. E (engine==null)
      // (host==null)".
      if (engine == null || host == null)
      {
        string err = "Basic Object has not been initialized.";
        if (_initIncompleteMsg_ != null)
          err += " " + _initIncompleteMsg_;
        if (engine == null)
          err += " (engine==null)";
        if (host == null)
          err += " (host==null)";
        Internal.BasicHelpers.ThrowApplicationError(err);
      }
      Internal.MethodDefinition methDef = Internal.DefinitionTables.GetMethodDefinition(methCode);
      // The method's trace kind decides whether this call is traced. The scope is disposed even
      // when the host throws.
      using (Internal.TracingScope trace = engine.BeginTrace(methDef.TraceKind))
      {
        try
        {
          if (trace.Tracing)
            engine.TraceMethod(methDef, parms);

          object ret = null;
          switch (methCode)
          {
            // Form attachment is handled locally. It returns null and is never sent to the host.
            case MethCode.AttachToForm:
              ManageForms((Form)parms[0], (ManageConstants)parms[1]);
              break;
            case MethCode.Disconnect:
              if (trace.Tracing)
                engine.TraceArgument("ComObjectCount", engine.ComObjectCount);
              ret = host.InvokeMethod(methCode, parms);
              break;
            // The managed environment is written to the native trace before the host applies the
            // new categories.
            case MethCode.Trace: // Dump C# construction time data to native Trace file
              TraceEnvironment();
              ret = host.InvokeMethod(methCode, parms);
              break;
            default:
              ret = host.InvokeMethod(methCode, parms);
              break;
          }

          // The result is traced only for methods whose definition declares a return type.
          if (methDef.Result != TypeCode.Empty && trace.Tracing)
            engine.TraceResult(ret);
          return ret;
        }
        catch (Exception ex)
        {
          // The exception is traced and then rethrown unchanged, so callers see the host's
          // original error.
          engine.TraceException(ex);
          throw;
        }
      }
    }

    internal object PropGet(PropCode propCode)
    {
      // The engine is created on first property access, so tracing works even before Initialize.
      if (engine == null) engine = new Internal.NativeLoader(this);
      Internal.PropertyDefinition propDef = Internal.DefinitionTables.GetPropertyDefinition(propCode);
      // Before a host exists, only properties with a locally held value can be read. Any other
      // property calls ThrowApplicationError.
      if (host == null && !propertyValues.ContainsKey(propCode))
        Internal.BasicHelpers.ThrowApplicationError(propDef.Name + " Property get is not supported.");
      using (Internal.TracingScope trace = engine.BeginTrace(TraceConstants.Query))
      {
        try
        {
          if (trace.Tracing)
            engine.TraceProperty(propDef, false);
          // A local value takes priority over the host, so properties that TransferProperty did
          // not move keep being served from the table after Initialize.
          object obj = null != propertyValues && propertyValues.ContainsKey(propCode) ?
            propertyValues[propCode] : host.GetProperty(propCode);
          if (trace.Tracing)
            engine.TraceResult(obj);
          return obj;
        }
        catch (Exception ex)
        {
          engine.TraceException(ex);
          throw;
        }
      }
    }

    internal void PropSet(PropCode propCode, object newValue)
    {
      if (engine == null) engine = new Internal.NativeLoader(this);
      Internal.PropertyDefinition propDef = Internal.DefinitionTables.GetPropertyDefinition(propCode);
      // As with PropGet, a property with no local value cannot be set until a host exists.
      if (host == null && !propertyValues.ContainsKey(propCode))
        Internal.BasicHelpers.ThrowApplicationError(propDef.Name + " Property set is not supported.");
      using (Internal.TracingScope trace = engine.BeginTrace(TraceConstants.Action))
      {
        try
        {
          if (trace.Tracing)
            engine.TraceProperty(propDef, true);
          if (trace.Tracing)
            engine.TraceArgument("NewValue", newValue);
          if (propertyValues != null && propertyValues.ContainsKey(propCode))
          {
            // The previous local value is disposed before it is replaced, for example an old Icon
            // when a new one is assigned.
            IDisposable disp = propertyValues[propCode] as IDisposable;
            if (disp != null) disp.Dispose();
            propertyValues[propCode] = newValue;
          }
          else
            host.SetProperty(propCode, newValue);
        }
        catch (Exception ex)
        {
          engine.TraceException(ex);
          throw;
        }
      }
    }
    #endregion

    #region Private Members
    /// <summary>
    /// The setter exists for EventDepthScope, which Fire uses to track callback nesting around each
    /// event.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int EventDepth
    {
      // Careful: Even if not profiling async events, shutdown may occur when the SUI form is closed.
      //    If EventDepth > 0, the SUI Form.Closing handler will return -1 (EventResultPending) and restart the show with a timer.
      get { return _eventDepth_; }
      set { _eventDepth_ = value; }
    }

    /// <summary>
    /// Entry point for engine callbacks. It raises the matching event and then returns parms, with
    /// any handler answers written into fixed slots, so the engine can read the results back.
    /// </summary>
    public virtual object[] Fire(EventCode eventCode, params object[] parms)
    {
      // Before Initialize has connected a host, events are not raised and the parameters come back
      // untouched.
      if (host == null) return parms;

      using (new Internal.EventDepthScope(this)) // increment EventDepth; instanceof BasicNoUIObj guaranteed.
      {
        // Debug trace text bypasses the event definition lookup and tracing, probably so that
        // writing a trace line does not produce more trace lines. It returns null instead of
        // parms.
        if (eventCode == EventCode.DebugTrace)
        {
          OnDebugTrace(new Classic.TextEventArgs((string)parms[0]));
          return null;
        }

        Internal.TraceEntry eventDef = Internal.DefinitionTables.GetEventDefinition(eventCode);
        using (Internal.TracingScope trace = engine.BeginTrace(eventDef.Kind))
        {
          try
          {
            if (trace.Tracing)
              engine.TraceEvent(eventDef, parms);

            // Event codes not listed here raise nothing but are still traced and return parms.
            switch (eventCode)
            {
              case EventCode.Begin:
                OnBegin(new EventArgs());
                break;
              case EventCode.DebugClear:
                OnDebugClear(new EventArgs());
                break;
              case EventCode.DebugPrint:
                OnDebugPrint(new Classic.TextEventArgs((string)parms[0]));
                break;
              case EventCode.DialogIdle:
                OnDialogIdle(new EventArgs());
                break;
              case EventCode.Disconnected:
                OnDisconnected(new EventArgs());
                break;
              case EventCode.Disconnecting:
                OnDisconnecting(new EventArgs());
                break;
              case EventCode.DoEvents:
                OnDoEvents(new EventArgs());
                break;
              case EventCode.End:
                OnEnd(new EventArgs());
                break;
              case EventCode.EnterDesignMode:
                {
                  Classic.DesignModeEventArgs args = new Classic.DesignModeEventArgs();
                  OnEnterDesignMode(args);
                  // A handler's Cancel answer replaces the first parameter. The same is done for
                  // LeaveDesignMode.
                  parms[0] = args.Cancel;
                }
                break;
              case EventCode.ErrorAlert:
                OnErrorAlert(new EventArgs());
                break;
              case EventCode.ErrorLog:
                OnErrorLog(new Classic.ErrorLogEventArgs((int)parms[0]));
                break;
              case EventCode.GetMacroCaption:
                {
                  Classic.GetMacroCaptionEventArgs args = new Classic.GetMacroCaptionEventArgs((string)parms[0]);
                  OnGetMacroCaption(args);
                  parms[0] = args.Caption;
                }
                break;
              case EventCode.HandleError:
                OnHandleError(new EventArgs());
                break;
              case EventCode.LeaveDesignMode:
                {
                  Classic.DesignModeEventArgs args = new Classic.DesignModeEventArgs();
                  OnLeaveDesignMode(args);
                  parms[0] = args.Cancel;
                }
                break;
              case EventCode.MacroBegin:
                OnMacroBegin(new Classic.MacroEventArgs((string)parms[0]));
                break;
              case EventCode.MacroEnd:
                OnMacroEnd(new Classic.MacroEventArgs((string)parms[0]));
                break;
              case EventCode.MapMacroName:
                {
                  Classic.MapMacroNameEventArgs args = new Classic.MapMacroNameEventArgs((string)parms[0], (string)parms[1]);
                  OnMapMacroName(args);
                  // The second slot goes in as the name to map and comes back as the handler's
                  // chosen FileName.
                  parms[1] = args.FileName;
                }
                break;
              case EventCode.ModalDialog:
                OnModalDialog(new Classic.ModalDialogEventArgs((bool)parms[0]));
                break;
              case EventCode.NewInstance:
                {
                  Classic.NewInstanceEventArgs args = new Classic.NewInstanceEventArgs((string)parms[0], (string)parms[1]);
                  OnNewInstance(args);
                  // The third slot carries back the object the handler supplied, or null if it
                  // supplied none.
                  parms[2] = args.Obj;
                }
                break;
              case EventCode.OverrideModalWindowOwner:
                {
                  Classic.OverrideModalWindowOwnerEventArgs args = new Classic.OverrideModalWindowOwnerEventArgs((IntPtr)parms[0]);
                  OnOverrideModalWindowOwner(args);
                  // The first slot returns the owner handle, which is the attached form's handle
                  // unless a handler replaced it.
                  parms[0] = args.OwnerHandle;
                }
                break;
              case EventCode.ParseProperties:
                {
                  Classic.ParsePropertiesEventArgs args = new Classic.ParsePropertiesEventArgs((string)parms[0], (string)parms[1]);
                  OnParseProperties(args);
                  parms[2] = args.Cancel;
                }
                break;
              case EventCode.Pause:
                OnPause(new EventArgs());
                break;
              case EventCode.Pending:
                OnPending(new EventArgs());
                break;
              case EventCode.ReadMacro:
                {
                  Classic.ReadMacroEventArgs args = new Classic.ReadMacroEventArgs((string)parms[0]);
                  OnReadMacro(args);
                  // Slots one to three return the code read, its changed flag and the cancel flag.
                  // Slot zero still holds the macro name.
                  parms[1] = args.Code;
                  parms[2] = args.Changed;
                  parms[3] = args.Cancel;
                }
                break;
              case EventCode.ReceivedAppSyncMessage:
                OnReceivedAppSyncMessage(new Classic.ReceivedAppSyncMessageEventArgs((string)parms[0], (Int32)parms[1]));
                break;
              case EventCode.Resume:
                OnResume(new EventArgs());
                break;
              case EventCode.Synchronizing:
                OnSynchronizing(new Classic.SynchronizingEventArgs((string)parms[0], (Int32)parms[1]));
                break;
              case EventCode.WriteMacro:
                OnWriteMacro(new Classic.WriteMacroEventArgs((string)parms[0], (string)parms[1]));
                break;
            }

            if (trace.Tracing)
              engine.TraceEventResult(eventDef, parms);
            return parms;
          }
          catch (Exception ex)
          {
            engine.TraceException(ex);
            throw;
          }
        }
      }
    }

    /// <summary>
    /// A Basic thread takes precedence over a form attached for ISynchronizeInvoke. When neither
    /// exists, it calls ThrowApplicationError, which names the setup calls needed.
    /// </summary>
    private ISynchronizeInvoke GetSynchronizeInvoke()
    {
      if (_ibasicThread_ != null) return _ibasicThread_;
      Form form = null;
      if (forms_.TryGetValue(ManageConstants.ISynchronizeInvoke, out form)) return form;
      Internal.BasicHelpers.ThrowApplicationError("Basic Object does not have any ISynchronizeInvoke interface available. Call AttachForm or BeginBasicThread first.");
      return null;
    }
    #endregion

    #region ISynchronizeInvoke Members
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("Gets a value indicating whether the caller must call Invoke when calling an object that implements this interface.")]
    public bool InvokeRequired
    {
      // Each ISynchronizeInvoke member here forwards to the target chosen by GetSynchronizeInvoke,
      // so it fails in the same way when neither a thread nor a form is available.
      get { return GetSynchronizeInvoke().InvokeRequired; }
    }

    [Description("Executes the delegate on the main thread that this object executes on.")]
    public IAsyncResult BeginInvoke(Delegate method, params object[] args)
    {
      return GetSynchronizeInvoke().BeginInvoke(method, args);
    }

    [Description("Waits until the process started by calling BeginInvoke completes, and then returns the value generated by the process.")]
    public object EndInvoke(IAsyncResult result)
    {
      return GetSynchronizeInvoke().EndInvoke(result);
    }

    [Description("Executes the delegate on the main thread that this object executes on.")]
    public object Invoke(Delegate method, object[] args)
    {
      return GetSynchronizeInvoke().Invoke(method, args);
    }

    #endregion

    #region Dispose and Destructor

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Only managed disposal runs the teardown. Shutdown and Disconnect come first, then forms,
      // local values, the control unit and components are released, and the engine is released
      // last because the tracing scopes use it.
      if (disposing)
      {
        using (new Internal.TracingScope(engine, true))
        {
          // Shutdown and Disconnect need the host, which only Initialize sets.
          if (engine != null && host != null)
          {
            // The flag is set before Disconnect, so a successful Disconnect does not call Dispose
            // again from inside Dispose.
            _disposed_ = true;
            engine.OpenScope("Dispose");
            Shutdown();
            Disconnect();
          }

          // The form associations are cleared before the table is nulled. This unhooks the close
          // handlers and the retry timer, and makes any later ManageForms call do nothing.
          ManageForms(null, ManageConstants.None);
          forms_ = null;

          // With the host cleared, InvokeMethod, IsInitialized and Fire behave as if the object
          // had never connected.
          host = null;
          DisposeValues();
          propertyValues = null;

          // The control unit is disposed inside its own tracing scope while the engine still
          // exists.
          if (engine != null && controlUnit != null)
          {
            using (new Internal.TracingScope(engine, true))
            {
              engine.OpenScope("*CU.Dispose");
              controlUnit.Dispose();
              controlUnit = null;
            }
          }

          if (_components != null)
          {
            _components.Dispose();
            _components = null;
          }
        }
        // The engine is detached and released outside the tracing scopes that depend on it. A
        // failed Initialize has already cleared it, so this step is skipped then.
        if (engine != null)
        {
          engine.Detach();
          engine.Release();
          engine = null;
        }
      }
      base.Dispose(disposing);
    }
    #endregion

    #region Public methods

    public Assembly GetOwnerAssembly()
    {
      return _ownerAssembly_;
    }
    #endregion
  }
}
