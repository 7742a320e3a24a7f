/*
 * Wraps a late-bound dispatch object behind name-based method, property-get, let and set calls,
 * tracing each call through the loader and translating failures. Every call clears the recorded
 * Error and invokes through the LoaderObject. On failure it passes the exception to AdoptError,
 * which may turn it into TerminatedException or swap in an exception read from the object itself.
 * ReportError then uses the recorded Error to wrap that swapped-in exception before handing it to
 * the IFire reporter. Subclasses choose the trace prefix and the name of the property that holds
 * the last script exception.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using FendaLin.Basic.Classic;
using FendaLin.Basic.Internal;

namespace FendaLin.Basic
{
    public class ComObject : IDisposable
    {
        LoaderObject _com;
        string _prefix;
        internal readonly IFire errorReporter;

        /// <summary>
        /// Name of the property read on failure to fetch the script's own exception; null turns
        /// that lookup off.
        /// </summary>
        string _lastexception;
        /// <summary>
        /// Set by AdoptError for the latest failing call and cleared at the start of the next one.
        /// ReportError uses it only when the reported exception is its inner exception.
        /// </summary>
        FendaLin.Basic.Error _error;

        internal ComObject(NativeLoader loader, IntPtr pDisp, string prefix, IFire fire, string lastexception)
        {
            _com = new LoaderObject(loader, GetType(), pDisp);
            _prefix = prefix;
            errorReporter = fire;
            _lastexception = lastexception;
        }

        /// <summary>
        /// Dispose(false) leaves _com untouched, so the finalizer releases nothing and only
        /// swallows any exception.
        /// </summary>
        ~ComObject()
        {
            try
            {
                Dispose(false);
            }
            catch
            {
            }
        }

        internal NativeLoader Loader
        {
            get { return _com.Loader; }
        }

        internal IntPtr GetDispatchPointer()
        {
            return _com.DetachPointer();
        }

        public object Object
        {
            get { return _com.DispatchObject; }
        }

        /// <summary>
        /// Returns normally when there is nothing to adopt, leaving the caller's bare throw to
        /// rethrow the original exception; otherwise it throws a replacement.
        /// </summary>
        private void AdoptError(Exception e)
        {
            bool unwrap = (e is TargetInvocationException && e.InnerException != null);
            if (unwrap)
            {
                // Walks down nested TargetInvocationException wrappers, so a wrapper around a
                // wrapper still reaches the exception raised inside the call.
                for (; e is TargetInvocationException && e.InnerException != null; e = e.InnerException)
                {
                }
            }

            COMException ce = e as COMException;
            if (ce != null)
            {
                // These error codes, and the one code paired with that exact message, become a
                // TerminatedException that wraps the COMException.
                if (ce.ErrorCode == -2147211302 || ce.ErrorCode == -2146818086 || (ce.ErrorCode == -2147467259 && ce.Message == "Basic call failed."))
                {
                    throw new TerminatedException(ce);
                }
            }

            if (unwrap)
            {
                // Reads the last-exception property through the raw LoaderObject, not PropGetPA,
                // so this lookup is neither traced nor run back through AdoptError. Any failure
                // here is ignored and the unwrapped exception is thrown instead.
                if (_lastexception != null && _com != null)
                {
                    Exception inner = null;
                    try
                    {
                    inner = _com.GetPropertyInternal(_lastexception, new object[0]) as Exception;
                    }
                    catch
                    {}
                    if (inner != null)
                    {
                        // The unwrapped exception supplies the error details, while the script
                        // exception becomes both the thrown exception and the Error's inner
                        // exception. ReportError later matches on that inner exception.
                        _error = new Error(e, inner);
                        e = inner;
                    }
                }
                throw e;
            }
        }

        /// <summary>
        /// Returns null for a zero pointer. The generic wrapper has no last-exception property, so
        /// its failures are only unwrapped.
        /// </summary>
        internal static ComObject ConvertToComObject(NativeLoader loader, IntPtr pDisp, IFire fire)
        {
            if (pDisp == IntPtr.Zero)
            {
                return null;
            }

            return new ComObject(loader, pDisp, "ComObject.", fire, null);
        }

        #region Wrapped Members

        /// <summary>
        /// Invokes a method by name with positional arguments, tracing the qualified name, each
        /// argument as Parm1, Parm2 and so on, and then the result.
        /// </summary>
        protected internal virtual object MethPA(string name, object[] args)
        {
            _error = null;

            using (TracingScope scope = Loader.BeginTrace(TraceConstants.Action))
            {
                try
                {
                    if (scope.Tracing)
                    {
                        Loader.OpenScope(_prefix + name);
                        int i = 0;
                        if (args != null)
                        {
                            foreach (object value in args)
                            {
                                Loader.TraceNamedValue("Parm" + (++i), value);
                            }
                        }
                    }
                    object ret = null;
                    try
                    {
                        ret = _com.InvokeMethodInternal(name, args);
                    }
                    catch(Exception e)
                    {
                        AdoptError(e);
                        // Reached only when AdoptError returned without throwing.
                        throw;
                    }
                    if (scope.Tracing)
                    {
                        Loader.TraceResult(ret);
                    }
                    return ret;
                }
                catch (Exception e)
                {
                    // Traces every exception leaving the call, including TerminatedException and
                    // any replacement thrown by AdoptError.
                    Loader.TraceException(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// PropGet, PropLet and PropSet take params arrays and forward to their PA forms, which
        /// take an explicit array.
        /// </summary>
        protected internal virtual object PropGet(string name, params object[] args)
        {
            return PropGetPA(name, args);
        }

        protected internal virtual object PropGetPA(string name,object[] args)
        {
            _error = null;

            using (TracingScope scope = Loader.BeginTrace(TraceConstants.Query))
            {
                try
                {
                    if (scope.Tracing)
                    {
                        Loader.OpenScope(_prefix + name + " [Get]");
                    }
                    object ret = null;
                    try
                    {
                        ret = _com.GetPropertyInternal(name, args);
                    }
                    catch(Exception e)
                    {
                        AdoptError(e);
                        throw;
                    }
                    if (scope.Tracing)
                    {
                        Loader.TraceResult(ret);
                    }
                    return ret;
                }
                catch (Exception e)
                {
                    Loader.TraceException(e);
                    throw;
                }
            }
        }

        protected internal virtual void PropLet(string name, params object[] args)
        {
            PropLetPA(name, args);
        }

        /// <summary>
        /// PutDispProperty invokes the property's by-value put member, while PropSetPA below uses
        /// PutRefDispProperty for the by-reference put member.
        /// </summary>
        protected internal virtual void PropLetPA(string name, object[] args)
        {
            PropSetPA(name, BindingFlags.PutDispProperty, args);
        }

        protected internal virtual void PropSet(string name, params object[] args)
        {
            PropSetPA(name, args);
        }

        protected internal virtual void PropSetPA(string name, object[] args)
        {
            PropSetPA(name, BindingFlags.PutRefDispProperty, args);
        }

        protected internal virtual void PropSetPA(string name, BindingFlags bindingflags, object[] args)
        {
            _error = null;

            using (TracingScope scope = Loader.BeginTrace(TraceConstants.Action))
            {
                try
                {
                    if (scope.Tracing)
                    {
                        Loader.OpenScope(_prefix + name + " [Let]");
                    }
                    if (scope.Tracing)
                    {
                        int i = 0;
                        // Arguments here are traced with names counted from Parm0.
                        foreach (object value in args)
                        {
                            Loader.TraceArgument("Parm" + (i++), value);
                        }
                    }
                    try
                    {
                        _com.InvokeMemberWithFlags(name, bindingflags, args);
                    }
                    catch(Exception e)
                    {
                        AdoptError(e);
                        throw;
                    }
                    return ;
                }
                catch (Exception e)
                {
                    Loader.TraceException(e);
                    throw;
                }
            }
        }


        #endregion

        /// <summary>
        /// Wraps the exception in an ErrorException carrying the recorded Error when it is the one
        /// AdoptError swapped in on the latest call. Any other exception goes to the reporter as it
        /// is, and the reporter's result is returned.
        /// </summary>
        public bool ReportError(Exception err)
        {
            if (_error != null && _error.InnerException == err)
            {
                return errorReporter.ReportError(new FendaLin.Basic.ErrorException(_error, err));
            }
            return errorReporter.ReportError(err);
        }

        #region Dispose Support

        /// <summary>
        /// Releases the wrapped object once and nulls the field, so a second Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && _com != null)
            {
                _com.Dispose();
                _com = null;
            }
        }

        #endregion
    }
}
