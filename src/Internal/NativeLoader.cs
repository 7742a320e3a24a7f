/*
 * Loads a bitness-specific native library once per process and binds its exported entry points to
 * static delegates. All loader instances share the module, while each instance keeps its own
 * reference count, trace id, trace state and pipe. A static load count under LoadLock decides when
 * the library is loaded and freed. A managed helper assembly is read from the native library's
 * resources, loaded from memory and handed to native calls as an IDispatch pointer. Trace lines
 * carry elapsed time and nesting; they are queued while buffering is pushed, then sent to an IFire
 * target and a named pipe.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using FendaLin.Basic.CodeUnit.Internal;

namespace FendaLin.Basic.Internal {
   #region Internal-Class-Definition

   /// <summary> Wraps the native libraries ww10_32w.dll and ww10_64.dll </summary>
   internal class NativeLoader :  IDisposable  {
      private delegate void ShutdownFn();
      private delegate void StartupFn();
      /// <summary>
      /// Called with a null buffer and zero max, it returns a length in characters;
      /// ConnectTracePipe doubles that to size a UTF-16 byte buffer for the second call.
      /// </summary>
      private unsafe delegate int TraceFn([ MarshalAs(UnmanagedType.LPWStr) ] string tag, [ MarshalAs(UnmanagedType.LPWStr) ] string data, byte* buffer, int max);
      private delegate int IsEnabledFn();
      /// <summary>
      /// A nonzero return is read as an error code, with the text left in data.
      /// </summary>
      private delegate int ErrorFn(ref object data);
      /// <summary>
      /// Two-call pattern: a null data pointer asks for the size in bytes, and a second call copies
      /// the resource into a pinned buffer.
      /// </summary>
      private unsafe delegate UInt32 ReadResourceFn(int resnum, byte* data);
      private delegate bool ShowResultFn(IntPtr hwndOwner, int result);
      private delegate int InitGuidFn(ref Guid secretguid, ref Guid actionguid, ref Guid platformguid);
      private delegate IntPtr GetInterfaceFn(ref Guid secretguid, ref Guid actionguid, ref Guid platformguid, IntPtr pNetUtil);
      private delegate IntPtr GetWindowFn(int x, int y, int cx, int cy);
      private delegate void IconsFn(int create, ref Guid secretguid, ref Guid actionguid, ref Guid platformguid, IntPtr hIconLarge, IntPtr hIconSmall, IntPtr hIconTaskbar, IntPtr pNetUtil);
      private delegate int ExecuteFn(int ifunc, [  MarshalAs(UnmanagedType.LPWStr)]  String password, [  MarshalAs(UnmanagedType.LPWStr)]  String data, [  MarshalAs(UnmanagedType.BStr)]  ref String result);
      private delegate int GetModeFn();
      private delegate void SetModeFn(int mode);

      // STATIC VARIABLES
      static int loadCount;
      /// <summary>
      /// Overwritten on each search attempt, so after a successful load it names the loaded file;
      /// VerifyDllVersion and the unload trace read it.
      /// </summary>
      static string dllPath;
      static IntPtr hModule;
      /// <summary>
      /// Incremented for each new instance; Dispose gives the id back only if the disposed instance
      /// holds the latest one.
      /// </summary>
      static int lastTraceId;
      /// <summary>
      /// Set on the first load; BeginLine measures elapsed seconds from here.
      /// </summary>
      static DateTime loadTime;
      /// <summary>
      /// Keeps the mode while no setter is bound, and carries it across an unload and reload.
      /// </summary>
      static bool savedMode;
      static bool versionValid;
      /// <summary>
      /// Process-wide helper assembly loaded from bytes; it is loaded once, and OnAssemblyResolve
      /// hands it back by name.
      /// </summary>
      static Assembly netUtilAssembly;
      /// <summary>
      /// Each delegate stays null when its export is missing or after unload, and callers test for
      /// null before calling, except OpenComObject with getInterfaceFn.
      /// </summary>
      static InitGuidFn initGuidFn;
      static IconsFn iconsFn;
      static ExecuteFn executeFn;
      static GetModeFn getModeFn;
      static SetModeFn setModeFn;
      static GetInterfaceFn getInterfaceFn;
      static GetWindowFn getWindowFn;
      static ReadResourceFn readResourceFn;
      static ShowResultFn showResultFn;
      static IsEnabledFn isEnabledFn;
      static TraceFn traceFn;
      static ErrorFn errorFn;
      static ShutdownFn shutdownFn;

      /// <summary>
      /// The resolver is hooked here so that name lookups for the helper assembly, which was loaded
      /// from a byte array and is not on a probing path, find the loaded instance.
      /// </summary>
      static NativeLoader() {
         versionValid = (NativeMethods.GetVersion() >= 0);
         LoadLock = new object();
         AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);
      }

      /// <summary>
      /// Only an exact full-name match is answered; returning null leaves the request to other
      /// handlers.
      /// </summary>
      static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args) {
         if ((netUtilAssembly != null) && (args.Name == netUtilAssembly.FullName)) {
            return netUtilAssembly;
         }
         return null;
      }

      // MEMBER VARIABLES
      int refCount;
      /// <summary>
      /// A null target means the loader is detached, and trace lines then go only to the pipe.
      /// </summary>
      IFire fireTarget;
      /// <summary>
      /// IDispatch pointer for the helper object; it is passed to native calls and released in
      /// Dispose.
      /// </summary>
      IntPtr netUtilDispatch;
      string versionString;
      int comObjectCount;
      int traceId;
      /// <summary>
      /// Bitmask tested against TraceConstants flags in BeginTrace; zero also stops DebugTrace
      /// events in WriteTrace.
      /// </summary>
      public TraceConstants TraceLevel;
      /// <summary>
      /// Counter rather than flag, so nested Suppressed pushes need matching pops before tracing
      /// resumes.
      /// </summary>
      int suppressCount;
      int indent;
      /// <summary>
      /// Greater than zero means Trace queues lines in bufferedLines instead of writing them.
      /// </summary>
      int bufferCount;
      ArrayList bufferedLines;
      NamedPipeClientStream tracePipe;
      /// <summary>
      /// The pipe connection is tried only once per instance, even if that first try fails.
      /// </summary>
      bool firstConnect = true;

      // CONSTRUCTOR
      public NativeLoader(IFire fire) {
         // Guards loadCount, lastTraceId and the static module handle and delegates against
         // concurrent construction and disposal.
         lock (LoadLock) {
            string sDllName = null;
            if (IntPtr.Size == 8) {
               sDllName = "ww10_64.dll";
            }
            else {
               sDllName = "ww10_32w.dll";
            }

            refCount = 1;
            fireTarget = fire;
            traceId = ++lastTraceId;
            // Only the first loader does the load; later ones share hModule. loadCount is counted
            // for every instance either way.
            if (loadCount++ == 0) { // DLL not loaded? load it
               // Queues the not-found and loaded trace lines. The queue is flushed by the first
               // Trace call after the decrement that follows a successful load.
               bufferCount++;
               loadTime = DateTime.Now;

               // Search order: first, second, third, then fourth directory; null or empty entries
               // are skipped.
               String[] searchDirs = {
                  Util.GetDllDir(),
                  BasicHelpers.GetAppDirectory(),
                  BasicHelpers.GetInstallPath("redist\\"),
                  BasicHelpers.GetAllUsersPath("e")
               };

               foreach (String path in searchDirs) {
                  if (path != null && path.Length > 0) {
                     dllPath = path + sDllName;
                     if (IntPtr.Size == 8) {
                        // Only on 64-bit are the system error dialogs suppressed around the load,
                        // and the previous error mode is restored straight after.
                        uint previousErrorMode = NativeMethods.SetErrorMode(0x8001u); // SEM_NOOPENFILEERRORBOX | SEM_FAILCRITICALERRORS
                        hModule = NativeMethods.LoadLibrary(dllPath);
                        NativeMethods.SetErrorMode(previousErrorMode);
                     }
                     else {
                        hModule = NativeMethods.LoadLibrary(dllPath);
                     }
 
                     if (hModule != IntPtr.Zero) {
                        break;
                     }
                     // A failure in the last directory is not traced.
                     if (path != BasicHelpers.GetAllUsersPath("e")) {
                        Trace(FormatTrace(" ", null, "*DllNotFound \"" + dllPath + "\""));
                     }
                  }
               }

               // Undoing the count lets a later constructor retry the search from scratch.
               if (hModule == IntPtr.Zero) {
                  loadCount--;

                  // The error lists the contents of the first search directory, or the second one
                  // when the first is null or empty.
                  string s = searchDirs[0];
                  if (String.IsNullOrEmpty(s)) {
                     s = searchDirs[1];
                  }
                  StringBuilder msg = new StringBuilder();
                  msg.Append("Can't find ");
                  msg.Append(sDllName);
                  msg.Append(" in ");
                  DirectoryInfo dir = new DirectoryInfo(s);
                  msg.Append(dir.FullName);
                  msg.Append(" which contains:");
                  string delim = " ";
                  foreach (FileInfo file in dir.GetFiles()) {
                     msg.Append(delim + file.Name);
                     delim = ", ";
                  }

                  BasicHelpers.ThrowApplicationError(msg.ToString()); // throw
               }

               Trace(FormatTrace(" ", null, "*DllLoaded \"" + dllPath + "\""));
               bufferCount--;
               // Order matters: position i in this array must match pointers[i] in the binding
               // block below.
               string[] exportNames = {
                  BasicHelpers.Decode("Bw4NBAo4LDY2KBJiZg=="),
                  BasicHelpers.Decode("BBUYBxwxOTkhZGUQZmA="),
                  BasicHelpers.Decode("HA0AHw4hKys5Lw0hLiIiKyAVNCQXZg=="),
                  BasicHelpers.Decode("HA0AHw4hKys5Lw0hLiIiKyABNCQXYg=="),
                  BasicHelpers.Decode("HwIXHAc3IyY8LAkkKCgbITklEmJi"),
                  BasicHelpers.Decode("FwQJFA8/Ky40JA01ITcqJigpPz8LNDA7PyYSYmI="),
                  BasicHelpers.Decode("GwgFGBMkNg8lLwchLiYKeGY="),
                  BasicHelpers.Decode("GhMQGRMlIiYDKTsKJSQLcg=="),
                  BasicHelpers.Decode("GhMQGRIoLDUePCMvOiALcg=="),
                  BasicHelpers.Decode("BA0OBxsxKRI2JmVgF2Y="),
                  BasicHelpers.Decode("GhMQGQkhMAYoOgwrOzwLeg=="),
                  BasicHelpers.Decode("BA0OBxg7KRgyJjAQZmA="),
                  BasicHelpers.Decode("BQwPBhI+LykXISI+JBdg"),
                  BasicHelpers.Decode("BQwPBhowGSs3PSQiZBdk")
               };
               IntPtr[] pointers = new IntPtr[exportNames.Length];

               // Load the functions
               for (int i = 0; i < exportNames.Length; i++) {
                  // On 64-bit each name loses its first character and everything from '@' onward,
                  // so a name of the form _Name@8 is looked up as Name.
                  if (IntPtr.Size == 8) {
                     exportNames[i] = exportNames[i].Substring(1); // Remove prefix
                     exportNames[i] = exportNames[i].Split('@')[0]; // Remove  '@' and everything after the symbol      
                  }
                  // A missing export yields IntPtr.Zero, and the matching delegate is then left
                  // unbound.
                  pointers[i] = NativeMethods.GetProcAddress(hModule, exportNames[i]);
               }

               // Assign the functions   
               if (pointers[0] != IntPtr.Zero) {
                  initGuidFn = (InitGuidFn)Marshal.GetDelegateForFunctionPointer(pointers[0], typeof(InitGuidFn));
               }
               if (pointers[1] != IntPtr.Zero) {
                  executeFn = (ExecuteFn)Marshal.GetDelegateForFunctionPointer(pointers[1], typeof(ExecuteFn));
               }
               if (pointers[2] != IntPtr.Zero) {
                  getModeFn = (GetModeFn)Marshal.GetDelegateForFunctionPointer(pointers[2], typeof(GetModeFn));
               }
               if (pointers[3] != IntPtr.Zero) {
                  setModeFn = (SetModeFn)Marshal.GetDelegateForFunctionPointer(pointers[3], typeof(SetModeFn));
               }
               if (pointers[4] != IntPtr.Zero) {
                  getInterfaceFn = (GetInterfaceFn)Marshal.GetDelegateForFunctionPointer(pointers[4], typeof(GetInterfaceFn));
               }
               if (pointers[5] != IntPtr.Zero) {
                  getWindowFn = (GetWindowFn)Marshal.GetDelegateForFunctionPointer(pointers[5], typeof(GetWindowFn));
               }
               if (pointers[6] != IntPtr.Zero) {
                  iconsFn = (IconsFn)Marshal.GetDelegateForFunctionPointer(pointers[6], typeof(IconsFn));
               }
               if (pointers[7] != IntPtr.Zero) {
                  readResourceFn = (ReadResourceFn)Marshal.GetDelegateForFunctionPointer(pointers[7], typeof(ReadResourceFn));
               }
               if (pointers[8] != IntPtr.Zero) {
                  showResultFn = (ShowResultFn)Marshal.GetDelegateForFunctionPointer(pointers[8], typeof(ShowResultFn));
               }
               // This entry point is called once per load and not stored.
               if (pointers[9] != IntPtr.Zero) {
                  StartupFn thunk = (StartupFn)Marshal.GetDelegateForFunctionPointer(pointers[9], typeof(StartupFn));
                  thunk();
               }
               if (pointers[10] != IntPtr.Zero) {
                  isEnabledFn = (IsEnabledFn)Marshal.GetDelegateForFunctionPointer(pointers[10], typeof(IsEnabledFn));
               }
               if (pointers[11] != IntPtr.Zero) {
                  traceFn = (TraceFn)Marshal.GetDelegateForFunctionPointer(pointers[11], typeof(TraceFn));
               }
               if (pointers[12] != IntPtr.Zero) {
                  errorFn = (ErrorFn)Marshal.GetDelegateForFunctionPointer(pointers[12], typeof(ErrorFn));
               }
               if (pointers[13] != IntPtr.Zero) {
                  shutdownFn = (ShutdownFn)Marshal.GetDelegateForFunctionPointer(pointers[13], typeof(ShutdownFn));
               }
               // With setModeFn now bound, the mode kept in savedMode from a previous unload is
               // pushed into the native side.
               PersistedMode = savedMode; // Restore the saved mode when reloading.
               try {
                  // Registers the library with COM; a failure here does not stop the load.
                  NativeMethods.CoLoadLibrary(dllPath, 1);
               }
               catch {
                  // ignore
               }
            }
         } // lock LoadLock
      }

      /// <summary>
      /// Dispose(false) does no work in this class, because all cleanup is gated on disposing.
      /// </summary>
      ~NativeLoader() {
         try {
            Dispose(false);
         }
         catch {
            // This is required to prevent an unhandled exception in the finalizer context
         }
      }

      /// <summary>
      /// Not locked; each LoaderObject wrapper adds one reference and removes it again through
      /// Release.
      /// </summary>
      public void AddRef() {
         ++refCount;
      }

      /// <summary>
      /// LoaderObject passes +1 on creation and -1 on disposal. A trace line is written only when
      /// an owner type is given and Internal tracing is active.
      /// </summary>
      public void TrackComObject(Type ownertype, int delta) {
         comObjectCount += delta;

         if (ownertype != null) {
            using (TracingScope scope = BeginTrace(TraceConstants.Internal)) {
               if (scope.Tracing) {
                  string s = ownertype.Name + ((delta > 0) ? ".New" : ".Dispose");

                  OpenScope(s);
                  TraceValue("ComObjectCount", comObjectCount);
               }
            }
         }
      }

      /// <summary>
      /// Checks executeFn before constructing a loader, so if the library is not loaded yet it
      /// returns false without loading it. A nonzero native result means success, and result comes
      /// back as a BSTR.
      /// </summary>
      public static bool ExecuteFunction(
         int ifunc,
         string password,
         string data,
         ref string result
      ) {
         if (executeFn == null) {
            return false;
         }
         using (new NativeLoader(null)) {
            return (executeFn(ifunc, password, data, ref result) != 0);
         }
      }

      /// <summary>
      /// Example: "10.40.002abc" matches the "10.40" prefix and compares at or above "10.40.001",
      /// so "10.40.002" is stored. "10.41.000", null and "10.40" are rejected, traced, and leave
      /// null.
      /// </summary>
      public string VersionString {
         get { return versionString; }
         set {
            // Compare the first 5 characters, then the first 9 characters.
            if ((value != null) && (value.Length >= 9) && (String.Compare(value.Substring(0, 5), "10.40.001".Substring(0, 5)) == 0) && (String.Compare(value.Substring(0, 9), "10.40.001") >= 0)) {
               versionString = value.Substring(0, 9);
            }
            else {
               string dllname = (IntPtr.Size == 4) ? "ww10_32w.dll" : "ww10_64.dll";
               string exename = Path.GetFileName(typeof(NativeLoader).Assembly.Location);

               Trace(FormatTrace(" ** ", "VersionControl", dllname + " (" + value + ") is not compatible with " + exename + " (" + typeof(NativeLoader).Assembly.GetName().Version + ")"));
               versionString = null;
            }
         }
      }

      /// <summary>
      /// Action 1 uses an empty secret. The returned pointer is wrapped with this loader, and the
      /// trace pipe is connected only when the native side returned an instance.
      /// </summary>
      public ScriptEngine OpenComObject(int action, Guid secret) {
         LoadNetUtil();
         Guid secretguid;
         if (action == 1) {
            secretguid = new Guid();
         }
         else {
            secretguid = secret;
         }
         Guid actionguid = GetActionGuid(action);
         Guid platformguid = GetPlatformGuid(action);

         IntPtr pInstance = getInterfaceFn(ref secretguid, ref actionguid, ref platformguid, netUtilDispatch);

         if (pInstance == IntPtr.Zero) {
            return null;
         }
         ConnectTracePipe();
         return new ScriptEngine(this, pInstance);
      }

      /// <summary>
      /// Tracing is on only if nothing is suppressed and the requested flag shares at least one bit
      /// with TraceLevel.
      /// </summary>
      public TracingScope BeginTrace(TraceConstants trace) {
         return new TracingScope(this, suppressCount == 0 && (((int)trace & ((int)TraceLevel)) != 0));
      }

      /// <summary>
      /// Returns IntPtr.Zero when the export is missing.
      /// </summary>
      public IntPtr CreateWindowHandle /* HWND */ (int x, int y, int cx, int cy) {
         if (getWindowFn != null) {
            return getWindowFn(x, y, cx, cy);
         }
         return IntPtr.Zero;
      }

      /// <summary>
      /// While buffering, lines are queued. Otherwise any queue is flushed in order before the new
      /// line, so output keeps its sequence.
      /// </summary>
      public void Trace(string text) {
         if (bufferCount > 0) {
            if (bufferedLines == null) {
               bufferedLines = new ArrayList();
            }
            bufferedLines.Add(text);
         }
         else {
            if (bufferedLines != null) {
               foreach (string s in bufferedLines) {
                  WriteTrace(s);
               }
               bufferedLines = null;
            }
            WriteTrace(text);
         }
      }

      /// <summary>
      /// The DebugTrace event depends on TraceLevel and an attached target, but the pipe write
      /// happens regardless of level.
      /// </summary>
      void WriteTrace(string text) {
         if (TraceLevel != 0) {
            if (fireTarget != null) {
               fireTarget.Fire(EventCode.DebugTrace, text);
            }
         }
         WritePipe(text);
      }

      /// <summary>
      /// Lines go out as UTF-16 with CRLF. A write failure closes the pipe, so later writes are
      /// skipped.
      /// </summary>
      void WritePipe(string text) {
         if (tracePipe != null) {
            byte[] buffer = Encoding.Unicode.GetBytes(text + "\r\n");
            try {
               tracePipe.Write(buffer, 0, buffer.Length);
            }
            catch {
               DisconnectTracePipe();
            }
         }
      }

      public static Assembly GetNetUtilAssembly() {
         return netUtilAssembly;
      }

      public NamedPipeClientStream GetTracePipe() {
         return tracePipe;
      }

      /// <summary>
      /// Reads and writes the native mode when the exports are bound, and otherwise uses savedMode.
      /// </summary>
      public static bool PersistedMode {
         get { return getModeFn == null ? savedMode : getModeFn() != 0; }
         set { if (setModeFn != null) { setModeFn(value ? 1 : 0); } else { savedMode = value; } }
      }

      /// <summary>
      /// Loads the library if needed and loads the helper assembly ahead of first use.
      /// </summary>
      public static void WarmUp() {
         using (NativeLoader dll = new NativeLoader(null)) {
            dll.LoadNetUtil();
         }
      }

      /// <summary>
      /// data is filled only when the assembly is loaded during this call; if it was already
      /// loaded, the initializer receives null data. Each call creates a new helper instance and
      /// dispatch pointer.
      /// </summary>
      void LoadNetUtil() {
         byte[] data = null;
         Assembly asm = LoadNetUtilAssembly(ref data);

         if (asm != null) {
            object instance = asm.CreateInstance(BasicHelpers.Decode("FygsFDYkNmkKKDkiL2MAKiQEJjo4"));
            netUtilDispatch = Marshal.GetIDispatchForObject(instance);

            try {
               Object[] args = { null, null, asm.FullName, data };
               // Errors thrown by the helper's initializer are swallowed, leaving the dispatch
               // pointer set.
               instance.GetType().InvokeMember(BasicHelpers.Decode("DTooHCkoPTQ0Oy0="), BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public, null, instance, args);
            }
            catch {
               // ignore
            }
         }

      }

      /// <summary>
      /// Does nothing once the assembly is loaded. If loading fails it returns null, so a later
      /// call tries again; the fixed block pins the array while native code fills it.
      /// </summary>
      unsafe Assembly LoadNetUtilAssembly(ref byte[] netutildata) {
         if ((netUtilAssembly == null) && (readResourceFn != null)) {
            int resnum = 40;
            UInt32 cb = readResourceFn(resnum, null);
            if (cb > 0) {
               netutildata = new byte[cb];
               fixed (byte* p = netutildata) {
                  readResourceFn(resnum, p);
               }
               try {
                  netUtilAssembly = LoadAssemblyWithSymbols(netutildata);
               }
               catch {
                  // ignore
               }
            }
         }
         return netUtilAssembly;
      }

      /// <summary>
      /// Loads debug symbols alongside the image when the symbol file exists at the default drive
      /// path.
      /// </summary>
      internal static Assembly LoadAssemblyWithSymbols(byte[] data)  {
         string flnm = BasicHelpers.GetDefaultDrivePath("e") + "ww10_hlp.pdb";

         Byte[] sym = ReadSymbolFile(flnm);

         if (sym != null) {
            return System.Reflection.Assembly.Load(data, sym);
         }
         else {   
            return System.Reflection.Assembly.Load(data);
         }
      }

      /// <summary>
      /// Returns null when the file is absent; otherwise the whole file is read with a single Read
      /// call.
      /// </summary>
      static byte[] ReadSymbolFile(string filename)  {
         if (!File.Exists(filename))
            return null;

         FileStream fs = new FileStream(filename, FileMode.Open);

         Byte[] ss = new Byte[fs.Length];
         fs.Read(ss, 0, ss.Length);
         fs.Close();

         return ss;
      }

      public bool IsDetached {
         get { return fireTarget == null; }
      }

      /// <summary>
      /// Set once in the static constructor from the sign of NativeMethods.GetVersion.
      /// </summary>
      public static bool IsVersionValid() {
         return versionValid;
      }

      public void Detach()  {
         fireTarget = null;
      }

      public int ComObjectCount {
         get { return comObjectCount; }
      }

      /// <summary>
      /// Disposal runs only when the count reaches zero; Dispose(true) itself also does nothing
      /// while references remain.
      /// </summary>
      public void Release() {
         if (--refCount == 0) {
            Dispose();
         }
      }

      /// <summary>
      /// Actions 1 to 3 pick ss[action - 1], so action 2 uses ss[1]; any other action yields the
      /// empty Guid.
      /// </summary>
      static Guid GetActionGuid(int action) {
         string[] ss = new string[3];
         ss[0] = BasicHelpers.Decode("CEtHSTVHNzBLV09LTk5QSFAAWE0lVSRVRlJfUCktLl1kYGERZys=");
         ss[1] = BasicHelpers.Decode("CEQwMkBHNExJV0o9PElQSFBRUk0mVCdVRlheUVgqWFoQYRQVZis=");
         ss[2] = BasicHelpers.Decode("CDZGNEFOMU09V01OPT1QSAVTAk1eJFMgRllZWytXXlxrZGJhZys=");
         if (action >= 1 && action <= 3) {
            return new Guid(ss[action - 1]);
         }
         return new Guid();
      }

      /// <summary>
      /// Only actions 2 and 3 get a platform Guid; others, including 1, pass the empty Guid.
      /// </summary>
      static Guid GetPlatformGuid(int action) {
         if (action == 2 || action == 3) {
            string s = BasicHelpers.Decode("CDRCQ0dBNDJMV0w8S0xQSAdQVk1fVV0nRl1ZKS5fXF8VExRmZis=");
            return new Guid(s);
         }

         return new Guid();
      }

      public bool IsTraceEnabled() {
         return isEnabledFn != null && isEnabledFn() != 0;
      }

      /// <summary>
      /// Builds a temporary loader, which loads the library if needed, then calls the shutdown
      /// export if bound.
      /// </summary>
      public static void ShutdownNative() {
         using (new NativeLoader(null)) {
            if (shutdownFn != null) {
               shutdownFn();
            }
         }
      }

      /// <summary>
      /// Returns null when the export is missing or the code is zero. Code 255 with text "x" gives
      /// "0x000000ff x".
      /// </summary>
      public string GetErrorMessage() {
         string trialExpiredMessage = null;

         if (errorFn != null) {
   
            object data = null;
            int terror = errorFn(ref data);

            if (terror != 0) {
               trialExpiredMessage = String.Format("0x{0:x08} {1}", terror, (string)data);
            }
         }
         return trialExpiredMessage;
      }

      /// <summary>
      /// Action 0 skips loading the helper and passes a zero helper pointer; the three icon handles
      /// are passed as zero.
      /// </summary>
      public void SetIcons(int action, Guid secret) {
         IntPtr pNetUtil = IntPtr.Zero;

         if (action != 0) {
            LoadNetUtil();
            pNetUtil = netUtilDispatch;
         }
         if (iconsFn != null) {
            Guid secretguid;
            if (action == 1) {
               secretguid = new Guid();
            }
            else {
               secretguid = secret;
            }

            Guid actionguid = GetActionGuid(action);
            Guid platformguid = GetPlatformGuid(action);

            iconsFn(action, ref secretguid, ref actionguid, ref platformguid, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, pNetUtil);
         }
      }


      /// <summary>
      /// The cast reinterprets the bits, so results above int.MaxValue reach the native side as
      /// negative ints.
      /// </summary>
      public bool ShowResult(IntPtr hwndOwner, uint result) {
         return (showResultFn != null && showResultFn(hwndOwner, (int)result));
      }

      /// <summary>
      /// Connect(0) waits no time, so with no listening server the pipe is dropped at once. After
      /// connecting, a header built by the native trace export is sent as the first message.
      /// </summary>
      public unsafe void ConnectTracePipe() {
         if (firstConnect) {
            firstConnect = false;
            if (tracePipe == null && IsTraceEnabled()) {
               tracePipe = new NamedPipeClientStream(".", "FendaLin.Basic.Trace", PipeDirection.InOut, PipeOptions.None, System.Security.Principal.TokenImpersonationLevel.Identification);
               try {
                  tracePipe.Connect(0);
               }
               catch {
                  DisconnectTracePipe();
               }
               if (tracePipe != null && traceFn != null) {
                  Assembly a = Assembly.GetExecutingAssembly();
                  string name = "FendaLinBasic";
                  string xml = "  TraceId='" + traceId + "'\r\n" +
                               "  AssemblyPath='" + a.Location + "'\r\n" +
                               "  AssemblyVersion='" + a.GetName().Version + "'\r\n";
                  // Characters times two gives the UTF-16 byte count for the buffer.
                  int size = traceFn(name, xml, null, 0) * 2;
                  byte[] data = new byte[size];

                  fixed (byte* p = data) {
                     traceFn(name, xml, p, size);
                  }

                  try {
                     tracePipe.Write(data, 0, data.Length);
                  }
                  catch {
                     DisconnectTracePipe();
                  }
               }
            }
         }
      }

      /// <summary>
      /// Tells the native side the trace session ended before closing; safe to call again once
      /// tracePipe is null.
      /// </summary>
      public unsafe void DisconnectTracePipe() {
         if (tracePipe != null) {
            if (traceFn != null) {
               traceFn("", "", null, 0);
            }
            tracePipe.Dispose();
            tracePipe = null;
         }
      }


      public void VerifyDllVersion() {
         System.Diagnostics.FileVersionInfo info = System.Diagnostics.FileVersionInfo.GetVersionInfo(dllPath);

         Assembly asm = typeof(NativeLoader).Assembly;
         Version vasm = asm.GetName().Version;

         if (info.FileMajorPart != vasm.Major ||
               info.FileMinorPart != vasm.Minor ||
               info.FileBuildPart != vasm.Build || // Build
               info.FilePrivatePart != vasm.Revision) { // Revision
            string msg = String.Format("'{0}' v{1}.{2}.{3}.{4} loading '{5}' v{6}.{7}.{8}.{9} which is the wrong version.", asm.Location, vasm.Major, vasm.Minor, vasm.Build, vasm.Revision, dllPath, info.FileMajorPart, info.FileMinorPart, info.FileBuildPart, info.FilePrivatePart);

            throw new Exception(msg);
         }
      }

      /// <summary>
      /// The secret and Guid selection mirrors OpenComObject; returns 0 when the export is missing.
      /// </summary>
      public uint InitializeNative(int action, Guid secret) {
         Guid secretguid;
         if (action == 1) {
            secretguid = new Guid();
         }
         else {
            secretguid = secret;
         }
         Guid actionguid = GetActionGuid(action);
         Guid platformguid = GetPlatformGuid(action);

         if (initGuidFn != null) {
            return (uint)initGuidFn(ref secretguid, ref actionguid, ref platformguid);
         }
         return 0;
      }
      #region Trace-Log-Methods

      /// <summary>
      /// Push/pop counter: true pushes and false pops, so nested buffering flushes only after the
      /// outermost pop.
      /// </summary>
      public bool Buffering {
         get {
            return (bufferCount > 0);
         }
         set { // push/pop
            bufferCount += value ? 1 : -1;
         }
      }

      /// <summary>
      /// Control characters become \x plus four hex digits, so a tab is written as \x0009.
      /// </summary>
      public void TraceEscapedText(string code) {
         StringBuilder sb = new StringBuilder();
         foreach (char c in code) {
            if (c < 32 /* space */) {
               sb.AppendFormat(null, "\\x{0:x4}", (UInt16)c);
            }
            else {
               sb.Append(c);
            }
         }
         Trace(FormatTrace(" ** ", null, sb.ToString()));
      }

      /// <summary>
      /// Each true needs a matching false before BeginTrace reports tracing again.
      /// </summary>
      public bool Suppressed {
         set {
            suppressCount += value ? 1 : -1;
         }
      }

      /// <summary>
      /// Writes the opening line at the current depth, then deepens indent so later lines nest
      /// under it until CloseScope.
      /// </summary>
      public void OpenScope(string name) {
         StringBuilder sb = BeginLine();
         sb.Append(@"\ ");
         sb.Append(name);
         ++indent;
         Trace(sb.ToString());
      }

      /// <summary>
      /// Text holds one code per parameter position. 'b' and 'i' are logged here as inputs, while
      /// TraceEventResult logs 'b' and 'o', so 'b' entries appear in both.
      /// </summary>
      public void TraceEvent(TraceEntry eventdef, object[] parms) {
         OpenScope("On" + eventdef.CodeName + " [Event]");
         int n = 0;
         foreach (string name in eventdef.Names) {
            char code = eventdef.Text[n];
            if (code == 'b' || code == 'i') {
               TraceArgument(name, parms[n]);
            }
            ++n;
         }
      }

      /// <summary>
      /// Names and parms are matched by position, so parms needs at least as many entries as Names.
      /// </summary>
      public void TraceMethod(MethodDefinition methdef, object[] parms)  {
         OpenScope(methdef.Name);
         int n = 0;
         foreach (string name in methdef.Names) {
            TraceArgument(name, parms[n]);
            ++n;
         }
      }

      public void TraceProperty(PropertyDefinition propdef, bool let)  {
         string name = propdef.Name;
         name += let ? " [Let]" : " [Get]";
         OpenScope(name);
      }

      public void TraceException(Exception ex) {
         Trace(FormatTrace(" <- ", "Exception", ex.Message));
      }

      /// <summary>
      /// indent does not go below zero, and the closing line is written at the outer depth.
      /// </summary>
      public void CloseScope() {
         if (indent > 0) {
            --indent;
         }
         StringBuilder sb = BeginLine();
         sb.Append("/");
         Trace(sb.ToString());
      }

      public void TraceArgument(string name, object value) {
         Trace(FormatTrace(" -> ", name, value));
      }

      public void TraceResult(object value)   {
         TraceValue("Result", value);
      }

      public void TraceValue(string name, object value) {
         Trace(FormatTrace(" <- ", name, value));
      }

      public void TraceEventResult(TraceEntry eventdef, object[] parms)  {
         // Write Arguments
         int n = 0;
         foreach (string name in eventdef.Names) {
            char code = eventdef.Text[n];
            if (code == 'b' || code == 'o') {
               TraceValue(name, parms[n]);
            }
            ++n;
         }
      }

      public void TraceNamedValue(string name, object value) {
         Trace(FormatTrace(" ", name, value));
      }

      /// <summary>
      /// A name of "password" masks the value. Strings or Error values with a name are quoted and
      /// escaped; other values are appended as-is.
      /// </summary>
      string FormatTrace(string prefix, string name, /* Nullable */ object value) {
         StringBuilder sb = BeginLine();
         sb.Append(prefix);
         if (name != null) {
            sb.Append(name);
            sb.Append('=');
            if (name == "password") {
               value = "***";
            }
         }
         string svalue = (value != null) ? value.ToString() : "<null>";
         // Over 185 characters with two or more backslashes, the part between the first and last
         // is replaced, e.g. "C:\a\b\c\f" becomes "C:\...\f". If it is still too long it is cut to
         // 183 characters plus "..." for 186 in total.
         if (svalue.Length > 185) {
            int first = svalue.IndexOf('\\');
            if (first != -1) {
               int last = svalue.LastIndexOf('\\');
               if (first != last) {
                  svalue = svalue.Remove(first + 1, last - first - 1);
                  svalue = svalue.Insert(first + 1, "...");
               }
            }
            if (svalue.Length > 185) {
               svalue = svalue.Substring(0, 183) + "...";
            }
         }
         if (value != null && name != null) {
            if (Type.GetTypeCode(value.GetType()) == TypeCode.String || value.GetType() == typeof(Error)) {
               sb.Append('"');
               for (int n = 0, last = svalue.Length; n < last; n++) {
                  char c = svalue[n];
                  // Backslashes are doubled so the \x escapes below cannot be confused with
                  // literal text.
                  if (c == '\\') {
                     sb.Append(@"\\");
                  }
                  else if (c >= ' ' && c < 127) {
                     sb.Append(c);
                  }
                  else {
                     sb.AppendFormat(null, "\\x{0:x4}", (int)c);
                  }
               }
               sb.Append('"');
            }
            else {
               sb.Append(svalue);
            }
         }
         else {
            sb.Append(svalue);
         }
         return sb.ToString();
      }

      /// <summary>
      /// For example, with trace id 3, 1234.5 ms since load and indent 2, this gives "*WW_Basic(3)
      /// 0001.2: | | |".
      /// </summary>
      StringBuilder BeginLine() {
         StringBuilder sb = new StringBuilder();
         TimeSpan elapsed = DateTime.Now.Subtract(loadTime);
         sb.Append("*WW_Basic");
         sb.AppendFormat(null, "({0}) ", traceId);
         sb.AppendFormat(null, "{0:0000.0}: |", elapsed.TotalMilliseconds / 1000.0);
         for (int n = 0; n < indent; n++) {
            sb.Append(" |");
         }
         return sb;
      }
      #endregion // Trace-Log-Methods

      #region IDisposable-Interface

      public void Dispose() {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Works only when refCount is zero, then sets it to -1 so a repeated Dispose does nothing.
      /// The unload trace is built inside the lock and written to the pipe afterwards.
      /// </summary>
      protected virtual void Dispose(bool disposing) {
         if (disposing) {
            if (refCount == 0) { // Can delete DLL? 
               refCount = -1;
               fireTarget = null;
               versionString = null;
               bufferedLines = null;
               if (netUtilDispatch != IntPtr.Zero) {
                  Marshal.Release(netUtilDispatch);
                  netUtilDispatch = IntPtr.Zero;
               }
               string trace = null;
               lock (LoadLock) {
                  // Hands the trace id back only if no newer instance has taken a later one.
                  if (traceId == lastTraceId) --lastTraceId;
                  if (--loadCount == 0 && hModule != IntPtr.Zero) {
                     // Must run before getModeFn is cleared; afterwards PersistedMode would read
                     // savedMode itself.
                     savedMode = PersistedMode; // Save the mode.
                     initGuidFn = null;
                     iconsFn = null;
                     executeFn = null;
                     getModeFn = null;
                     setModeFn = null;
                     getInterfaceFn = null;
                     getWindowFn = null;
                     readResourceFn = null;
                     showResultFn = null;
                     isEnabledFn = null; 
                     traceFn = null; 
                     errorFn = null;
                     shutdownFn = null;
                     NativeMethods.FreeLibrary(hModule);
                     hModule = IntPtr.Zero;
                     trace = FormatTrace(" ", null, "*DllUnloaded \"" + dllPath + "\" ComObjectCount=" + comObjectCount);
                  }
               }
               if (tracePipe != null) {
                  if (trace != null) {
                     WritePipe(trace);
                  }
                  // Closing marker sent before the pipe is disconnected.
                  WritePipe("<FendaLinBasic/>");
               }
               DisconnectTracePipe();
            }
         }
      }
      #endregion IDisposable-Interface

      // MEMBER VARIABLES
      public static object LoadLock;
   }
   #endregion // Class-Definition

   #region COM-Object-Mapper
   /// <summary>
   /// Each wrapper holds one reference on its loader for its lifetime and reports itself in the
   /// loader's COM object count.
   /// </summary>
   internal class LoaderObject : AutomationObject {
      NativeLoader loader;
      Type ownerType;

      public LoaderObject(NativeLoader loader, Type ownertype) {
         this.loader = loader;
         ownerType = ownertype;
         this.loader.AddRef();
         this.loader.TrackComObject(ownerType, +1);
      }

      public LoaderObject(NativeLoader loader, Type ownertype, IntPtr pDisp)
         : base(pDisp) {
         this.loader = loader;
         ownerType = ownertype;
         this.loader.AddRef();
         this.loader.TrackComObject(ownerType, +1);
      }

      /// <summary>
      /// The finalizer path leaves the loader untouched, because Dispose(false) skips the release.
      /// </summary>
      ~LoaderObject() {
         try {
            Dispose(false);
         }
         catch {
            // This is required to prevent an unhandled exception in the finalizer context
         }
      }

      internal NativeLoader Loader {
         get { return loader; }
      }

      /// <summary>
      /// The field is cleared before Release, so a second Dispose cannot release the loader twice.
      /// </summary>
      protected override void Dispose(bool disposing) {
         if (disposing) {
            if (loader != null) {
               loader.TrackComObject(ownerType, -1);
               NativeLoader released = loader;
               loader = null;
               released.Release();
            }
         }
         base.Dispose(disposing);
      }
   }
   #endregion // COM-Object-Mapper
}
