// STAND-IN for the engine object: the icons it is given (Special 4, 8, 10). The library disposes
// its icon once it has handed the handle over, so the engine keeps its own copy, as CopyIcon would.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace FendaLin.Basic.StandIn
{
	public partial class Engine
	{
		private Dictionary<int, Icon> icons = new Dictionary<int, Icon>();

		private long KeepIcon(int kind, long handle)
		{
			icons.Remove(kind);
			if (handle == 0)
				return 0;
			icons[kind] = (Icon)Icon.FromHandle(new IntPtr(handle)).Clone();
			return (long)icons[kind].Handle;
		}
	}
}
