/*
 * Hosts a native BASIC editor and debugger window inside a Windows Forms control and turns the
 * native side's callbacks into ordinary .NET events. Property values are kept in the properties_
 * table until the window handle exists. They are then pushed into the native control through mc_
 * and the table is emptied, so later reads and writes go straight to the native side; in design
 * mode they are copied back when the window is destroyed. Public methods go through CallMethod and
 * properties through PropGet and PropSet, each wrapped in a trace scope from basic_. The native
 * side calls Fire with an argument array, which builds typed event args, runs the matching On
 * method and writes handler results back into array slots for the caller to read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using FendaLin.Basic.Classic;
using FendaLin.Basic.Internal;
using FendaLin.Basic.MC.Internal;
using HelpEventArgs = FendaLin.Basic.Classic.HelpEventArgs;

namespace FendaLin.Basic
{   /// <summary>
    /// Windows Forms control that hosts the BASIC macro editor and debugger.
    /// </summary>
    [LicenseProvider(typeof(FendaLinLicenseProvider))]
    [ToolboxBitmap(typeof(BasicIdeCtl), "cyritia.BasicIdeCtl.bmp")]
    public class BasicIdeCtl : Control, IBasicNoUI, IBasicIde, IFire, IOwnerAssemblyProvider
    {
        /// <summary>
        /// Standard Win32 message ids that WndProc intercepts: destruction triggers the property
        /// read-back and handle reset, and cursor requests are answered by the native editor.
        /// </summary>
        private const int WM_DESTROY = 0x0002;
        private const int WM_SETCURSOR = 0x0020;
        /// <summary>
        /// Message codes passed to mc_.SendMessage, ReadText and SendText; their numbers have to
        /// match what the native editor window handles, so they are not interchangeable with the
        /// Win32 ids above.
        /// </summary>
        private const int McSetRedraw = 1441;
        private const int McMouseDown = 1436;
        private const int McSetCursor = 1438;
        private const int McVersionString = 1368;
        private const int McStatusText = 1424;

        /// <summary>
        /// Designer container created in InitializeComponent and disposed, then nulled, in Dispose.
        /// </summary>
        private IContainer? components = null;
        /// <summary>
        /// Native loader created in the constructor with this control as owner; it supplies
        /// tracing, icon registration, version checks, Detach and Release. Dispose nulls the field
        /// before calling Release, so any later null check sees the control as torn down.
        /// </summary>
        private NativeLoader? basic_ = null;
        /// <summary>
        /// Wrapper around the native editor window that every property read, property write, method
        /// call and message send goes through; built on basic_ in the constructor and disposed and
        /// nulled in Dispose.
        /// </summary>
        private MacroControl? mc_ = null;
        /// <summary>
        /// Exists only while some form is registered under the Disconnecting category;
        /// PurgeCategory creates it disabled and disposes it again when that registration is
        /// dropped.
        /// </summary>
        private System.Windows.Forms.Timer? _shutdownTimer = null;
        /// <summary>
        /// Set only by AttachBasicThread; BasicThreadCollection derives from it, and OnDebugTrace
        /// forwards traces through it when it is present.
        /// </summary>
        private IBasicThread? basicThread_ = null;
        /// <summary>
        /// Maps each single-bit ManageConstants category to the one form that category applies to;
        /// registering a new form for a category replaces the old one. Dispose sets it to null,
        /// after which PurgeCategories returns at once.
        /// </summary>
        internal Dictionary<ManageConstants, Form> forms_ = new();
        /// <summary>
        /// Makes CompleteHandleCreation run its body once per control instance, even though both
        /// CreateHandle and OnCreateControl call it; nothing resets it.
        /// </summary>
        private bool handleCreated_ = false;
        /// <summary>
        /// Set after the native host is initialized outside design mode, and cleared by a
        /// successful Disconnect. While false, Fire returns its arguments untouched, so no events
        /// reach handlers; HandleWindowDestroy also uses it to tell whether Disconnect was skipped.
        /// </summary>
        private bool hostLoaded_ = false;
        /// <summary>
        /// Set only on the design-mode path of CompleteHandleCreation; HandleWindowDestroy uses it
        /// to copy native property values back into properties_ before the handle goes away.
        /// </summary>
        private bool handleActive_ = false;
        /// <summary>
        /// Value assigned through the Secret property; SendMessageRegister hands it to
        /// basic_.SetIcons only outside design mode.
        /// </summary>
        private Guid secret_ = Guid.Empty;
        /// <summary>
        /// Handler chains keyed by EventCode; each event's add and remove accessors and its On
        /// method index this same table.
        /// </summary>
        private Hashtable eventHandlers_ = new();
        /// <summary>
        /// Cached property values keyed by PropCode. It holds the type's defaults from construction
        /// until handle creation, is empty while the native window is live, and is refilled on
        /// design-mode destruction. PropGet and PropSet prefer this cache whenever it has the key.
        /// </summary>
        private Hashtable? properties_ = null;
        /// <summary>
        /// Backing field for EventDepth, which is public and read and written with no checks.
        /// </summary>
        private int eventDepth_ = 0;
        /// <summary>
        /// Holds the caller of the constructor only while LicenseManager.Validate runs; the
        /// constructor clears it again right after, so GetOwnerAssembly returns it only during
        /// validation.
        /// </summary>
        private Assembly declaringAssembly;

        /// <summary>
        /// Returns typeof(BasicIdeCtl) rather than GetType(), so a subclass still validates the
        /// license, looks up default values and traces under this type's entries in
        /// DefinitionTables.
        /// </summary>
        internal static Type GetTheRealType() { return typeof(BasicIdeCtl); }
        
        /// <summary>
        /// Initializes a new instance of the BasicIdeCtl class (ctr).
        /// </summary>
        /// <remarks>
        /// <para>
        /// The constructor calls the LicenseManager to validate the license.
        /// </para>
        /// </remarks>
        public BasicIdeCtl()
        {
            // Captured before Validate so GetOwnerAssembly, part of IOwnerAssemblyProvider, can
            // report the constructing assembly while the license check runs.
            declaringAssembly = Assembly.GetCallingAssembly()!;
            // Validation comes before any native object is created, so a failed license throws
            // before basic_ or mc_ exist.
            LicenseManager.Validate(GetTheRealType(), this);
            declaringAssembly = null!;
            // mc_ is built on basic_, so the loader has to exist first.
            basic_ = new(this);
            mc_ = new(basic_, this);
            // Seeds the cache with the type's default values; until the handle exists, PropGet and
            // PropSet work only for codes present in this table.
            properties_ = DefinitionTables.GetDefaultValues(GetTheRealType());

            InitializeComponent();
        }

        #region // Member Methods

        /// <summary>
        /// Sets the control's name and a default size of 464 by 320 pixels and creates the
        /// components container.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            Name = "BasicIdeCtl";
            Size = new System.Drawing.Size(464, 320);
        }

        /// <summary>
        /// Disposes every cached value that implements IDisposable, such as fonts or icons, and
        /// then empties the table. The table stays allocated, so PropGet falls through to the
        /// native control for every code afterwards, and it throws while no handle exists.
        /// </summary>
        private void DisposeOfProperties()
        {
            if (properties_ != null)
            {
                foreach (object obj in properties_.Values)
                {
                    // Values held elsewhere by the caller are disposed too, because the cache is
                    // treated as the owner of whatever it holds.
                    if (obj is IDisposable)
                    {
                        ((IDisposable)obj!).Dispose();
                    }
                }

                properties_!.Clear();
            }
        }

        /// <summary>
        /// Callback for DefinitionTables.InvokeForEachProperty that copies one property from the
        /// live native control into the cache, and only when the property has a default value for
        /// this type. It always returns true.
        /// </summary>
        private bool SetImplementationPropertyValue(PropertyDefinition propdef, object[] parms)
        {
            if (propdef.HasDefaultValue(GetTheRealType()))
            {
                // Reads the current value from the native window, which therefore has to exist at
                // this point; HandleWindowDestroy calls this before mc_.ResetHandle.
                object? propval = mc_!.GetProperty(propdef.Code);
                // Hashtable.Add throws on a duplicate key, so the cache has to be empty here, as
                // SetBasicPropertyValues leaves it after handle creation.
                properties_!.Add(propdef.Code, propval!);
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the cache from the native control so property values survive handle
        /// destruction; nothing happens once basic_ or properties_ is null, as after Dispose.
        /// </summary>
        private void SetImplementationPropertyValues()
        {
            if (basic_ != null && properties_ != null)
            {
                DefinitionTables.InvokeForEachProperty(new DefinitionTables.ForEach(SetImplementationPropertyValue), new object[0]);
            }
        }

        /// <summary>
        /// Callback that pushes one cached value into the native control and traces its name and
        /// value. Only properties with a default value for this type are handled, matching what the
        /// constructor loaded and what SetImplementationPropertyValue reads back. It always returns
        /// true.
        /// </summary>
        private bool SetBasicPropertyValue(PropertyDefinition propdef, object[] parms)
        {
            if (propdef.HasDefaultValue(GetTheRealType()))
            {
                // Indexing a Hashtable with a missing key yields null, so a defaulted property
                // that was absent from the table is sent to the native side as null.
                object? propVal = properties_![propdef.Code];
                mc_!.SetProperty(propdef.Code, propVal!);
                basic_!.TraceNamedValue(propdef.Name, propVal!);
            }

            return true;
        }

        /// <summary>
        /// Transfers the whole cache into the freshly created native window and then empties it,
        /// switching later property traffic from the cache to the native control.
        /// </summary>
        private void SetBasicPropertyValues()
        {
            if (basic_ != null && properties_ != null)
            {
                // Paired McSetRedraw messages bracket the bulk property transfer: the first
                // carries an lParam of 1, the second uses SendMessage's default arguments.
                mc_!.SendMessage(McSetRedraw, IntPtr.Zero, new IntPtr(1));
                DefinitionTables.InvokeForEachProperty(new DefinitionTables.ForEach(SetBasicPropertyValue), new object[0]);
                mc_.SendMessage(McSetRedraw);
                // Must run after the transfer loop: once the cache is empty, PropGet and PropSet
                // route to mc_ instead of the table.
                DisposeOfProperties();
            }
        }

        /// <summary>
        /// Writes identifying facts to the trace: control type, its assembly, an optional helper
        /// assembly, the native library's version string, and the current thread and application
        /// domain. It runs at initialization and again whenever Trace is called through CallMethod.
        /// </summary>
        private void TraceEnvironment()
        {
            basic_!.TraceNamedValue("*Type", GetTheRealType().ToString());
            basic_.TraceNamedValue("*Assembly", GetTheRealType().Assembly.FullName!);
            Assembly? netUtilAssembly = NativeLoader.GetNetUtilAssembly();
            // GetNetUtilAssembly may return null, in which case the literal "(none)" is traced
            // instead of a name.
            basic_.TraceNamedValue("*NetUtilAssembly", (netUtilAssembly == null) ? "(none)" : netUtilAssembly!.FullName!);

            // ReadText asks the native window for text, so a live handle is needed at this point.
            string dllVersion = mc_!.ReadText(McVersionString)!;
            basic_!.TraceNamedValue("*DllVersion", dllVersion);
            basic_.TraceNamedValue("*ThreadId", Thread.CurrentThread.ManagedThreadId);
            basic_.TraceNamedValue("*DomainId", AppDomain.CurrentDomain.Id);
            basic_.TraceNamedValue("*DomainName", AppDomain.CurrentDomain.FriendlyName);
        }

        /// <summary>
        /// Finishes connecting the native side the first time a handle exists. Stored properties
        /// are traced and pushed in; then, outside design mode, the host and editor are initialized
        /// and the IDE menus are merged into the nearest containing form. In design mode it only
        /// marks handleActive_ so the values get read back when the window is destroyed.
        /// </summary>
        private void CompleteHandleCreation()
        {
            if (!handleCreated_)
            {
                handleCreated_ = true;
                // The trace pipe is connected before the tracing scope opens, so the environment
                // and property traces below have somewhere to go.
                basic_!.ConnectTracePipe();
                using (new TracingScope(basic_!, true))
                {
                    basic_!.OpenScope("*Initialize");
                    TraceEnvironment();
                    // Pushes cached values before the host is initialized, so the editor starts
                    // with the designer or code-set values.
                    SetBasicPropertyValues();
                }

                if (!IsInDesignMode())
                {
                    // Set before initialization, so events raised while the host, editor and menus
                    // are being set up already reach Fire's handlers.
                    hostLoaded_ = true;
                    // The four initialization calls run in this order: IDE, language engine, host,
                    // editor.
                    mc_!.InitializeIDE();
                    mc_!.InitializeBasic();
                    mc_!.InitializeHost(true);
                    mc_!.InitializeEditor();
                    // If no font came through the property transfer, a fixed 10-point monospaced
                    // font is assigned so the editor always has one.
                    if (mc_!.GetFont() == null)
                    {
                        mc_!.SetFont(new System.Drawing.Font("Courier New", 10f));
                    }

                    mc_!.SendMessage(McSetRedraw, IntPtr.Zero, new IntPtr(1));
                    Form? form = null;

                    // Walks up the parent chain and acts only on the first Form found; every
                    // branch inside the if ends in break.
                    for (Control? control = Parent; control != null; control = control.Parent)
                    {
                        if (control is Form)
                        {
                            form = ((Form)control)!;
                            // Registers that form for every ManageConstants category at once; this
                            // goes through CallMethod, which handles AttachToForm in managed code
                            // via PurgeCategories.
                            AttachToForm(form, ManageConstants.All);

                            // Menus are not merged when the form is embedded in another control
                            // without being an MDI child, or when NegotiateMenus is off. The cast
                            // throws if the native NegotiateMenus value is not a bool.
                            if ((form.IsMdiChild == false && form.Parent != null) || (bool)mc_!.GetProperty(PropCode.NegotiateMenus)! == false)
                            {
                                break;
                            }

                            // Creates a MenuStrip only when the form has neither a classic Menu
                            // nor a MainMenuStrip, so an existing menu is merged into rather than
                            // replaced.
                            if (form.Menu == null && form.MainMenuStrip == null)
                            {
                                MenuStrip menuStrip = new();
                                if (form.IsMdiChild)
                                {
                                    // An MDI child's strip is left undocked rather than docked to
                                    // the top of the child form.
                                    menuStrip.Dock = DockStyle.None;
                                }
                                form.MainMenuStrip = menuStrip;
                                form.Controls.Add(menuStrip);
                            }

                            // A classic MainMenu takes priority over a MenuStrip when the form has
                            // both.
                            if (form.Menu != null)
                            {
                                MergeMenu(form.Menu, true);
                            }
                            else
                            {
                                MergeMenuStrip(form.MainMenuStrip, true);
                            }
                            break;
                        }
                    }

                    mc_.SendMessage(McSetRedraw);
                }
                else
                {
                    // Only reached in design mode; the host stays unloaded there, so Fire drops
                    // all events.
                    handleActive_ = true;
                }
            }
        }

        /// <summary>
        /// Passes a mode number and a Guid to basic_.SetIcons just before the window handle is
        /// created: the Secret value outside design mode and an empty Guid in the designer.
        /// SendMessageUnregister calls SetIcons again with zero once creation is done.
        /// </summary>
        private void SendMessageRegister()
        {
            basic_!.SetIcons(
                IsInDesignMode() ? 1 : 3,
                IsInDesignMode() ? Guid.Empty : secret_
            );
        }

        /// <summary>
        /// Undoes the registration once base.CreateHandle has returned, and outside design mode
        /// calls InitializeHost(true) again after the handle exists.
        /// </summary>
        private void SendMessageUnregister()
        {
            basic_!.SetIcons(0, Guid.Empty);
            if (!IsInDesignMode())
            {
                mc_!.InitializeHost(true);
            }
        }

        /// <summary>
        /// Runs on WM_DESTROY. It warns when the handle goes away while the host is still loaded,
        /// copies design-mode values back into the cache, and detaches mc_ from the dying handle.
        /// </summary>
        private void HandleWindowDestroy()
        {
            // hostLoaded_ is still true only when Disconnect was never called successfully; the
            // message box appears only while tracing is enabled.
            if (hostLoaded_ && basic_ != null && basic_.IsTraceEnabled())
            {
                MessageBox.Show(
                    "Handle destroyed before Disconnect has been called.",
                    "BasicIdeCtl: Application Usage Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand
                );
            }

            // Reads the values back only in design mode, where handleActive_ is set, and clears
            // the flag so a second destroy does not copy again.
            if (handleActive_)
            {
                SetImplementationPropertyValues();
                handleActive_ = false;
            }

            if (mc_ != null)
            {
                mc_.ResetHandle(false);
            }
        }

        /// <summary>
        /// Finds the designer site from the containing form, else from the parent, else from this
        /// control, and falls back to Control.DesignMode when none has a site. The containing
        /// form's site decides, so a control placed on a form that is open in a designer counts as
        /// in design mode.
        /// </summary>
        private bool IsInDesignMode()
        {
            Form? form = FindForm();
            ISite site = form != null ? form.Site : ((Parent != null ? Parent.Site : Site)!);
            return (site != null) ? site.DesignMode : DesignMode;
        }

        /// <summary>
        /// Reports whether a native window exists; PropGet, PropSet, Trace and OnEnabledChanged use
        /// it to decide whether the native side can be reached.
        /// </summary>
        private bool IsHwndActive()
        {
            return IsHandleCreated;
        }

        #endregion

        #region // Instance Events

        /// <summary>
        /// The active sheet changed.
        /// </summary>
        [Category("Sheet")]
        [Description("The active sheet changed.")]
        public event EventHandler<EventArgs>? ActiveSheetChange
        {
            // Each event's handler chain is stored in eventHandlers_ under its EventCode. A missing
            // key reads as null, which Delegate.Combine and Delegate.Remove accept.
            add { eventHandlers_![EventCode.ActiveSheetChange] = (EventHandler<EventArgs>)Delegate.Combine((EventHandler<EventArgs>)eventHandlers_[EventCode.ActiveSheetChange]!, value)!; }
            // Removing a handler that was never added leaves the chain as it was; removing the
            // last one stores null, and each On method's type test then treats the event as having
            // no handlers.
            remove { eventHandlers_![EventCode.ActiveSheetChange] = (EventHandler<EventArgs>)Delegate.Remove((EventHandler<EventArgs>)eventHandlers_[EventCode.ActiveSheetChange]!, value)!; }
        }

        /// <summary>
        /// Adjust the return type text for a method.
        /// </summary>
        [Category("Browser")]
        [Description("Adjust the return type text for a method.")]
        public event EventHandler<AdjustReturnTypeEventArgs>? AdjustReturnType
        {
            add { eventHandlers_![EventCode.AdjustReturnType] = (EventHandler<AdjustReturnTypeEventArgs>)Delegate.Combine((EventHandler<AdjustReturnTypeEventArgs>)eventHandlers_[EventCode.AdjustReturnType]!, value)!; }
            remove { eventHandlers_![EventCode.AdjustReturnType] = (EventHandler<AdjustReturnTypeEventArgs>)Delegate.Remove((EventHandler<AdjustReturnTypeEventArgs>)eventHandlers_[EventCode.AdjustReturnType]!, value)!; }
        }

        /// <summary>
        /// Execution is beginning.
        /// </summary>
        [Category("Exec")]
        [Description("Execution is beginning.")]
        public event EventHandler<EventArgs>? Begin
        {
            add { eventHandlers_![EventCode.Begin] = (EventHandler<EventArgs>)Delegate.Combine((EventHandler<EventArgs>)eventHandlers_[EventCode.Begin]!, value)!; }
            remove { eventHandlers_![EventCode.Begin] = (EventHandler<EventArgs>)Delegate.Remove((EventHandler<EventArgs>)eventHandlers_[EventCode.Begin]!, value)!; }
        }

        /// <summary>
        /// Macro/module text or caption has changed.
        /// </summary>
        [Category("IDE")]
        [Description("Macro/module text or caption has changed.")]
        public event EventHandler<EventArgs>? CaptionChange
        {
            add { eventHandlers_![EventCode.CaptionChange] = (EventHandler<EventArgs>)Delegate.Combine((EventHandler<EventArgs>)eventHandlers_[EventCode.CaptionChange]!, value)!; }
            remove { eventHandlers_![EventCode.CaptionChange] = (EventHandler<EventArgs>)Delegate.Remove((EventHandler<EventArgs>)eventHandlers_[EventCode.CaptionChange]!, value)!; }
        }

        /// <summary>
        /// Macro/module text or caption has changed.
        /// </summary>
        [Category("IDE")]
        [Description("Macro/module text or caption has changed.")]
        public event EventHandler<EventArgs>? Change
        {
            add { eventHandlers_![EventCode.Change] = (EventHandler<EventArgs>)Delegate.Combine((EventHandler<EventArgs>)eventHandlers_[EventCode.Change]!, value)!; }
            remove { eventHandlers_![EventCode.Change] = (EventHandler<EventArgs>)Delegate.Remove((EventHandler<EventArgs>)eventHandlers_[EventCode.Change]!, value)!; }
        }

        /// <summary>
        /// A sheet is being closed.
        /// </summary>
        [Category("Sheet")]
        [Description("A sheet is being closed.")]
        public event EventHandler<CloseSheetEventArgs>? CloseSheet_
        {
            // Named with a trailing underscore because the class already has a CloseSheet method,
            // and C# does not allow an event and a method of the same name in one class.
            add { eventHandlers_![EventCode.CloseSheet] = (EventHandler<CloseSheetEventArgs>)Delegate.Combine((EventHandler<CloseSheetEventArgs>)eventHandlers_[EventCode.CloseSheet]!, value)!; }
            remove { eventHandlers_![EventCode.CloseSheet] = (EventHandler<CloseSheetEventArgs>)Delegate.Remove((EventHandler<CloseSheetEventArgs>)eventHandlers_[EventCode.CloseSheet]!, value)!; }
        }

        /// <summary>
        /// Clear the window where Debug.Print prints.
        /// </summary>
        [Category("Exec")]
        [Description("Clear the window where Debug.Print prints.")]
        public event EventHandler<EventArgs>? DebugClear
        {
            add { eventHandlers_![EventCode.DebugClear] = (EventHandler<EventArgs>)Delegate.Combine((EventHandler<EventArgs>)eventHandlers_[EventCode.DebugClear]!, value)!; }
            remove { eventHandlers_![EventCode.DebugClear] = (EventHandler<EventArgs>)Delegate.Remove((EventHandler<EventArgs>)eventHandlers_[EventCode.DebugClear]!, value)!; }
        }

        /// <summary>
        /// Debug.Print instruction text to be printed.
        /// </summary>
        [Category("Exec")]
        [Description("Debug.Print instruction text to be printed.")]
        public event EventHandler<TextEventArgs>? DebugPrint
        {
            add { eventHandlers_![EventCode.DebugPrint] = (EventHandler<TextEventArgs>)Delegate.Combine((EventHandler<TextEventArgs>)eventHandlers_[EventCode.DebugPrint]!, value)!; }
            remove { eventHandlers_![EventCode.DebugPrint] = (EventHandler<TextEventArgs>)Delegate.Remove((EventHandler<TextEventArgs>)eventHandlers_[EventCode.DebugPrint]!, value)!; }
        }

        /// <summary>
        /// The trace text to be printed.
        /// </summary>
        [Category("Trace")]
        [Description("The trace text to be printed.")]
        public event EventHandler<TextEventArgs>? DebugTrace
        {
            // Handlers run first; OnDebugTrace then forwards the same args to the attached thread
            // collection. Fire dispatches this event without opening a trace scope.
            add { eventHandlers_![EventCode.DebugTrace] = (EventHandler<TextEventArgs>)Delegate.Combine((EventHandler<TextEventArgs>)eventHandlers_[EventCode.DebugTrace]!, value)!; }
            remove { eventHandlers_![EventCode.DebugTrace] = (EventHandler<TextEventArgs>)Delegate.Remove((EventHandler<TextEventArgs>)eventHandlers_[EventCode.DebugTrace]!, value)!; }
        }

        /// <summary>
        /// Do dialog idle processing.
        /// </summary>
        [Category("Exec")]
        [Description("Do dialog idle processing.")]
        public event EventHandler<EventArgs>? DialogIdle
        {
            add { eventHandlers_![EventCode.DialogIdle] = (EventHandler<EventArgs>)Delegate.Combine((EventHandler<EventArgs>)eventHandlers_[EventCode.DialogIdle]!, value)!; }
            remove { eventHandlers_![EventCode.DialogIdle] = (EventHandler<EventArgs>)Delegate.Remove((EventHandler<EventArgs>)eventHandlers_[EventCode.DialogIdle]!, value)!; }
        }

        /// <summary>
        /// Disconnect has been called successfully.
        /// </summary>
        [Category("Exec")]
        [Description("Disconnect has been called successfully.")]
        public event EventHandler<EventArgs>? Disconnected
        {
            add { eventHandlers_![EventCode.Disconnected] = (EventHandler<EventArgs>)Delegate.Combine((EventHandler<EventArgs>)eventHandlers_[EventCode.Disconnected]!, value)!; }
            remove { eventHandlers_![EventCode.Disconnected] = (EventHandler<EventArgs>)Delegate.Remove((EventHandler<EventArgs>)eventHandlers_[EventCode.Disconnected]!, value)!; }
        }

        /// <summary>
        /// Disconnect is being called.
        /// </summary>
        [Category("Exec")]
        [Description("Disconnect is being called.")]
        public event EventHandler<EventArgs>? Disconnecting
        {
            add { eventHandlers_![EventCode.Disconnecting] = (EventHandler<EventArgs>)Delegate.Combine((EventHandler<EventArgs>)eventHandlers_[EventCode.Disconnecting]!, value)!; }
            remove { eventHandlers_![EventCode.Disconnecting] = (EventHandler<EventArgs>)Delegate.Remove((EventHandler<EventArgs>)eventHandlers_[EventCode.Disconnecting]!, value)!; }
        }

        /// <summary>
        /// Call Application.DoEvents.
        /// </summary>
        [Category("Exec")]
        [Description("Call Application.DoEvents.")]
        public event EventHandler<EventArgs>? DoEvents
        {
            add { eventHandlers_![EventCode.DoEvents] = (EventHandler<EventArgs>)Delegate.Combine((EventHandler<EventArgs>)eventHandlers_[EventCode.DoEvents]!, value)!; }
            remove { eventHandlers_![EventCode.DoEvents] = (EventHandler<EventArgs>)Delegate.Remove((EventHandler<EventArgs>)eventHandlers_[EventCode.DoEvents]!, value)!; }
        }

        /// <summary>
        /// Execution is ending.
        /// </summary>
        [Category("Exec")]
        [Description("Execution is ending.")]
        public event EventHandler<EventArgs>? End
        {
            add { eventHandlers_![EventCode.End] = (EventHandler<EventArgs>)Delegate.Combine((EventHandler<EventArgs>)eventHandlers_[EventCode.End]!, value)!; }
            remove { eventHandlers_![EventCode.End] = (EventHandler<EventArgs>)Delegate.Remove((EventHandler<EventArgs>)eventHandlers_[EventCode.End]!, value)!; }
        }

        /// <summary>
        /// Enter design mode.
        /// </summary>
        [Category("Design")]
        [Description("Enter design mode.")]
        public event EventHandler<DesignModeEventArgs>? EnterDesignMode
        {
            add { eventHandlers_![EventCode.EnterDesignMode] = (EventHandler<DesignModeEventArgs>)Delegate.Combine((EventHandler<DesignModeEventArgs>)eventHandlers_[EventCode.EnterDesignMode]!, value)!; }
            remove { eventHandlers_![EventCode.EnterDesignMode] = (EventHandler<DesignModeEventArgs>)Delegate.Remove((EventHandler<DesignModeEventArgs>)eventHandlers_[EventCode.EnterDesignMode]!, value)!; }
        }

        /// <summary>
        /// A syntax or run-time error has occurred.
        /// </summary>
        [Category("Error")]
        [Description("A syntax or run-time error has occurred.")]
        public event EventHandler<EventArgs>? ErrorAlert
        {
            add { eventHandlers_![EventCode.ErrorAlert] = (EventHandler<EventArgs>)Delegate.Combine((EventHandler<EventArgs>)eventHandlers_[EventCode.ErrorAlert]!, value)!; }
            remove { eventHandlers_![EventCode.ErrorAlert] = (EventHandler<EventArgs>)Delegate.Remove((EventHandler<EventArgs>)eventHandlers_[EventCode.ErrorAlert]!, value)!; }
        }

        /// <summary>
        /// A syntax error has occurred.
        /// </summary>
        [Category("Error")]
        [Description("A syntax error has occurred.")]
        public event EventHandler<ErrorLogEventArgs>? ErrorLog
        {
            add { eventHandlers_![EventCode.ErrorLog] = (EventHandler<ErrorLogEventArgs>)Delegate.Combine((EventHandler<ErrorLogEventArgs>)eventHandlers_[EventCode.ErrorLog]!, value)!; }
            remove { eventHandlers_![EventCode.ErrorLog] = (EventHandler<ErrorLogEventArgs>)Delegate.Remove((EventHandler<ErrorLogEventArgs>)eventHandlers_[EventCode.ErrorLog]!, value)!; }
        }

        /// <summary>
        /// The Exit item in the File menu was selected.
        /// </summary>
        [Category("IDE")]
        [Description("The Exit item in the File menu was selected.")]
        public event EventHandler<EventArgs>? FileExit
        {
            // Not raised when a form is registered for the OnFileExit category; in that case
            // OnFileExit closes the form and skips these handlers.
            add { eventHandlers_![EventCode.FileExit] = (EventHandler<EventArgs>)Delegate.Combine((EventHandler<EventArgs>)eventHandlers_[EventCode.FileExit]!, value)!; }
            remove { eventHandlers_![EventCode.FileExit] = (EventHandler<EventArgs>)Delegate.Remove((EventHandler<EventArgs>)eventHandlers_[EventCode.FileExit]!, value)!; }
        }

        /// <summary>
        /// File menu's MRU list has changed.
        /// </summary>
        [Category("IDE")]
        [Description("File menu's MRU list has changed.")]
        public event EventHandler<EventArgs>? FileMRUChange
        {
            add { eventHandlers_![EventCode.FileMRUChange] = (EventHandler<EventArgs>)Delegate.Combine((EventHandler<EventArgs>)eventHandlers_[EventCode.FileMRUChange]!, value)!; }
            remove { eventHandlers_![EventCode.FileMRUChange] = (EventHandler<EventArgs>)Delegate.Remove((EventHandler<EventArgs>)eventHandlers_[EventCode.FileMRUChange]!, value)!; }
        }

        /// <summary>
        /// Font changed.
        /// </summary>
        [Category("IDE")]
        [Description("Font changed.")]
        public event EventHandler<EventArgs>? FontChanged
        {
            add { eventHandlers_![EventCode.FontChanged] = (EventHandler<EventArgs>)Delegate.Combine((EventHandler<EventArgs>)eventHandlers_[EventCode.FontChanged]!, value)!; }
            remove { eventHandlers_![EventCode.FontChanged] = (EventHandler<EventArgs>)Delegate.Remove((EventHandler<EventArgs>)eventHandlers_[EventCode.FontChanged]!, value)!; }
        }

        /// <summary>
        /// Get additional assembly names to show in the Edit|References dialog.
        /// </summary>
        [Category("IDE")]
        [Description("Get additional assembly names to show in the Edit|References dialog.")]
        public event EventHandler<GetAssemblyNamesEventArgs>? GetAssemblyNames
        {
            add { eventHandlers_![EventCode.GetAssemblyNames] = (EventHandler<GetAssemblyNamesEventArgs>)Delegate.Combine((EventHandler<GetAssemblyNamesEventArgs>)eventHandlers_[EventCode.GetAssemblyNames]!, value)!; }
            remove { eventHandlers_![EventCode.GetAssemblyNames] = (EventHandler<GetAssemblyNamesEventArgs>)Delegate.Remove((EventHandler<GetAssemblyNamesEventArgs>)eventHandlers_[EventCode.GetAssemblyNames]!, value)!; }
        }

        /// <summary>
        /// Gets a macro/module's caption.
        /// </summary>
        [Category("Exec")]
        [Description("Gets a macro/module's caption.")]
        public event EventHandler<GetMacroCaptionEventArgs>? GetMacroCaption
        {
            add { eventHandlers_![EventCode.GetMacroCaption] = (EventHandler<GetMacroCaptionEventArgs>)Delegate.Combine((EventHandler<GetMacroCaptionEventArgs>)eventHandlers_[EventCode.GetMacroCaption]!, value)!; }
            remove { eventHandlers_![EventCode.GetMacroCaption] = (EventHandler<GetMacroCaptionEventArgs>)Delegate.Remove((EventHandler<GetMacroCaptionEventArgs>)eventHandlers_[EventCode.GetMacroCaption]!, value)!; }
        }

        /// <summary>
        /// Gets a macro/module name to open or save.
        /// </summary>
        [Category("IDE")]
        [Description("Gets a macro/module name to open or save.")]
        public event EventHandler<GetMacroNameEventArgs>? GetMacroName
        {
            add { eventHandlers_![EventCode.GetMacroName] = (EventHandler<GetMacroNameEventArgs>)Delegate.Combine((EventHandler<GetMacroNameEventArgs>)eventHandlers_[EventCode.GetMacroName]!, value)!; }
            remove { eventHandlers_![EventCode.GetMacroName] = (EventHandler<GetMacroNameEventArgs>)Delegate.Remove((EventHandler<GetMacroNameEventArgs>)eventHandlers_[EventCode.GetMacroName]!, value)!; }
        }

        /// <summary>
        /// An unhandled error has occurred.
        /// </summary>
        [Category("Error")]
        [Description("An unhandled error has occurred.")]
        public event EventHandler<EventArgs>? HandleError
        {
            add { eventHandlers_![EventCode.HandleError] = (EventHandler<EventArgs>)Delegate.Combine((EventHandler<EventArgs>)eventHandlers_[EventCode.HandleError]!, value)!; }
            remove { eventHandlers_![EventCode.HandleError] = (EventHandler<EventArgs>)Delegate.Remove((EventHandler<EventArgs>)eventHandlers_[EventCode.HandleError]!, value)!; }
        }

        /// <summary>
        /// Show help for text (if it is a language extension).
        /// </summary>
        [Category("IDE")]
        [Description("Show help for text (if it is a language extension).")]
        public event EventHandler<HelpEventArgs>? Help
        {
            add { eventHandlers_![EventCode.Help] = (EventHandler<HelpEventArgs>)Delegate.Combine((EventHandler<HelpEventArgs>)eventHandlers_[EventCode.Help]!, value)!; }
            remove { eventHandlers_![EventCode.Help] = (EventHandler<HelpEventArgs>)Delegate.Remove((EventHandler<HelpEventArgs>)eventHandlers_[EventCode.Help]!, value)!; }
        }

        /// <summary>
        /// Debug text changed by an evaluation.
        /// </summary>
        [Category("IDE")]
        [Description("Debug text changed by an evaluation.")]
        public event EventHandler<IdeUpdateEventArgs>? IdeUpdate
        {
            add { eventHandlers_![EventCode.IdeUpdate] = (EventHandler<IdeUpdateEventArgs>)Delegate.Combine((EventHandler<IdeUpdateEventArgs>)eventHandlers_[EventCode.IdeUpdate]!, value)!; }
            remove { eventHandlers_![EventCode.IdeUpdate] = (EventHandler<IdeUpdateEventArgs>)Delegate.Remove((EventHandler<IdeUpdateEventArgs>)eventHandlers_[EventCode.IdeUpdate]!, value)!; }
        }

        /// <summary>
        /// Leave design mode.
        /// </summary>
        [Category("Design")]
        [Description("Leave design mode.")]
        public event EventHandler<DesignModeEventArgs>? LeaveDesignMode
        {
            add { eventHandlers_![EventCode.LeaveDesignMode] = (EventHandler<DesignModeEventArgs>)Delegate.Combine((EventHandler<DesignModeEventArgs>)eventHandlers_[EventCode.LeaveDesignMode]!, value)!; }
            remove { eventHandlers_![EventCode.LeaveDesignMode] = (EventHandler<DesignModeEventArgs>)Delegate.Remove((EventHandler<DesignModeEventArgs>)eventHandlers_[EventCode.LeaveDesignMode]!, value)!; }
        }

        /// <summary>
        /// A macro has been started or a module has been loaded.
        /// </summary>
        [Category("Exec")]
        [Description("A macro has been started or a module has been loaded.")]
        public event EventHandler<MacroEventArgs>? MacroBegin
        {
            add { eventHandlers_![EventCode.MacroBegin] = (EventHandler<MacroEventArgs>)Delegate.Combine((EventHandler<MacroEventArgs>)eventHandlers_[EventCode.MacroBegin]!, value)!; }
            remove { eventHandlers_![EventCode.MacroBegin] = (EventHandler<MacroEventArgs>)Delegate.Remove((EventHandler<MacroEventArgs>)eventHandlers_[EventCode.MacroBegin]!, value)!; }
        }

        /// <summary>
        /// A macro has been ended or a module has been unloaded.
        /// </summary>
        [Category("Exec")]
        [Description("A macro has been ended or a module has been unloaded.")]
        public event EventHandler<MacroEventArgs>? MacroEnd
        {
            add { eventHandlers_![EventCode.MacroEnd] = (EventHandler<MacroEventArgs>)Delegate.Combine((EventHandler<MacroEventArgs>)eventHandlers_[EventCode.MacroEnd]!, value)!; }
            remove { eventHandlers_![EventCode.MacroEnd] = (EventHandler<MacroEventArgs>)Delegate.Remove((EventHandler<MacroEventArgs>)eventHandlers_[EventCode.MacroEnd]!, value)!; }
        }

        /// <summary>
        /// Map a macro/module name.
        /// </summary>
        [Category("Exec")]
        [Description("Map a macro/module name.")]
        public event EventHandler<MapMacroNameEventArgs>? MapMacroName
        {
            add { eventHandlers_![EventCode.MapMacroName] = (EventHandler<MapMacroNameEventArgs>)Delegate.Combine((EventHandler<MapMacroNameEventArgs>)eventHandlers_[EventCode.MapMacroName]!, value)!; }
            remove { eventHandlers_![EventCode.MapMacroName] = (EventHandler<MapMacroNameEventArgs>)Delegate.Remove((EventHandler<MapMacroNameEventArgs>)eventHandlers_[EventCode.MapMacroName]!, value)!; }
        }

        /// <summary>
        /// One or more menu item's enabled state changed.
        /// </summary>
        [Category("IDE")]
        [Description("One or more menu item's enabled state changed.")]
        public event EventHandler<EventArgs>? MenuCommandsEnableChanged
        {
            add { eventHandlers_![EventCode.MenuCommandsEnableChanged] = (EventHandler<EventArgs>)Delegate.Combine((EventHandler<EventArgs>)eventHandlers_[EventCode.MenuCommandsEnableChanged]!, value)!; }
            remove { eventHandlers_![EventCode.MenuCommandsEnableChanged] = (EventHandler<EventArgs>)Delegate.Remove((EventHandler<EventArgs>)eventHandlers_[EventCode.MenuCommandsEnableChanged]!, value)!; }
        }

        /// <summary>
        /// A modal dialog is about to be displayed or has been removed.
        /// </summary>
        [Category("Exec")]
        [Description("A modal dialog is about to be displayed or has been removed.")]
        public event EventHandler<ModalDialogEventArgs>? ModalDialog
        {
            add { eventHandlers_![EventCode.ModalDialog] = (EventHandler<ModalDialogEventArgs>)Delegate.Combine((EventHandler<ModalDialogEventArgs>)eventHandlers_[EventCode.ModalDialog]!, value)!; }
            remove { eventHandlers_![EventCode.ModalDialog] = (EventHandler<ModalDialogEventArgs>)Delegate.Remove((EventHandler<ModalDialogEventArgs>)eventHandlers_[EventCode.ModalDialog]!, value)!; }
        }

        /// <summary>
        /// A modal Ide dialog is about to be displayed or has been removed.
        /// </summary>
        [Category("IDE")]
        [Description("A modal Ide dialog is about to be displayed or has been removed.")]
        public event EventHandler<ModalDialogEventArgs>? ModalIdeDialog
        {
            add { eventHandlers_![EventCode.ModalIdeDialog] = (EventHandler<ModalDialogEventArgs>)Delegate.Combine((EventHandler<ModalDialogEventArgs>)eventHandlers_[EventCode.ModalIdeDialog]!, value)!; }
            remove { eventHandlers_![EventCode.ModalIdeDialog] = (EventHandler<ModalDialogEventArgs>)Delegate.Remove((EventHandler<ModalDialogEventArgs>)eventHandlers_[EventCode.ModalIdeDialog]!, value)!; }
        }

        /// <summary>
        /// A new instance from an object or class module is being created.
        /// </summary>
        [Category("Exec")]
        [Description("A new instance from an object or class module is being created.")]
        public event EventHandler<NewInstanceEventArgs>? NewInstance
        {
            add { eventHandlers_![EventCode.NewInstance] = (EventHandler<NewInstanceEventArgs>)Delegate.Combine((EventHandler<NewInstanceEventArgs>)eventHandlers_[EventCode.NewInstance]!, value)!; }
            remove { eventHandlers_![EventCode.NewInstance] = (EventHandler<NewInstanceEventArgs>)Delegate.Remove((EventHandler<NewInstanceEventArgs>)eventHandlers_[EventCode.NewInstance]!, value)!; }
        }

        /// <summary>
        /// A sheet has been opened.
        /// </summary>
        [Category("Sheet")]
        [Description("A sheet has been opened.")]
        public event EventHandler<OpenSheetEventArgs>? OpenSheet
        {
            add { eventHandlers_![EventCode.OpenSheet] = (EventHandler<OpenSheetEventArgs>)Delegate.Combine((EventHandler<OpenSheetEventArgs>)eventHandlers_[EventCode.OpenSheet]!, value)!; }
            remove { eventHandlers_![EventCode.OpenSheet] = (EventHandler<OpenSheetEventArgs>)Delegate.Remove((EventHandler<OpenSheetEventArgs>)eventHandlers_[EventCode.OpenSheet]!, value)!; }
        }

        /// <summary>
        /// Override a menu command issued by the control.
        /// </summary>
        [Category("IDE")]
        [Description("Override a menu command issued by the control.")]
        public event EventHandler<OverrideMenuCommandEventArgs>? OverrideMenuCommand
        {
            // Handlers may set Cancel; if it stays false, Fire executes the menu command through
            // ExecuteMenuCommand after dispatch.
            add { eventHandlers_![EventCode.OverrideMenuCommand] = (EventHandler<OverrideMenuCommandEventArgs>)Delegate.Combine((EventHandler<OverrideMenuCommandEventArgs>)eventHandlers_[EventCode.OverrideMenuCommand]!, value)!; }
            remove { eventHandlers_![EventCode.OverrideMenuCommand] = (EventHandler<OverrideMenuCommandEventArgs>)Delegate.Remove((EventHandler<OverrideMenuCommandEventArgs>)eventHandlers_[EventCode.OverrideMenuCommand]!, value)!; }
        }

        /// <summary>
        /// Override the window handle for a modal dialog.
        /// </summary>
        [Category("Exec")]
        [Description("Override the window handle for a modal dialog.")]
        public event EventHandler<OverrideModalWindowOwnerEventArgs>? OverrideModalWindowOwner
        {
            add { eventHandlers_![EventCode.OverrideModalWindowOwner] = (EventHandler<OverrideModalWindowOwnerEventArgs>)Delegate.Combine((EventHandler<OverrideModalWindowOwnerEventArgs>)eventHandlers_[EventCode.OverrideModalWindowOwner]!, value)!; }
            remove { eventHandlers_![EventCode.OverrideModalWindowOwner] = (EventHandler<OverrideModalWindowOwnerEventArgs>)Delegate.Remove((EventHandler<OverrideModalWindowOwnerEventArgs>)eventHandlers_[EventCode.OverrideModalWindowOwner]!, value)!; }
        }

        /// <summary>
        /// Override how type lib help is shown.
        /// </summary>
        [Category("IDE")]
        [Description("Override how type lib help is shown.")]
        public event EventHandler<OverrideTypeLibHelpEventArgs>? OverrideTypeLibHelp
        {
            add { eventHandlers_![EventCode.OverrideTypeLibHelp] = (EventHandler<OverrideTypeLibHelpEventArgs>)Delegate.Combine((EventHandler<OverrideTypeLibHelpEventArgs>)eventHandlers_[EventCode.OverrideTypeLibHelp]!, value)!; }
            remove { eventHandlers_![EventCode.OverrideTypeLibHelp] = (EventHandler<OverrideTypeLibHelpEventArgs>)Delegate.Remove((EventHandler<OverrideTypeLibHelpEventArgs>)eventHandlers_[EventCode.OverrideTypeLibHelp]!, value)!; }
        }

        /// <summary>
        /// An object module's properties need to be parsed.
        /// </summary>
        [Category("Exec")]
        [Description("An object module's properties need to be parsed.")]
        public event EventHandler<ParsePropertiesEventArgs>? ParseProperties
        {
            add { eventHandlers_![EventCode.ParseProperties] = (EventHandler<ParsePropertiesEventArgs>)Delegate.Combine((EventHandler<ParsePropertiesEventArgs>)eventHandlers_[EventCode.ParseProperties]!, value)!; }
            remove { eventHandlers_![EventCode.ParseProperties] = (EventHandler<ParsePropertiesEventArgs>)Delegate.Remove((EventHandler<ParsePropertiesEventArgs>)eventHandlers_[EventCode.ParseProperties]!, value)!; }
        }

        /// <summary>
        /// Execution is pausing.
        /// </summary>
        [Category("Exec")]
        [Description("Execution is pausing.")]
        public event EventHandler<EventArgs>? Pause_
        {
            // Named with a trailing underscore because the class has a Pause property of its own.
            add { eventHandlers_![EventCode.Pause] = (EventHandler<EventArgs>)Delegate.Combine((EventHandler<EventArgs>)eventHandlers_[EventCode.Pause]!, value)!; }
            remove { eventHandlers_![EventCode.Pause] = (EventHandler<EventArgs>)Delegate.Remove((EventHandler<EventArgs>)eventHandlers_[EventCode.Pause]!, value)!; }
        }

        /// <summary>
        /// A pause is pending.
        /// </summary>
        [Category("Exec")]
        [Description("A pause is pending.")]
        public event EventHandler<EventArgs>? Pending
        {
            add { eventHandlers_![EventCode.Pending] = (EventHandler<EventArgs>)Delegate.Combine((EventHandler<EventArgs>)eventHandlers_[EventCode.Pending]!, value)!; }
            remove { eventHandlers_![EventCode.Pending] = (EventHandler<EventArgs>)Delegate.Remove((EventHandler<EventArgs>)eventHandlers_[EventCode.Pending]!, value)!; }
        }

        /// <summary>
        /// Read a macro/module from storage.
        /// </summary>
        [Category("Exec")]
        [Description("Read a macro/module from storage.")]
        public event EventHandler<ReadMacroEventArgs>? ReadMacro
        {
            add { eventHandlers_![EventCode.ReadMacro] = (EventHandler<ReadMacroEventArgs>)Delegate.Combine((EventHandler<ReadMacroEventArgs>)eventHandlers_[EventCode.ReadMacro]!, value)!; }
            remove { eventHandlers_![EventCode.ReadMacro] = (EventHandler<ReadMacroEventArgs>)Delegate.Remove((EventHandler<ReadMacroEventArgs>)eventHandlers_[EventCode.ReadMacro]!, value)!; }
        }

        /// <summary>
        /// The remote Basic Control/Object receives an app synchronizing message.
        /// </summary>
        [Category("Exec")]
        [Description("The remote Basic Control/Object receives an app synchronizing message.")]
        public event EventHandler<ReceivedAppSyncMessageEventArgs>? ReceivedAppSyncMessage
        {
            add { eventHandlers_![EventCode.ReceivedAppSyncMessage] = (EventHandler<ReceivedAppSyncMessageEventArgs>)Delegate.Combine((EventHandler<ReceivedAppSyncMessageEventArgs>)eventHandlers_[EventCode.ReceivedAppSyncMessage]!, value)!; }
            remove { eventHandlers_![EventCode.ReceivedAppSyncMessage] = (EventHandler<ReceivedAppSyncMessageEventArgs>)Delegate.Remove((EventHandler<ReceivedAppSyncMessageEventArgs>)eventHandlers_[EventCode.ReceivedAppSyncMessage]!, value)!; }
        }

        /// <summary>
        /// Execution is resuming.
        /// </summary>
        [Category("Exec")]
        [Description("Execution is resuming.")]
        public event EventHandler<EventArgs>? Resume
        {
            add { eventHandlers_![EventCode.Resume] = (EventHandler<EventArgs>)Delegate.Combine((EventHandler<EventArgs>)eventHandlers_[EventCode.Resume]!, value)!; }
            remove { eventHandlers_![EventCode.Resume] = (EventHandler<EventArgs>)Delegate.Remove((EventHandler<EventArgs>)eventHandlers_[EventCode.Resume]!, value)!; }
        }

        /// <summary>
        /// Selection changed.
        /// </summary>
        [Category("IDE")]
        [Description("Selection changed.")]
        public event EventHandler<EventArgs>? SelChange
        {
            add { eventHandlers_![EventCode.SelChange] = (EventHandler<EventArgs>)Delegate.Combine((EventHandler<EventArgs>)eventHandlers_[EventCode.SelChange]!, value)!; }
            remove { eventHandlers_![EventCode.SelChange] = (EventHandler<EventArgs>)Delegate.Remove((EventHandler<EventArgs>)eventHandlers_[EventCode.SelChange]!, value)!; }
        }

        /// <summary>
        /// The form needs to be displayed.
        /// </summary>
        [Category("IDE")]
        [Description("The form needs to be displayed.")]
        public event EventHandler<EventArgs>? ShowForm
        {
            add { eventHandlers_![EventCode.ShowForm] = (EventHandler<EventArgs>)Delegate.Combine((EventHandler<EventArgs>)eventHandlers_[EventCode.ShowForm]!, value)!; }
            remove { eventHandlers_![EventCode.ShowForm] = (EventHandler<EventArgs>)Delegate.Remove((EventHandler<EventArgs>)eventHandlers_[EventCode.ShowForm]!, value)!; }
        }

        /// <summary>
        /// Print instruction text to be printed.
        /// </summary>
        [Category("Exec")]
        [Description("(Special1)Print instruction text to be printed.")]
        public event EventHandler<TextEventArgs>? Special1Print
        {
            add { eventHandlers_![EventCode.Special1Print] = (EventHandler<TextEventArgs>)Delegate.Combine((EventHandler<TextEventArgs>)eventHandlers_[EventCode.Special1Print]!, value)!; }
            remove { eventHandlers_![EventCode.Special1Print] = (EventHandler<TextEventArgs>)Delegate.Remove((EventHandler<TextEventArgs>)eventHandlers_[EventCode.Special1Print]!, value)!; }
        }

        /// <summary>
        /// Show status bar text.
        /// </summary>
        [Category("IDE")]
        [Description("Show status bar text.")]
        public event EventHandler<StatusBarEventArgs>? StatusBar
        {
            add { eventHandlers_![EventCode.StatusBar] = (EventHandler<StatusBarEventArgs>)Delegate.Combine((EventHandler<StatusBarEventArgs>)eventHandlers_[EventCode.StatusBar]!, value)!; }
            remove { eventHandlers_![EventCode.StatusBar] = (EventHandler<StatusBarEventArgs>)Delegate.Remove((EventHandler<StatusBarEventArgs>)eventHandlers_[EventCode.StatusBar]!, value)!; }
        }

        /// <summary>
        /// The remote Basic Control/Object needs to Synchronize.
        /// </summary>
        [Category("Exec")]
        [Description("The remote Basic Control/Object needs to Synchronize.")]
        public event EventHandler<SynchronizingEventArgs>? Synchronizing
        {
            add { eventHandlers_![EventCode.Synchronizing] = (EventHandler<SynchronizingEventArgs>)Delegate.Combine((EventHandler<SynchronizingEventArgs>)eventHandlers_[EventCode.Synchronizing]!, value)!; }
            remove { eventHandlers_![EventCode.Synchronizing] = (EventHandler<SynchronizingEventArgs>)Delegate.Remove((EventHandler<SynchronizingEventArgs>)eventHandlers_[EventCode.Synchronizing]!, value)!; }
        }

        /// <summary>
        /// An object module's properties need to be updated.
        /// </summary>
        [Category("IDE")]
        [Description("An object module's properties need to be updated.")]
        public event EventHandler<UpdatePropertiesEventArgs>? UpdateProperties
        {
            add { eventHandlers_![EventCode.UpdateProperties] = (EventHandler<UpdatePropertiesEventArgs>)Delegate.Combine((EventHandler<UpdatePropertiesEventArgs>)eventHandlers_[EventCode.UpdateProperties]!, value)!; }
            remove { eventHandlers_![EventCode.UpdateProperties] = (EventHandler<UpdatePropertiesEventArgs>)Delegate.Remove((EventHandler<UpdatePropertiesEventArgs>)eventHandlers_[EventCode.UpdateProperties]!, value)!; }
        }

        /// <summary>
        /// Write a macro/module to storage.
        /// </summary>
        [Category("IDE")]
        [Description("Write a macro/module to storage.")]
        public event EventHandler<WriteMacroEventArgs>? WriteMacro
        {
            add { eventHandlers_![EventCode.WriteMacro] = (EventHandler<WriteMacroEventArgs>)Delegate.Combine((EventHandler<WriteMacroEventArgs>)eventHandlers_[EventCode.WriteMacro]!, value)!; }
            remove { eventHandlers_![EventCode.WriteMacro] = (EventHandler<WriteMacroEventArgs>)Delegate.Remove((EventHandler<WriteMacroEventArgs>)eventHandlers_[EventCode.WriteMacro]!, value)!; }
        }
        #endregion

        #region // Instance Properties

        /// <summary>
        /// Gets or sets the active macro/module sheet.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets the active macro/module sheet.")]
        public int ActiveSheet
        {
            // Every property follows this shape: PropGet returns a boxed object and the cast
            // unboxes it. For value types, a null or differently typed stored value makes the cast
            // throw, and before the handle exists a code missing from the cache throws from
            // PropGet itself.
            get { return (int)PropGet(PropCode.ActiveSheet)!; }
            set { PropSet(PropCode.ActiveSheet, value); }
        }

        /// <summary>
        /// Gets or sets the split mode.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("Gets or sets the split mode.")]
        public bool AlwaysSplit
        {
            get { return (bool)PropGet(PropCode.AlwaysSplit)!; }
            set { PropSet(PropCode.AlwaysSplit, value); }
        }

        /// <summary>
        /// Gets or sets the module's attribute instancing.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets the module's attribute instancing.")]
        public InstancingConstants AttributeInstancing
        {
            get { return (InstancingConstants)PropGet(PropCode.AttributeInstancing)!; }
            set { PropSet(PropCode.AttributeInstancing, value); }
        }

        /// <summary>
        /// Gets or sets the module's attribute name.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets the module's attribute name.")]
        public string AttributeName
        {
            get { return (string)PropGet(PropCode.AttributeName)!; }
            set { PropSet(PropCode.AttributeName, value); }
        }

        /// <summary>
        /// Gets or sets the background color of the normal text.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(typeof(SystemColors), "SystemColors.Window")]
        [Description("Gets or sets the background color of the normal text.")]
        public System.Drawing.Color BackColor
        {
            // Declared without override, so it hides Control.BackColor: code that holds the
            // control as a Control reaches the base property, not the native editor's color.
            get { return (System.Drawing.Color)PropGet(PropCode.BackColor)!; }
            set { PropSet(PropCode.BackColor, value); }
        }

        /// <summary>
        /// Gets or sets the caption.
        /// </summary>
        [Browsable(true)]
        [Category("Border")]
        [DefaultValue("")]
        [Description("Gets or sets the caption.")]
        public string BlockedKeywords
        {
            get { return (string)PropGet(PropCode.BlockedKeywords)!; }
            set { PropSet(PropCode.BlockedKeywords, value); }
        }

        /// <summary>
        /// Gets or sets the border style.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(BorderStyle.None)]
        [Description("Gets or sets the border style.")]
        public BorderStyle BorderStyle
        {
            // Reads through PropGet, so CreateParams, which switches on this property, depends on
            // the cache or the native control holding a BorderStyle value.
            get { return (BorderStyle)PropGet(PropCode.BorderStyle)!; }
            set
            {
                PropSet(PropCode.BorderStyle, value);
                if (DesignMode)
                {
                    // UpdateStyles re-reads CreateParams and reapplies the border bits; it is
                    // called only in the designer, where DesignMode is true.
                    UpdateStyles();
                }
            }
        }

        /// <summary>
        /// Gets or sets the break point line numbers.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets the break point line numbers.")]
        public int[] BreakPoints
        {
            get { return (int[])PropGet(PropCode.BreakPoints)!; }
            set { PropSet(PropCode.BreakPoints, value); }
        }

        /// <summary>
        /// Gets or sets the caption.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue("FendaLin Basic")]
        [Description("Gets or sets the caption.")]
        public string Caption
        {
            get { return (string)PropGet(PropCode.Caption)!; }
            set { PropSet(PropCode.Caption, value); }
        }

        /// <summary>
        /// Gets or sets the changed flag.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets the changed flag.")]
        public bool Changed
        {
            get { return (bool)PropGet(PropCode.Changed)!; }
            set { PropSet(PropCode.Changed, value); }
        }

        /// <summary>
        /// Gets or sets the macro/module code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets the macro/module code.")]
        public string Code
        {
            get { return (string)PropGet(PropCode.Code)!; }
            set { PropSet(PropCode.Code, value); }
        }

        /// <summary>
        /// Gets or sets the debug window height.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(0)]
        [Description("Gets or sets the debug window height.")]
        public int DebugHeight
        {
            get { return (int)PropGet(PropCode.DebugHeight)!; }
            set { PropSet(PropCode.DebugHeight, value); }
        }

        /// <summary>
        /// Gets or sets the default data type for the browser.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue("")]
        [Description("Gets or sets the default data type for the browser.")]
        public string DefaultDataType
        {
            get { return (string)PropGet(PropCode.DefaultDataType)!; }
            set { PropSet(PropCode.DefaultDataType, value); }
        }

        /// <summary>
        /// Gets or sets the default name for new macros.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue("")]
        [Description("Gets or sets the default name for new macros.")]
        public string DefaultMacroName
        {
            get { return (string)PropGet(PropCode.DefaultMacroName)!; }
            set { PropSet(PropCode.DefaultMacroName, value); }
        }

        /// <summary>
        /// Gets or sets the default name for new object modules.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue("")]
        [Description("Gets or sets the default name for new object modules.")]
        public string DefaultObjectName
        {
            get { return (string)PropGet(PropCode.DefaultObjectName)!; }
            set { PropSet(PropCode.DefaultObjectName, value); }
        }

        /// <summary>
        /// Gets or sets the default name for new projects.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue("")]
        [Description("Gets or sets the default name for new projects.")]
        public string DefaultProjectName
        {
            get { return (string)PropGet(PropCode.DefaultProjectName)!; }
            set { PropSet(PropCode.DefaultProjectName, value); }
        }

        /// <summary>
        /// Gets or sets the design mode.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets the design mode.")]
        public bool DesignMode_
        {
            // Reads the native DesignMode property, which is separate from Control.DesignMode and
            // from IsInDesignMode; the trailing underscore keeps the name apart from the inherited
            // member.
            get { return (bool)PropGet(PropCode.DesignMode)!; }
            set { PropSet(PropCode.DesignMode, value); }
        }

        /// <summary>
        /// Gets or sets the design mode visibility.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("Gets or sets the design mode visibility.")]
        public bool DesignModeVisible
        {
            get { return (bool)PropGet(PropCode.DesignModeVisible)!; }
            set { PropSet(PropCode.DesignModeVisible, value); }
        }

        /// <summary>
        /// Gets or sets the edit only mode.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("Gets or sets the edit only mode.")]
        public bool EditOnly
        {
            get { return (bool)PropGet(PropCode.EditOnly)!; }
            set { PropSet(PropCode.EditOnly, value); }
        }

        /// <summary>
        /// Gets or sets the edit tool visibility in the toolbar.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(true)]
        [Description("Gets or sets the edit tool visibility in the toolbar.")]
        public bool EditTools
        {
            get { return (bool)PropGet(PropCode.EditTools)!; }
            set { PropSet(PropCode.EditTools, value); }
        }

        /// <summary>
        /// Gets or sets the enabled flag.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(true)]
        [Description("Gets or sets the enabled flag.")]
        public bool Enabled
        {
            // Hides Control.Enabled. Inside this class, Enabled resolves to this property, so
            // OnEnabledChanged reads the native value through PropGet, not the base flag.
            get { return (bool)PropGet(PropCode.Enabled)!; }
            set { PropSet(PropCode.Enabled, value); }
        }

        /// <summary>
        /// Gets the syntax or execution error information object.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets the syntax or execution error information object.")]
        public Error Error
        {
            // Read-only; CreateInstance wraps this object in the exception it throws when instance
            // creation returns null.
            get { return (Error)PropGet(PropCode.Error)!; }
        }

        /// <summary>
        /// Gets or sets the syntax error limit.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(1)]
        [Description("Gets or sets the syntax error limit.")]
        public int ErrorLimit
        {
            get { return (int)PropGet(PropCode.ErrorLimit)!; }
            set { PropSet(PropCode.ErrorLimit, value); }
        }

        /// <summary>
        /// Gets or sets the execution mode.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("Gets or sets the execution mode.")]
        public bool EventMode
        {
            get { return (bool)PropGet(PropCode.EventMode)!; }
            set { PropSet(PropCode.EventMode, value); }
        }

        /// <summary>
        /// Gets or sets the file change directory mode for open and save.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("Gets or sets the file change directory mode for open and save.")]
        public bool FileChangeDir
        {
            get { return (bool)PropGet(PropCode.FileChangeDir)!; }
            set { PropSet(PropCode.FileChangeDir, value); }
        }

        /// <summary>
        /// Gets or sets the file type description for open and save.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue("FendaLin Basic")]
        [Description("Gets or sets the file type description for open and save.")]
        public string FileDesc
        {
            get { return (string)PropGet(PropCode.FileDesc)!; }
            set { PropSet(PropCode.FileDesc, value); }
        }

        /// <summary>
        /// Gets or sets the file directory for open and save.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets the file directory for open and save.")]
        public string FileDir
        {
            get { return (string)PropGet(PropCode.FileDir)!; }
            set { PropSet(PropCode.FileDir, value); }
        }

        /// <summary>
        /// Gets or sets the file extension for open and save.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue("bas")]
        [Description("Gets or sets the file extension for open and save.")]
        public string FileExt
        {
            get { return (string)PropGet(PropCode.FileExt)!; }
            set { PropSet(PropCode.FileExt, value); }
        }

        /// <summary>
        /// Gets or sets the file menu visibility.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("Gets or sets the file menu visibility.")]
        public bool FileMenuVisible
        {
            get { return (bool)PropGet(PropCode.FileMenuVisible)!; }
            set { PropSet(PropCode.FileMenuVisible, value); }
        }

        /// <summary>
        /// Gets or sets the file MRU list.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets the file MRU list.")]
        public string[] FileMRU
        {
            get { return (string[])PropGet(PropCode.FileMRU)!; }
            set { PropSet(PropCode.FileMRU, value); }
        }

        /// <summary>
        /// Gets or sets the MRU limit.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(4)]
        [Description("Gets or sets the MRU limit.")]
        public int FileMRULimit
        {
            get { return (int)PropGet(PropCode.FileMRULimit)!; }
            set { PropSet(PropCode.FileMRULimit, value); }
        }

        /// <summary>
        /// Gets or sets the macro/module's file name.
        /// Set loads the file first.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets the macro/module's file name.  Set loads the file first.")]
        public string FileName
        {
            get { return (string)PropGet(PropCode.FileName)!; }
            set { PropSet(PropCode.FileName, value); }
        }

        /// <summary>
        /// Gets or sets the file tools visibility in the toolbar.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("Gets or sets the file tools visibility in the toolbar.")]
        public bool FileTools
        {
            get { return (bool)PropGet(PropCode.FileTools)!; }
            set { PropSet(PropCode.FileTools, value); }
        }

        /// <summary>
        /// Gets or sets the fix keywords mode.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("Gets or sets the fix keywords mode.")]
        public bool FixKeywords
        {
            get { return (bool)PropGet(PropCode.FixKeywords)!; }
            set { PropSet(PropCode.FixKeywords, value); }
        }

        /// <summary>
        /// Gets or sets the foreground color of the normal text.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(typeof(SystemColors), "SystemColors.WindowText")]
        [Description("Gets or sets the foreground color of the normal text.")]
        public System.Drawing.Color ForeColor
        {
            get { return (System.Drawing.Color)PropGet(PropCode.ForeColor)!; }
            set { PropSet(PropCode.ForeColor, value); }
        }

        /// <summary>
        /// Gets or sets the display font object.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(null)]
        [Description("Gets or sets the display font object.")]
        public System.Drawing.Font? Font
        {
            // When the value is still cached, PropSet disposes the previous Font before storing
            // the new one, so a font object passed in earlier can no longer be used by the caller.
            get { return (System.Drawing.Font)PropGet(PropCode.Font)!; }
            set { PropSet(PropCode.Font, value); }
        }

        /// <summary>
        /// Gets or sets the popup menu full/small.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("Gets or sets the popup menu full/small.")]
        public bool FullPopupMenu
        {
            get { return (bool)PropGet(PropCode.FullPopupMenu)!; }
            set { PropSet(PropCode.FullPopupMenu, value); }
        }

        /// <summary>
        /// Gets the number of lines in the header.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets the number of lines in the header.")]
        public int HeaderLineCount
        {
            get { return (int)PropGet(PropCode.HeaderLineCount)!; }
        }

        /// <summary>
        /// Gets or sets the help file path.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets the help file path.")]
        public string HelpFilePath
        {
            get { return (string)PropGet(PropCode.HelpFilePath)!; }
            set { PropSet(PropCode.HelpFilePath, value); }
        }

        /// <summary>
        /// Gets or sets the help menu visibility.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("Gets or sets the help menu visibility.")]
        public bool HelpMenuVisible
        {
            get { return (bool)PropGet(PropCode.HelpMenuVisible)!; }
            set { PropSet(PropCode.HelpMenuVisible, value); }
        }

        /// <summary>
        /// Gets or sets the hidden code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets the hidden code.")]
        public string HiddenCode
        {
            get { return (string)PropGet(PropCode.HiddenCode)!; }
            set { PropSet(PropCode.HiddenCode, value); }
        }

        /// <summary>
        /// Gets or sets the hide selection flag.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(false)]
        [Description("Gets or sets the hide selection flag.")]
        public bool HideSelection
        {
            get { return (bool)PropGet(PropCode.HideSelection)!; }
            set { PropSet(PropCode.HideSelection, value); }
        }

        /// <summary>
        /// Gets or sets the color of the break point lines.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "DarkRed")]
        [Description("Gets or sets the color of the break point lines.")]
        public System.Drawing.Color HighlightBreak
        {
            get { return (System.Drawing.Color)PropGet(PropCode.HighlightBreak)!; }
            set { PropSet(PropCode.HighlightBreak, value); }
        }

        /// <summary>
        /// Gets or sets the color of the built-in keywords.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "DarkCyan")]
        [Description("Gets or sets the color of the built-in keywords.")]
        public System.Drawing.Color HighlightBuiltin
        {
            get { return (System.Drawing.Color)PropGet(PropCode.HighlightBuiltin)!; }
            set { PropSet(PropCode.HighlightBuiltin, value); }
        }

        /// <summary>
        /// Gets or sets the color of the comment text.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "DarkGreen")]
        [Description("Gets or sets the color of the comment text.")]
        public System.Drawing.Color HighlightComment
        {
            get { return (System.Drawing.Color)PropGet(PropCode.HighlightComment)!; }
            set { PropSet(PropCode.HighlightComment, value); }
        }

        /// <summary>
        /// Gets or sets the color of the error line.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "Red")]
        [Description("Gets or sets the color of the error line.")]
        public System.Drawing.Color HighlightError
        {
            get { return (System.Drawing.Color)PropGet(PropCode.HighlightError)!; }
            set { PropSet(PropCode.HighlightError, value); }
        }

        /// <summary>
        /// Gets or sets the color of the exec line.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "Yellow")]
        [Description("Gets or sets the color of the exec line.")]
        public System.Drawing.Color HighlightExec
        {
            get { return (System.Drawing.Color)PropGet(PropCode.HighlightExec)!; }
            set { PropSet(PropCode.HighlightExec, value); }
        }

        /// <summary>
        /// Gets or sets the color of the language extensions.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "Blue")]
        [Description("Gets or sets the color of the language extensions.")]
        public System.Drawing.Color HighlightExtension
        {
            get { return (System.Drawing.Color)PropGet(PropCode.HighlightExtension)!; }
            set { PropSet(PropCode.HighlightExtension, value); }
        }

        /// <summary>
        /// Gets or sets the color of the reserved keywords.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "DarkBlue")]
        [Description("Gets or sets the color of the reserved keywords.")]
        public System.Drawing.Color HighlightReserved
        {
            get { return (System.Drawing.Color)PropGet(PropCode.HighlightReserved)!; }
            set { PropSet(PropCode.HighlightReserved, value); }
        }

        /// <summary>
        /// Gets or sets the literal strings.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "DarkRed")]
        [Description("Gets or sets the literal strings.")]
        public System.Drawing.Color HighlightString
        {
            get { return (System.Drawing.Color)PropGet(PropCode.HighlightString)!; }
            set { PropSet(PropCode.HighlightString, value); }
        }

        /// <summary>
        /// Return true if in an event.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Return true if in an event.")]
        public bool InEvent
        {
            // OnShutdownTimerTick polls this value so it closes the form only when no event is
            // being processed.
            get { return (bool)PropGet(PropCode.InEvent)!; }
        }

        /// <summary>
        /// Gets or sets the large icon object.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(null)]
        [Description("Gets or sets the large icon object.")]
        public System.Drawing.Icon LargeIcon
        {
            // Cached icons are disposed on replacement and in DisposeOfProperties, just like
            // fonts.
            get { return (System.Drawing.Icon)PropGet(PropCode.LargeIcon)!; }
            set { PropSet(PropCode.LargeIcon, value); }
        }

        /// <summary>
        /// Gets or sets the line number mode.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(true)]
        [Description("Gets or sets the line number mode.")]
        public bool LineNumbers
        {
            get { return (bool)PropGet(PropCode.LineNumbers)!; }
            set { PropSet(PropCode.LineNumbers, value); }
        }

        /// <summary>
        /// Gets or sets the locked flag.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("Gets or sets the locked flag.")]
        public bool Locked
        {
            get { return (bool)PropGet(PropCode.Locked)!; }
            set { PropSet(PropCode.Locked, value); }
        }

        /// <summary>
        /// Gets the module kind.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets the module kind.")]
        public ModuleKindConstants ModuleKind
        {
            get { return (ModuleKindConstants)PropGet(PropCode.ModuleKind)!; }
        }

        /// <summary>
        /// Gets or sets the multiple sheet mode.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("Gets or sets the multiple sheet mode.")]
        public bool MultiSheet
        {
            get { return (bool)PropGet(PropCode.MultiSheet)!; }
            set { PropSet(PropCode.MultiSheet, value); }
        }

        /// <summary>
        /// Gets or sets the menu negotiation mode.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("Gets or sets the menu negotiation mode.")]
        public bool NegotiateMenus
        {
            // Read straight from the native control during CompleteHandleCreation to decide
            // whether menus get merged into the parent form.
            get { return (bool)PropGet(PropCode.NegotiateMenus)!; }
            set { PropSet(PropCode.NegotiateMenus, value); }
        }

        /// <summary>
        /// Gets or sets the outlining mode.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(true)]
        [Description("Gets or sets the outlining mode.")]
        public bool Outlining
        {
            get { return (bool)PropGet(PropCode.Outlining)!; }
            set { PropSet(PropCode.Outlining, value); }
        }

        /// <summary>
        /// Gets or sets the paused execution flag.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets the paused execution flag.")]
        public bool Pause
        {
            get { return (bool)PropGet(PropCode.Pause)!; }
            set { PropSet(PropCode.Pause, value); }
        }

        /// <summary>
        /// Gets or sets the object/proc list display mode.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(ProcDisplayModeConstants.ProcBoth)]
        [Description("Gets or sets the object/proc list display mode.")]
        public ProcDisplayModeConstants ProcDisplayMode
        {
            get { return (ProcDisplayModeConstants)PropGet(PropCode.ProcDisplayMode)!; }
            set { PropSet(PropCode.ProcDisplayMode, value); }
        }

        /// <summary>
        /// Gets or sets the project mode.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("Gets or sets the project mode.")]
        public bool ProjectMode
        {
            get { return (bool)PropGet(PropCode.ProjectMode)!; }
            set { PropSet(PropCode.ProjectMode, value); }
        }

        /// <summary>
        /// Gets the project's sheet count.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets the project's sheet count.")]
        public int ProjectSheetCount
        {
            get { return (int)PropGet(PropCode.ProjectSheetCount)!; }
        }

        /// <summary>
        /// Gets or sets the project window width.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(0)]
        [Description("Gets or sets the project window width.")]
        public int ProjectWidth
        {
            get { return (int)PropGet(PropCode.ProjectWidth)!; }
            set { PropSet(PropCode.ProjectWidth, value); }
        }

        /// <summary>
        /// Gets or sets the running execution flag
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets the running execution flag")]
        public bool Run
        {
            get { return (bool)PropGet(PropCode.Run)!; }
            set { PropSet(PropCode.Run, value); }
        }

        /// <summary>
        /// Gets or sets the sandboxed mode
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("Gets or sets the sandboxed mode")]
        public bool Sandboxed
        {
            get { return (bool)PropGet(PropCode.Sandboxed)!; }
            set { PropSet(PropCode.Sandboxed, value); }
        }

        /// <summary>
        /// Gets or sets the sandbox rules
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets the sandbox rules")]
        public SandboxRules SandboxRules
        {
            get { return (SandboxRules)PropGet(PropCode.SandboxRules)!; }
            set { PropSet(PropCode.SandboxRules, value); }
        }

        /// <summary>
        /// Gets or sets the secret.
        /// </summary>
        [Browsable(true)]
        [Category("Initialization")]
        [Description("Gets or sets the secret.")]
        public Guid Secret
        {
            // The setter only stores the Guid in secret_ and needs no handle; the value is used at
            // the next handle creation.
            set { secret_ = value; }
            get
            {
                // Reading the value is allowed only in design mode; at run time the getter always
                // raises an application error instead of returning it.
                if (!IsInDesignMode())
                {
                    BasicHelpers.ThrowApplicationError("Secret Property get is not supported.");
                }

                return secret_;
            }
        }

        /// <summary>
        /// Gets or sets the background color of the selected text.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "SystemColors.Highlight")]
        [Description("Gets or sets the background color of the selected text.")]
        public System.Drawing.Color SelBackColor
        {
            get { return (System.Drawing.Color)PropGet(PropCode.SelBackColor)!; }
            set { PropSet(PropCode.SelBackColor, value); }
        }

        /// <summary>
        /// Gets or sets the foreground color of the selected text.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(typeof(SystemColors), "SystemColors.HighlightText")]
        [Description("Gets or sets the foreground color of the selected text.")]
        public System.Drawing.Color SelForeColor
        {
            get { return (System.Drawing.Color)PropGet(PropCode.SelForeColor)!; }
            set { PropSet(PropCode.SelForeColor, value); }
        }

        /// <summary>
        /// Gets or sets the selection's length.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets the selection's length.")]
        public int SelLength
        {
            get { return (int)PropGet(PropCode.SelLength)!; }
            set { PropSet(PropCode.SelLength, value); }
        }

        /// <summary>
        /// Gets or sets the selection's starting offset.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets the selection's starting offset.")]
        public int SelStart
        {
            get { return (int)PropGet(PropCode.SelStart)!; }
            set { PropSet(PropCode.SelStart, value); }
        }

        /// <summary>
        /// Gets or sets the selection's text.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets the selection's text.")]
        public string SelText
        {
            get { return (string)PropGet(PropCode.SelText)!; }
            set { PropSet(PropCode.SelText, value); }
        }

        /// <summary>
        /// Set the macro source code in the cache as stale.
        /// </summary>
        [Description("Set the macro source code in the cache as stale.")]
        public void SetMacroStale(string fileName)
        {
            // Placed among the properties but is a method; it forwards the file name to the native
            // side through CallMethod like the other instance methods.
            CallMethod(MethCode.SetMacroStale, fileName);
        }

        /// <summary>
        /// Gets the sheet count.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets the sheet count.")]
        public int SheetCount
        {
            get { return (int)PropGet(PropCode.SheetCount)!; }
        }

        /// <summary>
        /// Gets or sets the small icon object.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(null)]
        [Description("Gets or sets the small icon object.")]
        public System.Drawing.Icon SmallIcon
        {
            get { return (System.Drawing.Icon)PropGet(PropCode.SmallIcon)!; }
            set { PropSet(PropCode.SmallIcon, value); }
        }

        /// <summary>
        /// Gets or sets the sort macro names mode.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("Gets or sets the sort macro names mode.")]
        public bool SortSheets
        {
            get { return (bool)PropGet(PropCode.SortSheets)!; }
            set { PropSet(PropCode.SortSheets, value); }
        }

        /// <summary>
        /// Gets or sets the status line visibility.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(true)]
        [Description("Gets or sets the status line visibility.")]
        public bool StatusVisible
        {
            get { return (bool)PropGet(PropCode.StatusVisible)!; }
            set { PropSet(PropCode.StatusVisible, value); }
        }

        /// <summary>
        /// Gets or sets the synchronized mode.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets the synchronized mode.")]
        public bool Synchronized
        {
            get { return (bool)PropGet(PropCode.Synchronized)!; }
            set { PropSet(PropCode.Synchronized, value); }
        }

        /// <summary>
        /// Gets or set the synchronized edit mode.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or set the synchronized edit mode.")]
        public bool SynchronizedEdit
        {
            get { return (bool)PropGet(PropCode.SynchronizedEdit)!; }
            set { PropSet(PropCode.SynchronizedEdit, value); }
        }

        /// <summary>
        /// Gets the synchronized id.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets the synchronized id.")]
        public int SynchronizedId
        {
            get { return (int)PropGet(PropCode.SynchronizedId)!; }
        }

        /// <summary>
        /// Gets or sets the synchronizing interval.
        /// </summary>
        [Browsable(true)]
        [Category("IDE")]
        [DefaultValue(50)]
        [Description("Gets or sets the synchronizing interval.")]
        public int SynchronizingInterval
        {
            get { return (int)PropGet(PropCode.SynchronizingInterval)!; }
            set { PropSet(PropCode.SynchronizingInterval, value); }
        }

        /// <summary>
        /// Gets or sets the tab as spaces mode.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("Gets or sets the tab as spaces mode.")]
        public bool TabAsSpaces
        {
            get { return (bool)PropGet(PropCode.TabAsSpaces)!; }
            set { PropSet(PropCode.TabAsSpaces, value); }
        }

        /// <summary>
        /// Gets or sets the tab width.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(4)]
        [Description("Gets or sets the tab width.")]
        public int TabWidth
        {
            get { return (int)PropGet(PropCode.TabWidth)!; }
            set { PropSet(PropCode.TabWidth, value); }
        }

        /// <summary>
        /// Gets or sets the taskbar icon object.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue(null)]
        [Description("Gets or sets the taskbar icon object.")]
        public System.Drawing.Icon? TaskbarIcon
        {
            get { return (System.Drawing.Icon)PropGet(PropCode.TaskbarIcon)!; }
            set { PropSet(PropCode.TaskbarIcon, value); }
        }

        /// <summary>
        /// Gets or sets the taskbar icon mode.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(TaskbarIconModeConstants.IconNoneSysmenuBoth)]
        [Description("Gets or sets the taskbar icon mode.")]
        public TaskbarIconModeConstants TaskbarIconMode
        {
            get { return (TaskbarIconModeConstants)PropGet(PropCode.TaskbarIconMode)!; }
            set { PropSet(PropCode.TaskbarIconMode, value); }
        }

        /// <summary>
        /// Gets or sets the macro/module text.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets the macro/module text.")]
        public string Text
        {
            // Hides Control.Text and reads the macro or module text from the native editor; the
            // caption shown on a managed form is the separate Caption property.
            get { return (string)PropGet(PropCode.Text)!; }
            set { PropSet(PropCode.Text, value); }
        }

        /// <summary>
        /// Gets or sets the toolbar visibility.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("Gets or sets the toolbar visibility.")]
        public bool ToolbarVisible
        {
            get { return (bool)PropGet(PropCode.ToolbarVisible)!; }
            set { PropSet(PropCode.ToolbarVisible, value); }
        }

        /// <summary>
        /// Gets or sets the virtual file system.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets the virtual file system.")]
        public IVirtualFileSystem VirtualFileSystem
        {
            // The stored object must implement IVirtualFileSystem; any other stored value makes
            // the cast throw.
            get { return (IVirtualFileSystem)PropGet(PropCode.VirtualFileSystem)!; }
            set { PropSet(PropCode.VirtualFileSystem, value); }
        }

        #endregion

        #region // Instance Methods

        /// <summary>
        /// Add a COM object as a language extension.
        /// </summary>
        [Description("Add a COM object as a language extension.")]
        public bool AddExtension(string prefix, object extObj)
        {
            // The AddExtension family forwards its arguments unchanged to the native method of the
            // same code and unboxes the bool it returns; a null result makes the cast throw.
            return (bool)CallMethod(MethCode.AddExtension, prefix, extObj)!;
        }

        /// <summary>
        /// Add a .NET object as a language extension.
        /// </summary>
        [Description("Add a .NET object as a language extension.")]
        public bool AddExtensionObject(string name, object extObj)
        {
            return (bool)CallMethod(MethCode.AddExtensionObject, name, extObj)!;
        }

        /// <summary>
        /// Add a .NET object with events as a language extension.
        /// </summary>
        [Description("Add a .NET object with events as a language extension.")]
        public bool AddExtensionObjectWithEvents(string name, object extObj)
        {
            return (bool)CallMethod(MethCode.AddExtensionObjectWithEvents, name, extObj)!;
        }

        /// <summary>
        /// Add a COM object with events as a language extension.
        /// </summary>
        [Description("Add a COM object with events as a language extension.")]
        public bool AddExtensionWithEvents(string name, object extObj)
        {
            return (bool)CallMethod(MethCode.AddExtensionWithEvents, name, extObj)!;
        }

        /// <summary>
        /// Add automatic imports to the language.
        /// </summary>
        [Description("Add automatic imports to the language.")]
        public bool AddImports(string imports)
        {
            return (bool)CallMethod(MethCode.AddImports, imports)!;
        }

        /// <summary>
        /// Add an assembly reference as a language extension.
        /// </summary>
        [Description("Add an assembly reference as a language extension.")]
        public bool AddReference(Assembly assembly, string? imports = null, SandboxRules? sandboxRules = null)
        {
            // Optional arguments are passed through as null when omitted, so the native method
            // receives all three slots either way.
            return (bool)CallMethod(MethCode.AddReference, assembly, imports, sandboxRules)!;
        }

        /// <summary>
        /// Add a scriptable assembly reference as a language extension.
        /// </summary>
        [Description("Add a scriptable assembly reference as a language extension.")]
        public bool AddSafeReference(Assembly assembly, string? imports = null)
        {
            return (bool)CallMethod(MethCode.AddSafeReference, assembly, imports)!;
        }

        /// <summary>
        /// Add a scriptable type and its namespace as a language extension.
        /// </summary>
        [Description("Add a scriptable type and its namespace as a language extension.")]
        public bool AddScriptableObjectModel(Type type)
        {
            // Builds an imports string of the type's namespace, a space and its full name. For a
            // type Circle in namespace Shapes that gives "Shapes Shapes.Circle"; a type with no
            // namespace gives " Circle" with a leading space, since concatenating null yields an
            // empty string.
            Assembly assembly = type.Assembly;
            string? imports = type.Namespace + " " + type.FullName;
            // Uses the same native method code as AddScriptableReference; only the imports string
            // is derived here.
            return (bool)CallMethod(MethCode.AddScriptableReference, assembly, imports)!;
        }

        /// <summary>
        /// Add a scriptable assembly reference as a language extension.
        /// </summary>
        [Description("Add a scriptable assembly reference as a language extension.")]
        public bool AddScriptableReference(Assembly assembly, string? imports = null)
        {
            return (bool)CallMethod(MethCode.AddScriptableReference, assembly, imports)!;
        }

        /// <summary>
        /// Assign the expression.
        /// </summary>
        [Description("Assign the expression.")]
        public void Assign(string expression, string newValue)
        {
            CallMethod(MethCode.Assign, expression, newValue);
        }

        /// <summary>
        /// Attaches the IBasicThread and IBasicThreadCollection objects.
        /// </summary>
        [Description("Attaches the IBasicThread and IBasicThreadCollection objects.")]
        public void AttachBasicThread(IBasicThread basicThread)
        {
            // Only stores the reference; the thread's BasicThreadCollection is read each time it
            // is needed, through the BasicThreadCollection property.
            basicThread_ = basicThread;
        }

        /// <summary>
        /// Updates the forms_ registry for every category bit in category, registering form for
        /// each, or just removing the entry when form is null. None is special: it expands to every
        /// category with a null form, so all registrations are dropped, as Disconnect and Dispose
        /// do. Afterwards mc_ is asked to sync properties so the native side sees the change.
        /// </summary>
        private void PurgeCategories(Form? form, ManageConstants category)
        {
            // forms_ is null after Dispose, so a purge then does nothing.
            if (forms_ == null)
            {
                return;
            }

            if (category == ManageConstants.None)
            {
                category = ManageConstants.All;
                form = null;
            }

            // Keeps only the categories this class manages; any other bits passed by a caller are
            // ignored.
            category &=
                ManageConstants.Disconnecting |
                ManageConstants.ISynchronizeInvoke |
                ManageConstants.OnCaptionChange |
                ManageConstants.OnCloseWindow |
                ManageConstants.OnDoEvents |
                ManageConstants.OnEnd |
                ManageConstants.OnErrorAlert |
                ManageConstants.OnFileExit |
                ManageConstants.OnModalDialog |
                ManageConstants.OnModalIdeDialog |
                ManageConstants.OnOverrideModalWindowOwner |
                ManageConstants.OnPause |
                ManageConstants.OnShowForm;


            // When the mask leaves nothing, no category is touched and no property sync is
            // requested.
            if (category == ManageConstants.None)
            {
                return;
            }

            // Tests the bit values 1, 2, 4 and so on up to 4096, thirteen iterations, and handles
            // each set bit as its own category; bits above 4096 would never be visited.
            for (int bit = 1; bit <= 0x1000; bit <<= 1)
            {
                if (((int)category & bit) != 0)
                {
                    PurgeCategory(form, (ManageConstants)bit);
                }
            }

            // mc_ is null after Dispose, so the sync is skipped then.
            if (mc_ != null)
            {
                mc_!.CausePropertySync();
            }
        }

        /// <summary>
        /// Replaces the registration for a single category. For Disconnecting, the old form's close
        /// handlers are unhooked and the shutdown timer disposed before the new form's handlers and
        /// a new timer are set up, so at most one form is ever hooked.
        /// </summary>
        void PurgeCategory(Form? form, ManageConstants category)
        {
            if (forms_.TryGetValue(category, out Form? thisForm))
            {
                if (category == ManageConstants.Disconnecting)
                {
                    // Removing with a new delegate instance works because delegates compare equal
                    // when they share target and method.
                    thisForm.FormClosed -= new FormClosedEventHandler(OnFormClosed);
                    thisForm.FormClosing -= new FormClosingEventHandler(OnFormClosing);
                    if (_shutdownTimer != null)
                    {
                        _shutdownTimer.Dispose();
                        _shutdownTimer = null;
                    }
                }

                // The old entry is removed even when no new form follows, which is how a null form
                // clears a category.
                forms_.Remove(category);
            }

            if (form != null)
            {
                forms_[category] = form;
                if (category == ManageConstants.Disconnecting)
                {
                    form.FormClosed += new FormClosedEventHandler(OnFormClosed);
                    form.FormClosing += new FormClosingEventHandler(OnFormClosing);
                    // The timer starts disabled; OnFormClosing enables it only when Shutdown
                    // reports pending work.
                    _shutdownTimer = new();
                    _shutdownTimer.Tick += new EventHandler(OnShutdownTimerTick);
                }
            }
        }

        /// <summary>
        /// Runs when the Disconnecting form starts to close. Shutdown's result decides: handled
        /// cancels the close, pending cancels it and starts the retry timer, and any other value
        /// lets the form close.
        /// </summary>
        void OnFormClosing(object? sender, FormClosingEventArgs e)
        {
            switch (Shutdown())
            {
                case (int)EventReturnConstants.EventResultHandled:
                    e.Cancel = true;
                    break;

                case (int)EventReturnConstants.EventResultPending:
                    // The timer will call Close again once no event is running, which brings the
                    // close back through this handler and asks Shutdown again.
                    _shutdownTimer!.Enabled = true;
                    e.Cancel = true;
                    break;
            }
        }

        /// <summary>
        /// After the form has really closed, the native engine is disconnected; Disconnect itself
        /// returns early if basic_ is gone or already detached.
        /// </summary>
        void OnFormClosed(object? sender, FormClosedEventArgs e)
        {
            Disconnect();
        }

        /// <summary>
        /// Retries closing the Disconnecting form on each tick once InEvent reports that no event
        /// is in progress; while an event runs, the timer keeps ticking at its interval.
        /// </summary>
        void OnShutdownTimerTick(object? sender, EventArgs e)
        {
            if (!InEvent)
            {
                // Disabled before Close, so a close that ends up cancelled again does not
                // re-trigger until OnFormClosing enables the timer once more.
                _shutdownTimer!.Enabled = false;
                if (forms_.TryGetValue(ManageConstants.Disconnecting, out Form? form))
                {
                    form.Close();
                }
            }
        }

        /// <summary>
        /// Attach this object to the containing form.
        /// </summary>
        [Description("Attach this object to the containing form.")]
        public void AttachToForm(Form? form, ManageConstants manage)
        {
            // Goes through CallMethod for tracing only; the AttachToForm case there calls
            // PurgeCategories and never reaches the native side.
            CallMethod(MethCode.AttachToForm, form, manage);
        }

        /// <summary>
        /// Close a sheet.
        /// </summary>
        [Description("Close a sheet.")]
        public bool CloseSheet(int sheet)
        {
            return (bool)CallMethod(MethCode.CloseSheet, sheet)!;
        }

        /// <summary>
        /// Create an object that can invoke a module sub or function.
        /// </summary>
        [Description("Create an object that can invoke a module sub or function.")]
        public Handler CreateHandler(string prototype)
        {
            // A result that is not a Handler becomes null, and the null-forgiving operator hides
            // that from callers.
            return (CallMethod(MethCode.CreateHandler, prototype) as Handler)!;
        }

        /// <summary>
        /// Create a collection of handlers.
        /// </summary>
        [Description("Create a collection of handlers.")]
        public Handlers CreateHandlers(string prefix, object eventObj)
        {
            return (CallMethod(MethCode.CreateHandlers, prefix, eventObj) as Handlers)!;
        }

        /// <summary>
        /// Create an instance of an object implemented by a class module.
        /// </summary>
        [Description("Create an instance of an object implemented by a class module.")]
        public Instance CreateInstance(string fileName)
        {
            // The as-cast gives null for any non-Instance result; the check below turns that into
            // an exception carrying the current Error object.
            var instance = (CallMethod(MethCode.CreateInstance, fileName) as Instance)!;
            if (instance == null)
            {
                throw new ErrorException(Error);
            }

            return instance;
        }

        /// <summary>
        /// Disconnect language extensions.
        /// </summary>
        [Description("Disconnect language extensions.")]
        public bool Disconnect()
        {
            // Calling Disconnect again after a success, or after Dispose, reports true without
            // calling the native side.
            if (basic_ == null || basic_.IsDetached)
            {
                return true;
            }

            bool rc = (bool)CallMethod(MethCode.Disconnect)!;
            if (rc)
            {
                // On success all form registrations are dropped, the loader is detached and
                // hostLoaded_ is cleared, so Fire stops dispatching and HandleWindowDestroy does
                // not warn.
                PurgeCategories(null, ManageConstants.None);
                basic_.Detach();
                hostLoaded_ = false;
            }

            return rc;
        }

        /// <summary>
        /// Evaluate the expression.
        /// </summary>
        [Description("Evaluate the expression.")]
        public string? Evaluate(string expression)
        {
            // The direct cast throws if the native result is anything other than a string or null.
            return (string)CallMethod(MethCode.Evaluate, expression)!;
        }

        /// <summary>
        /// Evaluate the expression and return an object..
        /// </summary>
        [Description("Evaluate the expression and return an object..")]
        public ComObject? EvaluateObject(string expression)
        {
            // Non-ComObject results become null through the as-cast.
            return (CallMethod(MethCode.EvaluateObject, expression) as ComObject)!;
        }

        /// <summary>
        /// Evaluate the expression and return an object..
        /// </summary>
        [Description("Evaluate the expression and return an object..")]
        public object? EvaluateVariant(string expression)
        {
            // Returns the native result as it comes, without any cast.
            return CallMethod(MethCode.EvaluateVariant, expression);
        }

        /// <summary>
        /// Execute the menu command (if it is enabled).
        /// </summary>
        [Description("Execute the menu command (if it is enabled).")]
        public bool ExecuteMenuCommand(CommandConstants cmdId)
        {
            return (bool)CallMethod(MethCode.ExecuteMenuCommand, cmdId)!;
        }

        /// <summary>
        /// Find or create a procedure.
        /// </summary>
        [Description("Find or create a procedure.")]
        public void FindOrCreateProc(string procName)
        {
            CallMethod(MethCode.FindOrCreateProc, procName);
        }

        /// <summary>
        /// Return a macro/module's sheet number.
        /// </summary>
        [Description("Return a macro/module's sheet number.")]
        public int FindSheet(string fileName)
        {
            return (int)CallMethod(MethCode.FindSheet, fileName)!;
        }

        /// <summary>
        /// Returns the IBasicThread object.
        /// </summary>
        [Description("Returns the IBasicThread object.")]
        public IBasicThread? GetBasicThread()
        {
            // Returns whatever AttachBasicThread stored, or null if it was never called.
            return basicThread_;
        }

        /// <summary>
        /// Return the index for the first char in a line.
        /// </summary>
        [Description("Return the index for the first char in a line.")]
        public int IndexFromLine(int line)
        {
            return (int)CallMethod(MethCode.IndexFromLine, line)!;
        }

        /// <summary>
        /// Return the index for the point.
        /// </summary>
        [Description("Return the index for the point.")]
        public int IndexFromPoint(int x, int y)
        {
            return (int)CallMethod(MethCode.IndexFromPoint, x, y)!;
        }

        /// <summary>
        /// Return True if the menu command is checked.
        /// </summary>
        [Description("Return True if the menu command is checked.")]
        public bool IsMenuCommandChecked(CommandConstants cmdId)
        {
            return (bool)CallMethod(MethCode.IsMenuCommandChecked, cmdId)!;
        }

        /// <summary>
        /// Return True if the menu command is enabled.
        /// </summary>
        [Description("Return True if the menu command is enabled.")]
        public bool IsMenuCommandEnabled(CommandConstants cmdId)
        {
            return (bool)CallMethod(MethCode.IsMenuCommandEnabled, cmdId)!;
        }

        /// <summary>
        /// Return True if module is loaded.
        /// </summary>
        [Description("Return True if module is loaded.")]
        public bool IsModuleLoaded(string fileName)
        {
            return (bool)CallMethod(MethCode.IsModuleLoaded, fileName)!;
        }

        /// <summary>
        /// Return the line number of the line containing the char at the index.
        /// </summary>
        [Description("Return the line number of the line containing the char at the index.")]
        public int LineFromIndex(int index)
        {
            return (int)CallMethod(MethCode.LineFromIndex, index)!;
        }

        /// <summary>
        /// Load a module.
        /// </summary>
        [Description("Load a module.")]
        public bool LoadModule(string fileName)
        {
            return (bool)CallMethod(MethCode.LoadModule, fileName)!;
        }

        /// <summary>
        /// Return a macro/module's caption
        /// </summary>
        [Description("Return a macro/module's caption")]
        public string MacroCaption(string fileName)
        {
            return (string)CallMethod(MethCode.MacroCaption, fileName)!;
        }

        /// <summary>
        /// Return a macro/module's code
        /// </summary>
        [Description("Return a macro/module's code")]
        public string MacroCode(string fileName)
        {
            return (string)CallMethod(MethCode.MacroCode, fileName)!;
        }

        /// <summary>
        /// Merge in IDE menu.
        /// </summary>
        [Description("Merge in IDE menu.")]
        public void MergeMenu(System.Windows.Forms.Menu menu, bool fileExitVisible)
        {
            // Passes three managed callbacks so menu clicks, menu opens and item highlights raised
            // by the merged items come back into this control.
            CallMethod(MethCode.MergeMenu, menu, fileExitVisible,
                new EventHandler(Menu_Click),
                new EventHandler(Menu_Select),
                new EventHandler(ToolTip)
            );
        }

        /// <summary>
        /// Merge in IDE menu strip.
        /// </summary>
        [Description("Merge in IDE menu strip.")]
        public void MergeMenuStrip(System.Windows.Forms.MenuStrip menuStrip, bool fileExitVisible)
        {
            // Same as MergeMenu but for MenuStrip menus, with the ToolStrip variants of the three
            // callbacks.
            CallMethod(MethCode.MergeMenuStrip, menuStrip, fileExitVisible,
                new EventHandler(ToolStripMenu_Click),
                new EventHandler(ToolStripMenu_Select),
                new EventHandler(ToolStripMenu_ToolTip)
            );
        }

        /// <summary>
        /// Gets or create an instance of an object implemented by a module.
        /// </summary>
        [Description("Gets or create an instance of an object implemented by a module.")]
        public Module? ModuleInstance(string fileName, bool createNew)
        {
            // The as-cast gives null when the native side returns no Module.
            return (CallMethod(MethCode.ModuleInstance, fileName, createNew) as Module);
        }

        /// <summary>
        /// Query.
        /// </summary>
        [Description("Query.")]
        public Result? Query(string command, params object[] args)
        {
            // The params array travels as one argument slot, so the native side receives the
            // command and the argument array, not a flattened list.
            return (CallMethod(MethCode.Query, command, args!)! as Result);
        }

        /// <summary>
        /// Remove module specific language extensions.
        /// </summary>
        [Description("Remove module specific language extensions.")]
        public bool RemoveExtensions(string fileName)
        {
            return (bool)CallMethod(MethCode.RemoveExtensions, fileName)!;
        }

        /// <summary>
        /// Report an error generated by the Handler object.
        /// </summary>
        [Description("Report an error generated by the Handler object.")]
        public bool ReportError(System.Exception err)
        {
            // An ErrorException already carries an Error object and is reported as is; any other
            // exception is wrapped in a new Error built from it.
            var errorException = err as ErrorException;
            var error = (errorException != null) ? errorException!.Error : new Error(err, null);
            return (bool)CallMethod(MethCode.ReportError, error)!;
        }

        /// <summary>
        /// Run a macro by name.
        /// </summary>
        [Description("Run a macro by name.")]
        public void RunFile(string fileName)
        {
            CallMethod(MethCode.RunFile, fileName);
        }

        /// <summary>
        /// Run this macro text.
        /// </summary>
        [Description("Run this macro text.")]
        public void RunThis(string code)
        {
            CallMethod(MethCode.RunThis, code);
        }

        /// <summary>
        /// Select the sheet for the next operation.
        /// </summary>
        [Description("Select the sheet for the next operation.")]
        public bool SelectSheet(int sheet)
        {
            return (bool)CallMethod(MethCode.SelectSheet, sheet)!;
        }

        /// <summary>
        /// Send app synchronize message to the remote Basic Control/Object.
        /// </summary>
        [Description("Send app synchronize message to the remote Basic Control/Object.")]
        public void SendAppSyncMessage(string data, int id)
        {
            // Called from another thread, the call is queued onto the control's UI thread with
            // BeginInvoke and returns at once, before the message has been sent.
            if (InvokeRequired)
            {
                Action<string, int> method = new(SendAppSyncMessage);
                BeginInvoke(method, new object[] { data!, id });

                return;
            }

            // Skipped once Dispose has cleared basic_, so a queued call that runs after disposal
            // does nothing.
            if (basic_ != null)
            {
                CallMethod(MethCode.SendAppSyncMessage, data, id);
            }
        }

        /// <summary>
        /// Shutdown the basic engine and prepare to disconnect.
        /// </summary>
        [Description("Shutdown the basic engine and prepare to disconnect.")]
        public int Shutdown()
        {
            // Its result is compared with EventReturnConstants values in OnFormClosing; an
            // unboxing failure throws when the native side returns something other than an int.
            return (int)CallMethod(MethCode.Shutdown)!;
        }

        /// <summary>
        /// Return the symbol info
        /// </summary>
        [Description("Return the symbol info")]
        public string SymbolInfo(string fileName, string expr, int index, bool publicOnly)
        {
            return (string)CallMethod(MethCode.SymbolInfo, fileName, expr, index, publicOnly)!;
        }

        /// <summary>
        /// Synchronize with the remote Basic Control/Object.
        /// </summary>
        [Description("Synchronize with the remote Basic Control/Object.")]
        public void Synchronize(string param, int id)
        {
            // Same thread marshalling as SendAppSyncMessage: off the UI thread the call is queued
            // and returns before anything runs.
            if (InvokeRequired)
            {
                Action<string, int> method = new(Synchronize);
                BeginInvoke(method, new object[] { param!, id });
                return;
            }

            if (basic_ != null)
            {
                CallMethod(MethCode.Synchronize, param, id);
            }
        }

        /// <summary>
        /// Return True if the macro/module text is without syntax errors.
        /// </summary>
        [Description("Return True if the macro/module text is without syntax errors.")]
        public bool SyntaxCheck()
        {
            return (bool)CallMethod(MethCode.SyntaxCheck)!;
        }

        /// <summary>
        /// Set the tracing categories.
        /// </summary>
        [Description("Set the tracing categories.")]
        public void Trace(TraceConstants categories)
        {
            // The level is stored on the loader even without a handle, so managed-side tracing
            // changes at once; the native side is told only if its window exists.
            basic_!.TraceLevel = categories;
            if (IsHwndActive())
            {
                // The categories are passed wrapped in a TraceCategoryFormatter; CallMethod traces
                // the environment first for this method code.
                CallMethod(MethCode.Trace, new TraceCategoryFormatter(categories));
            }
        }

        /// <summary>
        /// Unload a module.
        /// </summary>
        [Description("Unload a module.")]
        public bool UnloadModule(string fileName)
        {
            return (bool)CallMethod(MethCode.UnloadModule, fileName)!;
        }
        #endregion

        #region // Protected Events

        /// <summary>
        /// Called when active sheet change.
        /// </summary>
        protected virtual void OnActiveSheetChange(EventArgs e)
        {
            // Each On method looks up its chain and runs it only if the stored value has the exact
            // delegate type; a missing key or a null chain means no call.
            if (eventHandlers_![EventCode.ActiveSheetChange] is EventHandler<EventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when adjust return type.
        /// </summary>
        protected virtual void OnAdjustReturnType(AdjustReturnTypeEventArgs e)
        {
            if (eventHandlers_![EventCode.AdjustReturnType] is EventHandler<AdjustReturnTypeEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when begin.
        /// </summary>
        protected virtual void OnBegin(EventArgs e)
        {
            if (eventHandlers_![EventCode.Begin] is EventHandler<EventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when caption change.
        /// </summary>
        protected virtual void OnCaptionChange(EventArgs e)
        {
            // The registered form's title is updated from the native Caption before handlers run,
            // so handlers already see the new title.
            if (forms_.TryGetValue(ManageConstants.OnCaptionChange, out Form? form))
            {
                form.Text = (string)mc_!.GetProperty(PropCode.Caption)!;
            }

            if (eventHandlers_![EventCode.CaptionChange] is EventHandler<EventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when change.
        /// </summary>
        protected virtual void OnChange(EventArgs e)
        {
            if (eventHandlers_![EventCode.Change] is EventHandler<EventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when close sheet.
        /// </summary>
        protected virtual void OnCloseSheet(CloseSheetEventArgs e)
        {
            if (eventHandlers_![EventCode.CloseSheet] is EventHandler<CloseSheetEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when debug clear.
        /// </summary>
        protected virtual void OnDebugClear(EventArgs e)
        {
            if (eventHandlers_![EventCode.DebugClear] is EventHandler<EventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when debug print.
        /// </summary>
        protected virtual void OnDebugPrint(TextEventArgs e)
        {
            if (eventHandlers_![EventCode.DebugPrint] is EventHandler<TextEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when debug trace.
        /// </summary>
        protected virtual void OnDebugTrace(TextEventArgs e)
        {
            if (eventHandlers_![EventCode.DebugTrace] is EventHandler<TextEventArgs> handler)
            {
                handler(this, e);
            }

            // After the control's own handlers, the trace is forwarded to the collection belonging
            // to the attached thread, with that thread as the sender.
            if (BasicThreadCollection != null)
            {
                BasicThreadCollection!.OnDebugTrace(basicThread_!, e);
            }
        }

        /// <summary>
        /// Called when dialog idle.
        /// </summary>
        protected virtual void OnDialogIdle(EventArgs e)
        {
            if (eventHandlers_![EventCode.DialogIdle] is EventHandler<EventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when disconnected.
        /// </summary>
        protected virtual void OnDisconnected(EventArgs e)
        {
            if (eventHandlers_![EventCode.Disconnected] is EventHandler<EventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when disconnecting.
        /// </summary>
        protected virtual void OnDisconnecting(EventArgs e)
        {
            if (eventHandlers_![EventCode.Disconnecting] is EventHandler<EventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when do events.
        /// </summary>
        protected virtual void OnDoEvents(EventArgs e)
        {
            if (eventHandlers_![EventCode.DoEvents] is EventHandler<EventArgs> handler)
            {
                handler(this, e);
            }

            // The registered form itself is not used; its presence under OnDoEvents is what
            // enables message pumping after the handlers run.
            if (forms_.ContainsKey(ManageConstants.OnDoEvents))
            {
                BasicHelpers.ProcessMessages();
            }
        }

        /// <summary>
        /// Called when end.
        /// </summary>
        protected virtual void OnEnd(EventArgs e)
        {
            if (eventHandlers_![EventCode.End] is EventHandler<EventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when enter design mode.
        /// </summary>
        protected virtual void OnEnterDesignMode(DesignModeEventArgs e)
        {
            if (eventHandlers_![EventCode.EnterDesignMode] is EventHandler<DesignModeEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when error alert.
        /// </summary>
        protected virtual void OnErrorAlert(EventArgs e)
        {
            if (eventHandlers_![EventCode.ErrorAlert] is EventHandler<EventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when error log.
        /// </summary>
        protected virtual void OnErrorLog(ErrorLogEventArgs e)
        {
            if (eventHandlers_![EventCode.ErrorLog] is EventHandler<ErrorLogEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when file exit.
        /// </summary>
        protected virtual void OnFileExit(EventArgs e)
        {
            // With a form registered for OnFileExit, the form is closed and the FileExit handlers
            // are skipped; the handlers run only when no such form is registered.
            if (forms_.TryGetValue(ManageConstants.OnFileExit, out Form? form))
            {
                // If the same form is also registered for Disconnecting, this close goes through
                // OnFormClosing and may be cancelled by Shutdown.
                form.Close();
            }

            else if (eventHandlers_![EventCode.FileExit] is EventHandler<EventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when file MRU change.
        /// </summary>
        protected virtual void OnFileMRUChange(EventArgs e)
        {
            if (eventHandlers_![EventCode.FileMRUChange] is EventHandler<EventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when font change.
        /// </summary>
        protected virtual void OnFontChanged(EventArgs e)
        {
            if (eventHandlers_![EventCode.FontChanged] is EventHandler<EventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when get asssembly names.
        /// </summary>
        protected virtual void OnGetAssemblyNames(GetAssemblyNamesEventArgs e)
        {
            if (eventHandlers_![EventCode.GetAssemblyNames] is EventHandler<GetAssemblyNamesEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when get macro caption.
        /// </summary>
        protected virtual void OnGetMacroCaption(GetMacroCaptionEventArgs e)
        {
            if (eventHandlers_![EventCode.GetMacroCaption] is EventHandler<GetMacroCaptionEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when get macro name.
        /// </summary>
        protected virtual void OnGetMacroName(GetMacroNameEventArgs e)
        {
            if (eventHandlers_![EventCode.GetMacroName] is EventHandler<GetMacroNameEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when handle error.
        /// </summary>
        protected virtual void OnHandleError(EventArgs e)
        {
            if (eventHandlers_![EventCode.HandleError] is EventHandler<EventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when help.
        /// </summary>
        protected virtual void OnHelp(HelpEventArgs e)
        {
            if (eventHandlers_![EventCode.Help] is EventHandler<HelpEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when IDE update.
        /// </summary>
        protected virtual void OnIdeUpdate(IdeUpdateEventArgs e)
        {
            if (eventHandlers_![EventCode.IdeUpdate] is EventHandler<IdeUpdateEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when leave design mode.
        /// </summary>
        protected virtual void OnLeaveDesignMode(DesignModeEventArgs e)
        {
            if (eventHandlers_![EventCode.LeaveDesignMode] is EventHandler<DesignModeEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when macro begin.
        /// </summary>
        protected virtual void OnMacroBegin(MacroEventArgs e)
        {
            if (eventHandlers_![EventCode.MacroBegin] is EventHandler<MacroEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when macro end.
        /// </summary>
        protected virtual void OnMacroEnd(MacroEventArgs e)
        {
            if (eventHandlers_![EventCode.MacroEnd] is EventHandler<MacroEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when map macro name.
        /// </summary>
        protected virtual void OnMapMacroName(MapMacroNameEventArgs e)
        {
            if (eventHandlers_![EventCode.MapMacroName] is EventHandler<MapMacroNameEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when menu command enables change.
        /// </summary>
        protected virtual void OnMenuCommandsEnableChanged(EventArgs e)
        {
            if (eventHandlers_![EventCode.MenuCommandsEnableChanged] is EventHandler<EventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when modal dialog.
        /// </summary>
        protected virtual void OnModalDialog(ModalDialogEventArgs e)
        {
            if (eventHandlers_![EventCode.ModalDialog] is EventHandler<ModalDialogEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when modal IDE dialog.
        /// </summary>
        protected virtual void OnModalIdeDialog(ModalDialogEventArgs e)
        {
            if (eventHandlers_![EventCode.ModalIdeDialog] is EventHandler<ModalDialogEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when new instance.
        /// </summary>
        protected virtual void OnNewInstance(NewInstanceEventArgs e)
        {
            if (eventHandlers_![EventCode.NewInstance] is EventHandler<NewInstanceEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when open sheet.
        /// </summary>
        protected virtual void OnOpenSheet(OpenSheetEventArgs e)
        {
            if (eventHandlers_![EventCode.OpenSheet] is EventHandler<OpenSheetEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when override menu command.
        /// </summary>
        protected virtual void OnOverrideMenuCommand(OverrideMenuCommandEventArgs e)
        {
            if (eventHandlers_![EventCode.OverrideMenuCommand] is EventHandler<OverrideMenuCommandEventArgs> handler)
            {
                handler(this, e);
            }

            // Default popup handling runs only when no handler has cancelled the command.
            if (e.Cancel == false)
            {
                // For the popup command, a classic ContextMenu takes priority over a
                // ContextMenuStrip; either one is shown at the current mouse position in client
                // coordinates and cancels the command so Fire does not execute it.
                if (e.CmdId == CommandConstants.Popup)
                {
                    if (ContextMenu != null)
                    {
                        ContextMenu.Show(this, PointToClient(Control.MousePosition));
                        e.Cancel = true;
                    }

                    else if (ContextMenuStrip != null)
                    {
                        ContextMenuStrip.Show(this, PointToClient(Control.MousePosition));
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Called when override modal window owner.
        /// </summary>
        protected virtual void OnOverrideModalWindowOwner(OverrideModalWindowOwnerEventArgs e)
        {
            if (eventHandlers_![EventCode.OverrideModalWindowOwner] is EventHandler<OverrideModalWindowOwnerEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when override typelib help.
        /// </summary>
        protected virtual void OnOverrideTypeLibHelp(OverrideTypeLibHelpEventArgs e)
        {
            if (eventHandlers_![EventCode.OverrideTypeLibHelp] is EventHandler<OverrideTypeLibHelpEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when override parse properties.
        /// </summary>
        protected virtual void OnParseProperties(ParsePropertiesEventArgs e)
        {
            if (eventHandlers_![EventCode.ParseProperties] is EventHandler<ParsePropertiesEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when pause.
        /// </summary>
        protected virtual void OnPause(EventArgs e)
        {
            if (eventHandlers_![EventCode.Pause] is EventHandler<EventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when pending.
        /// </summary>
        protected virtual void OnPending(EventArgs e)
        {
            if (eventHandlers_![EventCode.Pending] is EventHandler<EventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when read macro.
        /// </summary>
        protected virtual void OnReadMacro(ReadMacroEventArgs e)
        {
            if (eventHandlers_![EventCode.ReadMacro] is EventHandler<ReadMacroEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when received app sync message.
        /// </summary>
        protected virtual void OnReceivedAppSyncMessage(ReceivedAppSyncMessageEventArgs e)
        {
            if (eventHandlers_![EventCode.ReceivedAppSyncMessage] is EventHandler<ReceivedAppSyncMessageEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when resume.
        /// </summary>
        protected virtual void OnResume(EventArgs e)
        {
            if (eventHandlers_![EventCode.Resume] is EventHandler<EventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when sel change.
        /// </summary>
        protected virtual void OnSelChange(EventArgs e)
        {
            if (eventHandlers_![EventCode.SelChange] is EventHandler<EventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when show form.
        /// </summary>
        protected virtual void OnShowForm(EventArgs e)
        {
            // A registered form is restored if minimized, brought to the front and the editor
            // given focus before handlers run.
            if (forms_.TryGetValue(ManageConstants.OnShowForm, out Form? form))
            {
                if (form.WindowState == FormWindowState.Minimized)
                {
                    form.WindowState = FormWindowState.Normal;
                }

                form.Activate();
                Select();
            }

            if (eventHandlers_![EventCode.ShowForm] is EventHandler<EventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when special1 print.
        /// </summary>
        protected virtual void OnSpecial1Print(TextEventArgs e)
        {
            if (eventHandlers_![EventCode.Special1Print] is EventHandler<TextEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when status bar.
        /// </summary>
        protected virtual void OnStatusBar(StatusBarEventArgs e)
        {
            if (eventHandlers_![EventCode.StatusBar] is EventHandler<StatusBarEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when synchronizing.
        /// </summary>
        protected virtual void OnSynchronizing(SynchronizingEventArgs e)
        {
            if (eventHandlers_![EventCode.Synchronizing] is EventHandler<SynchronizingEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when update properties.
        /// </summary>
        protected virtual void OnUpdateProperties(UpdatePropertiesEventArgs e)
        {
            if (eventHandlers_![EventCode.UpdateProperties] is EventHandler<UpdatePropertiesEventArgs> handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when write macro.
        /// </summary>
        protected virtual void OnWriteMacro(WriteMacroEventArgs e)
        {
            if (eventHandlers_![EventCode.WriteMacro] is EventHandler<WriteMacroEventArgs> handler)
            {
                handler(this, e);
            }
        }
        #endregion

        #region // Window Callings

        /// <overrides member="System.Windows.Forms.Control.CreateHandle"/>
        protected override void CreateHandle()
        {
            // The native library version is checked before any window is created outside the
            // designer.
            if (IsInDesignMode() == false)
            {
                basic_!.VerifyDllVersion();
            }
            // Registration wraps base.CreateHandle so it is in place while the native window class
            // creates the handle, and is undone once creation has finished.
            SendMessageRegister();
            base.CreateHandle();
            if (IsInDesignMode() == false)
            {
                // Outside the designer, initialization runs here right after the handle exists;
                // OnCreateControl calls it again, and the handleCreated_ guard makes that second
                // call do nothing.
                CompleteHandleCreation();
            }

            SendMessageUnregister();
        }

        /// <overrides member="System.Windows.Forms.Control.CreateParams"/>
        protected override CreateParams CreateParams
        {
            get
            {
                // When basic_ is null, the base parameters are returned unchanged.
                CreateParams result = base.CreateParams;
                if (basic_ != null)
                {
                    // Replaces the window class with the native editor's class, so
                    // base.CreateHandle creates the native editor window rather than a plain
                    // control window.
                    result.ClassName = "FendaLinBasicEditor.10";
                    // Assigns the style outright instead of OR-ing, so every style bit supplied by
                    // Control is discarded before the bits below are added.
                    result.Style = 1073750016;

                    // Control's Visible is consulted here, so a hidden control is created without
                    // this extra style bit.
                    if (Visible)
                    {
                        result.Style |= 268435456;
                    }

                    // -513 is the bitwise complement of 512, so this clears the extended-style bit
                    // that only the Fixed3D case below sets again.
                    result.ExStyle &= -513;

                    // Reads this class's BorderStyle through PropGet; FixedSingle adds a style
                    // bit, Fixed3D adds the extended bit 512, and None adds nothing.
                    switch (BorderStyle)
                    {
                        case BorderStyle.FixedSingle:
                            result.Style |= 8388608;
                            break;

                        case BorderStyle.Fixed3D:
                            result.ExStyle |= 512;
                            break;
                    }

                    // These six style bits are added whatever the visibility or border setting.
                    result.Style |= 0x8;
                    result.Style |= 0x4;
                    result.Style |= 0x4000;
                    result.Style |= 0x20;
                    result.Style |= 0x2;
                    result.Style |= 0x1;

                    // The designer gets one more style bit on top of the others.
                    if (IsInDesignMode())
                    {
                        result.Style |= 32768;
                    }
                }
                return result;
            }
        }

        /// <overrides member="System.Windows.Forms.Control.OnMouseDown"/>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            // Capture is cleared before the base call so that only a MouseDown handler that takes
            // capture itself stops the click from being forwarded below.
            Capture = false;
            base.OnMouseDown(e);

            if (Capture == false)
            {
                // Only the left button is forwarded; the client coordinates go in the two message
                // parameters, so a click at (12, 40) sends wParam 12 and lParam 40.
                if ((e.Button & MouseButtons.Left) != 0)
                {
                    mc_!.SendMessage(McMouseDown, new IntPtr(e.X), new IntPtr(e.Y));
                }
            }
        }

        /// <overrides member="System.Windows.Forms.Control.OnCreateControl"/>
        protected override void OnCreateControl()
        {
            // In the designer this is the only call that runs initialization, because CreateHandle
            // skips it there.
            CompleteHandleCreation();
            base.OnCreateControl();
        }

        /// <summary>
        /// Called when the window is being destroyed.
        /// </summary>
        protected virtual void OnDestroyControl()
        {
            // Virtual hook that subclasses can extend; the base implementation reads design-mode
            // properties back and detaches mc_ from the handle.
            HandleWindowDestroy();
        }

        /// <overrides member="System.Windows.Forms.Control.OnEnabledChanged"/>
        protected override void OnEnabledChanged(EventArgs e)
        {
            if (IsHwndActive())
            {
                // Enabled here is this class's property, read from the native control through
                // PropGet, and not Control.Enabled; 1 or 0 is passed to the Win32 EnableWindow
                // call.
                NativeMethods.EnableWindow(Handle, Enabled ? 1 : 0);
            }

            base.OnEnabledChanged(e);
        }

        /// <overrides member="System.Windows.Forms.Control.OnHandleCreated"/>
        protected override void OnHandleCreated(EventArgs e)
        {
            // The native wrapper is bound to the new handle before base processing raises
            // HandleCreated to subscribers.
            mc_!.AttachHandle(Handle, IsInDesignMode());
            base.OnHandleCreated(e);
        }

        /// <overrides member="System.Windows.Forms.Control.WndProc"/>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {
                case WM_DESTROY:
                    // Destruction handling runs before the base procedure processes WM_DESTROY,
                    // while the native window is still reachable.
                    OnDestroyControl();
                    break;

                case WM_SETCURSOR:
                    if (mc_ != null)
                    {
                        // The native editor answers cursor requests and the method returns without
                        // calling the base procedure, so Control's default cursor logic cannot
                        // override the editor's cursor.
                        m.Result = mc_!.SendMessage(McSetCursor, m.WParam, m.LParam);
                        return;
                    }

                    break;

                default:
                    break;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Menu click callback for classic menu items. It clears the status text, then routes Exit
        /// to the FileExit event and every other command through OverrideMenuCommand, with a second
        /// argument slot of false that Fire overwrites with Cancel.
        /// </summary>
        private void Menu_Click(object? sender, EventArgs e)
        {
            mc_!.SendText(McStatusText, "");
            // The as-cast yields null for senders of other types, and the following dereference
            // then throws; only BasicIdeMenuItem senders are expected here.
            var menuItem = sender as BasicIdeMenuItem;
            if (menuItem!.CmdId == CommandConstants.FileExit)
            {
                Fire(EventCode.FileExit);
            }

            else
            {
                // When no handler cancels, Fire itself runs ExecuteMenuCommand with this command
                // id.
                Fire(EventCode.OverrideMenuCommand, menuItem.CmdId, false);
            }
        }

        private void Menu_Select(object? sender, EventArgs e)
        {
            var menu = sender as BasicIdeMenuItem;
            // Fixup runs inside a LoaderScope on basic_ so it happens in the loader's context
            // before the submenu is shown.
            using (new LoaderScope(basic_!))
            {
                BasicIdeMenuItem.Fixup(menu!, this);
            }
        }

        /// <summary>
        /// Highlight callback for classic menus. A null sender clears the status text, and an item
        /// with an empty or missing description leaves the previous text on display.
        /// </summary>
        private void ToolTip(object? sender, EventArgs e)
        {
            if (sender == null)
            {
                mc_!.SendText(McStatusText, null);
                return;
            }

            var menuItem = sender as BasicIdeMenuItem;
            if (menuItem!.Description != null && menuItem!.Description.Length > 0)
            {
                mc_!.SendText(McStatusText, menuItem!.Description);
            }
        }

        /// <summary>
        /// MenuStrip counterpart of Menu_Click with the same FileExit and OverrideMenuCommand
        /// routing.
        /// </summary>
        private void ToolStripMenu_Click(object? sender, EventArgs e)
        {
            mc_!.SendText(McStatusText, "");
            var menuItem = sender as BasicIdeToolStripMenuItem;
            if (menuItem!.CmdId == CommandConstants.FileExit)
            {
                Fire(EventCode.FileExit);
            }

            else
            {
                Fire(EventCode.OverrideMenuCommand, menuItem.CmdId, false);
            }
        }

        private void ToolStripMenu_Select(object? sender, EventArgs e)
        {
            var menu = sender as BasicIdeToolStripMenuItem;
            using (new LoaderScope(basic_!))
            {
                BasicIdeToolStripMenuItem.Fixup(menu!, this);
            }
        }

        /// <summary>
        /// Unlike the classic ToolTip callback, this sends the item's description without checking
        /// for null or empty, so a highlighted item without one replaces the status text.
        /// </summary>
        private void ToolStripMenu_ToolTip(object? sender, EventArgs e)
        {
            var menuItem = sender as BasicIdeToolStripMenuItem;
            mc_!.SendText(McStatusText, menuItem!.Description!);
        }
        #endregion

        #region // Property Helpers

        /// <summary>
        /// Null whenever no thread is attached; otherwise it is read fresh from the thread on each
        /// access.
        /// </summary>
        private IBasicThreadCollection? BasicThreadCollection
        {
            get { return (basicThread_ == null) ? null : basicThread_.BasicThreadCollection!; }
        }

        #endregion

        #region // Method Helpers

        /// <summary>
        /// Shared path for every public method. It looks up the method definition, opens a trace
        /// scope of the definition's kind, traces the arguments, dispatches by code, traces the
        /// result when the method has one, and returns it. Exceptions are traced and rethrown with
        /// their stack intact.
        /// </summary>
        private object? CallMethod(MethCode methCode, params object?[] parms)
        {
            var methdef = DefinitionTables.GetMethodDefinition(methCode);

            using (var scope = basic_!.BeginTrace(methdef.TraceKind))
            {
                try
                {
                    if (scope.Tracing)
                    {
                        basic_.TraceMethod(methdef, parms);
                    }

                    object? result = null;
                    switch (methCode)
                    {
                        case MethCode.AttachToForm:
                            // AttachToForm never reaches the native side; the form registry is
                            // managed entirely here and the result stays null.
                            PurgeCategories((Form?)parms[0], (ManageConstants)parms[1]!);
                            break;

                        case MethCode.Disconnect:
                            if (scope.Tracing)
                            {
                                // Disconnect traces the live COM object count first, which shows
                                // how many objects were still held when disconnecting.
                                basic_.TraceArgument("ComObjectCount", basic_.ComObjectCount);
                            }

                            result = mc_!.InvokeMethod(methCode, parms);
                            break;

                        case MethCode.Trace:
                            // The environment is written to the trace before the new trace
                            // categories reach the native side.
                            TraceEnvironment();
                            result = mc_!.InvokeMethod(methCode, parms);
                            break;

                        default:
                            result = mc_!.InvokeMethod(methCode, parms);
                            break;
                    }

                    // Methods whose definition declares an empty result type are not traced on
                    // return, even if the native call gave back a value.
                    if (methdef.Result != TypeCode.Empty)
                    {
                        if (scope.Tracing)
                        {
                            basic_.TraceResult(result!);
                        }
                    }

                    return result;
                }

                catch (Exception exc)
                {
                    basic_!.TraceException(exc);
                    // A bare throw keeps the original stack trace after the exception is logged.
                    throw;
                }
            }
        }
        #endregion

        #region // Property Helpers

        /// <summary>
        /// Returns the cached value when the cache holds the code, otherwise the native value.
        /// Without a handle and without a cached entry it raises an application error naming the
        /// property, so before handle creation only properties from the default table can be read.
        /// </summary>
        private object? PropGet(PropCode propCode)
        {
            var propdef = DefinitionTables.GetPropertyDefinition(propCode);

            if (IsHwndActive() == false && properties_!.ContainsKey(propCode) == false)
            {
                BasicHelpers.ThrowApplicationError($"{propdef.Name} Property get is not supported.");
            }

            using (var scope = basic_!.BeginTrace(TraceConstants.Query))
            {
                try
                {
                    if (scope.Tracing)
                    {
                        basic_.TraceProperty(propdef, false);
                    }
                    // The cache wins even while a handle exists, which matters in design mode once
                    // HandleWindowDestroy has refilled the table.
                    object? propVal =
                        properties_!.ContainsKey(propCode) ?
                        properties_![propCode] :
                        mc_!.GetProperty(propCode);
                    if (scope.Tracing)
                    {
                        basic_.TraceResult(propVal!);
                    }

                    return propVal;
                }

                catch (Exception exc)
                {
                    basic_!.TraceException(exc);
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes into the cache when it holds the code, otherwise into the native control, with
        /// the same no-handle rule as PropGet. Example: setting Font before the handle exists
        /// replaces and disposes the cached font; after SetBasicPropertyValues has emptied the
        /// cache, the same set goes to mc_.SetProperty.
        /// </summary>
        private void PropSet(PropCode propCode, object? newValue)
        {
            var propdef = DefinitionTables.GetPropertyDefinition(propCode);

            if ((IsHwndActive() == false) && properties_!.ContainsKey(propCode) == false)
            {
                BasicHelpers.ThrowApplicationError($"{propdef.Name} Property set is not supported.");
            }

            using (var scope = basic_!.BeginTrace(TraceConstants.Action))
            {
                try
                {
                    if (scope.Tracing)
                    {
                        basic_.TraceProperty(propdef, true);
                    }

                    if (scope.Tracing)
                    {
                        basic_.TraceArgument("newValue", newValue!);
                    }

                    if (properties_!.ContainsKey(propCode))
                    {
                        // A disposable value being replaced is disposed first; if the new value is
                        // the same object, it is stored already disposed.
                        if (properties_![propCode] is IDisposable)
                        {
                            ((IDisposable)properties_![propCode]!).Dispose();
                        }

                        // A set never adds a key here: codes outside the cache go to the native
                        // branch below, or were already rejected when there is no handle.
                        properties_![propCode] = newValue!;
                    }

                    else
                    {
                        mc_!.SetProperty(propCode, newValue!);
                    }
                }

                catch (Exception exc)
                {
                    basic_!.TraceException(exc);
                    throw;
                }
            }
        }
        #endregion

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int EventDepth
        {
            get { return eventDepth_; }
            set { eventDepth_ = value; }
        }

        /// <summary>
        /// Entry point for native callbacks. It turns an event code and argument array into typed
        /// event args, runs the matching On method and writes handler outputs back into parms,
        /// which it returns to the caller. Positions in parms are fixed per event, so a caller has
        /// to supply an array long enough for the output slots that event writes.
        /// </summary>
        public virtual object?[]? Fire(EventCode eventCode, params object?[] parms)
        {
            // While the host is not loaded, in the designer or after Disconnect, no handler runs
            // and the arguments are returned unchanged.
            if (hostLoaded_ == false)
            {
                return parms;
            }

            // The whole dispatch, including the menu command execution afterwards, runs inside an
            // EventDepthScope built on this control.
            using (new EventDepthScope(this))
            {
                // Debug traces skip the definition lookup and trace scope and go straight to
                // OnDebugTrace, and the caller gets null instead of the array.
                if (eventCode == EventCode.DebugTrace)
                {
                    TextEventArgs e = new((string?)parms![0]);
                    OnDebugTrace(e);
                    return null;
                }

                var evtdef = DefinitionTables.GetEventDefinition(eventCode);

                using (var scope = basic_!.BeginTrace(evtdef.Kind))
                {
                    try
                    {
                        if (scope.Tracing)
                        {
                            basic_.TraceEvent(evtdef, parms);
                        }

                        switch (eventCode)
                        {
                            case EventCode.AdjustReturnType:
                                {
                                    // Reads three strings from slots 0 to 2 and writes the
                                    // handler's ReturnType back into slot 2.
                                    AdjustReturnTypeEventArgs e = new((string?)parms[0], (string?)parms[1], (string?)parms[2]);
                                    OnAdjustReturnType(e);
                                    parms[2] = e.ReturnType;
                                    break;
                                }

                            case EventCode.ActiveSheetChange:
                                OnActiveSheetChange(new EventArgs());
                                break;

                            case EventCode.Begin:
                                OnBegin(new EventArgs());
                                break;

                            case EventCode.CaptionChange:
                                OnCaptionChange(new EventArgs());
                                break;

                            case EventCode.Change:
                                OnChange(new EventArgs());
                                break;

                            case EventCode.CloseSheet:
                                {
                                    // Slot 0 holds the sheet number as a boxed int; the handler's
                                    // Cancel flag goes back in slot 1.
                                    CloseSheetEventArgs e = new((int)parms[0]!);
                                    OnCloseSheet(e);
                                    parms[1] = e.Cancel;
                                    break;
                                }

                            case EventCode.DebugClear:
                                OnDebugClear(new EventArgs());
                                break;

                            case EventCode.DebugPrint:
                                OnDebugPrint(new((string?)parms[0]));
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
                                    // The args are created without input; the handler's Cancel is
                                    // written into slot 0, replacing whatever the caller put
                                    // there.
                                    DesignModeEventArgs e = new();
                                    OnEnterDesignMode(e);
                                    parms[0] = e.Cancel;
                                    break;
                                }

                            case EventCode.ErrorAlert:
                                OnErrorAlert(new EventArgs());
                                break;

                            case EventCode.ErrorLog:
                                // Slot 0 must hold a boxed int, or the cast throws before any
                                // handler runs.
                                OnErrorLog(new((int)parms[0]!));
                                break;

                            case EventCode.FileExit:
                                OnFileExit(new EventArgs());
                                break;

                            case EventCode.FileMRUChange:
                                OnFileMRUChange(new EventArgs());
                                break;

                            case EventCode.FontChanged:
                                OnFontChanged(new EventArgs());
                                break;

                            case EventCode.GetAssemblyNames:
                                {
                                    // Handlers fill AssemblyNames, which is returned in slot 0.
                                    GetAssemblyNamesEventArgs e = new();
                                    OnGetAssemblyNames(e);
                                    parms[0] = e.AssemblyNames;
                                    break;
                                }

                            case EventCode.GetMacroCaption:
                                {
                                    // Slot 0 is both the input name and the output caption, so the
                                    // caller reads its answer from the slot it wrote.
                                    GetMacroCaptionEventArgs e = new((string?)parms[0]);
                                    OnGetMacroCaption(e);
                                    parms[0] = e.Caption;
                                    break;
                                }

                            case EventCode.GetMacroName:
                                {
                                    // Reads a bool and three strings from slots 0 to 3 and writes
                                    // FileName into slot 3 and Handled into slot 4, so the array
                                    // needs at least five slots.
                                    GetMacroNameEventArgs e = new((bool)parms[0]!, (string?)parms[1], (string?)parms[2], (string?)parms[3]);
                                    OnGetMacroName(e);
                                    parms[3] = e.FileName;
                                    parms[4] = e.Handled;
                                    break;
                                }

                            case EventCode.HandleError:
                                OnHandleError(new EventArgs());
                                break;

                            case EventCode.Help:
                                {
                                    // Slot 0 holds the help text; Cancel is written to slot 1.
                                    HelpEventArgs e = new((string?)parms[0]);
                                    OnHelp(e);
                                    parms[1] = e.Cancel;
                                    break;
                                }

                            case EventCode.IdeUpdate:
                                {
                                    // Slot 0 must hold an IdeElementConstants value; nothing is
                                    // written back.
                                    IdeUpdateEventArgs e = new((IdeElementConstants)parms[0]!);
                                    OnIdeUpdate(e);
                                    break;
                                }

                            case EventCode.LeaveDesignMode:
                                {
                                    // Same shape as EnterDesignMode: no input, Cancel returned in
                                    // slot 0.
                                    DesignModeEventArgs e = new();
                                    OnLeaveDesignMode(e);
                                    parms[0] = e.Cancel;
                                    break;
                                }

                            case EventCode.MacroBegin:
                                OnMacroBegin(new((string?)parms[0]));
                                break;

                            case EventCode.MacroEnd:
                                OnMacroEnd(new((string?)parms[0]));
                                break;

                            case EventCode.MapMacroName:
                                {
                                    // Slot 0 is an input string and slot 1 holds the file name on
                                    // the way in and the mapped name on the way out.
                                    MapMacroNameEventArgs e = new((string?)parms[0], (string?)parms[1]);
                                    OnMapMacroName(e);
                                    parms[1] = e.FileName;
                                    break;
                                }

                            case EventCode.MenuCommandsEnableChanged:
                                OnMenuCommandsEnableChanged(new EventArgs());
                                break;

                            case EventCode.ModalDialog:
                                // ModalDialog and ModalIdeDialog each read a bool from slot 0 and
                                // write nothing back.
                                OnModalDialog(new((bool)parms[0]!));
                                break;

                            case EventCode.ModalIdeDialog:
                                OnModalIdeDialog(new((bool)parms[0]!));
                                break;

                            case EventCode.NewInstance:
                                {
                                    // Two input strings in slots 0 and 1; the object the handler
                                    // supplies is returned in slot 2.
                                    NewInstanceEventArgs e = new((string?)parms[0], (string?)parms[1]);
                                    OnNewInstance(e);
                                    parms[2] = e.Obj;
                                    break;
                                }

                            case EventCode.OpenSheet:
                                OnOpenSheet(new((int)parms[0]!));
                                break;

                            case EventCode.OverrideMenuCommand:
                                {
                                    OverrideMenuCommandEventArgs e = new((CommandConstants)parms[0]!);
                                    // Handlers are skipped while a menu is modal.
                                    // Cancel then keeps the value it was created with.
                                    if (mc_!.IsMenuModal() == false)
                                    {
                                        OnOverrideMenuCommand(e);
                                    }

                                    // Cancel is written back whether or not handlers ran; the
                                    // check after dispatch reads this slot to decide on execution.
                                    parms[1] = e.Cancel;
                                    break;
                                }

                            case EventCode.OverrideModalWindowOwner:
                                {
                                    // Slot 0 holds a native window handle on the way in and the
                                    // handler's chosen owner handle on the way out.
                                    OverrideModalWindowOwnerEventArgs e = new((nint)parms[0]!);
                                    OnOverrideModalWindowOwner(e);
                                    parms[0] = e.OwnerHandle;
                                    break;
                                }

                            case EventCode.OverrideTypeLibHelp:
                                {
                                    // Reads a string and an int from slots 0 and 1 and returns
                                    // Cancel in slot 2.
                                    OverrideTypeLibHelpEventArgs e = new((string?)parms[0], (int)parms[1]!);
                                    OnOverrideTypeLibHelp(e);
                                    parms[2] = e.Cancel;
                                    break;
                                }

                            case EventCode.ParseProperties:
                                {
                                    // Two input strings; Cancel goes to slot 2.
                                    ParsePropertiesEventArgs e = new((string?)parms[0], (string?)parms[1]);
                                    OnParseProperties(e);
                                    parms[2] = e.Cancel;
                                    break;
                                }
                            case EventCode.Pause:
                                OnPause(new EventArgs());
                                break;

                            case EventCode.Pending:
                                OnPending(new EventArgs());
                                break;

                            case EventCode.ReadMacro:
                                {
                                    // Slot 0 is the name to read; Code, Changed and Cancel go to
                                    // slots 1, 2 and 3, so the array needs four slots.
                                    ReadMacroEventArgs e = new((string?)parms[0]);
                                    OnReadMacro(e);
                                    parms[1] = e.Code;
                                    parms[2] = e.Changed;
                                    parms[3] = e.Cancel;
                                    break;
                                }

                            case EventCode.ReceivedAppSyncMessage:
                                // Reads data and an int id from slots 0 and 1; nothing is written
                                // back.
                                OnReceivedAppSyncMessage(new((string?)parms[0], (int)parms[1]!));
                                break;

                            case EventCode.Resume:
                                OnResume(new EventArgs());
                                break;

                            case EventCode.SelChange:
                                OnSelChange(new EventArgs());
                                break;

                            case EventCode.ShowForm:
                                OnShowForm(new EventArgs());
                                break;

                            case EventCode.Special1Print:
                                OnSpecial1Print(new((string?)parms[0]));
                                break;

                            case EventCode.StatusBar:
                                {
                                    // Reads a string and a bool from slots 0 and 1 and returns
                                    // Handled in slot 2.
                                    StatusBarEventArgs e = new((string?)parms[0], (bool)parms[1]!);
                                    OnStatusBar(e);
                                    parms[2] = e.Handled;
                                    break;
                                }

                            case EventCode.Synchronizing:
                                OnSynchronizing(new((string?)parms[0], (int)parms[1]!));
                                break;

                            case EventCode.UpdateProperties:
                                {
                                    // Slot 1 holds the property text on the way in and the
                                    // handler's updated Properties on the way out.
                                    UpdatePropertiesEventArgs e = new((string?)parms[0], (string?)parms[1]);
                                    OnUpdateProperties(e);
                                    parms[1] = e.Properties;
                                    break;
                                }
                            case EventCode.WriteMacro:
                                {
                                    // Two input strings; Cancel goes to slot 2.
                                    WriteMacroEventArgs e = new((string?)parms[0], (string?)parms[1]);
                                    OnWriteMacro(e);
                                    parms[2] = e.Cancel;
                                    break;
                                }

                            // Codes with no case are traced but reach no handler, and their
                            // arguments come back unchanged.
                            default:
                                break;
                        }

                        if (scope.Tracing)
                        {
                            // Outputs are traced after the handlers have written their results
                            // into the array.
                            basic_.TraceEventResult(evtdef, parms);
                        }
                    }

                    catch (Exception exc)
                    {
                        basic_!.TraceException(exc);
                        throw;
                    }
                }

                // Runs after the event's trace scope has closed. An uncancelled command from
                // Menu_Click, ToolStripMenu_Click or the native side is executed here, so a
                // handler suppresses a command only by setting Cancel.
                if (eventCode == EventCode.OverrideMenuCommand && (bool)parms[1]! == false)
                {
                    CallMethod(
                        MethCode.ExecuteMenuCommand,
                        parms[0]!
                    );
                }
            }

            return parms;
        }

        /// <overrides member="System.Windows.Forms.Control.Dispose" />
        protected override void Dispose(bool disposing)
        {
            // Disposal happens only when called from Dispose, not from a finalizer.
            if (disposing)
            {
                // The tracing scope is created before the null check, so it receives basic_ even
                // if that is null.
                using (new TracingScope(basic_!, true))
                {
                    if (basic_ != null)
                    {
                        basic_!.OpenScope("Dispose");
                        // The loader is detached first, before form registrations, cached values
                        // and the native window are torn down.
                        basic_.Detach();
                    }

                    // Dropping every registration also unhooks the closing handlers and disposes
                    // the shutdown timer; forms_ is then nulled, so later purges return at once.
                    PurgeCategories(null, ManageConstants.None);
                    forms_ = null!;

                    // Cached fonts and icons are disposed, and properties_ is nulled, so any later
                    // PropGet or PropSet throws a NullReferenceException.
                    DisposeOfProperties();
                    properties_ = null;

                    if (mc_ != null)
                    {
                        using (new TracingScope(basic_!, true))
                        {
                            basic_!.OpenScope("*MC.Dispose");
                            // The wrapper is detached from the handle before it is disposed and
                            // nulled.
                            mc_!.ResetHandle(false);
                            mc_.Dispose();
                            mc_ = null;
                        }
                    }

                    if (components != null)
                    {
                        components.Dispose();
                        components = null;
                    }
                }

                if (basic_ != null)
                {
                    // basic_ is nulled before Release, so code reached during Release sees the
                    // control as torn down; this runs outside the tracing scope, which still
                    // refers to the loader.
                    NativeLoader old_ = basic_!;
                    basic_ = null;
                    old_.Release();
                }
            }

            base.Dispose(disposing);
        }
        /// <summary>
        /// Returns the constructing assembly only while the constructor's license validation runs;
        /// at every other time it is null.
        /// </summary>
        public Assembly? GetOwnerAssembly()
        {
            return declaringAssembly;
        }
    }
}
