/*
 * Holds a COM object as a runtime-callable wrapper, a raw IDispatch pointer, a lazily built
 * DispatchWrapper and the object's Type, and makes case-insensitive late-bound calls through
 * Type.InvokeMember on the wrapper. Derived classes fill these fields, and the invoke methods need
 * both comObject and comType to be set. ReleaseAll frees all three references through
 * ReleaseObjects and clears the type, and Dispose calls ReleaseAll. The finalizer releases
 * nothing, because Dispose(false) does no work.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace FendaLin.Basic.Internal
{
	internal class ComWrapperBase : IDisposable
	{
		protected object comObject;
		protected IntPtr pointer;
		protected object dispatchWrapper;
		protected Type comType;

		public ComWrapperBase()
		{
		}
		~ComWrapperBase()
		{
			try
			{
				Dispose(false);
			}
			catch
			{
			}
		}

		/// <summary>
		/// The caller takes over releasing the returned pointer; comObject and the other fields
		/// stay in place.
		/// </summary>
		internal IntPtr DetachPointer()
		{
			// Return the raw IDispatch pointer, transferring its ownership away from this wrapper.
			IntPtr result = pointer;
			pointer = IntPtr.Zero;
			return result;
		}

		public IntPtr Pointer
		{
			get { return pointer; }
		}

		public object InvokeMethod(string name, params object[] args)
		{
			return InvokeMethodInternal(name, args);
		}

		/// <summary>
		/// Every argument is flagged ByRef, so values the COM method writes back appear in args
		/// afterwards; GetProperty in the flags lets a name that resolves to a property read
		/// succeed as well. For two arguments the modifier holds two true entries.
		/// </summary>
		public object InvokeMethodInternal(string name, object[] args)
		{
			// Method calls can have ByRef arguments.
			ParameterModifier[] modifier = null;
			// If there are arguments...
			if (args.Length > 0)
			{
				// Create a parameter modifier flagging every argument as ByRef.
				ParameterModifier parameterModifier = new ParameterModifier(args.Length);
				for (int i = 0; i < args.Length; ++i)
					parameterModifier[i] = true;
				modifier = new ParameterModifier[] { parameterModifier };
			}
			// Call the method.
			return comType.InvokeMember(name,
				BindingFlags.Instance |
				BindingFlags.Public |
				BindingFlags.InvokeMethod |
				BindingFlags.GetProperty |
				BindingFlags.IgnoreCase, // VBA is not case-sensitive
				null, comObject, args, modifier, null, null);
		}

		public object DispatchObject
		{
			get
			{
				// Built once and cached; when there is no comObject, as in a ComObjectAdapter, a
				// runtime wrapper is created from pointer.
				if (dispatchWrapper == null)
				{
					if (comObject != null)
						dispatchWrapper = new DispatchWrapper(comObject);
					else if (pointer != IntPtr.Zero)
						dispatchWrapper = new DispatchWrapper(Marshal.GetObjectForIUnknown(pointer));
				}
				return dispatchWrapper;
			}
		}

		public object GetProperty(string name, params object[] args)
		{
			return GetPropertyInternal(name, args);
		}

		public object GetPropertyInternal(string name, object[] args)
		{
			return comType.InvokeMember(name,
				BindingFlags.Instance |
				BindingFlags.Public |
				BindingFlags.GetProperty |
				BindingFlags.IgnoreCase, // VBA is not case-sensitive
				null, comObject, args);
		}

		public void SetDispProperty(string name, params object[] args)
		{
			SetDispPropertyInternal(name, args);
		}

		/// <summary>
		/// PutDispProperty is the by-value assignment (VB Let); PropSetPA below uses
		/// PutRefDispProperty, the by-reference assignment (VB Set).
		/// </summary>
		public void SetDispPropertyInternal(string name, object[] args)
		{
			InvokeMemberWithFlags(name, BindingFlags.PutDispProperty, args);
		}

		public void SetRefProperty(string name, params object[] args)
		{
			PropSetPA(name, args);
		}

		public void PropSetPA(string name, object[] args)
		{
			InvokeMemberWithFlags(name, BindingFlags.PutRefDispProperty, args);
		}

		public void InvokeMemberWithFlags(string name, BindingFlags bindingflags, object[] args)
		{
			comType.InvokeMember(name,
				BindingFlags.Instance |
				BindingFlags.Public |
				bindingflags |
				BindingFlags.IgnoreCase, // VBA is not case-sensitive
				null, comObject, args);
		}

		public void ReleaseAll()
		{
			ReleaseObjects(ref comObject, ref dispatchWrapper, ref pointer, this is AutomationObject);
			comType = null;
		}

		/// <summary>
		/// Releases the runtime wrapper once, then releases the DispatchWrapper's object until its
		/// count reaches zero, and always calls Marshal.Release on pDisp, zeroing each reference.
		/// The COM releases run only when iscominterop is true, and their exceptions are swallowed
		/// so the pointer is still released.
		/// </summary>
		protected static void ReleaseObjects(ref object obj, ref object idispatch, ref IntPtr pDisp, bool iscominterop)
		{
			// Release obj.
			if (obj != null)
			{
				if (iscominterop)
				{
					try
					{
						Marshal.ReleaseComObject(obj);
					}
					catch { }
				}
				obj = null;
			}
			// Release idispatch.
			if (idispatch != null)
			{
				if (iscominterop)
				{
					try
					{
						DispatchWrapper dw = idispatch as DispatchWrapper;
						object o = dw.WrappedObject;
						int c = Marshal.ReleaseComObject(o);
						if (c > 0)
							while (c > 0)
								c = Marshal.ReleaseComObject(o);
					}
					catch { }
				}
				idispatch = null;
			}
			// Release pDisp.
			if (pDisp != IntPtr.Zero)
			{
				Marshal.Release(pDisp);
				pDisp = IntPtr.Zero;
			}
		}

		#region IDispose implementation

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
				ReleaseAll();
		}
		#endregion
	}
}
