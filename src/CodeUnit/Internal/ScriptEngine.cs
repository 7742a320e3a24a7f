/*
 * Wraps a native code unit attached through LoaderObject and turns typed calls into late-bound
 * calls by name. GetMappedProperty and SetMappedProperty translate public property names into the
 * engine's names, plus an optional kind selector, and most property accessors route through them.
 * Some flags go through SpecialCommand, which exchanges a pointer-sized integer whose width
 * follows the process bitness. WaitSeconds keeps processing pending engine events for a clamped
 * length of time.
 */
using System;
using System.Runtime.InteropServices;
using FendaLin.Basic.Internal;

namespace FendaLin.Basic.CodeUnit.Internal
{
    class ScriptEngine : LoaderObject
    {
        /// <summary>
        /// Passes null as the base's second argument, then attaches the native code-unit pointer
        /// before any call is made.
        /// </summary>
        public ScriptEngine( NativeLoader loader, IntPtr pcu ) : base( loader, null )
        {
            Attach( pcu );
        }

        /// <summary>
        /// Exceptions from Dispose(false) are swallowed so they cannot escape on the finalizer
        /// thread.
        /// </summary>
        ~ScriptEngine()
        {
            try { Dispose( false ); }
            catch {}
        }
        public object GetMappedProperty( string name )
        {
            // -1 means no selector. Only names mapped to DefaultName set a kind, which picks which
            // default is read, for example "FileExt" becomes GetProperty("DefaultName", 6).
            short kind = -1;
            switch( name )
            {
                case "DefaultMacroName":
                    name = "DefaultName";
                    kind = 1;
                    break;
                case "DefaultObjectName":
                    name = "DefaultName";
                    kind = 3;
                    break;
                case "DefaultProjectName":
                    name = "DefaultName";
                    kind = 0;
                    break;
                case "ErrorInnerException":
                    name = "ErrorEx";
                    break;
                case "ErrorFile":
                    name = "ErrorMacroName";
                    break;
                case "ErrorLine":
                    name = "ErrorLineNum";
                    break;
                case "ErrorText":
                    name = "ErrorDesc";
                    break;
                case "FileDesc":
                    name = "DefaultName";
                    kind = 5;
                    break;
                case "FileExt":
                    name = "DefaultName";
                    kind = 6;
                    break;
                case "HelpFilePath":
                    name = "HelpFile";
                    break;
                case "Pause":
                    name = "Paused";
                    break;
                case "ProjectMode":
                    // ProjectMode maps to itself. Names not listed, such as "Version" or "IsIdle",
                    // go through unchanged.
                    name = "ProjectMode";
                    break;
                case "Run":
                    name = "Running";
                    break;
            }
            object retval =
                ( kind == -1 ) ? GetProperty(name) : GetProperty(name, kind);
            // This switch runs on the engine name after mapping. StackDepth, LineNum and
            // ErrorLimit come back boxed as short and are widened here, because unboxing a short
            // straight to int, as the StackDepth getter does, would throw.
            switch( name )
            {
                case "ErrorLimit":
                case "LineNum":
                case "StackDepth":
                    return (int)(short)retval;
                case "ErrorOffset":
                    // The engine offset is shifted up by one, so an engine value of 0 returns 1,
                    // boxed as int.
                    return (short)retval + 1;
                default:
                    return retval;
            }
        }
        public void SetMappedProperty( string name, object value )
        {
            // Has fewer mappings than GetMappedProperty: of the Error names, only ErrorText is
            // translated, and ErrorFile, ErrorLine and ErrorInnerException pass through unchanged.
            short kind = -1;
            switch( name )
            {
                case "DefaultMacroName":
                    name = "DefaultName";
                    kind = 1;
                    break;
                case "DefaultObjectName":
                    name = "DefaultName";
                    kind = 3;
                    break;
                case "DefaultProjectName":
                    name = "DefaultName";
                    kind = 0;
                    break;
                case "ErrorText":
                    name = "ErrorDesc";
                    break;
                case "FileDesc":
                    name = "DefaultName";
                    kind = 5;
                    break;
                case "FileExt":
                    name = "DefaultName";
                    kind = 6;
                    break;
                case "HelpFilePath":
                    name = "HelpFile";
                    break;
                case "Pause":
                    name = "Paused";
                    break;
                case "ProjectMode":
                    name = "ProjectMode";
                    break;
                case "Run":
                    name = "Running";
                    break;
            }
            if( kind == -1 )
                SetDispProperty( name, value );
            else
                SetDispProperty( name, kind, value );
        }

