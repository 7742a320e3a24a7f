using System;

#region Class: Result
namespace FendaLin.Basic
{
	/// <summary>
	/// Provides read-only access to query result data.
	/// </summary>
	public class Result : ComObject
	{
		/// <summary>
		/// Get an object packaged for use in C#.  You should Dispose() of it, for performance, after using it,
		/// though it will Dispose of itself if the garbage collector finalizes on them and Dispose has not been
		/// called.
		/// </summary>
		/// <param name="loader"></param>
		/// <param name="pResult"></param>
		internal Result(Internal.NativeLoader loader, IntPtr pResult, IFire fire) : base(loader, pResult, "Result.", fire, null) { }
		internal static Result ConvertToResult(Internal.NativeLoader loader, IntPtr pResult, IFire fire)
		{
			return pResult == IntPtr.Zero ? null : new Result(loader, pResult, fire);
		}
		/// <summary>
		/// Narrowed to short, as the COM side uses short here.
		/// </summary>
		public short Count { get { return (short)PropGet("Count", new object[0]); } }
		public object this[System.Object index] { get { return PropGet("Item", new object[] { index }); } set { PropSet("Item", new object[] { index, value }); } }
		public string[] Keys { get { return (string[])PropGet("Keys", new object[0]); } }
		public object[] QueryArgs { get { return (object[])PropGet("QueryArgs", new object[0]); } }
		public string QueryCommand { get { return (string)PropGet("QueryCommand", new object[0]); } }
		/// <summary>
		/// Next and Rewind are read as properties, not called as methods.
		/// </summary>
		public bool Next() { return (bool)PropGet("Next", new object[0]); }
		public bool Rewind() { return (bool)PropGet("Rewind", new object[0]); }
	}
}
#endregion
