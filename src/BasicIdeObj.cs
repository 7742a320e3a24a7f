namespace FendaLin.Basic
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// Main IDE window component.
    /// </summary>
    /// <seealso cref="IBasicIde"/>
    [ToolboxBitmap(typeof(BasicIdeObj), "cyritia.BasicIdeObj.bmp")]
    [LicenseProvider(typeof(Internal.FendaLinLicenseProvider))]
    public class BasicIdeObj : BasicNoUIObj, IBasicIde, IFire
    {
        #region Members

        /// <summary>
        /// These message and platform codes are passed unchanged to the MacroControl and the engine
        /// in CreateOverlappedWindow.
        /// </summary>
        private const int UsesMonolithic = 3;
        private const int PlatformDefault = 0;
        private const int SetRedraw = 1441;
        private const int CodeString = 1298;
        private const int CodeOpenFile = 1303;
        private const int SetActiveSheetMessage = 1350;
        private const int FindSheetMessage = 1351;

        private IContainer components;

        private MC.Internal.MacroControl macroControl;

        /// <summary>
        /// Stored error for ErrorInfo object.
        /// </summary>
        private Error lastError;

        /// <summary>
        /// Set only for the duration of macroControl.ReportError in ExecuteMenuCommand.
        /// </summary>
        private bool showingError;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicIdeObj"/> class.
        /// </summary>
        public
        BasicIdeObj() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicIdeObj"/> class with the specified container object.
        /// </summary>
        /// <param name="container">This container.</param>
        public
        BasicIdeObj(IContainer container) : base(container)
        {
            InitializeComponent();
        }

        #endregion

        #region Non-Public

        private void
        InitializeComponent()
        {
            components = new Container();
        }

        #endregion

        #region Events

        /// <summary>
        /// The active sheet changed.
        /// </summary>
        [Category("Sheet")]
        [Description("The active sheet changed.")]
        public event EventHandler<EventArgs> ActiveSheetChange
        {
            // Handlers are stored in the shared eventHandlers table under their EventCode.
            // Delegate + and - with a null entry simply add or remove the handler.
            add { eventHandlers[EventCode.ActiveSheetChange] = (EventHandler<EventArgs>)eventHandlers[EventCode.ActiveSheetChange] + value; }
            remove { eventHandlers[EventCode.ActiveSheetChange] = (EventHandler<EventArgs>)eventHandlers[EventCode.ActiveSheetChange] - value; }
        }

        /// <summary>
        /// Adjust the return type text for a method.
        /// </summary>
        [Category("Browser")]
        [Description("Adjust the return type text for a method.")]
        public event EventHandler<Classic.AdjustReturnTypeEventArgs> AdjustReturnType
        {
            add { eventHandlers[EventCode.AdjustReturnType] = (EventHandler<Classic.AdjustReturnTypeEventArgs>)eventHandlers[EventCode.AdjustReturnType] + value; }
            remove { eventHandlers[EventCode.AdjustReturnType] = (EventHandler<Classic.AdjustReturnTypeEventArgs>)eventHandlers[EventCode.AdjustReturnType] - value; }
        }

        /// <summary>
        /// Macro/module text or caption has changed.
        /// </summary>
        [Category("IDE")]
        [Description("Macro/module text or caption has changed.")]
        public event EventHandler<EventArgs> CaptionChange
        {
            add { eventHandlers[EventCode.CaptionChange] = (EventHandler<EventArgs>)eventHandlers[EventCode.CaptionChange] + value; }
            remove { eventHandlers[EventCode.CaptionChange] = (EventHandler<EventArgs>)eventHandlers[EventCode.CaptionChange] - value; }
        }

        /// <summary>
        /// Macro/module text or caption has changed.
        /// </summary>
        [Category("IDE")]
        [Description("Macro/module text or caption has changed.")]
        public event EventHandler<EventArgs> Change
        {
            add { eventHandlers[EventCode.Change] = (EventHandler<EventArgs>)eventHandlers[EventCode.Change] + value; }
            remove { eventHandlers[EventCode.Change] = (EventHandler<EventArgs>)eventHandlers[EventCode.Change] - value; }
        }

        /// <summary>
        /// A sheet is being closed.
        /// </summary>
        [Category("Sheet")]
        [Description("A sheet is being closed.")]
        public event EventHandler<Classic.CloseSheetEventArgs> CloseSheet_
        {
            add { eventHandlers[EventCode.CloseSheet] = (EventHandler<Classic.CloseSheetEventArgs>)eventHandlers[EventCode.CloseSheet] + value; }
            remove { eventHandlers[EventCode.CloseSheet] = (EventHandler<Classic.CloseSheetEventArgs>)eventHandlers[EventCode.CloseSheet] - value; }
        }

        /// <summary>
        /// User is closing the main IDE window.
        /// </summary>
        [Category("IDE")]
        [Description("User is closing the main IDE window.")]
        public event EventHandler<Classic.CloseWindowEventArgs> CloseWindow
        {
            add { eventHandlers[EventCode.CloseWindow] = (EventHandler<Classic.CloseWindowEventArgs>)eventHandlers[EventCode.CloseWindow] + value; }
            remove { eventHandlers[EventCode.CloseWindow] = (EventHandler<Classic.CloseWindowEventArgs>)eventHandlers[EventCode.CloseWindow] - value; }
        }

        /// <summary>
        /// File menu's MRU list has changed.
        /// </summary>
        [Category("IDE")]
        [Description("File menu's MRU list has changed.")]
        public event EventHandler<EventArgs> FileMRUChange
        {
            add { eventHandlers[EventCode.FileMRUChange] = (EventHandler<EventArgs>)eventHandlers[EventCode.FileMRUChange] + value; }
            remove { eventHandlers[EventCode.FileMRUChange] = (EventHandler<EventArgs>)eventHandlers[EventCode.FileMRUChange] - value; }
        }

        /// <summary>
        /// Font changed.
        /// </summary>
        [Category("IDE")]
        [Description("Font changed.")]
        public event EventHandler<EventArgs> FontChanged
        {
            add { eventHandlers[EventCode.FontChanged] = (EventHandler<EventArgs>)eventHandlers[EventCode.FontChanged] + value; }
            remove { eventHandlers[EventCode.FontChanged] = (EventHandler<EventArgs>)eventHandlers[EventCode.FontChanged] - value; }
        }

        /// <summary>
        /// Get additional assembly names to show in the Edit|References dialog.
        /// </summary>
        [Category("IDE")]
        [Description("Get additional assembly names to show in the Edit|References dialog.")]
        public event EventHandler<Classic.GetAssemblyNamesEventArgs> GetAssemblyNames
        {
            add { eventHandlers[EventCode.GetAssemblyNames] = (EventHandler<Classic.GetAssemblyNamesEventArgs>)eventHandlers[EventCode.GetAssemblyNames] + value; }
            remove { eventHandlers[EventCode.GetAssemblyNames] = (EventHandler<Classic.GetAssemblyNamesEventArgs>)eventHandlers[EventCode.GetAssemblyNames] - value; }
        }

        /// <summary>
        /// Gets a macro/module name to open or save.
        /// </summary>
        [Category("IDE")]
        [Description("Gets a macro/module name to open or save.")]
        public event EventHandler<Classic.GetMacroNameEventArgs> GetMacroName
        {
            add { eventHandlers[EventCode.GetMacroName] = (EventHandler<Classic.GetMacroNameEventArgs>)eventHandlers[EventCode.GetMacroName] + value; }
            remove { eventHandlers[EventCode.GetMacroName] = (EventHandler<Classic.GetMacroNameEventArgs>)eventHandlers[EventCode.GetMacroName] - value; }
        }

        /// <summary>
        /// Show help for text (if it is a language extension).
        /// </summary>
        [Category("IDE")]
        [Description("Show help for text (if it is a language extension).")]
        public event EventHandler<Classic.HelpEventArgs> Help
        {
            add { eventHandlers[EventCode.Help] = (EventHandler<Classic.HelpEventArgs>)eventHandlers[EventCode.Help] + value; }
            remove { eventHandlers[EventCode.Help] = (EventHandler<Classic.HelpEventArgs>)eventHandlers[EventCode.Help] - value; }
        }

        /// <summary>
        /// Debug text changed by an evaluation.
        /// </summary>
        [Category("IDE")]
        [Description("Debug text changed by an evaluation.")]
        public event EventHandler<Classic.IdeUpdateEventArgs> IdeUpdate
        {
            add { eventHandlers[EventCode.IdeUpdate] = (EventHandler<Classic.IdeUpdateEventArgs>)eventHandlers[EventCode.IdeUpdate] + value; }
            remove { eventHandlers[EventCode.IdeUpdate] = (EventHandler<Classic.IdeUpdateEventArgs>)eventHandlers[EventCode.IdeUpdate] - value; }
        }

        /// <summary>
        /// One or more menu item's enabled state changed.
        /// </summary>
        [Category("IDE")]
        [Description("One or more menu item's enabled state changed.")]
        public event EventHandler<EventArgs> MenuCommandsEnableChanged
        {
            add { eventHandlers[EventCode.MenuCommandsEnableChanged] = (EventHandler<EventArgs>)eventHandlers[EventCode.MenuCommandsEnableChanged] + value; }
            remove { eventHandlers[EventCode.MenuCommandsEnableChanged] = (EventHandler<EventArgs>)eventHandlers[EventCode.MenuCommandsEnableChanged] - value; }
        }

        /// <summary>
        /// A modal Ide dialog is about to be displayed or has been removed.
        /// </summary>
        [Category("IDE")]
        [Description("A modal Ide dialog is about to be displayed or has been removed.")]
        public event EventHandler<Classic.ModalDialogEventArgs> ModalIdeDialog
        {
            add { eventHandlers[EventCode.ModalIdeDialog] = (EventHandler<Classic.ModalDialogEventArgs>)eventHandlers[EventCode.ModalIdeDialog] + value; }
            remove { eventHandlers[EventCode.ModalIdeDialog] = (EventHandler<Classic.ModalDialogEventArgs>)eventHandlers[EventCode.ModalIdeDialog] - value; }
        }

        /// <summary>
        /// A sheet has been opened.
        /// </summary>
        [Category("Sheet")]
        [Description("A sheet has been opened.")]
        public event EventHandler<Classic.OpenSheetEventArgs> OpenSheet
        {
            add { eventHandlers[EventCode.OpenSheet] = (EventHandler<Classic.OpenSheetEventArgs>)eventHandlers[EventCode.OpenSheet] + value; }
            remove { eventHandlers[EventCode.OpenSheet] = (EventHandler<Classic.OpenSheetEventArgs>)eventHandlers[EventCode.OpenSheet] - value; }
        }

        /// <summary>
        /// Override a menu command issued by the control.
        /// </summary>
        [Category("IDE")]
        [Description("Override a menu command issued by the control.")]
        public event EventHandler<Classic.OverrideMenuCommandEventArgs> OverrideMenuCommand
        {
            add { eventHandlers[EventCode.OverrideMenuCommand] = (EventHandler<Classic.OverrideMenuCommandEventArgs>)eventHandlers[EventCode.OverrideMenuCommand] + value; }
            remove { eventHandlers[EventCode.OverrideMenuCommand] = (EventHandler<Classic.OverrideMenuCommandEventArgs>)eventHandlers[EventCode.OverrideMenuCommand] - value; }
        }

        /// <summary>
        /// Override how type lib help is shown.
        /// </summary>
        [Category("IDE")]
        [Description("Override how type lib help is shown.")]
        public event EventHandler<Classic.OverrideTypeLibHelpEventArgs> OverrideTypeLibHelp
        {
            add { eventHandlers[EventCode.OverrideTypeLibHelp] = (EventHandler<Classic.OverrideTypeLibHelpEventArgs>)eventHandlers[EventCode.OverrideTypeLibHelp] + value; }
            remove { eventHandlers[EventCode.OverrideTypeLibHelp] = (EventHandler<Classic.OverrideTypeLibHelpEventArgs>)eventHandlers[EventCode.OverrideTypeLibHelp] - value; }
        }

        /// <summary>
        /// Selection changed.
        /// </summary>
        [Category("IDE")]
        [Description("Selection changed.")]
        public event EventHandler<EventArgs> SelChange
        {
            add { eventHandlers[EventCode.SelChange] = (EventHandler<EventArgs>)eventHandlers[EventCode.SelChange] + value; }
            remove { eventHandlers[EventCode.SelChange] = (EventHandler<EventArgs>)eventHandlers[EventCode.SelChange] - value; }
        }

        /// <summary>
        /// The form needs to be displayed.
        /// </summary>
        [Category("IDE")]
        [Description("The form needs to be displayed.")]
        public event EventHandler<EventArgs> ShowForm
        {
            add { eventHandlers[EventCode.ShowForm] = (EventHandler<EventArgs>)eventHandlers[EventCode.ShowForm] + value; }
            remove { eventHandlers[EventCode.ShowForm] = (EventHandler<EventArgs>)eventHandlers[EventCode.ShowForm] - value; }
        }

        /// <summary>
        /// Show status bar text.
        /// </summary>
        [Category("IDE")]
        [Description("Show status bar text.")]
        public event EventHandler<Classic.StatusBarEventArgs> StatusBar
        {
            add { eventHandlers[EventCode.StatusBar] = (EventHandler<Classic.StatusBarEventArgs>)eventHandlers[EventCode.StatusBar] + value; }
            remove { eventHandlers[EventCode.StatusBar] = (EventHandler<Classic.StatusBarEventArgs>)eventHandlers[EventCode.StatusBar] - value; }
        }

        /// <summary>
        /// An object module's properties need to be updated.
        /// </summary>
        [Category("IDE")]
        [Description("An object module's properties need to be updated.")]
        public event EventHandler<Classic.UpdatePropertiesEventArgs> UpdateProperties
        {
            add { eventHandlers[EventCode.UpdateProperties] = (EventHandler<Classic.UpdatePropertiesEventArgs>)eventHandlers[EventCode.UpdateProperties] + value; }
            remove { eventHandlers[EventCode.UpdateProperties] = (EventHandler<Classic.UpdatePropertiesEventArgs>)eventHandlers[EventCode.UpdateProperties] - value; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the active macro/module sheet.
        /// </summary>
        [Browsable(false)]
        [Description("Gets or sets the active macro/module sheet.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ActiveSheet
        {
            get { return (int)PropGet(PropCode.ActiveSheet); }
            set { PropSet(PropCode.ActiveSheet, value); }
        }

        /// <summary>
        /// Gets or sets the split mode.
        /// </summary>
        [Category("Behavior")]
        [Browsable(true)]
        [Description("Gets or sets the split mode.")]
        [DefaultValue(false)]
        public bool AlwaysSplit
        {
            get { return (bool)PropGet(PropCode.AlwaysSplit); }
            set { PropSet(PropCode.AlwaysSplit, value); }
        }

        /// <summary>
        /// Gets or sets the module's attribute instancing.
        /// </summary>
        [Browsable(false)]
        [Description("Gets or sets the module's attribute instancing.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public InstancingConstants AttributeInstancing
        {
            get { return (InstancingConstants)PropGet(PropCode.AttributeInstancing); }
            set { PropSet(PropCode.AttributeInstancing, value); }
        }

        /// <summary>
        /// Gets or sets the module's attribute name.
        /// </summary>
        [Browsable(false)]
        [Description("Gets or sets the module's attribute name.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string AttributeName
        {
            get { return (string)PropGet(PropCode.AttributeName); }
            set { PropSet(PropCode.AttributeName, value); }
        }

        /// <summary>
        /// Gets or sets the background color of the normal text.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the background color of the normal text.")]
        [DefaultValue(typeof(SystemColors), "Window")]
        public Color BackColor
        {
            get { return (Color)PropGet(PropCode.BackColor); }
            set { PropSet(PropCode.BackColor, value); }
        }

        /// <summary>
        /// Gets or sets the break point line numbers.
        /// </summary>
        [Browsable(false)]
        [Description("Gets or sets the break point line numbers.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int[] BreakPoints
        {
            get { return (int[])PropGet(PropCode.BreakPoints); }
            set { PropSet(PropCode.BreakPoints, value); }
        }

        /// <summary>
        /// Gets or sets the debug window height.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the debug window height.")]
        [DefaultValue(0)]
        public int DebugHeight
        {
            get { return (int)PropGet(PropCode.DebugHeight); }
            set { PropSet(PropCode.DebugHeight, value); }
        }

        /// <summary>
        /// Gets or sets the default data type for the browser.
        /// </summary>
        [Category("Behavior")]
        [Browsable(true)]
        [Description("Gets or sets the default data type for the browser.")]
        [DefaultValue("")]
        public string DefaultDataType
        {
            get { return (string)PropGet(PropCode.DefaultDataType); }
            set { PropSet(PropCode.DefaultDataType, value); }
        }

        /// <summary>
        /// Gets or sets the edit tool visibility in the toolbar.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the edit tool visibility in the toolbar.")]
        [DefaultValue(true)]
        public bool EditTools
        {
            get { return (bool)PropGet(PropCode.EditTools); }
            set { PropSet(PropCode.EditTools, value); }
        }

        /// <summary>
        /// Gets or sets the enabled flag.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the enabled flag.")]
        [DefaultValue(true)]
        public bool Enabled
        {
            get { return (bool)PropGet(PropCode.Enabled); }
            set { PropSet(PropCode.Enabled, value); }
        }

        /// <summary>
        /// Gets or sets the file change directory mode for open and save.
        /// </summary>
        [Category("Behavior")]
        [Browsable(true)]
        [Description("Gets or sets the file change directory mode for open and save.")]
        [DefaultValue(true)]
        public bool FileChangeDir
        {
            get { return (bool)PropGet(PropCode.FileChangeDir); }
            set { PropSet(PropCode.FileChangeDir, value); }
        }

        /// <summary>
        /// Gets or sets the file directory for open and save.
        /// </summary>
        [Browsable(false)]
        [Description("Gets or sets the file directory for open and save.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string FileDir
        {
            get { return (string)PropGet(PropCode.FileDir); }
            set { PropSet(PropCode.FileDir, value); }
        }

        /// <summary>
        /// Gets or sets the file MRU list.
        /// </summary>
        [Browsable(false)]
        [Description("Gets or sets the file MRU list.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string[] FileMRU
        {
            get { return (string[])PropGet(PropCode.FileMRU); }
            set { PropSet(PropCode.FileMRU, value); }
        }

        /// <summary>
        /// Gets or sets the MRU limit.
        /// </summary>
        [Category("Behavior")]
        [Browsable(true)]
        [Description("Gets or sets the MRU limit.")]
        [DefaultValue(4)]
        public int FileMRULimit
        {
            get { return (int)PropGet(PropCode.FileMRULimit); }
            set { PropSet(PropCode.FileMRULimit, value); }
        }

        /// <summary>
        /// Gets or sets the fix keywords mode.
        /// </summary>
        [Category("Behavior")]
        [Browsable(true)]
        [Description("Gets or sets the fix keywords mode.")]
        [DefaultValue(true)]
        public bool FixKeywords
        {
            get { return (bool)PropGet(PropCode.FixKeywords); }
            set { PropSet(PropCode.FixKeywords, value); }
        }

        /// <summary>
        /// Gets or sets the foreground color of the normal text.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the foreground color of the normal text.")]
        [DefaultValue(typeof(SystemColors), "SystemColors.WindowText")]
        public Color ForeColor
        {
            get { return (Color)PropGet(PropCode.ForeColor); }
            set { PropSet(PropCode.ForeColor, value); }
        }

        /// <summary>
        /// Gets or sets the display font object.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the display font object.")]
        [DefaultValue(null)]
        public Font Font
        {
            get { return (Font)PropGet(PropCode.Font); }
            set { PropSet(PropCode.Font, value); }
        }

        /// <summary>
        /// Gets or sets the popup menu full/small.
        /// </summary>
        [Category("Behavior")]
        [Browsable(true)]
        [Description("Gets or sets the popup menu full/small.")]
        [DefaultValue(false)]
        public bool FullPopupMenu
        {
            get { return (bool)PropGet(PropCode.FullPopupMenu); }
            set { PropSet(PropCode.FullPopupMenu, value); }
        }

        /// <summary>
        /// Gets the window handle.
        /// </summary>
        [Browsable(false)]
        [Description("Gets the window handle.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IntPtr Handle
        {
            get { return (IntPtr)PropGet(PropCode.Handle); }
        }

        /// <summary>
        /// Gets the number of lines in the header.
        /// </summary>
        [Browsable(false)]
        [Description("Gets the number of lines in the header.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int HeaderLineCount
        {
            get { return (int)PropGet(PropCode.HeaderLineCount); }
        }

        /// <summary>
        /// Gets or sets the hide selection flag.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the hide selection flag.")]
        [DefaultValue(false)]
        public bool HideSelection
        {
            get { return (bool)PropGet(PropCode.HideSelection); }
            set { PropSet(PropCode.HideSelection, value); }
        }

        /// <summary>
        /// Gets or sets the window's height.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the window's height.")]
        [DefaultValue(400)]
        public int Height
        {
            get { return (int)PropGet(PropCode.Height); }
            set { PropSet(PropCode.Height, value); }
        }

        /// <summary>
        /// Gets or sets the color of the break point lines.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the color of the break point lines.")]
        [DefaultValue(typeof(System.Drawing.Color), "DarkRed")]
        public Color HighlightBreak
        {
            get { return (Color)PropGet(PropCode.HighlightBreak); }
            set { PropSet(PropCode.HighlightBreak, value); }
        }

        /// <summary>
        /// Gets or sets the color of the built-in keywords.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the color of the built-in keywords.")]
        [DefaultValue(typeof(System.Drawing.Color), "DarkCyan")]
        public Color HighlightBuiltin
        {
            get { return (Color)PropGet(PropCode.HighlightBuiltin); }
            set { PropSet(PropCode.HighlightBuiltin, value); }
        }

        /// <summary>
        /// Gets or sets the color of the comment text.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the color of the comment text.")]
        [DefaultValue(typeof(System.Drawing.Color), "DarkGreen")]
        public Color HighlightComment
        {
            get { return (Color)PropGet(PropCode.HighlightComment); }
            set { PropSet(PropCode.HighlightComment, value); }
        }

        /// <summary>
        /// Gets or sets the color of the error line.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the color of the error line.")]
        [DefaultValue(typeof(System.Drawing.Color), "Red")]
        public Color HighlightError
        {
            get { return (Color)PropGet(PropCode.HighlightError); }
            set { PropSet(PropCode.HighlightError, value); }
        }

        /// <summary>
        /// Gets or sets the color of the exec line.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the color of the exec line.")]
        [DefaultValue(typeof(System.Drawing.Color), "Yellow")]
        public Color HighlightExec
        {
            get { return (Color)PropGet(PropCode.HighlightExec); }
            set { PropSet(PropCode.HighlightExec, value); }
        }

        /// <summary>
        /// Gets or sets the color of the language extensions.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the color of the language extensions.")]
        [DefaultValue(typeof(System.Drawing.Color), "Blue")]
        public Color HighlightExtension
        {
            get { return (Color)PropGet(PropCode.HighlightExtension); }
            set { PropSet(PropCode.HighlightExtension, value); }
        }

        /// <summary>
        /// Gets or sets the color of the reserved keywords.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the color of the reserved keywords.")]
        [DefaultValue(typeof(System.Drawing.Color), "DarkBlue")]
        public Color HighlightReserved
        {
            get { return (Color)PropGet(PropCode.HighlightReserved); }
            set { PropSet(PropCode.HighlightReserved, value); }
        }

        /// <summary>
        /// Gets or sets the color of literal strings.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the color of literal strings.")]
        [DefaultValue(typeof(System.Drawing.Color), "DarkRed")]
        public Color HighlightString
        {
            get { return (Color)PropGet(PropCode.HighlightString); }
            set { PropSet(PropCode.HighlightString, value); }
        }

        /// <summary>
        /// Gets a value indicating whether the object has a handle associated with it.
        /// </summary>
        [Browsable(false)]
        [Description("Gets a value indicating whether the object has a handle associated with it.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsHandleCreated
        {
            get { return (bool)PropGet(PropCode.IsHandleCreated); }
        }

        /// <summary>
        /// Gets or sets the window's left edge.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the window's left edge.")]
        [DefaultValue(0)]
        public int Left
        {
            get { return (int)PropGet(PropCode.Left); }
            set { PropSet(PropCode.Left, value); }
        }

        /// <summary>
        /// Gets or sets the line number mode.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the line number mode.")]
        [DefaultValue(true)]
        public bool LineNumbers
        {
            get { return (bool)PropGet(PropCode.LineNumbers); }
            set { PropSet(PropCode.LineNumbers, value); }
        }

        /// <summary>
        /// Gets or sets the locked flag.
        /// </summary>
        [Category("Behavior")]
        [Browsable(true)]
        [Description("Gets or sets the locked flag.")]
        [DefaultValue(false)]
        public bool Locked
        {
            get { return (bool)PropGet(PropCode.Locked); }
            set { PropSet(PropCode.Locked, value); }
        }

        /// <summary>
        /// Gets the module kind.
        /// </summary>
        [Browsable(false)]
        [Description("Gets the module kind.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ModuleKindConstants ModuleKind
        {
            get { return (ModuleKindConstants)PropGet(PropCode.ModuleKind); }
        }

        /// <summary>
        /// Gets or sets the multiple sheet mode.
        /// </summary>
        [Category("Behavior")]
        [Browsable(true)]
        [Description("Gets or sets the multiple sheet mode.")]
        [DefaultValue(true)]
        public bool MultiSheet
        {
            get { return (bool)PropGet(PropCode.MultiSheet); }
            set { PropSet(PropCode.MultiSheet, value); }
        }

        /// <summary>
        /// Gets or sets the outlining mode.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the outlining mode.")]
        [DefaultValue(true)]
        public bool Outlining
        {
            get { return (bool)PropGet(PropCode.Outlining); }
            set { PropSet(PropCode.Outlining, value); }
        }

        /// <summary>
        /// Gets or sets the object/proc list display mode.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the object/proc list display mode.")]
        [DefaultValue(ProcDisplayModeConstants.ProcBoth)]
        public ProcDisplayModeConstants ProcDisplayMode
        {
            get { return (ProcDisplayModeConstants)PropGet(PropCode.ProcDisplayMode); }
            set { PropSet(PropCode.ProcDisplayMode, value); }
        }

        /// <summary>
        /// Gets the project's sheet count.
        /// </summary>
        [Browsable(false)]
        [Description("Gets the project's sheet count.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ProjectSheetCount
        {
            get { return (int)PropGet(PropCode.ProjectSheetCount); }
        }

        /// <summary>
        /// Gets or sets the project window width.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the project window width.")]
        [DefaultValue(0)]
        public int ProjectWidth
        {
            get { return (int)PropGet(PropCode.ProjectWidth); }
            set { PropSet(PropCode.ProjectWidth, value); }
        }

        /// <summary>
        /// Gets or sets the background color of the selected text.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the background color of the selected text.")]
        [DefaultValue(typeof(System.Drawing.SystemColors), "SystemColors.Highlight")]
        public Color SelBackColor
        {
            get { return (Color)PropGet(PropCode.SelBackColor); }
            set { PropSet(PropCode.SelBackColor, value); }
        }

        /// <summary>
        /// Gets or sets the foreground color of the selected text.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the foreground color of the selected text.")]
        [DefaultValue(typeof(SystemColors), "SystemColors.HighlightText")]
        public Color SelForeColor
        {
            get { return (Color)PropGet(PropCode.SelForeColor); }
            set { PropSet(PropCode.SelForeColor, value); }
        }

        /// <summary>
        /// Gets or sets the selection's length.
        /// </summary>
        [Browsable(false)]
        [Description("Gets or sets the selection's length.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelLength
        {
            get { return (int)PropGet(PropCode.SelLength); }
            set { PropSet(PropCode.SelLength, value); }
        }

        /// <summary>
        /// Gets or sets the selection's starting offset.
        /// </summary>
        [Browsable(false)]
        [Description("Gets or sets the selection's starting offset.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelStart
        {
            get { return (int)PropGet(PropCode.SelStart); }
            set { PropSet(PropCode.SelStart, value); }
        }

        /// <summary>
        /// Gets or sets the selection's text.
        /// </summary>
        [Browsable(false)]
        [Description("Gets or sets the selection's text.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelText
        {
            get { return (string)PropGet(PropCode.SelText); }
            set { PropSet(PropCode.SelText, value); }
        }

        /// <summary>
        /// Gets the sheet count.
        /// </summary>
        [Browsable(false)]
        [Description("Gets the sheet count.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SheetCount
        {
            get { return (int)PropGet(PropCode.SheetCount); }
        }

        /// <summary>
        /// Gets or sets the sort macro names mode.
        /// </summary>
        [Category("Behavior")]
        [Browsable(true)]
        [Description("Gets or sets the sort macro names mode.")]
        [DefaultValue(true)]
        public bool SortSheets
        {
            get { return (bool)PropGet(PropCode.SortSheets); }
            set { PropSet(PropCode.SortSheets, value); }
        }

        /// <summary>
        /// Gets or sets the status line visibility.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the status line visibility.")]
        [DefaultValue(true)]
        public bool StatusVisible
        {
            get { return (bool)PropGet(PropCode.StatusVisible); }
            set { PropSet(PropCode.StatusVisible, value); }
        }

        /// <summary>
        /// Gets the synchronized id.
        /// </summary>
        [Browsable(false)]
        [Description("Gets the synchronized id.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SynchronizedId
        {
            get { return (int)PropGet(PropCode.SynchronizedId); }
        }

        /// <summary>
        /// Gets or sets the synchronizing interval.
        /// </summary>
        [Category("IDE")]
        [Browsable(true)]
        [Description("Gets or sets the synchronizing interval.")]
        [DefaultValue(50)]
        public int SynchronizingInterval
        {
            get { return (int)PropGet(PropCode.SynchronizingInterval); }
            set { PropSet(PropCode.SynchronizingInterval, value); }
        }

        /// <summary>
        /// Gets or sets the tab as spaces mode.
        /// </summary>
        [Category("Behavior")]
        [Browsable(true)]
        [Description("Gets or sets the tab as spaces mode.")]
        [DefaultValue(true)]
        public bool TabAsSpaces
        {
            get { return (bool)PropGet(PropCode.TabAsSpaces); }
            set { PropSet(PropCode.TabAsSpaces, value); }
        }

        /// <summary>
        /// Gets or sets the tab width.
        /// </summary>
        [Category("Behavior")]
        [Browsable(true)]
        [Description("Gets or sets the tab width.")]
        [DefaultValue(4)]
        public int TabWidth
        {
            get { return (int)PropGet(PropCode.TabWidth); }
            set { PropSet(PropCode.TabWidth, value); }
        }

        /// <summary>
        /// Gets or sets the macro/module text.
        /// </summary>
        [Browsable(false)]
        [Description("Gets or sets the macro/module text.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Text
        {
            get { return (string)PropGet(PropCode.Text); }
            set { PropSet(PropCode.Text, value); }
        }

        /// <summary>
        /// Gets or sets the toolbar visibility.
        /// </summary>
        [Category("Behavior")]
        [Browsable(true)]
        [Description("Gets or sets the toolbar visibility.")]
        [DefaultValue(true)]
        public bool ToolbarVisible
        {
            get { return (bool)PropGet(PropCode.ToolbarVisible); }
            set { PropSet(PropCode.ToolbarVisible, value); }
        }

        /// <summary>
        /// Gets or sets the window's top edge.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the window's top edge.")]
        [DefaultValue(0)]
        public int Top
        {
            get { return (int)PropGet(PropCode.Top); }
            set { PropSet(PropCode.Top, value); }
        }

        /// <summary>
        /// Gets or sets the window visibility.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the window visibility.")]
        [DefaultValue(true)]
        public bool Visible
        {
            get { return (bool)PropGet(PropCode.Visible); }
            set { PropSet(PropCode.Visible, value); }
        }

        /// <summary>
        /// Gets or sets the window's width.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the window's width.")]
        [DefaultValue(400)]
        public int Width
        {
            get { return (int)PropGet(PropCode.Width); }
            set { PropSet(PropCode.Width, value); }
        }

        /// <summary>
        /// Gets or sets the window's state.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [Description("Gets or sets the window's state.")]
        [DefaultValue(FormWindowState.Normal)]
        public FormWindowState WindowState
        {
            get { return (FormWindowState)PropGet(PropCode.WindowState); }
            set { PropSet(PropCode.WindowState, value); }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Show the main IDE window.
        /// </summary>
        [Description("Show the main IDE window.")]
        public void
        ActivateWindow()
        {
            InvokeMethod(MethCode.ActivateWindow);
        }

        /// <summary>
        /// Close a sheet.
        /// </summary>
        /// <param name="sheet">Sheet index.</param>
        /// <returns>True or False.</returns>
        [Description("Close a sheet.")]
        public bool
        CloseSheet(int sheet)
        {
            // The sheet index and the result are passed through InvokeMethod unchanged. The cast
            // assumes the method returns a boolean.
            return (bool)InvokeMethod(MethCode.CloseSheet, sheet);
        }

        #region --PT--

        /// <summary>
        /// Copies one designer property from the cached values, or from controlUnit, onto the new
        /// MacroControl. It always returns true, so DefinitionTables visits every property
        /// definition.
        /// </summary>
        private bool
        ApplyProperty(Internal.PropertyDefinition propdef, object[] parms)
        {
            var mc = parms[0] as MC.Internal.MacroControl;

            var scope = parms[1] as Internal.TracingScope;
            // Properties that have no default value for the actual runtime type are skipped. Only
            // properties with a default value are copied across.
            if (!propdef.HasDefaultValue(GetTheRealType()))
                return true;

            // A value set through this object before the window existed takes priority over the
            // value held by controlUnit.
            var val = propertyValues.ContainsKey(propdef.Code) ? propertyValues[propdef.Code] : controlUnit.GetProperty(propdef.Code);

            switch (propdef.Code)
            {
                // These codes are not copied here. Position, size, visibility and window state are
                // passed to CreateWindow and ShowWindow. Changed and Code are replayed after the
                // file has been reopened.
                case PropCode.Changed:
                // The fifteen codes listed before this break are left unchanged on the control by
                // this method.
                case PropCode.Code:
                case PropCode.DesignMode:
                case PropCode.EventMode:
                case PropCode.FileName:
                case PropCode.Height:
                case PropCode.LargeIcon:
                case PropCode.Left:
                case PropCode.SmallIcon:
                case PropCode.TaskbarIcon:
                case PropCode.TaskbarIconMode:
                case PropCode.Top:
                case PropCode.Visible:
                case PropCode.Width:
                case PropCode.WindowState:
                    break;

                // The MRU limit is set before the MRU list. If the list were set first, the
                // previous limit could trim it before the new limit applies. controlUnit, which
                // kept the list, gets the same limit, so the list is as long as the control reads.
                case PropCode.FileMRULimit:
                    mc.SetProperty(propdef.Code, val);
                    controlUnit.SetProperty(propdef.Code, val);
                    mc.SetProperty(PropCode.FileMRU, controlUnit.GetProperty(PropCode.FileMRU));
                    break;

                default:
                    mc.SetProperty(propdef.Code, val);
                    break;
            }

            // Tracing reports the value that was chosen, whether it came from the cache or from
            // controlUnit.
            if (scope.Tracing)
                engine.TraceNamedValue(propdef.Name, val);

            return true;
        }

        #endregion

        /// <summary>
        /// Creates a control's window and its child windows.
        /// </summary>
        [Description("Create the main IDE window.")]
        public void
        CreateOverlappedWindow()
        {
            // This throws when no engine is present. Every later step depends on engine,
            // controlUnit and propertyValues, which the base object sets up.
            if (engine == null)
                Internal.BasicHelpers.ThrowApplicationError("Basic Object has not been initialized.");

            var tflags = engine.TraceLevel;

            // The loader scope and the tracing scope are disposed when the method returns,
            // including the early return when a window already exists.
            using (new Internal.LoaderScope(engine))
            using (var block = new Internal.TracingScope(engine, 0 != (tflags & TraceConstants.Action)))
            {
                if (block.Tracing) engine.OpenScope("CreateOverlappedWindow");

                // A window that already exists is never created again. Because of this, the event
                // handlers that open the window on demand can call this method more than once and
                // it still runs only once.
                if (macroControl != null)
                    return;

                // The window geometry, visibility and state come from the cached property values,
                // not from controlUnit. This has to happen before propertyValues is disposed and
                // set to null further down, so reading them any later would fail.
                int left = (int)propertyValues[PropCode.Left];
                int top = (int)propertyValues[PropCode.Top];
                int width = (int)propertyValues[PropCode.Width];
                int height = (int)propertyValues[PropCode.Height];

                macroControl = new MC.Internal.MacroControl(engine, this);

                // The platform is switched only around CreateWindow and is restored to
                // PlatformDefault with an empty Guid straight afterwards. Any other call made
                // while UsesMonolithic is in effect would run under that platform setting.
                engine.SetIcons(UsesMonolithic, secretId);

                macroControl.CreateWindow(left, top, width, height);

                engine.SetIcons(PlatformDefault, Guid.Empty);

                // Redraw is switched off here and is switched back on at the end of the branch
                // below. Properties are applied, and any file is loaded, before the window paints.
                macroControl.SendMessage(SetRedraw, IntPtr.Zero, new IntPtr(1));

                // Each property definition is passed to ApplyProperty with the new control and the
                // tracing scope. The order of the parms array must match what ApplyProperty reads:
                // the control is at index 0 and the scope at index 1.
                Internal.DefinitionTables.InvokeForEachProperty(ApplyProperty, new object[] { macroControl, block });

                // The changed flag, file name, code and FileTools state are read from controlUnit
                // before it is disposed. After that they can only be replayed from these locals.
                bool changed = (bool)controlUnit.GetProperty(PropCode.Changed);
                string fileName = controlUnit.FileName;
                bool fnempty = string.IsNullOrEmpty(fileName);
                // The code text is fetched only when a file name exists. With no file name, vcode
                // stays null and is never sent.
                string vcode = fnempty ? null : (string)controlUnit.GetProperty(PropCode.Code);
                bool tools = (bool)controlUnit.GetProperty(PropCode.FileTools);

                bool vis = (bool)propertyValues[PropCode.Visible];
                var state = (FormWindowState)propertyValues[PropCode.WindowState];

                // The new control is attached to controlUnit while the unit is still alive. Only
                // after that is host set and the unit disposed.
                macroControl.AttachUnit(controlUnit);

                // Once host is set, Fire no longer returns parms unchanged at its first check.
                // From here on, events reach the handlers in this class.
                host = macroControl;
                // The current DotNetAutoCleanup setting is saved first, and then the feature is
                // turned off on the unit. This way, disposing the unit in the next step does not
                // trigger the cleanup.
                bool savCleanup = (bool)controlUnit.InvokeMethod(MethCode.AddExtension, "$Feature DotNetAutoCleanup", null);
                controlUnit.InvokeMethod(MethCode.AddExtension, "$Feature DotNetAutoCleanup Off", null);

                // After this point controlUnit is null. Any code that reads controlUnit after the
                // window has been created must handle that null.
                controlUnit.Dispose(); // end monolithic mode
                controlUnit = null;

                // propertyValues is set to null here. This is the reason the geometry had to be
                // read at the top of the method. ApplyProperty must also not run after this point.
                DisposeValues();
                propertyValues = null;

                // If the feature was already off before the handover, the new control is also
                // turned off to match. If it was on, the control keeps its own setting.
                if (!savCleanup)
                    macroControl.InvokeMethod(MethCode.AddExtension, "$Feature DotNetAutoCleanup Off", null);

                // When there is no file name, redraw is restored with a single message and no file
                // is reopened in the editor.
                if (fnempty)
                {
                    macroControl.SendMessage(SetRedraw, new IntPtr(1), IntPtr.Zero);
                }
                else
                {
                    macroControl.SendMessage(SetRedraw);
                    macroControl.SendMessage(SetRedraw, IntPtr.Zero, new IntPtr(2));
                    macroControl.SendMessage(SetRedraw, IntPtr.Zero, new IntPtr(3));

                    // The file is reopened in this order: its name, then its code text, then the
                    // file's sheet is found and made active. The sheet returned by FindSheetMessage
                    // is what SetActiveSheetMessage receives, so these two messages must stay
                    // together and in this order.
                    macroControl.SendText(CodeOpenFile, fileName);
                    macroControl.SendText(CodeString, vcode);

                    IntPtr sheet = macroControl.SendText(FindSheetMessage, fileName);
                    macroControl.SendMessage(SetActiveSheetMessage, IntPtr.Zero, sheet);

                    macroControl.SendMessage(SetRedraw, IntPtr.Zero, new IntPtr(4));

                    // The changed flag and FileTools state are set last. Otherwise loading the
                    // text would leave the control marked with whatever state the load produces,
                    // instead of the saved state.
                    macroControl.SetProperty(PropCode.Changed, changed);
                    macroControl.SetProperty(PropCode.FileTools, tools);
                }

                // The window is shown only when Visible was true in the cached values, and it uses
                // the cached WindowState. If it is not visible, the window is created but stays
                // hidden.
                if (vis)
                    macroControl.SetWindowState(state);
            }
        }

        /// <summary>
        /// Execute the menu command (if it is enabled).
        /// </summary>
        /// <param name="cmdId">Menu command id.</param>
        /// <returns>True or False.</returns>
        [Description("Execute the menu command (if it is enabled).")]
        public bool
        ExecuteMenuCommand(CommandConstants cmdId)
        {
            // ShowError is handled here only when a window exists, an error is stored, and no
            // error is already being shown. The showingError flag prevents a nested ShowError
            // request from recursing into ShowError. In every other case the command goes through
            // the normal method path.
            if (cmdId == CommandConstants.ShowError && macroControl != null && !showingError && lastError != null)
            {
                showingError = true;
                macroControl.ReportError(lastError);
                // The flag is reset without try/finally. If ReportError throws, showingError stays
                // true and later ShowError requests go through InvokeMethod instead.
                showingError = false;

                return true;
            }

            return (bool)InvokeMethod(MethCode.ExecuteMenuCommand, cmdId);
        }

        /// <summary>
        /// Find or create a procedure.
        /// </summary>
        /// <param name="procName">Procedure name.</param>
        [Description("Find or create a procedure.")]
        public void
        FindOrCreateProc(string procName)
        {
            InvokeMethod(MethCode.FindOrCreateProc, procName);
        }

        /// <summary>
        /// Return a macro/module's sheet number.
        /// </summary>
        /// <param name="fileName">Path to file.</param>
        /// <returns>Sheet number.</returns>
        [Description("Return a macro/module's sheet number.")]
        public int
        FindSheet(string fileName)
        {
            return (int)InvokeMethod(MethCode.FindSheet, fileName);
        }

        /// <summary>
        /// Return the index for the first char in a line.
        /// </summary>
        /// <param name="line">Line number.</param>
        /// <returns>Index to first char in the line.</returns>
        [Description("Return the index for the first char in a line.")]
        public int
        IndexFromLine(int line)
        {
            return (int)InvokeMethod(MethCode.IndexFromLine, line);
        }

        /// <summary>
        /// Return the index for the point.
        /// </summary>
        /// <param name="x">X point.</param>
        /// <param name="y">Y point.</param>
        /// <returns>Index to char at the point.</returns>
        [Description("Return the index for the point.")]
        public int
        IndexFromPoint(int x, int y)
        {
            return (int)InvokeMethod(MethCode.IndexFromPoint, x, y);
        }

        /// <summary>
        /// Return True if the menu command is checked.
        /// </summary>
        /// <param name="cmdId">Menu command id.</param>
        /// <returns>True or False.</returns>
        [Description("Return True if the menu command is checked.")]
        public bool
        IsMenuCommandChecked(CommandConstants cmdId)
        {
            return (bool)InvokeMethod(MethCode.IsMenuCommandChecked, cmdId);
        }

        /// <summary>
        /// Return True if the menu command is enabled.
        /// </summary>
        /// <param name="cmdId">Menu command id.</param>
        /// <returns>True or False.</returns>
        [Description("Return True if the menu command is enabled.")]
        public bool
        IsMenuCommandEnabled(CommandConstants cmdId)
        {
            return (bool)InvokeMethod(MethCode.IsMenuCommandEnabled, cmdId);
        }

        /// <summary>
        /// Return the line number of the line containing the char at the index.
        /// </summary>
        /// <param name="index">Char index.</param>
        /// <returns>Line number.</returns>
        [Description("Return the line number of the line containing the char at the index.")]
        public int
        LineFromIndex(int index)
        {
            return (int)InvokeMethod(MethCode.LineFromIndex, index);
        }

        /// <summary>
        /// Select the sheet for the next operation.
        /// </summary>
        /// <param name="sheet">Sheet index.</param>
        /// <returns>True or False.</returns>
        [Description("Select the sheet for the next operation.")]
        public bool
        SelectSheet(int sheet)
        {
            return (bool)InvokeMethod(MethCode.SelectSheet, sheet);
        }

        #endregion

        #region Event Processing Methods

        /// <summary>
        /// Raises the <see cref='ActiveSheetChange'/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void
        OnActiveSheetChange(EventArgs e)
        {
            EventHandler<EventArgs> evt = eventHandlers[EventCode.ActiveSheetChange] as EventHandler<EventArgs>;
            if (evt != null)
            {
                evt(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref='AdjustReturnType'/> event.
        /// </summary>
        /// <param name="e">An <see cref="Classic.AdjustReturnTypeEventArgs"/> that contains the event data.</param>
        protected virtual void
        OnAdjustReturnType(Classic.AdjustReturnTypeEventArgs e)
        {
            EventHandler<Classic.AdjustReturnTypeEventArgs> evt = eventHandlers[EventCode.AdjustReturnType] as EventHandler<Classic.AdjustReturnTypeEventArgs>;
            if (evt != null)
            {
                evt(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref='CaptionChange'/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void
        OnCaptionChange(EventArgs e)
        {
            Form form;
            // When a form is registered for caption changes, its title is updated from the
            // control's current caption before the host handlers run. macroControl is read
            // directly here, so this path assumes the window exists.
            if (forms_.TryGetValue(ManageConstants.OnCaptionChange, out form))
                form.Text = (string)macroControl.GetProperty(PropCode.Caption);

            EventHandler<EventArgs> evt = eventHandlers[EventCode.CaptionChange] as EventHandler<EventArgs>;
            if (evt != null)
            {
                evt(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref='Change'/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void
        OnChange(EventArgs e)
        {
            EventHandler<EventArgs> evt = eventHandlers[EventCode.Change] as EventHandler<EventArgs>;
            if (evt != null)
            {
                evt(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref='CloseSheet_'/> event.
        /// </summary>
        /// <param name="e">An <see cref="Classic.CloseSheetEventArgs"/> that contains the event data.</param>
        protected virtual void
        OnCloseSheet(Classic.CloseSheetEventArgs e)
        {
            EventHandler<Classic.CloseSheetEventArgs> evt = eventHandlers[EventCode.CloseSheet] as EventHandler<Classic.CloseSheetEventArgs>;
            if (evt != null)
            {
                evt(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref='CloseWindow'/> event.
        /// </summary>
        /// <param name="e">An <see cref="Classic.CloseWindowEventArgs"/> that contains the event data.</param>
        protected virtual void
        OnCloseWindow(Classic.CloseWindowEventArgs e)
        {
            // When a form is registered for window closing and the basic thread is alive and not
            // being killed, the close becomes a shutdown attempt. The result of TryShutdown
            // decides whether the window is minimized instead of closed, and the host handlers are
            // not raised on this path.
            if (GetBasicThread() != null && !GetBasicThread().InKill &&
                forms_.ContainsKey(ManageConstants.OnCloseWindow))
            {
                e.MinimizeWindow = TryShutdown();
            }
            else
            {
                EventHandler<Classic.CloseWindowEventArgs> evt = eventHandlers[EventCode.CloseWindow] as EventHandler<Classic.CloseWindowEventArgs>;
                if (evt != null)
                {
                    evt(this, e);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref='BasicNoUIObj.ErrorAlert'/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void
        OnErrorAlert(EventArgs e)
        {
            // With a registered error-alert form and no window yet, the window is created and the
            // stored lastError is shown. This must run while Fire still holds that error, before
            // it is restored.
            if (forms_.ContainsKey(ManageConstants.OnErrorAlert) && !IsHandleCreated)
            {
                CreateOverlappedWindow();
                ExecuteMenuCommand(CommandConstants.ShowError);
            }

            base.OnErrorAlert(e);
        }

        /// <summary>
        /// Raises the <see cref='FileMRUChange'/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void
        OnFileMRUChange(EventArgs e)
        {
            EventHandler<EventArgs> evt = eventHandlers[EventCode.FileMRUChange] as EventHandler<EventArgs>;
            if (evt != null)
            {
                evt(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref='FontChanged'/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void
        OnFontChanged(EventArgs e)
        {
            EventHandler<EventArgs> evt = eventHandlers[EventCode.FontChanged] as EventHandler<EventArgs>;
            if (evt != null)
            {
                evt(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref='GetAssemblyNames'/> event.
        /// </summary>
        /// <param name="e">An <see cref="Classic.GetAssemblyNamesEventArgs"/> that contains the event data.</param>
        protected virtual void
        OnGetAssemblyNames(Classic.GetAssemblyNamesEventArgs e)
        {
            EventHandler<Classic.GetAssemblyNamesEventArgs> evt = eventHandlers[EventCode.GetAssemblyNames] as EventHandler<Classic.GetAssemblyNamesEventArgs>;
            if (evt != null)
            {
                evt(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref='GetMacroName'/> event.
        /// </summary>
        /// <param name="e">An <see cref="Classic.GetMacroNameEventArgs"/> that contains the event data.</param>
        protected virtual void
        OnGetMacroName(Classic.GetMacroNameEventArgs e)
        {
            EventHandler<Classic.GetMacroNameEventArgs> evt = eventHandlers[EventCode.GetMacroName] as EventHandler<Classic.GetMacroNameEventArgs>;
            if (evt != null)
            {
                evt(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref='Help'/> event.
        /// </summary>
        /// <param name="e">An <see cref="Classic.HelpEventArgs"/> that contains the event data.</param>
        protected virtual void
        OnHelp(Classic.HelpEventArgs e)
        {
            EventHandler<Classic.HelpEventArgs> evt = eventHandlers[EventCode.Help] as EventHandler<Classic.HelpEventArgs>;
            if (evt != null)
            {
                evt(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref='IdeUpdate'/> event.
        /// </summary>
        /// <param name="e">An <see cref="Classic.IdeUpdateEventArgs"/> that contains the event data.</param>
        protected virtual void
        OnIdeUpdate(Classic.IdeUpdateEventArgs e)
        {
            EventHandler<Classic.IdeUpdateEventArgs> evt = eventHandlers[EventCode.IdeUpdate] as EventHandler<Classic.IdeUpdateEventArgs>;
            if (evt != null)
            {
                evt(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref='MenuCommandsEnableChanged'/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void
        OnMenuCommandsEnableChanged(EventArgs e)
        {
            EventHandler<EventArgs> evt = eventHandlers[EventCode.MenuCommandsEnableChanged] as EventHandler<EventArgs>;
            if (evt != null)
            {
                evt(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref='BasicNoUIObj.ModalDialog'/> event.
        /// </summary>
        /// <param name="e">An <see cref="Classic.ModalDialogEventArgs"/> that contains the event data.</param>
        protected override void
        OnModalDialog(Classic.ModalDialogEventArgs e)
        {
            // While a script's modal dialog is displayed, the IDE window is disabled, and it is
            // enabled again when the dialog is removed. This is done only when the window exists,
            // because setting Enabled goes to the control.
            if (forms_.ContainsKey(ManageConstants.OnModalDialog) && IsHandleCreated)
            {
                Enabled = !e.Displayed;
            }

            base.OnModalDialog(e);
        }

        /// <summary>
        /// Raises the <see cref='ModalIdeDialog'/> event.
        /// </summary>
        /// <param name="e">An <see cref="Classic.ModalDialogEventArgs"/> that contains the event data.</param>
        protected virtual void
        OnModalIdeDialog(Classic.ModalDialogEventArgs e)
        {
            Form form;
            if (forms_.TryGetValue(ManageConstants.OnModalIdeDialog, out form))
            {
                // The registered form is disabled for as long as an IDE modal dialog is shown, so
                // the user cannot interact with it underneath.
                form.Enabled = !e.Displayed;
            }

            EventHandler<Classic.ModalDialogEventArgs> evt = eventHandlers[EventCode.ModalIdeDialog] as EventHandler<Classic.ModalDialogEventArgs>;
            if (evt != null)
            {
                evt(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref='OpenSheet'/> event.
        /// </summary>
        /// <param name="e">An <see cref="Classic.OpenSheetEventArgs"/> that contains the event data.</param>
        protected virtual void
        OnOpenSheet(Classic.OpenSheetEventArgs e)
        {
            EventHandler<Classic.OpenSheetEventArgs> evt = eventHandlers[EventCode.OpenSheet] as EventHandler<Classic.OpenSheetEventArgs>;
            if (evt != null)
            {
                evt(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref='OverrideMenuCommand'/> event.
        /// </summary>
        /// <param name="e">An <see cref="Classic.OverrideMenuCommandEventArgs"/> that contains the event data.</param>
        protected virtual void
        OnOverrideMenuCommand(Classic.OverrideMenuCommandEventArgs e)
        {
            EventHandler<Classic.OverrideMenuCommandEventArgs> evt = eventHandlers[EventCode.OverrideMenuCommand] as EventHandler<Classic.OverrideMenuCommandEventArgs>;
            if (evt != null)
            {
                evt(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref='OverrideTypeLibHelp'/> event.
        /// </summary>
        /// <param name="e">An <see cref="Classic.OverrideTypeLibHelpEventArgs"/> that contains the event data.</param>
        protected virtual void
        OnOverrideTypeLibHelp(Classic.OverrideTypeLibHelpEventArgs e)
        {
            EventHandler<Classic.OverrideTypeLibHelpEventArgs> evt = eventHandlers[EventCode.OverrideTypeLibHelp] as EventHandler<Classic.OverrideTypeLibHelpEventArgs>;
            if (evt != null)
            {
                evt(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref='BasicNoUIObj.Pause_'/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void
        OnPause(EventArgs e)
        {
            // When a script pauses and no window exists yet, the window is created and brought to
            // the front before the base pause handling runs.
            if (forms_.ContainsKey(ManageConstants.OnPause) && !IsHandleCreated)
            {
                CreateOverlappedWindow();
                ActivateWindow();
            }

            base.OnPause(e);
        }

        /// <summary>
        /// Raises the <see cref='SelChange'/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void
        OnSelChange(EventArgs e)
        {
            EventHandler<EventArgs> evt = eventHandlers[EventCode.SelChange] as EventHandler<EventArgs>;
            if (evt != null)
            {
                evt(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref='ShowForm'/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void
        OnShowForm(EventArgs e)
        {
            // Unlike the pause and error paths, this one does not check IsHandleCreated.
            // CreateOverlappedWindow returns early when a window already exists, so calling it
            // again only activates the window.
            if (forms_.ContainsKey(ManageConstants.OnShowForm))
            {
                CreateOverlappedWindow();
                ActivateWindow();
            }

            EventHandler<EventArgs> evt = eventHandlers[EventCode.ShowForm] as EventHandler<EventArgs>;
            if (evt != null)
            {
                evt(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref='BasicNoUIObj.Special1Print'/> event.
        /// </summary>
        /// <param name="e">An <see cref="Classic.TextEventArgs"/> that contains the event data.</param>
        protected virtual void
        OnSpecial1Print(Classic.TextEventArgs e)
        {
            EventHandler<Classic.TextEventArgs> evt = eventHandlers[EventCode.Special1Print] as EventHandler<Classic.TextEventArgs>;
            if (evt != null)
            {
                evt(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref='StatusBar'/> event.
        /// </summary>
        /// <param name="e">An <see cref="Classic.StatusBarEventArgs"/> that contains the event data.</param>
        protected virtual void
        OnStatusBar(Classic.StatusBarEventArgs e)
        {
            EventHandler<Classic.StatusBarEventArgs> evt = eventHandlers[EventCode.StatusBar] as EventHandler<Classic.StatusBarEventArgs>;
            if (evt != null)
            {
                evt(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref='UpdateProperties'/> event.
        /// </summary>
        /// <param name="e">An <see cref="Classic.UpdatePropertiesEventArgs"/> that contains the event data.</param>
        protected virtual void
        OnUpdateProperties(Classic.UpdatePropertiesEventArgs e)
        {
            EventHandler<Classic.UpdatePropertiesEventArgs> evt = eventHandlers[EventCode.UpdateProperties] as EventHandler<Classic.UpdatePropertiesEventArgs>;
            if (evt != null)
            {
                evt(this, e);
            }
        }

#endregion

#region Fire Events

        /// <summary>
        /// Fire an event.
        /// </summary>
        /// <param name="eventCode">ID code for the event.</param>
        /// <param name="parms">Array of event parameters.</param>
        /// <returns>Modified array of event parameters.</returns>
        [Description("Fire an event.")]
        public override object[]
        Fire(EventCode eventCode, params object[] parms)
        {
            // Until the window has been created and host set, every event is returned to the
            // caller with its parameters unchanged. No handler runs and no trace is written.
            if (host == null)
                return parms;

            switch (eventCode)
            {
                // These codes are handled entirely by the base class. The local switch below never
                // sees them, so IdeUpdate is routed there even though this class declares an
                // IdeUpdate event.
                case EventCode.Begin:
                case EventCode.DebugClear:
                case EventCode.DebugPrint:
                case EventCode.DebugTrace:
                case EventCode.Disconnected:
                case EventCode.Disconnecting:
                case EventCode.DoEvents:
                case EventCode.End:
                case EventCode.EnterDesignMode:
                case EventCode.ErrorLog:
                case EventCode.GetMacroCaption:
                case EventCode.HandleError:
                case EventCode.IdeUpdate:
                case EventCode.LeaveDesignMode:
                case EventCode.MacroBegin:
                case EventCode.MacroEnd:
                case EventCode.MapMacroName:
                case EventCode.ModalDialog:
                case EventCode.NewInstance:
                case EventCode.OverrideModalWindowOwner:
                case EventCode.ParseProperties:
                case EventCode.Pause:
                case EventCode.Pending:
                case EventCode.ReadMacro:
                case EventCode.Resume:
                    return base.Fire(eventCode, parms);
            }

            // The scope tracks how deeply events are nested for the whole dispatch. That includes
            // the menu command that may be posted after the switch.
            using (new Internal.EventDepthScope(this))
            {
                var eventDef = Internal.DefinitionTables.GetEventDefinition(eventCode);

                using (var block = engine.BeginTrace(eventDef.Kind))
                {
                    try
                    {
                        if (block.Tracing) engine.TraceEvent(eventDef, parms);

                        // Each case reads its inputs from fixed positions in parms and writes the
                        // handler's results back into later positions. The caller reads the same
                        // array, so the position numbers are part of the contract with the engine.
                        switch (eventCode)
                        {
                            case EventCode.AdjustReturnType:
                                var adjustReturnTypeArgs = new Classic.AdjustReturnTypeEventArgs(
                                    (string)parms[0], (string)parms[1], (string)parms[2]);
                                OnAdjustReturnType(adjustReturnTypeArgs);
                                // Index 2 is both an input and an output. A handler that leaves
                                // ReturnType unchanged passes the original text straight back.
                                parms[2] = adjustReturnTypeArgs.ReturnType;
                                break;

                            case EventCode.ActiveSheetChange:
                                OnActiveSheetChange(new EventArgs());
                                break;

                            case EventCode.Change:
                                OnChange(new EventArgs());
                                break;

                            case EventCode.CaptionChange:
                                OnCaptionChange(new EventArgs());
                                break;

                            case EventCode.CloseSheet:
                                var closeSheetArgs = new Classic.CloseSheetEventArgs(
                                    (int)parms[0]);
                                OnCloseSheet(closeSheetArgs);
                                // Cancel is written back at index 1, so the caller always receives
                                // this array with at least two elements.
                                parms[1] = closeSheetArgs.Cancel;
                                break;

                            case EventCode.CloseWindow:
                                var closeWindowArgs = new Classic.CloseWindowEventArgs();
                                OnCloseWindow(closeWindowArgs);
                                parms[0] = closeWindowArgs.MinimizeWindow;
                                break;

                            case EventCode.ErrorAlert:
                                // The previous error is restored after the alert. A nested
                                // ErrorAlert that arrives while ShowError is open then does not
                                // leave the outer call with the inner error. An empty parms array,
                                // or a first element that is not an Error, stores null.
                                var prev = lastError; // for reentrant calls
                                lastError = (parms.Length == 0) ? null : parms[0] as Error;
                                OnErrorAlert(new EventArgs());
                                lastError = prev;
                                break;

                            case EventCode.FileMRUChange:
                                OnFileMRUChange(new EventArgs());
                                break;

                            case EventCode.FontChanged:
                                OnFontChanged(new EventArgs());
                                break;

                            case EventCode.GetAssemblyNames:
                                var assemblyNamesArgs = new Classic.GetAssemblyNamesEventArgs();
                                OnGetAssemblyNames(assemblyNamesArgs);
                                parms[0] = assemblyNamesArgs.AssemblyNames;
                                break;

                            case EventCode.GetMacroName:
                                var macroNameArgs = new Classic.GetMacroNameEventArgs(
                                    (bool)parms[0], (string)parms[1], (string)parms[2], (string)parms[3]);
                                OnGetMacroName(macroNameArgs);
                                parms[3] = macroNameArgs.FileName;
                                // The chosen file name replaces the input at index 3, and the
                                // Handled flag goes to index 4.
                                parms[4] = macroNameArgs.Handled;
                                break;

                            case EventCode.Help:
                                var helpArgs = new Classic.HelpEventArgs(
                                    (string)parms[0]);
                                OnHelp(helpArgs);
                                parms[1] = helpArgs.Cancel;
                                break;

                            case EventCode.MenuCommandsEnableChanged:
                                OnMenuCommandsEnableChanged(new EventArgs());
                                break;

                            case EventCode.ModalIdeDialog:
                                OnModalIdeDialog(new Classic.ModalDialogEventArgs(
                                    (bool)parms[0]));
                                break;

                            case EventCode.OpenSheet:
                                OnOpenSheet(new Classic.OpenSheetEventArgs(
                                    (int)parms[0]));
                                break;

                            case EventCode.OverrideMenuCommand:
                                var menuCommandArgs = new Classic.OverrideMenuCommandEventArgs(
                                    (CommandConstants)parms[0]);

                                // The handler is skipped while a menu is modal. In that case
                                // Cancel keeps its initial value, and that value decides the
                                // posted command below.
                                if (!host.IsMenuModal())
                                    OnOverrideMenuCommand(menuCommandArgs);

                                parms[1] = menuCommandArgs.Cancel;
                                break;

                            case EventCode.OverrideTypeLibHelp:
                                var typeLibHelpArgs = new Classic.OverrideTypeLibHelpEventArgs(
                                    (string)parms[0], (int)parms[1]);
                                OnOverrideTypeLibHelp(typeLibHelpArgs);
                                parms[2] = typeLibHelpArgs.Cancel;
                                break;

                            case EventCode.ReceivedAppSyncMessage:
                                OnReceivedAppSyncMessage(new Classic.ReceivedAppSyncMessageEventArgs(
                                    (string)parms[0], (int)parms[1]));
                                break;

                            case EventCode.SelChange:
                                OnSelChange(new EventArgs());
                                break;

                            case EventCode.ShowForm:
                                OnShowForm(new EventArgs());
                                break;

                            case EventCode.Special1Print:
                                OnSpecial1Print(new Classic.TextEventArgs(
                                    (string)parms[0]));
                                break;

                            case EventCode.StatusBar:
                                var statusBarArgs = new Classic.StatusBarEventArgs(
                                    (string)parms[0], (bool)parms[1]);
                                OnStatusBar(statusBarArgs);
                                parms[2] = statusBarArgs.Handled;
                                break;

                            case EventCode.Synchronizing:
                                OnSynchronizing(new Classic.SynchronizingEventArgs(
                                    (string)parms[0], (int)parms[1]));
                                break;

                            case EventCode.UpdateProperties:
                                var updatePropertiesArgs = new Classic.UpdatePropertiesEventArgs(
                                    (string)parms[0], (string)parms[1]);
                                OnUpdateProperties(updatePropertiesArgs);
                                parms[1] = updatePropertiesArgs.Properties;
                                break;

                            case EventCode.WriteMacro:
                                var writeMacroArgs = new Classic.WriteMacroEventArgs(
                                    (string)parms[0], (string)parms[1]);
                                OnWriteMacro(writeMacroArgs);
                                parms[2] = writeMacroArgs.Cancel;
                                break;
                        }

                        if (block.Tracing) engine.TraceEventResult(eventDef, parms);
                    }
                    catch (Exception e)
                    {
                        // Every exception is traced and then rethrown unchanged. In that case
                        // TraceEventResult is not reached and the posted menu command does not run.
                        engine.TraceException(e);
                        throw;
                    }
                }

                // All menus on a macintosh are modal, meaning selecting a menu
                //   item blocks the thread. so you cannot process execute
                //   inside the OverrideMenuCommand event.
                // This kludge will generate a post event.
                if (eventCode == EventCode.OverrideMenuCommand && !(bool)parms[1])
                    InvokeMethod(MethCode.ExecuteMenuCommand, parms[0]);
            }

            return parms;
        }

        #endregion

        #region Base Overrides

        /// <summary>
        /// This protected method is called by the Dispose method to release resources for the Basic object and its components.
        /// The method can be called multiple times. The method ignores subsequent calls.
        /// </summary>
        /// <param name="disposing">True to explicitly release resources.</param>
        protected override void
        Dispose(bool disposing)
        {
            // The engine is traced only while disposing is true. The TracingScope is created even
            // when engine is null, and only the OpenScope call is guarded.
            if (disposing)
            {
                using (new Internal.TracingScope(engine, true))
                {
                    if (engine != null) engine.OpenScope("Dispose");

                    if (macroControl != null)
                    {
                        using (new Internal.TracingScope(engine, true))
                        {
                            if (engine != null) engine.OpenScope("*MC.Dispose");

                            // The control is shut down before it is disposed, and the field is set
                            // to null. This lets later checks such as Fire, ExecuteMenuCommand and
                            // CreateOverlappedWindow see that no window exists.
                            macroControl.ResetHandle(true);
                            macroControl.Dispose();
                            macroControl = null;
                        }
                    }

                    if (components != null)
                    {
                        components.Dispose();
                        components = null;
                    }
                }

                lastError = null;
                // engine is cleared only after the window has been shut down, because the shutdown
                // and its trace still use it.
                engine = null;
            }

            // The base class is always called, whatever the value of disposing, so its own
            // resources are released as well.
            base.Dispose(disposing);
        }

        #endregion
    }
}
