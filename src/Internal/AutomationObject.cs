/*
 * Wraps a COM object reached through a raw IDispatch pointer so the inherited late-bound calls can
 * target it, and lets ownership of that pointer be moved to another wrapper.
 */
using System;
using System.Runtime.InteropServices;

namespace FendaLin.Basic.Internal
{
	internal class AutomationObject : ComWrapperBase
	{
		public AutomationObject()
		{
		}

		public AutomationObject(IntPtr pDisp)
			: this()
		{
			Attach(pDisp);
		}

		/// <summary>
		/// Takes ownership of pDisp, which is released with Marshal.Release when this wrapper is
		/// released or attached again; a zero pointer leaves the wrapper empty.
		/// </summary>
		public void Attach(IntPtr pDisp)
		{
			// Release any previously wrapped object.
			ReleaseAll();
			if (pDisp != IntPtr.Zero)
			{
				pointer = pDisp;
				comObject = Marshal.GetObjectForIUnknown(pointer);
				comType = comObject.GetType();
			}
		}

		public static IntPtr GetDispatchPointer(object obj)
		{
			if (obj == null)
				return IntPtr.Zero;
			IntPtr p = Marshal.GetIDispatchForObject(obj);
			object o = null;
			IntPtr i = IntPtr.Zero;
			// The returned pointer holds its own reference for the caller; if obj is a COM object,
			// its runtime wrapper is released here.
			ComWrapperBase.ReleaseObjects(ref obj, ref o, ref i, true);
			return p;
		}

		public AutomationObject TransferOwnership()
		{
			// Move the wrapped IDispatch into a new AutomationObject (so it won't be Release()ed when this one is Dispose()ed).
			AutomationObject clone = new AutomationObject();
			if (pointer != IntPtr.Zero)
			{
				clone.comObject = comObject;
				comObject = null;
				clone.pointer = pointer;
				pointer = IntPtr.Zero;
				clone.dispatchWrapper = dispatchWrapper;
				dispatchWrapper = null;
				clone.comType = comType;
				comType = null;
			}
			return clone;
		}
	}
}
