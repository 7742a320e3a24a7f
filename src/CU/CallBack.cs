/*
 * Implements a COM-visible callback that a script engine calls by DispId. Each method that
 * receives the engine's codeUnit argument releases it first, then hands the work to one of three
 * collaborators: the IFire event raiser, the IBasicHost target, or the NativeLoader trace methods.
 * For calls that return a value, the result comes from the array that Fire returns, at the
 * position of the argument a handler can overwrite. Dispose drops the three references, so
 * callbacks are only meaningful between construction and Dispose.
 */
using System;
using System.Runtime.InteropServices;
using FendaLin.Basic.Internal;

namespace FendaLin.Basic.CU
{
    /// <summary>
    /// COM-visible so the engine can bind to members through their DispId values, which stay fixed
    /// whatever the method names are.
    /// </summary>
    [ComVisible( true )]
    public class CallBack : IDisposable
    {
        /// <summary>
        /// Stores the three collaborators as given, with no null checks.
        /// </summary>
        internal CallBack( NativeLoader loader, IBasicHost target, IFire fire )
        {
            _loader = loader;
            _target = target;
            _fire = fire;
        }

        /// <summary>
        /// Dispose(false) clears nothing, and any exception is swallowed so it cannot escape on the
        /// finalizer thread.
        /// </summary>
        ~CallBack()
        {
            try { Dispose( false ); }
            catch {}
        }

