/*
 * Defines the public constant sets that the Basic engine's host interface and settings use: flag
 * sets for which host callbacks are managed and which trace categories are active, code enums
 * naming each method and property reachable through the generic invoke and property calls, and
 * plain choice enums for module kind, procedure display and taskbar icon mode. Flag enums combine
 * with bitwise OR, while the two code enums end in a Max member that counts the codes before it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FendaLin.Basic {
  /// <summary>
  /// Each named flag after None holds its own bit, Disconnecting as bit 0 and then 1 &lt;&lt; 1
  /// through 1 &lt;&lt; 12, so masks combine by OR: OnEnd | OnPause is 32 | 2048 = 2080. All is
  /// int.MaxValue, which sets bits 0 to 30 and so tests true against every named flag.
  /// </summary>
  [Description("Manage category constants.")]
  [Flags()]
  public enum ManageConstants : int {
    /// <summary>Manage no categories.</summary>
    [Description("No management.")] None = 0,

    /// <summary>Manage form closing or thread exiting.</summary>
    [Description("Manage form closing or thread exiting.")]
    Disconnecting = 1,

    /// <summary>Manage ISynchronizeInvoke interface.</summary>
    [Description("Manage ISynchronizeInvoke interface.")]
    ISynchronizeInvoke = 1 << 1,

    /// <summary>Manage OnCaptionChange method calls.</summary>
    [Description("Manage OnCaptionChange method.")]
    OnCaptionChange = 1 << 2,

    /// <summary>Manage OnCloseWindow method calls.</summary>
    [Description("Manage OnCloseWindow method.")]
    OnCloseWindow = 1 << 3,

    /// <summary>Manage OnDoEvents method calls.</summary>
    [Description("Manage OnDoEvents method.")]
    OnDoEvents = 1 << 4,

    /// <summary>Manage OnEnd method calls.</summary>
    [Description("Manage OnEnd method.")]
    OnEnd = 1 << 5,

    /// <summary>Manage OnErrorAlert method calls.</summary>
    [Description("Manage OnErrorAlert method.")]
    OnErrorAlert = 1 << 6,

    /// <summary>Manage OnFileExit method calls.</summary>
    [Description("Manage OnFileExit method.")]
    OnFileExit = 1 << 7,

    /// <summary>Manage OnModalDialog method calls.</summary>
    [Description("Manage OnModalDialog method.")]
    OnModalDialog = 1 << 8,

    /// <summary>Manage OnModalIdeDialog method calls.</summary>
    [Description("Manage OnModalIdeDialog method.")]
    OnModalIdeDialog = 1 << 9,

    /// <summary>Manage OnOverrideModalWindowOwner method calls.</summary>
    [Description("Manage OnOverrideModalWindowOwner method.")]
    OnOverrideModalWindowOwner = 1 << 10,

    /// <summary>Manage OnPause method calls.</summary>
    [Description("Manage OnPause method.")]
    OnPause = 1 << 11,

    /// <summary>Manage OnShowForm method calls.</summary>
    [Description("Manage OnShowForm method.")]
    OnShowForm = 1 << 12,

    /// <summary>Manage all categories.</summary>
    [Description("Manage all categories.")]
    All = int.MaxValue,
  }
  //-----------------------------------------------------------------------------

  public enum MethCode : int {
    /// <summary>
    /// Values come from declaration order starting at 0, so ActivateWindow is 0 and Wait is 51;
    /// inserting or reordering a member shifts the number of every member after it.
    /// </summary>
    ActivateWindow,
    AddExtension,
    AddExtensionObject,
    AddExtensionObjectWithEvents,
    AddExtensionWithEvents,
    AddImports,
    AddReference,
    AddSafeReference,
    AddScriptableReference,
    Assign,
    AttachToForm,
    CloseSheet,
    CreateHandler,
    CreateHandlers,
    CreateInstance,
    CreateOverlappedWindow,
    Disconnect,
    Evaluate,
    EvaluateObject,
    EvaluateVariant,
    ExecuteMenuCommand,
    FindOrCreateProc,
    FindSheet,
    IndexFromLine,
    IndexFromPoint,
    Initialize,
    IsInitialized,
    IsMenuCommandChecked,
    IsMenuCommandEnabled,
    IsModuleLoaded,
    LineFromIndex,
    LoadModule,
    MacroCaption,
    MacroCode,
    MergeMenu,
    MergeMenuStrip,
    ModuleInstance,
    Query,
    RemoveExtensions,
    ReportError,
    RunFile,
    RunThis,
    SendAppSyncMessage,
    SelectSheet,
    SetMacroStale,
    Shutdown,
    SymbolInfo,
    Synchronize,
    SyntaxCheck,
    Trace,
    UnloadModule,
    Wait,

    /// <summary>
    /// Max follows the 52 real codes and equals 52, giving their count for sizing tables indexed by
    /// code or bounding loops over them.
    /// </summary>
    Max,
  }
  //-----------------------------------------------------------------------------

  [Description("Basic module kind constants.")]
  public enum ModuleKindConstants {
    /// <summary>
    /// Kinds carry explicit numbers: the module kinds run 0 to 3, while Project is -1, outside that
    /// range.
    /// </summary>
    [Description("Macro.")]
    Macro = 0,

    [Description("Code module.")]
    Code = 1, 

    [Description("Object module.")]
    Object = 2, 

    [Description("Class module.")]
    Class = 3, 

    [Description("Project.")]
    Project = -1, 
  }
  //-----------------------------------------------------------------------------


  public enum PropCode : int {
    /// <summary>
    /// As with MethCode, position sets the value, from ActiveSheet at 0 to WindowState at 102; the
    /// list is not strictly alphabetical (StatusVisible follows SynchronizingInterval), so find a
    /// value by counting its position.
    /// </summary>
    ActiveSheet,
    AlwaysSplit,
    AttributeInstancing,
    AttributeName,
    BackColor,
    BlockedKeywords,
    BorderStyle,
    BreakPoints,
    Caption,
    Changed,
    Code,
    DebugHeight,
    DefaultDataType,
    DefaultMacroName,
    DefaultObjectName,
    DefaultProjectName,
    DesignMode,
    DesignModeVisible,
    EditOnly,
    EditTools,
    Enabled,
    Error,
    ErrorFile,
    ErrorHelpContext,
    ErrorHelpFile,
    ErrorInnerException,
    ErrorLimit,
    ErrorLine,
    ErrorNumber,
    ErrorOffset,
    ErrorSource,
    ErrorText,
    EventMode,
    FileChangeDir,
    FileDesc,
    FileDir,
    FileExt,
    FileMenuVisible,
    FileMRU,
    FileMRULimit,
    FileName,
    FileTools,
    FixKeywords,
    Font,
    ForeColor,
    FullPopupMenu,
    Handle,
    HeaderLineCount,
    HelpFilePath,
    HelpMenuVisible,
    Height,
    HiddenCode,
    HideSelection,
    HighlightBreak,
    HighlightBuiltin,
    HighlightComment,
    HighlightError,
    HighlightExec,
    HighlightExtension,
    HighlightReserved,
    HighlightString,
    InEvent,
    IsHandleCreated,
    LargeIcon,
    Left,
    LineNumbers,
    Locked,
    ModuleKind,
    MultiSheet,
    NegotiateMenus,
    Outlining,
    Pause,
    ProcDisplayMode,
    ProjectMode,
    ProjectSheetCount,
    ProjectWidth,
    Run,
    Sandboxed,
    SandboxRules,
    SelBackColor,
    SelForeColor,
    SelLength,
    SelStart,
    SelText,
    SheetCount,
    SmallIcon,
    SortSheets,
    Synchronized,
    SynchronizedEdit,
    SynchronizedId,
    SynchronizingInterval,
    StatusVisible,
    TabAsSpaces,
    TabWidth,
    TaskbarIcon,
    TaskbarIconMode,
    Text,
    ToolbarVisible,
    Top,
    VirtualFileSystem,
    Visible,
    Width,
    WindowState,

      /// <summary>
      /// Max comes after the 103 property codes and equals 103.
      /// </summary>
      Max
  }
  //-----------------------------------------------------------------------------

  [Description("Display proc mode.")]
    public enum ProcDisplayModeConstants : int {
        /// <summary>
        /// Explicit values 0 to 2 fix the stored number for each display mode.
        /// </summary>
        [Description("Neither")]
        ProcNone = 0,

        [Description("Proc only")]
        ProcOnly = 1, 

        [Description("Both")]
        ProcBoth = 2, 
    }
    //-----------------------------------------------------------------------------

  [Description("Taskbar icon mode.")]
  public enum TaskbarIconModeConstants {
    /// <summary>
    /// Only the first member is numbered; the rest follow as 1 to 7, so IconPauseSysmenuPause is 5.
    /// Values 0 to 3 leave the system menu empty and step the taskbar choice through none, Pause,
    /// End and both.
    /// </summary>
    [Description("Taskbar none, sysmenu none.")] 
    IconNoneSysmenuNone = 0,

    [Description("Taskbar Pause, sysmenu none.")]
    IconPauseSysmenuNone,

    [Description("Taskbar End, sysmenu none.")]
    IconEndSysmenuNone,

    [Description("Taskbar both, sysmenu none.")]
    IconBothSysmenuNone,

    /// <summary>
    /// From here the system menu shows entries too; without a Flags attribute each value names one
    /// whole combination rather than bits to OR.
    /// </summary>
    [Description("Taskbar none, sysmenu both.")]
    IconNoneSysmenuBoth,

    [Description("Taskbar Pause, sysmenu Pause.")]
    IconPauseSysmenuPause,

    [Description("Taskbar End, sysmenu End.")]
    IconEndSysmenuEnd,

    [Description("Taskbar both, sysmenu both.")]
    IconBothSysmenuBoth
  }
  //-----------------------------------------------------------------------------

  /// <remarks>
  /// <para>
  /// Combinations are allowed.
  /// </para>
  /// </remarks>
  [Description("Basic trace category constants.")]
  [Flags()]
  public enum TraceConstants {
    /// <summary>
    /// Named categories sit on bits 0x1 to 0x8 plus 0x40 and 0x80, so Action | Query is 0x3; All is
    /// 0xFF, every bit of the low byte.
    /// </summary>
    [Description("No tracing.")]
    None = 0x0,

    [Description("Trace action calls. Property let or method calls.")]
    Action = 0x1,

    [Description("Trace query calls. Property get calls or non-action method calls.")]
    Query = 0x2,

    [Description("Trace action event calls.")]
    ActionEvent = 0x4,

    [Description("Trace query event calls.")]
    QueryEvent = 0x8,

    [Description("Trace internal activity of the Basic engine.")]
    Internal = 0x40,

    [Description("Trace execution of Basic code.")]
    Execution = 0x80,

    [Description("Trace all calls.")]
    All = 0xFF
  }
  //-----------------------------------------------------------------------------
}
