/*
 * Hosts a native Basic IDE window and drives it almost entirely through window messages sent to
 * one stored handle. Property reads and writes and numbered method codes arrive through
 * GetProperty, SetProperty and InvokeMethod, which turn them into message sends; every send goes
 * through SendMessage, which picks the ANSI or Unicode path by NativeLoader.IsVersionValid and
 * throws through EnsureWindow while the handle is zero. A sheet chosen by SelectSheet is held in
 * pendingSheet and sent only just before the next message from a fixed list. Notifications come
 * back as integer kinds through FireEvent and become events on an IFire sink. The handle must be
 * set by CreateWindow or AttachHandle before any send, and the disconnecting flag blocks most
 * calls while Disconnect runs.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using FendaLin.Basic.Classic;
using FendaLin.Basic.CodeUnit.Internal;
using FendaLin.Basic.Internal;
namespace FendaLin.Basic.MC.Internal
{
    /// <summary>
    /// Holds the window handle plus the state the window does not keep for the host: border style,
    /// menu flags, last caption, pending sheet and the disconnect and modal-dialog flags.
    /// </summary>
    internal class MacroControl : IDisposable, IBasicHost
    {
        /// <summary>
        /// Creates the window handle and the wrapper objects, and carries VersionString and
        /// TraceLevel between calls.
        /// </summary>
        private NativeLoader objectLoader;
        /// <summary>
        /// Receives the events raised by Disconnect and SetFont. Its EventDepth is read by Shutdown
        /// and by the InEvent property.
        /// </summary>
        private IFire eventSink;
        /// <summary>
        /// Built in the constructor and handed to the window as a COM pointer in InitializeHost.
        /// Dispose(true) sets it to null, and that null keeps the memory pressure from being
        /// removed twice.
        /// </summary>
        private CallBack callback;
        private IVirtualFileSystem fileSystem;
        /// <summary>
        /// Its Rules are connected to it here and again each time SandboxRules is replaced. Its
        /// caches are flushed before the set of extensions changes.
        /// </summary>
        private SandboxChecker sandbox = new SandboxChecker();
        /// <summary>
        /// One adapter is kept for the object's lifetime; only its VirtualFileSystem property is
        /// swapped when the host's file system changes.
        /// </summary>
        private VirtualFileSystem_ fileSystemAdapter = new VirtualFileSystem_();
        /// <summary>
        /// Makes InitializeHost run its setup once per handle. Only ResetHandle clears it.
        /// </summary>
        private bool hostInitialized;
        /// <summary>
        /// Set by Seal. After that, SetProperty no longer changes negotiateMenus, and nothing in
        /// this class clears the flag again.
        /// </summary>
        private bool isSealed;
        /// <summary>
        /// Zero means no window. IsRunning tests only this field, and EnsureWindow throws while it
        /// is zero.
        /// </summary>
        private IntPtr windowHandle;
        private BorderStyle borderStyle;
        /// <summary>
        /// Last caption read on notification kind 15. It is null until then or after ClearCaption,
        /// so the next caption read that differs counts as a change.
        /// </summary>
        private string caption;
        private bool fileMenuVisible;
        private bool helpMenuVisible;
        private bool negotiateMenus;
        /// <summary>
        /// Sheet ordinal stored by SelectSheet, with 0 meaning none. ApplyPendingSheet sends it
        /// later and clears it.
        /// </summary>
        private int pendingSheet;
        /// <summary>
        /// True only while Disconnect is between its start and its end. InvokeMethod and
        /// SetProperty check it first.
        /// </summary>
        private bool disconnecting;
        /// <summary>
        /// True until CreateWindow runs; AttachHandle sets it from its argument. It picks the
        /// wParam in SetIcon and the flag that SendText adds for message 1304.
        /// </summary>
        private bool designMode = true;
        /// <summary>
        /// Set and cleared by notification kinds 11 and 12 and returned by IsMenuModal.
        /// </summary>
        private bool modalIdeDialog;

        public MacroControl(NativeLoader loader, IFire fire)
        {
            // Tells the GC that this object holds native resources. The same 100000 bytes are
            // removed in Dispose(true) while callback is still non-null.
            GC.AddMemoryPressure(100000);
            objectLoader = loader;
            eventSink = fire;
            // The callback gets the loader, this host and the sink, so calls from the window can
            // reach all three.
            callback = new CallBack(objectLoader, this, fire);
            // Binds the checker's starting rule set to the checker. SetProperty repeats this for
            // every new rule set.
            sandbox.Rules.Connect(sandbox);
        }

        ~MacroControl()
        {
            // In this class Dispose(false) skips all cleanup, because only the disposing branch
            // releases callback. A failure here is swallowed so it cannot escape the finalizer
            // thread.
            try { Dispose(false); }
            catch
            {
                // Delayed GC may try finalization after host env has
                // terminated the GUI thread.
            }
        }

        /// <summary>
        /// Restores the window, then shows it, then brings it forward. GetLastActivePopup returns
        /// an owned popup when one was last active, so an open dialog gets the focus instead of the
        /// window behind it.
        /// </summary>
        public void ActivateWindow()
        {
            // Restore if necessary.

            if (GetWindowState() == FormWindowState.Minimized)
                SetWindowState(FormWindowState.Normal);

            // Ensure visibility.

            if (!IsVisible())
                SetVisible(true);

            // Force activation.

            NativeMethods.SetForegroundWindow(NativeMethods.GetLastActivePopup(windowHandle));
        }

        /// <summary>
        /// Splits the list on spaces and drops empty entries. For each name it sends an "Imports
        /// name" text record through message 1300 and then message 1280 with no extension pointer.
        /// For example, "A  B" gives two record pairs. A null list sends nothing, and the method
        /// returns true in every case.
        /// </summary>
        private bool AddImports(string imports)
        {
            if (imports != null)
            {
                string[] names = imports.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string s in names)
                {
                    SendText(1300, "Imports " + s.Trim());
                    SendMessage(1280);
                }
            }

            return true;
        }

        // get BreakPoints().

        public int[] GetBreakPoints(int uMsg)
        {
            EnsureWindow();
            // The value sent is an empty int array. Whatever the window writes back must still be
            // an int array, or the cast below throws InvalidCastException.
            object o = new int[0];
            SendVariantMessage(uMsg, IntPtr.Zero, ref o);
            return (int[])o;
        }

        // set BreakPoints().

        public void SetBreakPoints(int uMsg, int[] v)
        {
            // The array is boxed and passed by reference as a variant; the reply is not read.
            object o = v;
            SendVariantMessage(uMsg, IntPtr.Zero, ref o);
        }

        /// <summary>
        /// Does its work only while a handle exists and setup has not yet run for it. It passes the
        /// callback, reads the sandbox table, reads the version text and registers the built-in
        /// extension features.
        /// </summary>
        public void InitializeHost(bool setLanguage)
        {
            if (!hostInitialized && windowHandle != IntPtr.Zero)
            {
                // The flag is set before any message goes out, so a call back into this method
                // while those messages are handled returns at once.
                hostInitialized = true;
                // The adapter exposes the callback as a COM pointer only for the length of the
                // send; it is disposed right after.
                using (ComObjectAdapter adapter = new ComObjectAdapter(callback)) SendMessage(1508, IntPtr.Zero, adapter.Pointer);

                // 24 bytes holds a VARIANT on 32-bit and 64-bit processes. VariantInit must run
                // before the window fills it, and VariantClear must free its contents before the
                // memory itself is freed.
                IntPtr variant = Marshal.AllocCoTaskMem(24);
                NativeConstants.VariantInit(variant);
                SendMessage(1510, IntPtr.Zero, variant);
                object o = Marshal.GetObjectForNativeVariant(variant);
                NativeConstants.VariantClear(variant);
                Marshal.FreeCoTaskMem(variant);
                // The variant must hold a Hashtable, or this cast throws InvalidCastException.
                sandbox.Initialize((Hashtable)o);

                string version = ReadText(1368);
                // A leading 'v' is stripped, so a text "vX" is stored as "X". An empty or null
                // text is stored unchanged, and WrapObject returns null while the stored value is
                // null.
                if (!String.IsNullOrEmpty(version) && version[0] == 'v')
                    version = version.Substring(1);
                objectLoader.VersionString = version;

                // Passes a null extension object, so only the text record matters here; the
                // returned bool is dropped.
                InvokeMethod(MethCode.AddExtension, "$$Feature StoreUTF-8 True", null);

                // The extra language registration runs only when the caller asks for it, the
                // NetUtil assembly is present and the first AddExtension reports success. The core
                // library assembly, typeof(int).Assembly, is then registered under "$#".
                if (setLanguage)
                    if (NativeLoader.GetNetUtilAssembly() != null)
                        if ((bool)InvokeMethod(MethCode.AddExtension, "$Feature WWB.NET True", null))
                            InvokeMethod(MethCode.AddExtension, "$#", typeof(int).Assembly);
            }
        }

        public bool SendBoolMessage(int uMsg)
        {
            // Any pending sheet is sent first when this message is on ApplyPendingSheet's list. A
            // nonzero reply counts as true.
            ApplyPendingSheet(uMsg);
            return SendMessage(uMsg) != IntPtr.Zero;
        }

        public IntPtr SendBoolParamMessage(int uMsg, bool b)
        {
            ApplyPendingSheet(uMsg);
            // Message 185 takes the flag in wParam; every other message takes it in lParam, with
            // wParam zero.
            if (uMsg == 185)
                return SendMessage(uMsg, new IntPtr(b ? 1 : 0));
            else
                return SendMessage(uMsg, IntPtr.Zero, new IntPtr(b ? 1 : 0));
        }

        public void ClearCaption()
        {
            // The next caption read by FireEvent kind 15 is then compared with null.
            caption = null;
        }

        public Color GetColor(ElementPart color)
        {
            // The element part goes in wParam. The reply is a COLORREF, which
            // ColorTranslator.FromWin32 turns into a Color.
            IntPtr result = SendMessage(1314, new IntPtr((int)color));
            return System.Drawing.ColorTranslator.FromWin32(result.ToInt32());
        }

        public IntPtr SetColor(ElementPart color, Color c)
        {
            // ToWin32 packs the color as a COLORREF and drops alpha, so a translucent Color
            // reaches the window as opaque.
            return SendMessage(1315, new IntPtr((int)color), new IntPtr(System.Drawing.ColorTranslator.ToWin32(c)));
        }

        public void Seal()
        {
            isSealed = true;
        }

        public bool IsSealed()
        {
            return isSealed;
        }

        /// <summary>
        /// Once the IDE starts, the menu negotiation is sealed (NegotiateMenus is a !IsStarted
        /// property) and the window is told which menus it shows.
        /// </summary>
        public void InitializeIDE()
        {
            // Seal comes first, so a later NegotiateMenus write cannot change the value that
            // UpdateMenuState has just sent.
            Seal();
            UpdateMenuState();
        }

        /// <summary>
        /// The trace level stored before the window existed is passed on to the engine.
        /// </summary>
        public void InitializeBasic()
        {
            // The Trace case of InvokeMethod sends the formatter's CategoryValue only while the
            // handle is nonzero. It is also allowed during Disconnect.
            InvokeMethod(MethCode.Trace, new TraceCategoryFormatter(objectLoader.TraceLevel));
        }

        /// <summary>
        /// The editor starts with no caption seen, so the first one fires CaptionChange.
        /// </summary>
        public void InitializeEditor()
        {
            ClearCaption();
        }

        /// <summary>
        /// Called after the managed forms change: the window is told again which menus it shows.
        /// </summary>
        public void CausePropertySync()
        {
            // UpdateMenuState would throw through EnsureWindow without a handle, so the call is
            // skipped until the window exists.
            if (IsRunning())
                UpdateMenuState();
        }

        public void AttachUnit(BasicObject cu)
        {
            // The execution state wrapper lives only for this block. The window gets its pointer
            // through messages 1507 and then 1506, after its handle is read through 1504.
            using (AutomationObject va = cu.GetExecutionState())
            {
                IntPtr handle = SendMessage(1504);
                SendMessage(1507, IntPtr.Zero, va.Pointer);
                SendMessage(1506, IntPtr.Zero, va.Pointer);
                // The handle from message 1504 is handed back to the unit. InitializeHost(false)
                // then does nothing if setup already ran for this window handle.
                cu.ReleaseCompileUnit(handle);
                InitializeHost(false);
            }
        }

        public object WrapObject(object value)
        {
            // Returns null until InitializeHost has stored a version. AddExtensionObject and
            // AddExtensionObjectWithEvents then pass that null on to the adapter.
            if (objectLoader.VersionString == null)
                return null;

            IntPtr handle = SendMessage(1504);
            // A short-lived engine is built on the handle from message 1504 only to create the
            // box, and it is disposed as soon as the box is returned.
            using (ScriptEngine cu = new ScriptEngine(objectLoader, handle)) return cu.CreateBox(value);
        }

        public void CreateWindow(int x, int y, int cx, int cy)
        {
            // Leaves design mode but does not touch hostInitialized, so InitializeHost must still
            // run for the new window.
            windowHandle = objectLoader.CreateWindowHandle(x, y, cx, cy);
            designMode = false;
        }

        public void ResetHandle(bool destroy)
        {
            // The window is destroyed only when asked and when a handle exists. Without destroy
            // the handle is kept, but the cleared flag lets InitializeHost send its setup again.
            if (destroy && windowHandle != IntPtr.Zero)
            {
                NativeMethods.DestroyWindow(windowHandle);
                windowHandle = IntPtr.Zero;
            }

            hostInitialized = false;
        }

        private bool Disconnect()
        {
            // Returns true at once when there is no window. A nested call made while a disconnect
            // is in progress returns false.
            if (!IsRunning()) return true;

            if (disconnecting) return false;
            disconnecting = true;

            // Really disconnect.

            eventSink.Fire(EventCode.Disconnecting);
            // wParam 2 goes with message 1360, and a zero reply counts as success. Disconnected is
            // raised only on success, while Disconnecting is raised either way.
            bool success = SendMessage(1360, new IntPtr(2)) == IntPtr.Zero;
            if (success) eventSink.Fire(EventCode.Disconnected);

            // Give GC a chance to finalize.

            GC.Collect();
            // Runs whether or not the disconnect succeeded, and while the flag is still set, so
            // any call into InvokeMethod or SetProperty made during the wait meets the disconnect
            // checks.
            GC.WaitForPendingFinalizers();

            disconnecting = false;
            return success;
        }

        public Font GetFont()
        {
            // Message 49 is WM_GETFONT. A zero handle means the window uses the system font, and
            // in that case the method returns null.
            IntPtr hfont = SendMessage(49);
            Font font = null;
            if (hfont != IntPtr.Zero)
            {
                // Classic does not notify the host of font changes, so
                // we use the default GDI object unless we can peek
                // ahead to the classic font.

                try
                {
                    font = Font.FromHfont(hfont);
                    // Rebuilding from family, point size and style gives a Font that does not
                    // depend on the window's HFONT.
                    font = new Font(font.FontFamily, font.SizeInPoints, font.Style);
                    // (Setting SizeInPoints does not preserve Style.)
                }
                catch
                {
                    // May belong to a different thread or be destroyed.

                    font = new Font("MS Shell Dlg 2", 10.0F);
                }
            }

            return font;
        }

        public IntPtr SetFont(Font font)
        {
            // A null font skips the size message and sends WM_SETFONT (48) with a zero handle;
            // lParam 1 asks for a redraw.
            EnsureWindow();
            IntPtr ptr = IntPtr.Zero;
            if (font != null)
            {
                ptr = font.ToHfont();
                float size = font.SizeInPoints;
                // The point size is rounded before it is sent. Math.Round rounds halves to even,
                // so 10.5 pt sends 10 and 11.5 pt sends 12. Message 1442 is sent again with zero
                // after WM_SETFONT.
                SendMessage(1442, IntPtr.Zero, new IntPtr((int)Math.Round((double)size)));
            }

            IntPtr result = SendMessage(48, ptr, new IntPtr(1));
            SendMessage(1442, IntPtr.Zero, IntPtr.Zero);

            // Raised on every call, including one made with a null font.
            eventSink.Fire(EventCode.FontChanged);

            return result;
        }

        public void AttachHandle(IntPtr handle, bool designmode)
        {
            // Adopts a window created elsewhere. Unlike CreateWindow, the caller chooses the
            // design-mode flag.
            windowHandle = handle;
            designMode = designmode;
        }

        public Icon GetIcon(int uMsg)
        {
            IntPtr result = SendMessage(uMsg);
            Icon icon = null;
            // A zero reply gives null, not an empty icon.
            if (result != IntPtr.Zero)
                icon = Icon.FromHandle(result);
            return icon;
        }

        public IntPtr SetIcon(int uMsg, Icon icon)
        {
            IntPtr hicon = IntPtr.Zero;
            if (icon != null) hicon = icon.Handle;
            // wParam is 1 in design mode and 0 otherwise; a null icon sends a zero handle.
            return SendMessage(uMsg, designMode ? new IntPtr(1) : IntPtr.Zero, hicon);
        }


        public int GetInt(int uMsg)
        {
            ApplyPendingSheet(uMsg);
            // On a 64-bit process, a reply outside the Int32 range makes ToInt32 throw
            // OverflowException.
            return SendMessage(uMsg).ToInt32();
        }

        public IntPtr SendIntMessage(int uMsg, int i)
        {
            ApplyPendingSheet(uMsg);
            // The integer goes in lParam with wParam zero. The overload below lets the caller
            // choose wParam.
            return SendMessage(uMsg, IntPtr.Zero, new IntPtr(i));
        }

        public IntPtr SendIntMessage(int uMsg, IntPtr p, int i)
        {
            ApplyPendingSheet(uMsg);
            return SendMessage(uMsg, p, new IntPtr(i));
        }

        public int GetRectPart(ExecutionStatus rectpart)
        {
            // GetWindowRect gives screen coordinates. ExecutionStatus values pick the part: Failed
            // is the height, Ready the left edge, Busy the top edge and Waiting the width.
            EnsureWindow();
            NativeMethods.RECT rect = new NativeMethods.RECT();
            NativeMethods.GetWindowRect(windowHandle, ref rect);

            switch (rectpart)
            {
                // For a rect of (10, 20, 110, 70), Failed returns 70 - 20 = 50 and Waiting returns
                // 110 - 10 = 100.
                case ExecutionStatus.Failed: return rect.Bottom - rect.Top;
                case ExecutionStatus.Ready: return rect.Left;
                case ExecutionStatus.Busy: return rect.Top;
                case ExecutionStatus.Waiting: return rect.Right - rect.Left;
            }

            // Any other ExecutionStatus value returns 0.
            return 0;
        }

        public void SetRectPart(ExecutionStatus rectpart, int dim)
        {
            EnsureWindow();
            NativeMethods.RECT rect = new NativeMethods.RECT();
            NativeMethods.GetWindowRect(windowHandle, ref rect);

            switch (rectpart)
            {
                // Height and width keep the top-left corner fixed. Setting Left or Top moves only
                // that edge: with left 10 and right 110, Ready = 30 leaves a width of 80.
                case ExecutionStatus.Failed: rect.Bottom = rect.Top + dim; break;
                case ExecutionStatus.Ready: rect.Left = dim; break;
                case ExecutionStatus.Busy: rect.Top = dim; break;
                case ExecutionStatus.Waiting: rect.Right = rect.Left + dim; break;
            }

            // MoveWindow takes a width and height, so they are rebuilt from the edited edges. The
            // last argument, 1, asks for a repaint.
            NativeMethods.MoveWindow(windowHandle, rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top, 1);
        }

        public bool ReportError(Error error)
        {
            using (ComObjectAdapter err = new ComObjectAdapter(error))
            {
                // The error goes to the window as a COM pointer with wParam 1. A nonzero reply
                // means true.
                return SendMessage(1362, new IntPtr(1), err.Pointer) != IntPtr.Zero;
            }
        }

        private int ApplyPendingSheet(int uMsg)
        {
            // Only the listed messages send a pending sheet. Any other message returns 0 and
            // leaves pendingSheet untouched.
            switch (uMsg)
            {
                case 184: case 185:
                case 1281: case 1290:
                case 1298: case 1303:
                case 1385: case 1386:
                case 1396: case 1397: case 1398: case 1399:
                case 1544: case 1545:
                    break;
                default:
                    return 0;
            }

            if (pendingSheet == 0) return 0;
            int sheet = pendingSheet;
            // The field is cleared before the send, so the sheet is sent once. The ordinal is
            // returned so that ReadText can store it again.
            pendingSheet = 0;
            // The ordinal goes in lParam of message 1348.
            SendMessage(1348, IntPtr.Zero, new IntPtr(sheet));
            return sheet;
        }

        public IntPtr SendMessage(int uMsg)
        {
            // An invalid version goes to the ANSI send and a valid one to the Unicode send. The
            // overloads below make the same choice with one or two parameters.
            if (!NativeLoader.IsVersionValid()) return SendAnsiMessage(uMsg);
            else return SendUnicodeMessage(uMsg);
        }

        public IntPtr SendMessage(int uMsg, IntPtr wParam)
        {
            if (!NativeLoader.IsVersionValid()) return SendAnsiMessage(uMsg, wParam);
            else return SendUnicodeMessage(uMsg, wParam);
        }

        public IntPtr SendMessage(int uMsg, IntPtr wParam, IntPtr lParam)
        {
            if (!NativeLoader.IsVersionValid()) return SendAnsiMessage(uMsg, wParam, lParam);
            else return SendUnicodeMessage(uMsg, wParam, lParam);
        }

        public IntPtr SendAnsiMessage(int uMsg)
        {
            EnsureWindow();
            // Every raw send checks for the window first, so each property and method path throws
            // the same error while there is no handle.
            return NativeMethods.SendMessageA(windowHandle, uMsg, IntPtr.Zero, IntPtr.Zero);
        }

        public IntPtr SendUnicodeMessage(int uMsg)
        {
            EnsureWindow();
            return NativeMethods.SendMessageW(windowHandle, uMsg, IntPtr.Zero, IntPtr.Zero);
        }

        public IntPtr SendAnsiMessage(int uMsg, IntPtr wParam)
        {
            EnsureWindow();
            return NativeMethods.SendMessageA(windowHandle, uMsg, wParam, IntPtr.Zero);
        }

        public IntPtr SendUnicodeMessage(int uMsg, IntPtr wParam)
        {
            EnsureWindow();
            return NativeMethods.SendMessageW(windowHandle, uMsg, wParam, IntPtr.Zero);
        }

        public IntPtr SendAnsiMessage(int uMsg, IntPtr wParam, IntPtr lParam)
        {
            EnsureWindow();
            return NativeMethods.SendMessageA(windowHandle, uMsg, wParam, lParam);
        }

        public IntPtr SendUnicodeMessage(int uMsg, IntPtr wParam, IntPtr lParam)
        {
            EnsureWindow();
            return NativeMethods.SendMessageW(windowHandle, uMsg, wParam, lParam);
        }

        public IntPtr SendVariantMessage(int uMsg, IntPtr wParam, ref object obj)
        {
            EnsureWindow();
            // The object travels by reference as a variant, so no ANSI or Unicode choice is made.
            // The window can replace obj.
            return NativeMethods.SendMessageV(windowHandle, uMsg, wParam, ref obj);
        }

        public string ReadText(int uMsg)
        {
            // Workaround if Host is broken and queues the
            // WM_WWB_CONTROLG or WM_WWB_MACROGG message with the
            // wrong value.
            //
            pendingSheet = ApplyPendingSheet(uMsg);

            // The string is delivered in a message packet enclosed
            // in the value portion.

            if (!NativeLoader.IsVersionValid())
            {
                // The first send, with no buffer, returns the text length. The buffer gets one
                // extra unit for the terminator.
                int stringlen = SendAnsiMessage(uMsg).ToInt32();
                byte[] ansistring = new byte[stringlen + 1];
                unsafe
                {
                    fixed (byte* pstring = ansistring)
                    {
                        // The second ApplyPendingSheet sends the sheet stored again above and
                        // clears it, just before the read that carries the buffer.
                        ApplyPendingSheet(uMsg);
                        // wParam gives the capacity and lParam the pinned buffer. The fixed block
                        // keeps the array from moving during the synchronous send.
                        SendAnsiMessage(uMsg, new IntPtr(stringlen + 1), new IntPtr(pstring));
                        return Encoding.Default.GetString(ansistring, 0, stringlen);
                    }
                }
            }
            else
            {
                int stringlen = SendUnicodeMessage(uMsg).ToInt32();
                // Unicode uses two bytes per character: a length of 5 gives a 12-byte buffer, and
                // 10 bytes are decoded, without the terminator.
                byte[] unicode = new byte[(stringlen + 1) * 2];
                unsafe
                {
                    fixed (byte* pstring = unicode)
                    {
                        ApplyPendingSheet(uMsg);
                        SendUnicodeMessage(uMsg, new IntPtr(stringlen + 1), new IntPtr(pstring));
                        return Encoding.Unicode.GetString(unicode, 0, stringlen * 2);
                    }
                }
            }
        }

        public string ReadText(int uMsg, string s)
        {
            // Workaround if Host is broken and queues the
            // WM_WWB_CONTROLG or WM_WWB_MACROGG message with the
            // wrong value.
            //
            pendingSheet = ApplyPendingSheet(uMsg);

            // The value portion holds the length of the buffer.

            if (!NativeLoader.IsVersionValid())
            {
                // The caller's text is sent in place, followed by a NUL and 256 spaces as room for
                // the reply. For "Main" that is 4 + 1 + 256 = 261 characters.
                s = s + "\0" + new String(' ', 256);
                int stringlen = s.Length;
                byte[] ansistring = Encoding.Default.GetBytes(s);
                unsafe
                {
                    fixed (byte* pstring = ansistring)
                    {
                        // wParam gives the length in characters and lParam the pinned buffer; the
                        // window writes its answer into the same bytes.
                        SendAnsiMessage(uMsg, new IntPtr(stringlen), new IntPtr(pstring));
                        s = Encoding.Default.GetString(ansistring, 0, stringlen);
                        // The result is cut at the first NUL in the buffer. That NUL is the one
                        // the window wrote, or else the one placed after the caller's text.
                        return s.Substring(0, s.IndexOf('\0'));
                    }
                }
            }
            else
            {
                s = s + "\0" + new String(' ', 256);
                int stringlen = s.Length;
                // Unicode GetBytes doubles the size: 261 characters become 522 bytes, and all of
                // them are decoded before the cut.
                byte[] unicode = Encoding.Unicode.GetBytes(s);
                unsafe
                {
                    fixed (byte* pstring = unicode)
                    {
                        SendUnicodeMessage(uMsg, new IntPtr(stringlen), new IntPtr(pstring));
                        s = Encoding.Unicode.GetString(unicode, 0, stringlen * 2);
                        return s.Substring(0, s.IndexOf('\0'));
                    }
                }
            }
        }

        public IntPtr SendText(int uMsg, string s)
        {
            // The value portion may hold a boolean flag which determines
            // whether extended menus is put into effect.
            int b = (uMsg == 1304 && !designMode ? 1 : 0);
            return SendText(uMsg, new IntPtr(b), s);
        }

        public IntPtr SendText(int uMsg, IntPtr wParam, string s)
        {
            // Every text send, including those made by AddImports and InvokeMethod, sends a
            // pending sheet first when the message is on the list.
            ApplyPendingSheet(uMsg);

            // Null or empty text is sent with a zero lParam instead of a pointer to an empty
            // string.
            if (s == null || s.Length == 0) return SendMessage(uMsg, wParam);

            if (!NativeLoader.IsVersionValid())
            {
                // The text is NUL-terminated and pinned only for the send. The window must not
                // keep the pointer after it returns.
                byte[] ansistring = Encoding.Default.GetBytes(s + "\0");
                unsafe
                {
                    fixed (byte* pstring = ansistring)
                    {
                        return SendAnsiMessage(uMsg, wParam, new IntPtr(pstring));
                    }
                }
            }
            else
            {
                byte[] unicode = Encoding.Unicode.GetBytes(s + "\0");
                unsafe
                {
                    fixed (byte* pstring = unicode)
                    {
                        return SendUnicodeMessage(uMsg, wParam, new IntPtr(pstring));
                    }
                }
            }
        }

        public int GetWindowStyle()
        {
            EnsureWindow();
            // Reads the style bits straight from Windows. SetWindowStyle, by contrast, changes
            // them through a message to the window.
            return NativeMethods.GetWindowLong(windowHandle, NativeConstants.GwlStyle);
        }

        public void SetWindowStyle(int style, bool bSet)
        {
            // Sends the mask in wParam and either the same bits or zero in lParam.
            SendMessage(1308, new IntPtr(style), new IntPtr(bSet ? style : 0));
        }

        public void UpdateMenuState()
        {
            EnsureWindow();
            // 0 when menus are not negotiated, 2 when they are and the file menu is visible, and 1
            // otherwise. The help menu flag plays no part here.
            int n = (!negotiateMenus ? 0 : (fileMenuVisible ? 2 : 1));
            SendMessage(1426, IntPtr.Zero, new IntPtr(n));
        }

        public void EnsureWindow()
        {
            // Check if window handle doesn't exist.

            if (!IsRunning())
                BasicHelpers.ThrowApplicationError("Basic IDE's internal window has not been created.");
        }

        public bool IsVisible()
        {
            EnsureWindow();
            return NativeMethods.IsWindowVisible(windowHandle) != 0;
        }

        public void SetVisible(bool visible)
        {
            EnsureWindow();
            // Always pass SW_SHOW to force activation.
            NativeMethods.ShowWindow(windowHandle, visible ? 5 : 0);
        }

        public FormWindowState GetWindowState()
        {
            EnsureWindow();
            // Maximized is tested first, so a window that is zoomed reports Maximized even if it
            // is also iconic.
            if (NativeMethods.IsZoomed(windowHandle) != 0)
                return FormWindowState.Maximized;
            else if (NativeMethods.IsIconic(windowHandle) == 0)
                return FormWindowState.Normal;
            else
                return FormWindowState.Minimized;
        }

        public void SetWindowState(FormWindowState windowstate)
        {
            EnsureWindow();
            switch (windowstate)
            {
                case FormWindowState.Normal:
                    // 1 is SW_SHOWNORMAL, 2 is SW_SHOWMINIMIZED and 3 is SW_SHOWMAXIMIZED.
                    // Restoring and maximizing also bring the last active popup forward;
                    // minimizing does not.
                    NativeMethods.ShowWindow(windowHandle, 1);
                    NativeMethods.SetForegroundWindow(NativeMethods.GetLastActivePopup(windowHandle));
                    break;
                case FormWindowState.Minimized:
                    NativeMethods.ShowWindow(windowHandle, 2);
                    break;
                case FormWindowState.Maximized:
                    NativeMethods.ShowWindow(windowHandle, 3);
                    NativeMethods.SetForegroundWindow(NativeMethods.GetLastActivePopup(windowHandle));
                    break;
            }
        }

        public void FireEvent(IFire fire, int kind)
        {
            // Each kind maps to one event on the given sink, not on eventSink. ErrorLog first
            // reads an int through message 1555, kinds 9 and 10 read text through message 1387,
            // and kind 15 reads the caption through message 1312. Kinds with no case and outside
            // 32 to 40 raise nothing.
            switch (kind)
            {
                case 0:
                    fire.Fire(EventCode.ErrorAlert);
                    break;
                case ModeFlags.ErrorLog:
                    fire.Fire(EventCode.ErrorLog, GetInt(1555));
                    break;
                case ModeFlags.Begin:
                    fire.Fire(EventCode.Begin);
                    break;
                case ModeFlags.End:
                    fire.Fire(EventCode.End);
                    break;
                case ModeFlags.Pause:
                    fire.Fire(EventCode.Pause);
                    break;
                case ModeFlags.Resume:
                    fire.Fire(EventCode.Resume);
                    break;
                case ModeFlags.ModalDialogOpen:
                    fire.Fire(EventCode.ModalDialog, true);
                    break;
                case ModeFlags.ModalDialogClose:
                    fire.Fire(EventCode.ModalDialog, false);
                    break;
                case 8:
                    fire.Fire(EventCode.Pending, true);
                    break;
                case 9:
                    fire.Fire(EventCode.MacroBegin, ReadText(1387));
                    break;
                case 10:
                    fire.Fire(EventCode.MacroEnd, ReadText(1387));
                    break;
                case 11:
                    // The flag is set before the event fires, so handlers that call IsMenuModal
                    // already see the new state.
                    modalIdeDialog = true;
                    fire.Fire(EventCode.ModalIdeDialog, true);
                    break;
                case 12:
                    modalIdeDialog = false;
                    fire.Fire(EventCode.ModalIdeDialog, false);
                    break;
                case 15:
                    // Change is raised on every kind 15. CaptionChange is raised only when the
                    // text read back differs from the stored caption, and the stored caption is
                    // updated first.
                    fire.Fire(EventCode.Change);
                    string newCaption = ReadText(1312);
                    if (newCaption != caption)
                    {
                        caption = newCaption;
                        fire.Fire(EventCode.CaptionChange);
                    }
                    break;
                case 16:
                    fire.Fire(EventCode.FontChanged);
                    break;
                case 17:
                    fire.Fire(EventCode.ShowForm);
                    break;
                case 18:
                    fire.Fire(EventCode.DialogIdle);
                    break;
                case 19:
                    fire.Fire(EventCode.HandleError);
                    break;
                case 20:
                    fire.Fire(EventCode.FileMRUChange);
                    break;
                case 21:
                    fire.Fire(EventCode.DebugClear);
                    break;
                case 22:
                    fire.Fire(EventCode.SelChange);
                    break;
                case 29:
                    fire.Fire(EventCode.MenuCommandsEnableChanged);
                    break;
            }

            // Kinds 32 to 40 each raise IdeUpdate with the kind minus 32, so kind 35 passes
            // element 3.
            if (kind >= 32 && kind <= 40) fire.Fire(EventCode.IdeUpdate, (IdeElementConstants)(kind - 32));
        }

        public string GetMacroCaption(string macro)
        {
            return null;
        }

        public string GetMacroCode(string macro)
        {
            return null;

        }
        public string SetMacroCode(string macro, string code)
        {
            return null;
        }

        public string GetMacroFile()
        {
            return null;
        }

        public bool IsDisconnecting()
        {
            return disconnecting;
        }

        /// <summary>
        /// True while the IDE shows one of its modal dialogs (Notify kinds 11 and 12).
        /// </summary>
        public bool IsMenuModal()
        {
            return modalIdeDialog;
        }

        public bool IsRunning()
        {
            // Same test as the IsHandleCreated property. EnsureWindow throws when it is false.
            return windowHandle != IntPtr.Zero;
        }

        public object InvokeMethod(MethCode methCode, params object[] parms)
        {
            // During a disconnect, three codes return null without doing anything, five go ahead
            // as usual, and every other code throws.
            if (disconnecting)
            {
                switch (methCode)
                {
                    case MethCode.SendAppSyncMessage:
                    case MethCode.SymbolInfo:
                    case MethCode.Synchronize:
                        return null;
                    case MethCode.Disconnect:
                    case MethCode.IsInitialized:
                    case MethCode.SelectSheet:
                    case MethCode.Shutdown:
                    case MethCode.Trace:
                        break;

                    default:
                        BasicHelpers.ThrowApplicationError("Operation not allowed during Disconnect.");
                        break;
                }
            }

            switch (methCode)
            {
                case MethCode.ActivateWindow:
                    ActivateWindow();
                    break;

                case MethCode.AddExtension:
                    // Wrap with text record around extension.

                    sandbox.FlushCaches();
                    SendText(1300, (string)parms[0]);

                    // Add extension.

                    using (ComObjectAdapter extension = new ComObjectAdapter(parms[1]))
                    {
                        // A zero reply means success. The WithEvents variants below send wParam 1
                        // instead of 0.
                        return SendMessage(1280, IntPtr.Zero, extension.Pointer) == IntPtr.Zero;
                    }

                case MethCode.AddExtensionObject:
                    {
                        SendText(1300, (string)parms[0]);
                        // The object is boxed by WrapObject first; that gives null until
                        // InitializeHost has stored a version.
                        object o = WrapObject(parms[1]);

                        using (ComObjectAdapter extension = new ComObjectAdapter(o))
                        {
                            return SendMessage(1280, IntPtr.Zero, extension.Pointer) == IntPtr.Zero;
                        }
                    }

                case MethCode.AddExtensionObjectWithEvents:
                    {
                        SendText(1300, (string)parms[0]);
                        object o = WrapObject(parms[1]);

                        using (ComObjectAdapter extension = new ComObjectAdapter(o))
                        {
                            return SendMessage(1280, new IntPtr(1), extension.Pointer) == IntPtr.Zero;
                        }
                    }

                case MethCode.AddExtensionWithEvents:
                    SendText(1300, (string)parms[0]);

                    using (ComObjectAdapter extension = new ComObjectAdapter(parms[1]))
                    {
                        return SendMessage(1280, new IntPtr(1), extension.Pointer) == IntPtr.Zero;
                    }

                case MethCode.AddImports:
                    return AddImports((string)parms[0]);

                case MethCode.AddReference:
                case MethCode.AddSafeReference:
                case MethCode.AddScriptableReference:
                    // parms[0] must be an Assembly, or the call returns false without sending
                    // anything. parms[1] holds the import list, and for AddReference parms[2]
                    // holds the rules.
                    bool result = false;

                    Assembly assembly = parms[0] as Assembly;
                    if (assembly == null) return result;

                    // Add the assembly to the Host's set.
                    SendText(1300, "#");
                    using (ComObjectAdapter adapter = new ComObjectAdapter(assembly))
                    {
                        // The assembly is registered with the window before any sandbox
                        // bookkeeping; on failure the method returns false and the sandbox is left
                        // unchanged.
                        result = (SendMessage(1280, new IntPtr(1), adapter.Pointer) == IntPtr.Zero);
                    }
                    if (!result) return result;

                    // If the client used AddReference, we override and use AddScriptableReference if the assembly is MarkedForNET.
                    if (methCode != MethCode.AddScriptableReference && SandboxChecker.HasSandboxAttribute(assembly))
                        methCode = MethCode.AddScriptableReference;

                    // Assemblies.
                    switch (methCode)
                    {
                        case MethCode.AddReference: sandbox.RegisterRules(assembly, (SandboxRules)parms[2]); break;
                        case MethCode.AddSafeReference: sandbox.TrustAssembly(assembly); break;
                        case MethCode.AddScriptableReference: sandbox.MarkHostAssembly(assembly); break;
                    }

                    // Imports.
                    AddImports((string)parms[1]);

                    return result;

                case MethCode.Assign:
                    // The name goes through message 1299 and the value through message 1306.
                    SendText(1299, (string)parms[0]);
                    SendText(1306, (string)parms[1]);
                    break;

                case MethCode.CloseSheet:
                    // The sheet number goes in lParam, and a zero reply means the sheet closed.
                    return SendIntMessage(1355, (int)parms[0]) == IntPtr.Zero;

                case MethCode.CreateHandler:
                    // The reply to the text send is a pointer that ConvertToHandler turns into a
                    // handler wrapper.
                    return Handler.ConvertToHandler(objectLoader, SendText(1319, (string)parms[0]), eventSink);

                case MethCode.CreateHandlers:
                    using (ComObjectAdapter extension = new ComObjectAdapter(parms[1]))
                    {
                        IntPtr lp = extension.Pointer;
                        if (lp == IntPtr.Zero)
                            lp = new IntPtr(1);
                        return Handlers.Convert(objectLoader, SendText(1354, lp, (string)parms[0]), eventSink);
                    }

                case MethCode.CreateInstance:
                    // CreateInstance and ModuleInstance both use message 1357: CreateInstance
                    // always sends wParam 2, and ModuleInstance sends 1 or 0 from parms[1].
                    return Instance.ConvertToInstance(objectLoader, SendText(1357, new IntPtr(2), (string)parms[0]), eventSink);

                case MethCode.Disconnect:
                    return Disconnect();

                case MethCode.Evaluate:
                    SendText(1299, (string)parms[0]);
                    // The expression is sent through message 1299, then the result is read through
                    // 1293. EvaluateObject sends 1293 with lParam -1 to get a pointer, and
                    // EvaluateVariant sends it with -2 and a variant buffer in wParam.
                    return ReadText(1293);

                case MethCode.EvaluateObject:
                    SendText(1299, (string)parms[0]);
                    return ComObject.ConvertToComObject(objectLoader, SendIntMessage(1293, -1), eventSink);

                case MethCode.EvaluateVariant:
                    {
                        SendText(1299, (string)parms[0]);
                        IntPtr variant = Marshal.AllocCoTaskMem(24);
                        NativeConstants.VariantInit(variant);
                        SendIntMessage(1293, variant, -2);
                        // The variant is copied into a managed object before VariantClear frees
                        // what it held.
                        object o = Marshal.GetObjectForNativeVariant(variant);
                        NativeConstants.VariantClear(variant);
                        Marshal.FreeCoTaskMem(variant);
                        return o;
                    }

                case MethCode.ExecuteMenuCommand:
                    // The same message, 1344, executes a command with lParam 1 and only asks
                    // whether it is enabled with lParam 0, as IsMenuCommandEnabled does below.
                    return SendMessage(1344, new IntPtr((int)parms[0]), new IntPtr(1)) != IntPtr.Zero;

                case MethCode.FindOrCreateProc:
                    SendText(1356, (string)parms[0]);
                    return null;

                case MethCode.FindSheet:
                    return SendText(1351, (string)parms[0]).ToInt32();

                case MethCode.IndexFromLine:
                    return SendIntMessage(1400, (int)parms[0]).ToInt32();

                case MethCode.IndexFromPoint:
                    // The x value goes in the low 16 bits and y in the high bits: x = 5, y = 3
                    // sends 5 | (3 << 16) = 196613.
                    return SendIntMessage(1571, (int)parms[0] | ((int)parms[1] << 16)).ToInt32();

                case MethCode.IsMenuCommandChecked:
                    return SendMessage(1365, new IntPtr((int)parms[0])) != IntPtr.Zero;

                case MethCode.IsMenuCommandEnabled:
                    return SendMessage(1344, new IntPtr((int)parms[0])) != IntPtr.Zero;

                case MethCode.IsModuleLoaded:
                    // For IsModuleLoaded, LoadModule and UnloadModule, a zero reply means true.
                    return SendText(1353, (string)parms[0]) == IntPtr.Zero;

                case MethCode.LineFromIndex:
                    return SendIntMessage(1401, (int)parms[0]).ToInt32();

                case MethCode.LoadModule:
                    return SendText(1345, (string)parms[0]) == IntPtr.Zero;

                case MethCode.MacroCaption:
                    // The macro text is sent in the buffer, and the same buffer carries the
                    // caption back.
                    return ReadText(1384, (string)parms[0]);

                case MethCode.MacroCode:
                    // The name is sent and the code read back through the same message; ReadText's
                    // first send carries no buffer.
                    SendText(1579, (string)parms[0]);
                    return ReadText(1579);

                case MethCode.MergeMenu:
                    // parms[0] is the menu, parms[1] a bool and parms[2] to parms[4] the handlers.
                    // The menu text comes from message 1434 and the sheet mode from the MultiSheet
                    // property.
                    BasicIdeMenuItem.Merge(parms[0] as Menu, ReadText(1434),
                        parms[2] as EventHandler,
                        parms[3] as EventHandler,
                        parms[4] as EventHandler,
                        fileMenuVisible,
                        helpMenuVisible,
                        (bool)GetProperty(PropCode.MultiSheet),
                        (bool)parms[1]);
                    break;

                case MethCode.MergeMenuStrip:
                    BasicIdeToolStripMenuItem.Merge(parms[0] as MenuStrip, ReadText(1434),
                        Image.FromHbitmap(SendMessage(1435)),
                        parms[2] as EventHandler,
                        parms[3] as EventHandler,
                        parms[4] as EventHandler,
                        fileMenuVisible,
                        helpMenuVisible,
                        (bool)GetProperty(PropCode.MultiSheet),
                        (bool)parms[1]);
                    break;

                case MethCode.ModuleInstance:
                    return Module.ConvertToModule(objectLoader, SendText(1357, new IntPtr((bool)parms[1] ? 1 : 0), (string)parms[0]), eventSink);

                case MethCode.Query:
                    SendText(1562, (string)parms[0]);
                    {
                        IntPtr variant = Marshal.AllocCoTaskMem(24);
                        NativeConstants.VariantInit(variant);
                        // The query argument is copied into the initialized variant, which goes in
                        // lParam of message 1563 with wParam 1. The result is converted before the
                        // variant is cleared and freed.
                        Marshal.GetNativeVariantForObject(parms[1], variant);
                        object o = Result.ConvertToResult(objectLoader, SendMessage(1563, new IntPtr(1), variant), eventSink);
                        NativeConstants.VariantClear(variant);
                        Marshal.FreeCoTaskMem(variant);
                        return o;
                    }

                case MethCode.RemoveExtensions:
                    // A null or empty extension name also resets the sandbox before the caches are
                    // flushed.
                    if (String.IsNullOrEmpty((string)parms[0])) sandbox.Reset();
                    sandbox.FlushCaches();
                    SendText(1300, (string)parms[0]);
                    return SendMessage(1352) == IntPtr.Zero;

                case MethCode.ReportError:
                    return ReportError(parms[0] as Error);

                case MethCode.RunFile:
                    SendText(1296, (string)parms[0]);
                    break;

                case MethCode.RunThis:
                    SendText(1297, (string)parms[0]);
                    break;

                case MethCode.SelectSheet:
                    // Nothing is sent now. The ordinal is stored and sent by ApplyPendingSheet
                    // before the next listed message. With 3 sheets, ordinal 4 stores 0, cancels
                    // any pending sheet and returns false.
                    int numsheets = GetInt(1347);
                    int ordinal = (int)parms[0];
                    if (ordinal < 1 || ordinal > numsheets)
                        ordinal = 0;
                    pendingSheet = ordinal;
                    if (ordinal != 0)
                        return true;
                    else
                        return false;

                case MethCode.SendAppSyncMessage:
                    // parms[1] goes in wParam and parms[0] is the text; null is returned at once.
                    SendText(1586, new IntPtr((int)parms[1]), (string)parms[0]);
                    return null;

                case MethCode.SetMacroStale:
                    SendText(1582, (string)parms[0]);
                    return null;

                case MethCode.Shutdown:
                    {
                        // if WWBIsAlive and not Disconnect()

                        int n = (IsRunning() && !disconnecting ? GetInt(1360) : 0);

                        // Allow shutdown during debug break event.

                        if (n == 0 && eventSink.EventDepth > 0) n = -1;

                        return n;
                    }

                case MethCode.SymbolInfo:
                    string s = (string)parms[0];
                    // Builds "name, tab, - or *, number, tab, text": ("Foo", "x", 12, true) gives
                    // "Foo\t-12\tx". It is sent and then read back through message 1587.
                    s += ((bool)parms[3] ? "\t-" : "\t*");
                    s = s + ((int)parms[2]).ToString() + "\t";
                    s += (string)parms[1];
                    SendText(1587, s);
                    return ReadText(1587);
                // Don't wait for result since method can throw an
                // exception in an event.

                case MethCode.Synchronize:
                    SendText(1560, new IntPtr((int)parms[1]), (string)parms[0]);
                    return null;

                case MethCode.SyntaxCheck:
                    // Runs the check and returns whether message 1310 replied with a nonzero
                    // value.
                    return SendBoolMessage(1310);

                case MethCode.Trace:
                    // Skipped without a window, so the trace level reaches the window only when
                    // InitializeBasic or a later call sends it.
                    if (IsRunning()) SendIntMessage(1367, ((TraceCategoryFormatter)parms[0]).CategoryValue);
                    break;

                case MethCode.UnloadModule:
                    return SendText(1346, (string)parms[0]) == IntPtr.Zero;
            }

            // Codes that finish with break, and codes that match no case, return null.
            return null;
        }

        public object GetObjectValue(int uMsg)
        {
            EnsureWindow();

            // The variant starts as a plain object; whatever the window writes back is returned
            // unchecked.
            object o = new object();
            SendVariantMessage(uMsg, IntPtr.Zero, ref o);
            return o;
        }

        public object GetProperty(PropCode propCode)
        {
            // The order below decides the result: explicit cases first, then a color part, a
            // window dimension, style bits, and finally the get message chosen by Kind.
            // ElementPart.Spacing and ExecutionStatus.Done mark "not used".
            PropertyDefinition propdef = DefinitionTables.GetPropertyDefinition(propCode);
            int n = propdef.GetMessageId;

            switch (propCode)
            {
                case PropCode.BorderStyle:
                    return borderStyle;
                case PropCode.BreakPoints:
                    return GetBreakPoints(n);
                case PropCode.Enabled:
                    EnsureWindow();
                    return NativeMethods.IsWindowEnabled(windowHandle) != 0;
                case PropCode.Error:
                    Error error = new Error(this);
                    // The error is built from this host, and an empty text means no error, so null
                    // is returned.
                    if (String.IsNullOrEmpty(error.Text)) return null;
                    return error;
                case PropCode.FileMenuVisible:
                    return fileMenuVisible;
                case PropCode.FileMRU:
                    // The entry count comes from message 1268 and each entry from its own message:
                    // a count of 3 reads 1270, 1271 and 1272.
                    string[] mru = new string[GetInt(1268)];
                    for (int i = 0; i < mru.Length; i++)
                        mru[i] = ReadText(1270 + i);
                    return mru;
                case PropCode.Font:
                    return GetFont();
                case PropCode.Handle:
                    return windowHandle;
                case PropCode.HelpMenuVisible:
                    return helpMenuVisible;
                case PropCode.InEvent:
                    // The managed event depth is checked first; the window is asked only when a
                    // handle exists, so this read never throws for a missing window.
                    return eventSink.EventDepth > 0 || (IsRunning() && SendBoolMessage(n));
                case PropCode.IsHandleCreated:
                    return windowHandle != IntPtr.Zero;
                case PropCode.NegotiateMenus:
                    return negotiateMenus;
                case PropCode.Run:
                    return SendBoolMessage(n);
                case PropCode.Sandboxed:
                    return sandbox.Enabled;
                case PropCode.SandboxRules:
                    return sandbox.Rules;
                case PropCode.LargeIcon:
                case PropCode.SmallIcon:
                case PropCode.TaskbarIcon:
                    return GetIcon(n);
                case PropCode.VirtualFileSystem:
                    return fileSystem;
                case PropCode.Visible:
                    return IsVisible();
                case PropCode.WindowState:
                    return GetWindowState();
            }

            if (propdef.ColorValue != ElementPart.Spacing)
            {
                return GetColor(propdef.ColorValue);
            }

            if (propdef.Dimension != ExecutionStatus.Done)
            {
                return GetRectPart(propdef.Dimension);
            }

            if (propdef.Style != 0)
                return (GetWindowStyle() & propdef.Style) != 0 ^ propdef.Invert;

            if (n != 0)
            {
                // Only Boolean, Int32, String and Object kinds are read by message; any other kind
                // falls through to the error below.
                switch (propdef.Kind)
                {
                    case TypeCode.Boolean:
                        return SendBoolMessage(n);
                    case TypeCode.Int32:
                        return GetInt(n);
                    case TypeCode.String:
                        return ReadText(n);
                    case TypeCode.Object:
                        return GetObjectValue(n);
                }
            }

            // Other int.
            BasicHelpers.ThrowApplicationError(propdef.Name + " Property get is not supported.");

            return null;
        }

        public void SetProperty(PropCode propCode, object newvalue)
        {
            // Unlike InvokeMethod, no property may be set during a disconnect.
            if (disconnecting)
                BasicHelpers.ThrowApplicationError("Operation not allowed during Disconnect.");

            PropertyDefinition propdef = DefinitionTables.GetPropertyDefinition(propCode);

            switch (propCode)
            {
                case PropCode.BorderStyle:
                    {
                        // Stored before EnsureWindow, so the field keeps the new value even when
                        // the call throws for a missing window. GetProperty returns this field,
                        // not the window's styles.
                        borderStyle = (BorderStyle)newvalue;

                        EnsureWindow();
                        int window_style = NativeMethods.GetWindowLong(windowHandle, NativeConstants.GwlStyle);
                        int window_exstyle = NativeMethods.GetWindowLong(windowHandle, NativeConstants.GwlExStyle);
                        // Both border bits are cleared first, so BorderStyle.None leaves neither
                        // set and each other value sets exactly one.
                        window_style &= ~0x00800000; // ~WS_BORDER
                        window_exstyle &= ~0x00000200; // ~WS_EX_CLIENTEDGE

                        switch (borderStyle)
                        {
                            case BorderStyle.FixedSingle: window_style |= 0x00800000;  break; // WS_BORDER
                            case BorderStyle.Fixed3D: window_exstyle |= 0x00000200;  break; // WS_EX_CLIENTEDGE
                        }

                        NativeMethods.SetWindowLong(windowHandle, NativeConstants.GwlStyle, window_style);
                        NativeMethods.SetWindowLong(windowHandle, NativeConstants.GwlExStyle, window_exstyle);
                        return;
                    }

                case PropCode.BreakPoints:
                    SetBreakPoints(propdef.SetMessageId, (int[])newvalue);
                    return;

                case PropCode.Enabled:
                    EnsureWindow();
                    NativeMethods.EnableWindow(windowHandle, (bool)newvalue ? 1 : 0);
                    return;

                case PropCode.FileMenuVisible:
                    fileMenuVisible = (bool)newvalue;
                    UpdateMenuState();
                    return;

                case PropCode.FileMRU:
                    // Entries past the window's count are ignored: with a count of 4 and two
                    // items, the sends are "", "", mru[1] and mru[0].
                    string[] mru = (string[])newvalue;
                    EnsureWindow();
                    // Entries are sent last to first, one message each; those the array lacks go
                    // empty.
                    for (int i = GetInt(1268); i >= 1; i--)
                        SendText(1279, i <= mru.Length ? mru[i - 1] : "");
                    return;

                case PropCode.Font:
                    SetFont((Font)newvalue);
                    return;

                case PropCode.HelpMenuVisible:
                    // Stored only. It reaches the window through MergeMenu and MergeMenuStrip, not
                    // through UpdateMenuState.
                    helpMenuVisible = (bool)newvalue;
                    return;

                // !IsStarted

                case PropCode.NegotiateMenus:
                    if (!isSealed)
                    {
                        negotiateMenus = (bool)newvalue;
                        return;
                    }
                    // After sealing, this falls through to the generic chain, which ends in the
                    // not-supported error unless the definition table gives the property a color,
                    // dimension, style or set message.
                    break;

                case PropCode.Sandboxed:
                    sandbox.Enabled = (bool)newvalue;
                    // Sends a wildcard Imports record through AddImports after the sandbox switch
                    // changes.
                    AddImports("*");
                    break;

                case PropCode.SandboxRules:
                    // A null value is replaced with a new rule set, which is then connected to the
                    // checker before the caches are flushed.
                    sandbox.Rules = (SandboxRules)newvalue ?? new SandboxRules();
                    sandbox.Rules.Connect(sandbox);
                    sandbox.FlushCaches();
                    AddImports("*");
                    return;

                case PropCode.LargeIcon:
                case PropCode.SmallIcon:
                case PropCode.TaskbarIcon:
                    SetIcon(propdef.SetMessageId, (Icon)newvalue);
                    return;

                case PropCode.VirtualFileSystem:
                    // The old file system is detached from the shared adapter before the new one
                    // is stored.
                    if (fileSystem != null)
                        fileSystemAdapter.VirtualFileSystem = null;
                    fileSystem = (IVirtualFileSystem)newvalue;
                    if (fileSystem != null)
                    {
                        fileSystemAdapter.VirtualFileSystem = fileSystem;
                        using (ComObjectAdapter adapter = new ComObjectAdapter(fileSystemAdapter))
                            SendMessage(1575, IntPtr.Zero, adapter.Pointer);
                    }
                    else
                        SendMessage(1575, IntPtr.Zero);
                    return;

                case PropCode.Visible:
                    SetVisible((bool)newvalue);
                    return;

                case PropCode.WindowState:
                    SetWindowState((FormWindowState)newvalue);
                    return;
            }

            if (propdef.ColorValue != ElementPart.Spacing)
            {
                SetColor(propdef.ColorValue, (Color)newvalue);
                return;
            }

            if (propdef.Dimension != ExecutionStatus.Done)
            {
                SetRectPart(propdef.Dimension, (int)newvalue);
                return;
            }

            if (propdef.Style != 0)
            {
                // Invert is applied before sending, so true with Invert set clears the style bits.
                SetWindowStyle(propdef.Style, (bool)newvalue ^ propdef.Invert);
                return;
            }

            if (propdef.SetMessageId != 0)
            {
                // Object kind and any other unlisted kind cannot be set and fall through to the
                // error below.
                switch (propdef.Kind)
                {
                    case TypeCode.Boolean:
                        SendBoolParamMessage(propdef.SetMessageId, (bool)newvalue);
                        return;
                    case TypeCode.Int32:
                        SendIntMessage(propdef.SetMessageId, (int)newvalue);
                        return;
                    case TypeCode.String:
                        SendText(propdef.SetMessageId, (string)newvalue);
                        return;
                }
            }

            // Other int.

            BasicHelpers.ThrowApplicationError(propdef.Name + " Property set is not supported.");
        }

        public void Dispose()
        {
            Dispose(true);
            // The finalizer is no longer needed once the explicit dispose has run.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the callback is released here; the window itself is destroyed only by
            // ResetHandle. A second call finds callback null and does nothing.
            if (disposing)
            {
                if (callback != null)
                {
                    callback.Dispose();
                    callback = null;
                    GC.RemoveMemoryPressure(100000);
                }
            }
        }
    }
}
