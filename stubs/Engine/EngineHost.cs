// STAND-IN for the engine members a host program reaches outside a run: the box made for a .NET
// extension object (CreateBox2), and the app sync message and action of synchronised instances,
// which the stand-in answers back through the library's callback (NotifyAppMessage, NotifyAction).
using System;
using System.Runtime.InteropServices;

namespace FendaLin.Basic.StandIn
{
	/// <summary>Holds the object CreateBox2 was given, for the engine to keep as an extension.</summary>
	[ComVisible(true)]
	public class ExtensionBox
	{
		public object Value;
	}

	public partial class Engine
	{
		/// <summary>Gets the IUnknown* as a long (x64) and keeps its object in a box.</summary>
		public object CreateBox2(long unknown)
		{
			ExtensionBox box = new ExtensionBox();
			box.Value = Marshal.GetObjectForIUnknown(new IntPtr(unknown));
			return box;
		}

		public void SendAppSyncMessage(string data, int id)
		{
			Call("NotifyAppMessage", data, id);
		}

		public void Action(string param, int id)
		{
			Call("NotifyAction", param, id);
		}
	}
}
