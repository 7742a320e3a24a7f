/*
 * Declares platform-invoke entry points from kernel32, ole32 and user32 for library loading, error
 * mode and window handling. It also defines the RECT layout that GetWindowRect fills. The class
 * has only a private constructor and static members.
 */
using System;
using System.Runtime.InteropServices;

namespace FendaLin.Basic
{
    internal class NativeMethods
    {
        private NativeMethods()
        {
        }

        #region Kernel32

        private const String Kernel32 = "kernel32";

        /// <summary>
        /// Win32 BOOL results are returned as int, where nonzero means success.
        /// </summary>
        [DllImport(Kernel32)]
        public static extern int FreeLibrary(IntPtr hLibModule);

        /// <summary>
        /// GetProcAddress exists only in an ANSI form, so the procedure name is marshalled as ANSI.
        /// </summary>
        [DllImport(Kernel32, CharSet=CharSet.Ansi)]
        public static extern IntPtr GetProcAddress(IntPtr hLibModule, String lpProcName);
    
        [DllImport(Kernel32)]
        public static extern int GetVersion();

        /// <summary>
        /// Without a CharSet the default ANSI marshalling applies, so this binds to LoadLibraryA.
        /// </summary>
        [DllImport(Kernel32)]
        public static extern IntPtr LoadLibrary(String lpLibFileName);

        [DllImport(Kernel32)]
        public static extern UInt32 SetErrorMode(UInt32 uMode);

        #endregion

        #region Ole32

        private const String Ole32 = "ole32";

        /// <summary>
        /// Unicode marshalling matches CoLoadLibrary's wide-string name, and bAutoFree is a BOOL
        /// passed as int.
        /// </summary>
        [DllImport(Ole32, CharSet=CharSet.Unicode)]
        public static extern IntPtr CoLoadLibrary(String lpszLibName, int bAutoFree);

        #endregion

        #region User32

        private const String User32 = "user32";

        [DllImport(User32)]
        public static extern int DestroyWindow(IntPtr hwnd);

        [DllImport(User32)]
        public static extern int EnableWindow(IntPtr hwnd, int fEnable);

        [DllImport(User32)]
        public static extern IntPtr GetLastActivePopup(IntPtr hwndOwnder);

        [DllImport(User32)]
        public static extern int GetWindowLong(IntPtr hwnd, int nIndex);

        [DllImport(User32)]
        public static extern int GetWindowRect(IntPtr hwnd, ref RECT lpRect);

        [DllImport(User32)]
        public static extern int IsIconic(IntPtr hwnd);

        [DllImport(User32)]
        public static extern int IsWindowEnabled(IntPtr hwnd);

        [DllImport(User32)]
        public static extern int IsWindowVisible(IntPtr hwnd);

        [DllImport(User32)]
        public static extern int IsZoomed(IntPtr hwnd);

        [DllImport(User32)]
        public static extern int MoveWindow(IntPtr hwnd, int x, int y, int nWidth, int nHeight, int bRepaint);

        [DllImport(User32)]
        public static extern int SetForegroundWindow(IntPtr hwnd);

        [DllImport(User32)]
        public static extern IntPtr SendMessageA(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);

        [DllImport(User32)]
        public static extern IntPtr SendMessageW(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Binds to SendMessageW under another name; the object passed by reference is marshalled
        /// as a VARIANT pointer in lParam.
        /// </summary>
        [DllImport(User32, EntryPoint = "SendMessageW")]
        public static extern IntPtr SendMessageV(IntPtr hwnd, int wMsg, IntPtr wParam, ref Object obj);

        [DllImport(User32)]
        public static extern int SetFocus(IntPtr hwnd);

        [DllImport(User32)]
        public static extern int SetParent(IntPtr hwnd, IntPtr hwndParent);

        [DllImport(User32)]
        public static extern int SetWindowLong(IntPtr hwnd, int nIndex, int dwNewLong);

        [DllImport(User32)]
        public static extern int ShowWindow(IntPtr hwnd, int nCmdShow);

        /// <summary>
        /// Fields follow Win32 RECT order, since structs default to sequential layout.
        /// </summary>
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        #endregion
    }
}
