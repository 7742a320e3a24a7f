using System;
using System.Collections.Generic;

#region Class: Instance
namespace FendaLin.Basic
{
	/// <summary>
	/// An object passed into C#, typically from interface_
	/// </summary>
	public class Instance : ComObject
	{
		/// <summary>
		/// Get an object packaged for use in C#.  You should Dispose() of it, for performance, after using it,
		/// though it will Dispose of itself if the garbage collector finalizes on them and Dispose has not been
		/// called.
		/// </summary>
		/// <param name="loader"></param>
		/// <param name="pInstance"></param>
		internal Instance(Internal.NativeLoader loader, IntPtr pInstance, IFire fire) : base(loader, pInstance, "Instance.", fire, "__LastException") { }
		internal static Instance ConvertToInstance(Internal.NativeLoader loader, IntPtr pInstance, IFire fire)
		{
			return pInstance == IntPtr.Zero ? null : new Instance(loader, pInstance, fire);
		}
		public typeT Cast<typeT>()
		{
			// A null cast result is reported as NotImplementedException.
			var obj = TryCast(typeof(typeT));
			if (obj == null)
				throw new NotImplementedException();
			else
				return (typeT)obj;
		}
		/// <summary>
		/// Results are cached per type, including null results, so a failed cast is asked for only
		/// once per instance.
		/// </summary>
		public Object TryCast(Type type)
		{
			object result = null;
			if (_casts_.TryGetValue(type, out result))
				return result;

			result = MethPA("__TryCast", new object[] { type });

			_casts_.Add(type, result);
			return result;
		}
		public string FileName
		{ get { return (string)PropGet("__MacroName", new object[0]); } }
		public Type[] Interfaces
		{
			get
			{
				var names = (string)PropGet("__InterfaceNames", new object[0]);
				// The names are separated by newlines, with empty entries skipped. Type.GetType
				// returns null for a name it cannot resolve, so the array may contain null
				// entries.
				var s = names.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
				var results = new List<Type>();
				foreach (var ss in s)
				{
					results.Add(Type.GetType(ss));
				}
				return results.ToArray();
			}
		}

		/// <summary>
		/// Causes all calls into the interface and out of it to be single stepped.
		/// </summary>
		public bool StepInto
		{
			get { return (bool)PropGet("__StepInto", new object[0]); }
			set { PropLet("__StepInto", new object[] { value }); }
		}

		private Dictionary<Type, object> _casts_ = new Dictionary<Type, object>();
	}
}
#endregion
