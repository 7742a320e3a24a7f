/*
 * Exposes a managed object to COM by holding an IDispatch pointer for it; only the pointer is set,
 * and ReleaseAll releases it with Marshal.Release but skips ReleaseComObject.
 */
using System;
using System.Runtime.InteropServices;

namespace FendaLin.Basic.Internal
{
	internal class ComObjectAdapter : ComWrapperBase
	{
		public ComObjectAdapter()
		{
		}
		public ComObjectAdapter(object obj)
		{
			if (obj != null)
			{
				try
				{
					pointer = Marshal.GetIDispatchForObject(obj);
				}
				catch (InvalidCastException)
				{
					BasicHelpers.ThrowApplicationError("Class declaration for " + obj.GetType().FullName + " is missing the ComVisible(true) attribute.");
				}
			}
		}
	}
}
