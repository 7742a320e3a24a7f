// STAND-IN for the engine's IDE window: it answers the window messages and user32 calls that
// FendaLin.Basic's MacroControl sends. It draws nothing.
using System;

namespace FendaLin.Basic.StandIn
{
	internal partial class IdeWindow
	{
		internal static IntPtr Create(int x, int y, int cx, int cy)
		{
			return IntPtr.Zero;
		}

		internal static long User32(int fn, IntPtr hwnd, long a, long b, long c, long d, long e)
		{
			return 0;
		}
	}
}
