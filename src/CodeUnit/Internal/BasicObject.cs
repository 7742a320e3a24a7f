/*
 * Wraps a native script engine for the host: Connect opens the engine through NativeLoader,
 * installs the callback adapter, initializes the sandbox and adds startup features. After that,
 * InvokeMethod, GetProperty and SetProperty route host requests to the engine, the sandbox or
 * local fields, and FireEvent turns engine notifications into IFire events. GetMacroCode and
 * SetMacroCode serve the engine's macro reads and writes, choosing between host events, a virtual
 * file system and disk. Apart from a few cases InvokeMethod handles first, calls throw until
 * Connect succeeds. Teardown runs through DisconnectEngine or Dispose, both ending in
 * ReleaseEngine; the disconnecting flag drops events and blocks calls while a disconnect is in
 * progress.
 */
using System.Runtime.InteropServices;
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Reflection;
using FendaLin.Basic.Internal;
using FendaLin.Basic.CU;
using System.Security.Permissions;

namespace FendaLin.Basic.CodeUnit.Internal
   {
   //********************************************************************

   /// <summary>
   /// Basic object implements the Component Unit.
   /// </summary>
   internal class BasicObject : IDisposable, IBasicHost
      {
      private NativeLoader nativeLoader;
      private IFire eventSink;
      private CallBack callBack;
      private ScriptEngine engine;
      private IVirtualFileSystem virtualFileSystem;
      private SandboxChecker sandbox = new SandboxChecker();
      /// <summary>
      /// Written only through the Changed property; while it is true, SetProperty silently ignores
      /// DesignModeVisible, EventMode and ProjectMode.
      /// </summary>
      private bool changed; // changed
      private Error error;

      /// <summary>
      /// Filled lazily by GetMacroFile when empty, cleared by FireEvent kind 23, and overwritten by
      /// the FileName property.
      /// </summary>
      private string currentFileName; // file name
      private string fileDir = ""; // file directory
      /// <summary>
      /// Nine fixed slots; FileMRULimit is clamped to 0..9 so the Array.Copy calls in GetProperty
      /// and SetProperty stay inside this array.
      /// </summary>
      private string[] fileMru = new string[9]; // File MRU
      private int fileMruLimit = 4; // File MRU limit
      private bool fileTools = true; // fileTools
      /// <summary>
      /// True only while DisconnectEngine runs: FireEvent drops notifications, SetProperty throws
      /// and most InvokeMethod calls throw while it is set.
      /// </summary>
      private bool disconnecting; // disconnecting 
      /// <summary>
      /// COM-visible forwarder handed to the engine through special command 40; SetProperty swaps
      /// the IVirtualFileSystem it points at.
      /// </summary>
      private VirtualFileSystem_ virtualFileSystemWrapper = new VirtualFileSystem_();

      public BasicObject(NativeLoader loader, IFire fire)
         {
         // Balanced by GC.RemoveMemoryPressure in ReleaseEngine, which runs at most once because
         // callBack is nulled after it is disposed.
         GC.AddMemoryPressure (100000);
         nativeLoader = loader;
         eventSink = fire;
         callBack = new CallBack (nativeLoader, this, fire);
         // Hooks the default rule set to the sandbox before any rules are replaced through the
         // SandboxRules property.
         sandbox.Rules.Connect (sandbox);
         }

      ~BasicObject ()
         {
         // Exceptions are swallowed so the finalizer thread never throws; with disposing false,
         // Dispose(bool) releases nothing.
         try { Dispose (false); } catch {}
         }

      /// <summary>
      /// Splits on spaces, dropping empty entries, and adds each name as an "Imports &lt;name&gt;"
      /// extension with no object. For example, "A  B" adds "Imports A" and "Imports B", and null
      /// adds nothing. The result is always true, whatever the engine returns.
      /// </summary>
      private bool AddImports (string imports)
         {
         if (imports != null)
            {
            string[] names = imports.Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string import in names)
               engine.AddExtension("Imports " + import.Trim (), null);
            }

         return true;
         }

      // Create a stream name from a relative or absolute file name.
      private string ResolveName (string s)
         {
         return ResolveName (s, false);
         }

      /// <summary>
      /// Names not starting with '|' are returned unchanged. A name starting with '|' resolves to
      /// the current macro file, with the name appended when prefix is true; with the file
      /// "C:\m.bas", "|Mod" becomes "C:\m.bas|Mod" with prefix and "C:\m.bas" without it. A null or
      /// empty name stays as it is with prefix, but becomes the macro file without it.
      /// </summary>
      private string ResolveName (string s, bool prefix)
         {
         if (string.IsNullOrEmpty (s))
            {
            if (prefix)
               return s;
            }
         else if (s [0] != '|')
            return s;

         string fileName = GetMacroFile ();

         if (prefix && (! string.IsNullOrEmpty (s)))
            fileName += s;

         return fileName;
         }

      public void ReleaseCompileUnit(IntPtr pcu)
         {
         // Hands the pointer to engine.Attach; with no connected engine this throws
         // NullReferenceException.
         engine.Attach (pcu);
         }

      public bool Connect(bool iside, bool design, Guid secret)
	      {
	      // Connecting twice is refused, and the existing engine is left untouched.
	      if (IsRunning ())
            return false;

			// Design mode (kind 1) takes precedence over iside (kind 3, else 2). In design mode the
			// secret is not passed to the engine; Guid.Empty is sent instead.
			int kind = design ? 1 : iside ? 3 : 2;
			 
         // Each failure path below leaves engine null, so IsRunning stays false; a null version
         // also disposes the engine and the callback through ReleaseEngine.
         engine = nativeLoader.OpenComObject (kind, design ? Guid.Empty : secret);
         if (engine == null)
            return false;

         nativeLoader.VersionString = engine.Version;
         if (nativeLoader.VersionString == null)
            {
            ReleaseEngine ();
            return false;
            }

         // The adapter is disposed as soon as SetCallBack returns.
         using (ComObjectAdapter adapter = new ComObjectAdapter(callBack))
            engine.SetCallBack (adapter);

         // The sandbox takes its initial data from the engine before any extension is added.
         sandbox.Initialize(engine.InitData);

			engine.SpecialCommand (6, new IntPtr(- 0x7FFFFFFD));

         // Routed through InvokeMethod so the sandbox caches are flushed and the name is resolved
         // the same way as for host calls; this works only because engine is already set.
         InvokeMethod(MethCode.AddExtension, new object[] {"$Feature DotNetAutoCleanup Off", null});

         // Only when the net util assembly is available and the feature extension reports true is
         // the assembly containing int registered under "$#".
         if (NativeLoader.GetNetUtilAssembly () != null)
            if ((Boolean)InvokeMethod(MethCode.AddExtension, new object[] {"$Feature WWB.NET True", null}))
               InvokeMethod(MethCode.AddExtension, new object[] {"$#", typeof(int).Assembly});

         return true;
         }

      private void ReleaseEngine ()
         {
         if (IsRunning ())
			   {
            // Clearing the field before disposing means IsRunning already reports false while the
            // "{Disconnect}" removal and disposal run.
            ScriptEngine released = engine; // disable IsRunning
            engine = null;
            released.RemoveExtensions ("{Disconnect}");
            released.Dispose ();
            }

         // callBack is nulled after disposal, so ReleaseEngine can run again (for example Dispose
         // after a disconnect) without disposing it twice or removing memory pressure twice.
         if (callBack != null)
            {
            callBack.Dispose ();
            callBack = null;
            GC.RemoveMemoryPressure (100000);
            }
         }

      public AutomationObject GetExecutionState ()
	      {
         // Requires a connected engine, because engine is used without a null check.
         return engine.TransferOwnership ();
         }

      private bool DisconnectEngine ()
         {
         // Already disconnected counts as success; entering again while disconnecting counts as
         // failure.
         if (! IsRunning())
            return true;

         if (disconnecting)
            return false;

         disconnecting = true;

         eventSink.Fire (EventCode.Disconnecting);

         // If EndExecution fails, no Disconnected event is fired, the engine stays connected and
         // false is returned; the flag is cleared in both cases.
         bool ended = EndExecution ();
         bool disconnected = false;

         if (ended)
            {
            eventSink.Fire (EventCode.Disconnected);
            ReleaseEngine ();
            disconnected = true;
            }

         disconnecting = false;

         return disconnected;
         }

      /// <summary>
      /// Current file name.
      /// </summary>
      public string FileName {get {return currentFileName;} }

      private static Icon ToIcon (IntPtr hicon)
         {
         Icon icon = null;

         // A zero handle gives null rather than an Icon.
         if (hicon != IntPtr.Zero)
            icon = Icon.FromHandle(hicon);

         return icon;
         }

      private static IntPtr ToIconHandle (Icon icon)
         { 
         IntPtr hicon = IntPtr.Zero;

         // A null icon gives IntPtr.Zero, which the icon special commands receive as no icon.
         if (icon != null)
            hicon = icon.Handle;

         return hicon;
         }

      public bool IsCorrectThread
         {
         get { return engine.IsCorrectThread; }
         }

      private bool EndExecution ()
         {
         ScriptEngine current = engine;

         // Setting IsRunning to false asks the engine to stop, and reading it back shows whether
         // it did. Shutdown is called even when the engine is still running or evaluating. Success
         // needs all three conditions: not running, not evaluating, and Shutdown true.
         current.IsRunning = false;
         bool stillRunning = current.IsRunning;
         bool evaluating = current.IsEvaluating;
         bool shutDown;

         shutDown = current.Shutdown ();

         return ! stillRunning && ! evaluating && shutDown;
         }

      public string EngineVersion {get {return engine.Version;}}

      /// <summary>Strip the checksum from one file name.</summary>
      private string StripChecksum (string fileName)
         {
         // A checksum is a final '/' followed by exactly eight hex digits (Length - i == 9).
         // "m.bas/0A1B2C3D" becomes "m.bas"; "m.bas/0A1B2C3G" and "m.bas/123" are returned
         // unchanged.
         int i = fileName.LastIndexOf ('/');
         if (i != -1 && fileName.Length - i == 9)
            {
            for (int j = 1; j < 9; ++ j)
               if ("0123456789abcdefABCDEF".LastIndexOf (fileName [i + j]) == -1)
                  return fileName;

            fileName = fileName.Substring (0, i);
            }
         return fileName;
         }

      public void FireEvent (IFire fire, int kind)
         {
         // The fire argument is used for every event here, not the eventSink field.
         if (disconnecting) // disconnecting, ignore event
            return;

         // Kinds 21 and 23 are handled even while the engine is evaluating; kind 23 clears the
         // cached file name and touches the macro with null.
         switch (kind)
            {
            case 21:
               fire.Fire (EventCode.DebugClear);
               break;

            case 23:
               currentFileName = null;
               engine.TouchMacro(null);
               break;
            }

         // Every other notification is dropped while an evaluation is running, and kinds not
         // listed below are ignored.
         if (engine.IsEvaluating)
            return;

         switch (kind)
            {
            case 0:
               fire.Fire (EventCode.ErrorAlert);
               break;

            case ModeFlags.ErrorLog:
               // The error log event carries the integer from special command 12.
               fire.Fire(EventCode.ErrorLog, ((int) engine.SpecialCommand(12)));
               break;

            case ModeFlags.Begin:
               fire.Fire (EventCode.Begin);
               break;

            case ModeFlags.End:
               fire.Fire (EventCode.End);
               break;

            case ModeFlags.Pause:
               fire.Fire (EventCode.Pause);
               break;

            case ModeFlags.Resume:
               fire.Fire (EventCode.Resume);
               break;

            case ModeFlags.ModalDialogOpen:
               fire.Fire (EventCode.ModalDialog, true);
               break;

            case ModeFlags.ModalDialogClose:
               fire.Fire (EventCode.ModalDialog,false);
               break;

            case 8: // pending
               fire.Fire (EventCode.Pending, true);
               break;

            case 9:
               // Macro begin and end events carry the engine's current macro name.
               fire.Fire (EventCode.MacroBegin, engine.MacroName);
               break;

            case 10:
               fire.Fire (EventCode.MacroEnd, engine.MacroName);
               break;

            case 19:
               fire.Fire (EventCode.HandleError);
               break;

            case 18:
               fire.Fire (EventCode.DialogIdle);
               break;

            case 17:
               fire.Fire (EventCode.ShowForm);
               break;
            }
         }

      public string GetMacroCaption (string fileName)
         {
         // Names starting with '*' always go to the host, even when a virtual file system is set.
         if (virtualFileSystem != null && fileName != null && ! fileName.StartsWith ("*"))
            return virtualFileSystem.GetCaption(fileName);

         // The first element of the event result is the caption.
         object[] vr = eventSink.Fire (EventCode.GetMacroCaption, fileName);
         return (string) vr [0];
         }

      /// <summary>
      /// internal ReadMacro method.
      /// </summary>
      public string GetMacroCode (string fileName)
         {
         // i is -1 when there is no '>', so the '*' test below then checks the first character.
         int i = fileName.IndexOf ('>');

         // Names starting with '?', or with '*' right after the first '>', are read by the host
         // through ReadMacro. The host sets results[3] true to report failure, giving null, and
         // results[1] holds the code.
         if (fileName.StartsWith ("?") || (i + 1 < fileName.Length && fileName[i + 1] == '*'))
            {
            object[] results = eventSink.Fire(EventCode.ReadMacro, fileName, "", false, true);
            if ((bool)results[3])
               return null;

            return (string)results[1];
            }

         try
            {
            // A trailing '>' is dropped only when there is no '<', so "C:\m.bas>" becomes
            // "C:\m.bas" while "<x>" is kept whole. Otherwise the text after the first '>' is
            // used, so "P>C:\m.bas" becomes "C:\m.bas".
            if (fileName.EndsWith (">"))
               {
               if (fileName.IndexOf ('<') == -1)
                  fileName = fileName.Substring (0, fileName.Length - 1);
               }
               
            else if (i != -1)
               fileName = fileName.Substring (i + 1);

            fileName = StripChecksum (fileName);

            if (virtualFileSystem != null)
               return virtualFileSystem.Read (fileName);

            // Read the file and return its contents
            using (StreamReader sr = new StreamReader (fileName, Encoding.Default, true))
               return sr.ReadToEnd () + "\u001a";
            }

         catch (Exception e)
            {
            // Any failure, including one from the virtual file system, is returned as text with
            // the "%ERR%=" prefix instead of being thrown.
            return "%ERR%=" + e.Message;
            }
         }

      /// <summary>
      /// internal WriteMacro method.
      /// </summary>
      public string SetMacroCode (string fileName, string code)
         {
         // Returns null on success and an error message otherwise.
         if (string.IsNullOrEmpty (fileName))
            return "Invalid WriteMacro file name.";

         int i = fileName.IndexOf ('>');

         if (fileName.StartsWith ("?") || (i + 1 < fileName.Length && fileName[i + 1] == '*'))
            {
            // Host writes report success without checking the event result.
            eventSink.Fire(EventCode.WriteMacro, fileName, code);

            return null;
            }

         string errorMessage = null;

         try
            {
            // The name is trimmed the same way as in GetMacroCode, so reads and writes of one name
            // reach the same target.
            if (fileName.EndsWith (">"))
               {
               if (fileName.IndexOf ('<') == -1)
                  fileName = fileName.Substring (0, fileName.Length - 1);
               }
               
            else if (i != -1)
               fileName = fileName.Substring (i + 1);

            fileName = StripChecksum (fileName);

            if (virtualFileSystem != null)
               {
               virtualFileSystem.Write (fileName, code);
               return null;
               }
               
            // Write the file out
            using (StreamWriter sw = new StreamWriter (fileName, false, Encoding.Default))
               sw.Write (code);

            return null;
            }

         catch (Exception e)
            {
            errorMessage = e.Message;
            }

         return errorMessage;
         }

      /// <summary>
      /// internal GetMacroFile method.
      /// </summary>
      public string GetMacroFile ()
         {
         if (string.IsNullOrEmpty (currentFileName))
            currentFileName = engine.SetMacroCode (null, null);
         return currentFileName;
         }

      public bool IsDisconnecting ()
         {
	      return disconnecting;
	      }

      /// <summary>
      /// Without a window there are no menus, so none is ever modal.
      /// </summary>
      public bool IsMenuModal ()
         {
         return false;
         }

      /// <summary>
      /// internal IsInitialized method.
      /// </summary>
      public bool IsRunning ()
         {
	      // Only checks that an engine object exists, not whether a macro is running.
	      return engine != null;
	      }

      /// <summary>
      /// internal Method interface.
      /// </summary>
      public object InvokeMethod (MethCode methCode, params Object[] parms)
         {
	      // This first switch covers the calls that are valid without an engine. Disconnect with
	      // no engine is trivially successful, and every method not listed throws when not
	      // connected.
	      switch (methCode)
            {
            case MethCode.Disconnect:
               if (! IsRunning ())
                  return true;
               break;

            case MethCode.IsInitialized:
               return IsRunning ();

            case MethCode.Shutdown:
			      // Returns ~0 (-1) on failure and 0 on success. Failure means the engine was
			      // running and EndExecution failed, or the call came from inside an event; in
			      // that second case, execution may already have been stopped.
			      int shutdownValue = (IsRunning() && ! disconnecting && ! EndExecution()) ? ~ 0 : 0;

               // failed if we are in an event
               if (eventSink.EventDepth > 0)
                  shutdownValue = ~ 0;

               return shutdownValue;

            case MethCode.Trace:
               if (IsRunning ())
                  engine.SpecialCommand(0, new IntPtr(((TraceCategoryFormatter)parms[0]).CategoryValue));
               return null;

            default:
               if (! IsRunning())
	               BasicHelpers.ThrowApplicationError("Basic Object has not been initialized.");
               break;
            }


         if (engine == null)
	         BasicHelpers.ThrowApplicationError("Basic Object has not been created.");

         // Also reached by a nested Disconnect, which therefore throws instead of entering
         // DisconnectEngine again.
         if (disconnecting)
	         BasicHelpers.ThrowApplicationError("Operation not allowed during Disconnect.");

			object value = null;

         switch (methCode)
            {
            case MethCode.AddExtension:
               // Sandbox caches are flushed before the engine sees the new extension; the name is
               // resolved with prefix, so "|X" becomes the macro file followed by "|X".
               sandbox.FlushCaches ();
               using (ComObjectAdapter adapter = new ComObjectAdapter (parms[1]))
                  value = engine.AddExtension (ResolveName ((string) parms[0], true), adapter);
               break;

            case MethCode.AddExtensionObject:
               {
               object box = engine.CreateBox (parms[1]);
               using (ComObjectAdapter adapter = new ComObjectAdapter (box)) // Keep the object alive a little longer
                  value = engine.AddExtension (ResolveName ((string) parms[0], true), adapter);
               }
               break;

            case MethCode.AddExtensionObjectWithEvents:
               {
               object box = engine.CreateBox (parms[1]);
               using (ComObjectAdapter adapter = new ComObjectAdapter (box)) // Keep the object alive a little longer
                  value =engine.AddExtension ("{WithEvents}" + ResolveName ((string) parms[0], true), adapter);
               }
               break;

            case MethCode.AddExtensionWithEvents:
               using (ComObjectAdapter adapter = new ComObjectAdapter (parms[1]))
                 value =engine.AddExtension ("{WithEvents}" + ResolveName ((string) parms[0], true), adapter);
               break;

            case MethCode.AddImports:
					value = AddImports ((string) parms[0]);
               break;
   
            case MethCode.AddReference:
            case MethCode.AddSafeReference:
            case MethCode.AddScriptableReference:
               {
               // Stays false when parms[0] is not an Assembly, and nothing is registered.
               value = false;
               Assembly assembly = parms[0] as Assembly;
               if (assembly != null)
                  {
                  using (ComObjectAdapter adapter = new ComObjectAdapter (assembly))
                     value = engine.AddExtension ("#", adapter);

                  if ((Boolean) value)
                     {
                     // After a successful "#" registration, an assembly carrying the sandbox
                     // attribute is always marked as a host assembly, whatever method was called.
                     // Only AddReference reads parms[2] as rules, and the imports in parms[1] are
                     // added for all three.
                     if (methCode != MethCode.AddScriptableReference && SandboxChecker.HasSandboxAttribute (assembly))
                        methCode = MethCode.AddScriptableReference;
                     switch (methCode)
                        {
                        case MethCode.AddReference:
                           sandbox.RegisterRules (assembly, ((SandboxRules)parms[2]));
                           break;
                        case MethCode.AddSafeReference:
                           sandbox.TrustAssembly (assembly);
                           break;
                        case MethCode.AddScriptableReference:
                           sandbox.MarkHostAssembly (assembly);
                           break;
                        }
                     AddImports ((string) parms[1]);
                     }
                  }
               }
               break;

            case MethCode.Assign:
               engine.EvaluateAssign ((string) parms[0], 0, (string) parms[1]);
               break;

            case MethCode.CreateHandler:
				   // The dispatch pointer from the engine is wrapped in a host object that shares
				   // nativeLoader and eventSink.
				   value = Handler.ConvertToHandler (nativeLoader, AutomationObject.GetDispatchPointer (engine.CreateHandler (ResolveName ((string) parms[0], true))), eventSink);
               break;

            case MethCode.CreateHandlers:
               using (ComObjectAdapter adapter = new ComObjectAdapter (parms[1]))
				   value = Handlers.Convert (nativeLoader, AutomationObject.GetDispatchPointer (engine.CreateHandlers (ResolveName ((string) parms[0], true), adapter)), eventSink);
               break;

            case MethCode.CreateInstance:
				   // Resolved without prefix, so a name starting with '|' refers to the current
				   // macro file itself.
				   value = Instance.ConvertToInstance (nativeLoader, AutomationObject.GetDispatchPointer (engine.GetMacroObject (ResolveName ((string) parms[0]))), eventSink);
               break;

            case MethCode.Disconnect:
					value = DisconnectEngine ();
               break;
   
            case MethCode.Evaluate:
					value = engine.EvaluateString ((string)parms[0], 0);
               break;

            case MethCode.EvaluateObject:
					value = ComObject.ConvertToComObject (nativeLoader, AutomationObject.GetDispatchPointer (engine.EvaluateObject ((string)parms[0], 0)), eventSink);
               break;

            case MethCode.EvaluateVariant:
					value = engine.EvaluateVariant ((string)parms[0], 0);
               break;
   
            case MethCode.IsModuleLoaded:
					value = engine.IsMacro (ResolveName ((string)parms[0]));
               break;

            case MethCode.LoadModule:
					value = engine.LoadMacro (ResolveName ((string)parms[0]));
               break;

            case MethCode.MacroCaption:
					value = engine.GetMacroCaption (ResolveName ((string)parms[0]));
               break;
   
            case MethCode.MacroCode:
					value = engine.GetMacroCode (ResolveName ((string)parms[0]));
               break;

            case MethCode.ModuleInstance:
					value = Module.ConvertToModule (nativeLoader, AutomationObject.GetDispatchPointer (engine.GetMacro (ResolveName ((string)parms[0]), (bool)parms[1])), eventSink);
               break;

            case MethCode.Query:
				   value = Result.ConvertToResult (nativeLoader, AutomationObject.GetDispatchPointer (engine.QueryCommand ((string) parms[0], parms[1] as object[])), eventSink);
               break;

            case MethCode.RemoveExtensions:
               // A null or empty name also resets the whole sandbox; ResolveName with prefix then
               // passes that empty name to the engine unchanged.
               if (string.IsNullOrEmpty ((string) parms[0]))
                  sandbox.Reset ();
               sandbox.FlushCaches ();
					value = engine.RemoveExtensions (ResolveName ((string) parms[0], true));
               break;
   
            case MethCode.ReportError:
               engine.ReportError (parms[0]);
					// Always false, whatever the engine does with the report.
					value = false;
               break;

            case MethCode.RunFile:
               engine.RunFile (ResolveName ((string)parms[0]));
               break;

            case MethCode.RunThis:
               engine.RunCode ((string) parms[0]);
               break;

            case MethCode.SendAppSyncMessage:
               engine.SendAppMessage ((string) parms[0], (int) parms[1]);
               break;
   
            case MethCode.SetMacroStale:
               engine.MarkMacroStale (ResolveName ((string) parms[0]));
               break;

            case MethCode.SymbolInfo:
               // Returned directly, unlike the cases that set value.
               return engine.GetSymbolInfo ((string) parms[0],(string) parms[1], (int) parms[2], (bool)parms[3]);
   
            case MethCode.Synchronize:
               // The action runs only when special command 18 returns nonzero; otherwise the call
               // does nothing and returns null.
               if ((int) engine.SpecialCommand (18) != 0)
                  engine.PerformAction ((string)parms[0], (int) parms[1]);
               break;

            case MethCode.SyntaxCheck:
               // Always checks the current macro file; any parameters are ignored.
               return engine.CheckSyntax (GetMacroFile ());
   
            case MethCode.UnloadModule:
               value = engine.UnloadMacro (ResolveName ((string) parms[0]));
               break;
   
            case MethCode.Wait:
               engine.WaitSeconds ((double)parms[0]);
               break;
            }
            
         // Null for methods that produce no result.
         return value;
         }

      /// <summary>
      /// internal Get property interface.
      /// </summary>
      public object GetProperty (PropCode propCode)
         {
	      PropertyDefinition data = DefinitionTables.GetPropertyDefinition (propCode);

         // Unlike SetProperty, reads are still allowed during a disconnect.
         if (engine == null)
            BasicHelpers.ThrowApplicationError ("Basic Object has not been created.");
            
         switch (propCode)
            {
            case PropCode.BlockedKeywords:
            case PropCode.Caption:
            case PropCode.DefaultMacroName:
            case PropCode.DefaultObjectName:
            case PropCode.DefaultProjectName:
            case PropCode.DesignMode:
            case PropCode.DesignModeVisible:
            case PropCode.ErrorFile:
            case PropCode.ErrorHelpContext:
            case PropCode.ErrorHelpFile:
            case PropCode.ErrorInnerException:
            case PropCode.ErrorLimit:
            case PropCode.ErrorLine:
            case PropCode.ErrorNumber:
            case PropCode.ErrorOffset:
            case PropCode.ErrorSource:
            case PropCode.ErrorText:
            case PropCode.EventMode:
            case PropCode.FileDesc:
            case PropCode.FileExt:
            case PropCode.HelpFilePath:
            case PropCode.HiddenCode:
            case PropCode.Pause:
            case PropCode.ProjectMode:
            case PropCode.Run:
               // These values are read from the engine by the definition's name.
               return engine.GetMappedProperty (data.Name);

            case PropCode.Changed:
               return changed;

   	      case PropCode.Code:
               return engine.GetMacroCode (GetMacroFile());

            case PropCode.EditOnly:
               return engine.EditOnly;

            case PropCode.Error:
               // The error field is used when set; otherwise an Error is built from this object.
               // Null is returned when its text is empty.
               Error err = error;
               if (error == null)
                  err = new Error (this);
               if (string.IsNullOrEmpty (err.Text))
                  return null;
               return err;

   	      case PropCode.FileDir:
               return fileDir;

   	      case PropCode.FileMRU:
               // A new array holding only the first fileMruLimit entries is returned, so callers
               // cannot change the stored list.
               string[] result = new string[fileMruLimit];
               Array.Copy (fileMru, result, fileMruLimit);
               return result;

            case PropCode.FileMRULimit:
               return fileMruLimit;
               
   	      case PropCode.FileName:
               return GetMacroFile ();

            case PropCode.FileTools:
               return fileTools;

            case PropCode.Handle:
               // With no window, the handle is always zero and IsHandleCreated is always false.
               return IntPtr.Zero;

            case PropCode.InEvent:
               // True inside a host event, or while the engine is running or evaluating.
               return (eventSink.EventDepth > 0 || (engine != null && (engine.IsRunning || engine.IsEvaluating)));

            case PropCode.IsHandleCreated:
               return false;

            case PropCode.LargeIcon:
               return ToIcon(engine.SpecialCommand(7));

            case PropCode.Sandboxed:
               return sandbox.Enabled;

            case PropCode.SandboxRules:
               return sandbox.Rules;

            case PropCode.SmallIcon:
               return ToIcon(engine.SpecialCommand(9));

            case PropCode.Synchronized:
               return engine.Synchronized;

            case PropCode.SynchronizedEdit:
               return engine.SynchronizedEdit;

            case PropCode.TaskbarIcon:
               return ToIcon(engine.SpecialCommand(3));

            case PropCode.TaskbarIconMode:
               // Only the low four bits of the command result form the mode.
               return ((int) engine.SpecialCommand(5)) & 0x0F;

            case PropCode.VirtualFileSystem:
               return virtualFileSystem;

            default:
	            BasicHelpers.ThrowApplicationError (data.Name + " Property get is not supported.");
               return null;
            }
         }

      /// <summary>
      /// internal Let property interface.
      /// </summary>
      public void SetProperty (PropCode propCode, object newvalue)
         {
	      PropertyDefinition data = DefinitionTables.GetPropertyDefinition (propCode);

         if (engine == null)
            BasicHelpers.ThrowApplicationError ("Basic Object has not been created.");
            
         // Every property write is refused while disconnecting.
         if (disconnecting)
            BasicHelpers.ThrowApplicationError("Operation not allowed during Disconnect.");

         switch (propCode)
            {
            case PropCode.BlockedKeywords:
            case PropCode.Caption:
            case PropCode.DefaultMacroName:
            case PropCode.DefaultObjectName:
            case PropCode.DefaultProjectName:
            case PropCode.DesignMode:
            case PropCode.ErrorLimit:
            case PropCode.FileDesc:
            case PropCode.FileExt:
            case PropCode.HelpFilePath:
            case PropCode.HiddenCode:
            case PropCode.Pause:
               engine.SetMappedProperty(data.Name, newvalue);
               break;

            case PropCode.FileTools:
                   fileTools = (Boolean) newvalue;
                   break;

            case PropCode.Run:
               engine.SetMappedProperty(data.Name, newvalue);
               break;

            case PropCode.Changed:
               changed = (Boolean) newvalue;
               break;

   	      case PropCode.Code:
			      engine.SetMacroCode (GetMacroFile(), (string) newvalue);
   	         break;

   	      case PropCode.DesignModeVisible:
      	   case PropCode.EventMode:
      	   case PropCode.ProjectMode:
               // While Changed is true, these writes are dropped without an error.
               if (! changed)
                  engine.SetMappedProperty(data.Name, newvalue);
               break;

            case PropCode.EditOnly:
               engine.EditOnly = (Boolean) newvalue;
               break;

   	      case PropCode.FileDir:
               fileDir = (string) newvalue;
               break;

   	      case PropCode.FileMRU:
               // Copies fileMruLimit entries, so the given array needs at least that many or
               // Array.Copy throws; slots beyond the limit keep their old values. Nulls in all
               // nine slots then become "".
               Array.Copy ((string[]) newvalue, fileMru, fileMruLimit);
               for (int i=0; i < fileMru.Length; ++ i )
                  if (fileMru [i] == null)
                     fileMru[i] = "";
               break;

            case PropCode.FileMRULimit:
               fileMruLimit = (int) newvalue;
               // Clamped to the array size: 12 becomes 9 and -3 becomes 0.
               if (fileMruLimit < 0)
                  fileMruLimit = 0;
               else if (fileMruLimit > 9)
                  fileMruLimit = 9;
               break;
               
   	      case PropCode.FileName:
               currentFileName =  (string) newvalue;
               // Setting null or empty makes GetMacroFile fetch the name from the engine again
               // before the touch.
               engine.TouchMacro (GetMacroFile());
               break;

            case PropCode.LargeIcon:
               engine.SpecialCommand(8, ToIconHandle((Icon)newvalue));
               break;
               
            case PropCode.Sandboxed:
               sandbox.Enabled = (bool)newvalue;
               // Imports are reapplied with "*" before the engine is told the new state (1 or 0)
               // through command 37.
               AddImports("*"); // reaply imports
               engine.SpecialCommand(37, new IntPtr((bool)newvalue ? 1 : 0));
               break;

            case PropCode.SandboxRules:
               // Null installs a fresh rule set; the new rules are connected and the caches
               // flushed before imports are reapplied.
               sandbox.Rules = (SandboxRules)newvalue ?? new SandboxRules();
               sandbox.Rules.Connect (sandbox);
               sandbox.FlushCaches();
               AddImports("*"); // reaply imports
               break;

            case PropCode.SmallIcon:
               engine.SpecialCommand(10, ToIconHandle((Icon)newvalue));
               break;

            case PropCode.Synchronized:
               engine.Synchronized = (Boolean) newvalue;
               break;

            case PropCode.SynchronizedEdit:
               engine.SynchronizedEdit = (Boolean) newvalue;
               break;

            case PropCode.TaskbarIcon:
               engine.SpecialCommand(4, ToIconHandle((Icon)newvalue));
               break;

            case PropCode.TaskbarIconMode:
               // Masked to four bits, matching the read in GetProperty.
               engine.SpecialCommand(6, new IntPtr(((int)newvalue) & 15));
               break;

            case PropCode.VirtualFileSystem:
               // The old target is detached from the wrapper first. Null makes the engine drop its
               // file system through command 40, and GetMacroCode and SetMacroCode then go to
               // disk.
               if (virtualFileSystem != null)
                  virtualFileSystemWrapper.VirtualFileSystem = null;
               
               virtualFileSystem = (IVirtualFileSystem)newvalue;

               if (virtualFileSystem == null)
                  {
                  engine.SpecialCommand (40, IntPtr.Zero);
                  }

               else
                  {
                  virtualFileSystemWrapper.VirtualFileSystem = virtualFileSystem;
                  // The engine receives the wrapper's COM pointer, not the interface itself.
                  using (ComObjectAdapter adapter = new ComObjectAdapter (virtualFileSystemWrapper))
                     engine.SpecialCommand (40, adapter.Pointer);
                  }

               break;

            default:
	            BasicHelpers.ThrowApplicationError (data.Name + " Property set is not supported.");
               break;
            }
         }



      #region IDisposable Members

      public void Dispose()
         {
         Dispose (true);
         // The engine is already released, so the finalizer is not needed.
         GC.SuppressFinalize (this);
         }

      protected virtual void Dispose (bool disposing)
         {
         // Releases the engine without firing Disconnecting or Disconnected, because
         // DisconnectEngine is bypassed.
         if (disposing)
            ReleaseEngine ();
         }

      #endregion
      }

   //********************************************************************
   }
