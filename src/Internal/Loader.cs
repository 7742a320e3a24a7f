/*
 * Two disposable scopes that each hold a reference on a NativeLoader while alive: TracingScope may
 * close a trace scope on dispose, and LoaderScope sets Suppressed. Both take the reference in the
 * constructor and return it only in an explicit Dispose; the finalizers call Dispose(false), which
 * does nothing.
 */
using System;
using FendaLin.Basic.Classic;

namespace FendaLin.Basic.Internal
{
  // tracing
  internal class TracingScope : IDisposable
  {
    private NativeLoader _loader;
    public readonly bool Tracing;

    public TracingScope(NativeLoader loader, bool tracing)
    {
      _loader = loader;
      Tracing = tracing;
      // Tracing is forced on whenever the loader has a trace pipe, so CloseScope then runs on
      // dispose even if the caller passed false.
      if (!Tracing && _loader != null && _loader.GetTracePipe() != null)
      {
        Tracing = true;
      }
      if (_loader != null)
      {
        _loader.AddRef();
      }
    }// ctor

    ~TracingScope()
    {
      try
      {
        Dispose(false);
      }
      catch { }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (disposing && _loader != null)
      {
        if (Tracing)
        {
          _loader.CloseScope();
        }
        _loader.Release();
        // Nulling _loader makes a second Dispose a no-op.
        _loader = null;
      }
    }// Dispose
  }// TracingScope

  // suppress interactive trace
  internal class LoaderScope : IDisposable
  {
    private NativeLoader _loader;

    /// <summary>
    /// Suppression lasts while the scope is alive. The loader counts nested scopes, so tracing
    /// resumes only when the last one is disposed.
    /// </summary>
    public LoaderScope(NativeLoader loader)
    {
      _loader = loader;
      if (_loader != null)
      {
        _loader.AddRef();
        _loader.Suppressed = true;
      }
    }// ctor

    ~LoaderScope()
    {
      try
      {
        Dispose(false);
      }
      catch { }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
      if (disposing && _loader != null)
      {
        _loader.Suppressed = false;
        _loader.Release();
        _loader = null;
      }
    }// Dispose
  }// LoaderScope
}