        public string EvaluateString( string rhs, int depth )
        {
            return (string)InvokeMethod( "Evaluate", rhs, depth );
        }
        public void EvaluateAssign( string lhs, int depth, string rhs )
        {
            // Assignment uses the engine's Evaluate property indexed by the target expression and
            // depth, with rhs as the new value.
            SetDispProperty( "Evaluate", lhs, depth, rhs );
        }
        public object CreateHandler( string prototype )
        {
            return InvokeMethod( "CreateHandler", prototype );
        }
        public object CreateHandlers( string prefix, ComObjectAdapter pobj )
        {
            // The engine receives the adapter's underlying dispatch object, not the adapter
            // itself.
            return InvokeMethod( "CreateHandlers", prefix, pobj.DispatchObject );
        }

        public bool EditOnly
        {
            // Command 46 both reads and writes this flag, and any non-zero result counts as true.
            get { return SpecialCommand( 46 ).ToInt32() != 0; }
            set { SpecialCommand( 46, new IntPtr( value ? 1 : 0 ) ); }
        }

        public object EvaluateObject( string rhs, int depth )
        {
            return InvokeMethod( "EvaluateObject", rhs, depth );
        }
        public object EvaluateVariant( string rhs, int depth )
        {
            return InvokeMethod( "EvaluateVariant", rhs, depth );
        }
        public bool IsEvaluating
        {
            get { return (bool)GetMappedProperty( "Evaluating" ); }
        }
        public bool IsEventMode
        {
            get { return (bool)GetMappedProperty( "EventMode" ); }
        }
        public System.Collections.Hashtable InitData
        {
            get { return (System.Collections.Hashtable)GetMappedProperty( "InitData" ); }
        }
        public bool IsActive
        {
            get { return (bool)GetMappedProperty( "IsActive" ); }
        }
        public bool IsCorrectThread
        {
            get { return (bool)GetMappedProperty( "IsCorrectThread" ); }
        }
        public bool IsIdle
        {
            get { return (bool)GetMappedProperty( "IsIdle" ); }
        }
        public bool IsMacro( string name )
        {
            return (bool)InvokeMethod( "IsMacro", name );
        }
        public bool IsStopped
        {
            get { return (bool)GetMappedProperty( "IsStopped" ); }
        }
        public string MacroName
        {
            get { return (string)GetMappedProperty( "MacroName" ); }
        }

        public bool IsPaused
        {
            get { return (bool)GetMappedProperty( "Paused" ); }
            set { SetMappedProperty( "Paused", value ); }
        }
        public bool ProjectMode
        {
            get { return (bool)GetMappedProperty( "ProjectMode" ); }
            set { SetMappedProperty( "ProjectMode", value ); }
        }
        public bool IsRunning
        {
            get { return (bool)GetMappedProperty( "Running" ); }
            set { SetMappedProperty( "Running", value ); }
        }
        public int StackDepth
        {
            // Relies on GetMappedProperty widening the engine's short to int.
            get { return (int)GetMappedProperty( "StackDepth" ); }
            set { SetMappedProperty( "StackDepth", value ); }
        }
        public bool Synchronized
        {
            // Command 18 reads the state and command 17 writes it. Here any non-zero value counts
            // as set, while SynchronizedEdit below only counts 2. Setting this to true writes 1,
            // which SynchronizedEdit then reads as false.
            get { return SpecialCommand( 18 ).ToInt32() != 0; }
            set { SpecialCommand( 17, new IntPtr( value ? 1 : 0 ) ); }
        }
        public bool SynchronizedEdit
        {
            // Only the value 2 counts here, which is what the SynchronizedEdit setter writes for
            // true.
            get { return SpecialCommand( 18 ).ToInt32() == 2; }
            set { SpecialCommand( 17, new IntPtr( value ? 2 : 0 ) ); }
        }
        public string Version
        {
            get { return (string)GetMappedProperty( "Version" ); }
        }

        public void PerformAction( string name, int id )
        {
            InvokeMethod( "Action", name, id );
        }
        public bool AddExtension( string prefix, ComObjectAdapter pext )
        {
            // Without an extension object, the engine's single-argument AddExtension is called
            // instead of AddExtensionEx.
            if( pext == null || pext.DispatchObject == null )
                return (bool)InvokeMethod( "AddExtension", prefix );
            return (bool)InvokeMethod( "AddExtensionEx", prefix, pext.DispatchObject );
        }

        public bool ContinueExecution()
        {
            return (bool)InvokeMethod( "Continue" );
        }
        public object CreateBox( object value )
        {
            // GetIUnknownForObject adds a reference, and the pointer is passed to the engine as a
            // plain integer of process width. The Release after the call balances that reference.
            IntPtr punk = Marshal.GetIUnknownForObject( value );
            object retval = null;
            if( IntPtr.Size == 4 )
                retval = InvokeMethod( "CreateBox2", punk.ToInt32() );
            else
                retval = InvokeMethod( "CreateBox2", punk.ToInt64() );
            Marshal.Release( punk );
            return retval;
        }
        public void ProcessPendingEvents()
        {
            InvokeMethod( "DoPendingEvents" );
        }