        [DispId( 1 )]
        public void DebugPrint( /* ScriptEngine */ object codeUnit, /* string */ string text )
        {
            // Drops this side's reference to the engine wrapper it was handed, so the callback
            // does not keep that wrapper alive.
            Marshal.ReleaseComObject( codeUnit );
            _fire.Fire( EventCode.DebugPrint, text );
        }
        [DispId( 2 )]
        public void DebugTrace( /* ScriptEngine */ object codeUnit, /* int */ int kind, /*string*/ string text )
        {
            Marshal.ReleaseComObject( codeUnit );
            // The raw kind is cast to HostState, and values that match none of the cases below are
            // ignored without error.
            switch( (HostState)kind )
            {
                case HostState.Idle:
                    _loader.OpenScope( text );
                    break;
                case HostState.Faulted:
                    _loader.TraceEscapedText( text );
                    break;
                case HostState.Stopped:
                    _loader.TraceValue( null, text );
                    break;
                case HostState.Paused:
                    _loader.TraceArgument( null, text );
                    break;
                case HostState.Running:
                    _loader.CloseScope();
                    break;
            }
        }
        [DispId( 3 )]
        public void DoEvents( /* ScriptEngine */ object codeUnit )
        {
            Marshal.ReleaseComObject( codeUnit );
            _fire.Fire( EventCode.DoEvents );
        }
        [DispId( 4 )]
        public string MapMacroName( /* ScriptEngine */ object codeUnit, /* string */ string fileName, /* string */ string baseName )
        {
            Marshal.ReleaseComObject( codeUnit );
            // baseName goes before fileName here, the reverse of the parameter order, and the
            // returned name is read from index 1, the fileName slot.
            object[] retval = _fire.Fire( EventCode.MapMacroName, baseName, fileName );
            return (string)retval[1];
        }
        [DispId( 5 )]
        public object NewMacroInstance( /* ScriptEngine */ object codeUnit, /* string */ string fileName, /* string */ string param )
        {
            Marshal.ReleaseComObject( codeUnit );
            // The null at index 2 is a placeholder that a handler fills with the new instance,
            // which is then returned.
            object[] retval = _fire.Fire( EventCode.NewInstance, fileName, param, null );
            return retval[2];
        }
        [DispId( 6 )]
        public void Notify( /* ScriptEngine */ object codeUnit, /* int */ int kind )
        {
            Marshal.ReleaseComObject( codeUnit );
            _target.FireEvent( _fire, kind );
        }
        [DispId( 7 )]
        public bool ParseMacroProperties( /* ScriptEngine */ object codeUnit, /* string */ string fileName, /* string */ string properties )
        {
            Marshal.ReleaseComObject( codeUnit );
            object[] retval = _fire.Fire( EventCode.ParseProperties, fileName, properties, false );
            // The flag starts as false, and the engine gets its inverse, so it gets true unless a
            // handler sets the flag.
            return !( (bool)retval[2] );
        }
        [DispId( 8 )]
        public string ReadMacro( /* ScriptEngine */ object codeUnit, /* string */ string fileName, ref /* short */ short decrypt, ref /* long */ long revision )
        {
            Marshal.ReleaseComObject( codeUnit );
            // The decrypt and revision ref parameters are left unchanged.
            return _target.GetMacroCode( fileName );
        }
        [DispId( 9 )]
        public long Window()
        {
            // Takes no codeUnit, so there is nothing to release, and it always returns 0.
            return 0;
        }
        [DispId( 10 )]
        public void OverrideModalWindowOwner( /* ScriptEngine */ object codeUnit, ref /* long */ long hWndOwner )
        {
            Marshal.ReleaseComObject( codeUnit );
            // The owner handle is wrapped as an IntPtr so handlers can replace it at index 0. If
            // no handler does, the same value is written back to hWndOwner.
            IntPtr param = new IntPtr( hWndOwner );
            object[] retval = _fire.Fire( EventCode.OverrideModalWindowOwner, param );
            hWndOwner = ( (IntPtr)retval[0] ).ToInt64();
        }
        [DispId( 11 )]
        public bool DesignModeChanging( /* ScriptEngine */ object CodeUnit, /* bool */ bool DesignMode )
        {
            Marshal.ReleaseComObject( CodeUnit );
            // Entering design mode raises EnterDesignMode, and leaving it raises
            // LeaveDesignMode. Both start a cancel flag at false, and the engine gets its inverse,
            // so it gets true unless a handler cancels.
            object[] retval = _fire.Fire( DesignMode ? EventCode.EnterDesignMode : EventCode.LeaveDesignMode, false );
            return !( (bool)retval[0] );
        }
        [DispId( 12 )]
        public void NotifyAction( /* ScriptEngine */ object codeUnit, /* string */ string param, /* int */ int id )
        {
            Marshal.ReleaseComObject( codeUnit );
            _fire.Fire( EventCode.Synchronizing, param, id );
        }
        [DispId( 13 )]
        public string GetMacroCaption( /* ScriptEngine */ object codeUnit, /* string */ string fileName )
        {
            Marshal.ReleaseComObject( codeUnit );
            return _target.GetMacroCaption( fileName );
        }
        [DispId( 14 )]
        public string GetTarget( /* ScriptEngine */ object codeUnit )
        {
            Marshal.ReleaseComObject( codeUnit );
            return _target.GetMacroFile();
        }
        [DispId( 15 )]
        public string WriteMacro( /* ScriptEngine */ object codeUnit, /* string */ string fileName, /* string */ string code )
        {
            Marshal.ReleaseComObject( codeUnit );
            return _target.SetMacroCode( fileName, code );
        }
        [DispId( 16 )]
        public void NotifyAppMessage( /* ScriptEngine */ object codeUnit, /* string */ string data, /* int */ int id )
        {
            Marshal.ReleaseComObject( codeUnit );
            _fire.Fire( EventCode.ReceivedAppSyncMessage, data, id );
        }
        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }
        protected virtual void Dispose( bool disposing )
        {
            // Clearing _loader makes later Dispose(true) calls no-ops. With disposing false
            // nothing is touched.
            if( disposing && (_loader != null) )
            {
                _loader = null;
                _target = null;
                _fire = null;
            }
        }

        /// <summary>
        /// Set only by the constructor and cleared by Dispose.
        /// </summary>
        NativeLoader _loader;
        IBasicHost _target;
        IFire _fire;
    }
}