        public bool HaltAllMacros()
        {
            return (bool)InvokeMethod( "HaltAll" );
        }
        public bool LoadMacro( string name )
        {
            return (bool)InvokeMethod( "Load", name );
        }

        public object GetMacro( string name, bool new_ )
        {
            return InvokeMethod( "Macro", name, new_ );
        }

        public object GetMacroObject( string name )
        {
            return InvokeMethod( "Macro2", name );
        }

        public string GetMacroCaption( string name )
        {
            return (string)InvokeMethod( "MacroCaption", name );
        }

        public string GetMacroCode( string name )
        {
            return (string)InvokeMethod( "MacroCode", name );
        }

        public object QueryCommand( string command, params object[] args )
        {
            // Only an explicit null array takes this branch. Calling with no extra arguments
            // passes an empty array and goes through the copy below with xargs holding just the
            // command.
            if( args == null )
                return InvokeMethod( "Query", command );
            // The command is placed first and the arguments are shifted up by one, so
            // QueryCommand("x", 1, 2) sends {"x", 1, 2}.
            object[] xargs = new object[ args.Length + 1 ];
            xargs[ 0 ] = command;
            for( int index = 0; index < args.Length; index++ )
                xargs[ index + 1 ] = args[ index ];
            // xargs is already the complete argument list, so it goes to InvokeMethodInternal.
            return InvokeMethodInternal( "Query", xargs );
        }
        public bool RemoveExtensions( string name )
        {
            return (bool)InvokeMethod( "RemoveExtensions", name );
        }

        public void ReportError( object errobj )
        {
            InvokeMethod( "ReportError", errobj );
        }

        public bool RunDepth( int depth )
        {
            return (bool)InvokeMethod( "Run", depth );
        }
        public bool RunFile( string name )
        {
            return (bool)InvokeMethod( "RunFile", name );
        }
        public bool RunCode( string code )
        {
            return (bool)InvokeMethod( "RunThis", code );
        }

        public void SendAppMessage( string data, int id )
        {
            InvokeMethod( "SendAppSyncMessage", data, id );
        }
        public void SetCallBack( ComObjectAdapter pcb )
        {
            InvokeMethod( "SetCallBack", pcb.DispatchObject );
        }
        public string SetMacroCode( string name, string code )
        {
            return (string)InvokeMethod( "SetMacroCode", name, code );
        }
        public void MarkMacroStale( string name )
        {
            // Always passes true as the stale flag, so nothing here clears it.
            InvokeMethod( "SetMacroStale", name, true );
        }
        public void TouchMacro( string name )
        {
            InvokeMethod( "SetMacroTouch", name );
        }
        public bool Shutdown()
        {
            return (bool)InvokeMethod( "Shutdown" );
        }
        public IntPtr SpecialCommand( /* int */ int kind )
        {
            return SpecialCommand( kind, IntPtr.Zero );
        }
        public IntPtr SpecialCommand( /* int */ int kind, IntPtr arg )
        {
            // On 64-bit the argument is sent and read back as long, on 32-bit as int. The cast
            // must match the boxed type exactly or it throws.
            if( IntPtr.Size == 8 )
                return new IntPtr( (long)InvokeMethod( "Special", kind, arg.ToInt64() ) );
            return new IntPtr( (int)InvokeMethod( "Special", kind, arg.ToInt32() ) );
        }

        public bool StartMacro( string name )
        {
            return (bool)InvokeMethod("Start", name);
        }
        public bool StopMacro()
        {
            return (bool)InvokeMethod("Stop");
        }

        public string GetSymbolInfo( string name, string expr, int index, bool publiconly )
        {
            return (string)InvokeMethod( "SymbolInfo", name, expr, index, publiconly );
        }
        public bool CheckSyntax( string name )
        {
            return (bool)InvokeMethod( "SyntaxCheck", name );
        }

        public bool UnloadMacro( string name )
        {
            return (bool)InvokeMethod( "Unload", name );
        }

        public void WaitSeconds( double delay )
        {
            // The delay is clamped to 0..10 seconds, so -1 becomes 0 and 30 becomes 10.
            if( delay < 0 ) delay = 0;
            if( delay > 10 ) delay = 10;
            int wholeSeconds = (int)delay;
            // The fraction becomes milliseconds, for example 2.75 gives 2 seconds and 750 ms.
            int milliseconds = (int)( ( delay - wholeSeconds ) * 1000 );
            TimeSpan duration = new TimeSpan( 0, 0, 0, wholeSeconds, milliseconds );
            DateTime until = DateTime.UtcNow + duration;
            // Busy-waits, processing pending engine events on each pass until the deadline passes.
            while( DateTime.UtcNow <= until )
                ProcessPendingEvents();
        }
        /// <summary>
        /// Adds nothing beyond the base cleanup.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            base.Dispose( disposing );
        }
    }
}
