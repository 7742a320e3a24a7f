// STAND-IN for the engine's IDE window: it answers the window messages and user32 calls that
// FendaLin.Basic's MacroControl sends. A value set by one message is read back by its pair, per
// sheet for the sheet-bound messages; 1504 gives the window's engine object, 1508 keeps the
// MC.CallBack that the window's notifications go to. It draws nothing.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace FendaLin.Basic.StandIn
{
	internal partial class IdeWindow
	{
		private const int WS_DISABLED = 0x08000000;
		private const int WS_VISIBLE = 0x10000000;

		// Set message -> the get message that reads its value back (the property table, DefinitionTables.cs).
		private static readonly int[] numberPairs = {
			185, 184, 1265, 1264, 1267, 1266, 1269, 1268, 1305, 1292, 1307, 1294, 1317, 1316, 1321, 1320,
			1323, 1322, 1325, 1324, 1383, 1382, 1391, 1390, 1393, 1392, 1403, 1402, 1405, 1404, 1440, 1439,
			1537, 1536, 1539, 1538, 1541, 1540, 1543, 1542, 1545, 1544, 1549, 1548, 1551, 1550, 1553, 1552,
			1559, 1558, 1567, 1566, 1569, 1568, 1573, 1572, 1577, 1576, 1581, 1580, 1584, 1583, 48, 49 };
		private static readonly int[] textPairs = {
			1298, 1281, 1301, 1288, 1302, 1289, 1304, 1291, 1313, 1312, 1327, 1326, 1377, 1376, 1379, 1378,
			1381, 1380, 1389, 1388, 1399, 1398, 1407, 1406, 1547, 1546, 1557, 1556, 1565, 1564 };
		// The messages that act on the selected sheet (MacroControl.ApplyPendingSheet).
		private static readonly int[] sheetMessages = {
			184, 185, 1281, 1290, 1298, 1303, 1385, 1386, 1396, 1397, 1398, 1399, 1544, 1545 };

		private static readonly Dictionary<IntPtr, IdeWindow> windows = new Dictionary<IntPtr, IdeWindow>();
		private static int lastHandle = 0x10000;

		private readonly Engine engine = new Engine();
		private object callBack;
		private readonly Dictionary<int, object> values = new Dictionary<int, object>();
		private readonly Dictionary<long, long> colors = new Dictionary<long, long>();
		private readonly List<Dictionary<int, object>> sheets = new List<Dictionary<int, object>>();
		private readonly List<string> mru = new List<string>();
		private int activeSheet, pendingSheet;
		private int left, top, right, bottom, style, exStyle, showCommand;

		internal static IntPtr Create(int x, int y, int cx, int cy)
		{
			IdeWindow window = new IdeWindow { left = x, top = y, right = x + cx, bottom = y + cy };
			lock (windows)
			{
				IntPtr hwnd = new IntPtr(lastHandle += 16);
				windows[hwnd] = window;
				return hwnd;
			}
		}

		internal static long User32(int fn, IntPtr hwnd, long a, long b, long c, long d, long e)
		{
			IdeWindow w;
			lock (windows)
				if (!windows.TryGetValue(hwnd, out w))
					return 0;
			switch (fn)
			{
				case 0: // DestroyWindow
					lock (windows)
						windows.Remove(hwnd);
					return 1;
				case 1: // EnableWindow: returns whether it was disabled
					int was = w.style & WS_DISABLED;
					w.style = a != 0 ? w.style & ~WS_DISABLED : w.style | WS_DISABLED;
					return was != 0 ? 1 : 0;
				case 2: // GetLastActivePopup: no popups
					return (long)hwnd;
				case 3: // GetWindowLong
					return a == -20 ? w.exStyle : a == -16 ? w.style : 0;
				case 4: // GetWindowRect
					Marshal.Copy(new int[] { w.left, w.top, w.right, w.bottom }, 0, new IntPtr(a), 4);
					return 1;
				case 5: // IsIconic
					return (w.style & WS_VISIBLE) != 0 && (w.showCommand == 2 || w.showCommand == 6 || w.showCommand == 7) ? 1 : 0;
				case 6: // IsWindowEnabled
					return (w.style & WS_DISABLED) == 0 ? 1 : 0;
				case 7: // IsWindowVisible
					return (w.style & WS_VISIBLE) != 0 ? 1 : 0;
				case 8: // IsZoomed
					return (w.style & WS_VISIBLE) != 0 && w.showCommand == 3 ? 1 : 0;
				case 9: // MoveWindow
					w.left = (int)a; w.top = (int)b; w.right = (int)(a + c); w.bottom = (int)(b + d);
					return 1;
				case 10: // SetForegroundWindow
					return 1;
				case 12: // SendMessageW
					return w.Send((int)a, b, c);
				case 15: // SetWindowLong: returns the previous value
					int previous = a == -20 ? w.exStyle : w.style;
					if (a == -20) w.exStyle = (int)b; else if (a == -16) w.style = (int)b;
					return previous;
				case 16: // ShowWindow: SW_HIDE clears WS_VISIBLE; SW_SHOW (5) keeps the state
					w.style = a == 0 ? w.style & ~WS_VISIBLE : w.style | WS_VISIBLE;
					if (a != 0 && a != 5)
						w.showCommand = (int)a;
					return 1;
			}
			return 0;
		}

		private long Send(int msg, long wParam, long lParam)
		{
			Dictionary<int, object> table = Sheet(msg) ?? values;
			switch (msg)
			{
				case 1296: // RunFile
					engine.RunFile(Text(lParam));
					return 0;
				case 1297: // RunThis
					engine.RunThis(Text(lParam));
					return 0;
				case 1279: // FileMRU: each entry goes to the top, the list keeps FileMRULimit entries
					mru.Insert(0, Text(lParam) ?? "");
					while (mru.Count > Number(1268))
						mru.RemoveAt(mru.Count - 1);
					return 0;
				case 1303: // FileName: opens the file's sheet, or a new one, and makes it the active sheet
					string name = Text(lParam);
					int index = FindSheet(name);
					if (index == 0)
					{
						sheets.Add(new Dictionary<int, object> { { 1290, name } });
						index = sheets.Count;
					}
					activeSheet = index;
					return 0;
				case 1308: // style bits: wParam the mask, lParam the new bits
					style = (style & ~(int)wParam) | ((int)lParam & (int)wParam);
					return 0;
				case 1314: // colour get/set by element
					long color;
					return colors.TryGetValue(wParam, out color) ? color : 0;
				case 1315:
					colors[wParam] = lParam;
					return 0;
				case 1344: // IsMenuCommandEnabled / ExecuteMenuCommand: a disabled window offers no command
					return (style & WS_DISABLED) == 0 ? 1 : 0;
				case 1347: // SheetCount
					return sheets.Count;
				case 1348: // the sheet the next sheet-bound message goes to
					pendingSheet = (int)lParam;
					return 0;
				case 1349: // ActiveSheet
					return activeSheet;
				case 1350:
					if (lParam >= 1 && lParam <= sheets.Count)
						activeSheet = (int)lParam;
					return 0;
				case 1351: // FindSheet
					return FindSheet(Text(lParam));
				case 1355: // CloseSheet: 0 when closed
					if (lParam < 1 || lParam > sheets.Count)
						return 1;
					sheets.RemoveAt((int)lParam - 1);
					if (activeSheet > sheets.Count || activeSheet > lParam)
						activeSheet--;
					return 0;
				case 1368: // Version
					return Reply(engine.Version, wParam, lParam);
				case 1387: // the running macro's name (MacroBegin/MacroEnd)
					return Reply(engine.MacroName, wParam, lParam);
				case 1504: // the window's engine object, AddRef'd
					return (long)Marshal.GetIDispatchForObject(engine);
				case 1508: // the MC.CallBack; the engine's notifications reach it through CallBackSink
					callBack = Marshal.GetObjectForIUnknown(new IntPtr(lParam));
					engine.SetCallBack(new CallBackSink { Window = this });
					return 0;
			}
			if (msg >= 1270 && msg < 1279)
				return Reply(msg - 1270 < mru.Count ? mru[msg - 1270] : "", wParam, lParam);
			int get = Pair(numberPairs, msg);
			if (get != 0)
			{
				table[get] = msg == 185 || msg == 48 ? wParam : lParam;
				return 0;
			}
			get = Pair(textPairs, msg);
			if (get != 0)
			{
				table[get] = Text(lParam);
				if (msg == 1298)
					Notify(15); // Change
				return 0;
			}
			object value;
			table.TryGetValue(msg, out value);
			return value is string ? Reply((string)value, wParam, lParam) : Convert.ToInt64(value ?? 0L);
		}

		/// <summary>
		/// A sheet-bound message uses the selected sheet (1348) once, else the active sheet; with no
		/// such sheet its value is dropped.
		/// </summary>
		private Dictionary<int, object> Sheet(int msg)
		{
			if (Array.IndexOf(sheetMessages, msg) < 0)
				return null;
			int index = pendingSheet != 0 ? pendingSheet : activeSheet;
			pendingSheet = 0;
			return index >= 1 && index <= sheets.Count ? sheets[index - 1] : new Dictionary<int, object>();
		}

		private int FindSheet(string name)
		{
			return sheets.FindIndex(s => string.Equals((string)s[1290], name, StringComparison.OrdinalIgnoreCase)) + 1;
		}

		private long Number(int msg)
		{
			object value;
			return values.TryGetValue(msg, out value) ? Convert.ToInt64(value) : 0;
		}

		private static int Pair(int[] pairs, int msg)
		{
			for (int i = 0; i < pairs.Length; i += 2)
				if (pairs[i] == msg)
					return pairs[i + 1];
			return 0;
		}

		private static string Text(long lParam)
		{
			return lParam == 0 ? null : Marshal.PtrToStringUni(new IntPtr(lParam));
		}

		/// <summary>A text reply: with no buffer the length in chars, else up to wParam - 1 chars and a NUL.</summary>
		private static long Reply(string text, long wParam, long lParam)
		{
			text = text ?? "";
			if (lParam == 0)
				return text.Length;
			int n = (int)Math.Min(text.Length, wParam - 1);
			Marshal.Copy(text.ToCharArray(0, n), 0, new IntPtr(lParam), n);
			Marshal.WriteInt16(new IntPtr(lParam), n * 2, 0);
			return n;
		}

		private object Call(string name, params object[] args)
		{
			return callBack == null ? null : callBack.GetType().InvokeMember(name, BindingFlags.InvokeMethod, null, callBack, args);
		}

		private void Notify(int kind)
		{
			Call("Notify", kind);
		}

		/// <summary>
		/// The engine calls back with a codeUnit first (CU.CallBack's form); the window's MC.CallBack
		/// takes none, so these hand the calls on without it.
		/// </summary>
		public class CallBackSink
		{
			internal IdeWindow Window;

			public void Notify(object codeUnit, int kind)
			{
				Window.Notify(kind);
			}

			public void DebugPrint(object codeUnit, string text)
			{
				Window.Call("DebugPrint", text);
			}

			public string ReadMacro(object codeUnit, string fileName, ref short decrypt, ref long revision)
			{
				return (string)Window.Call("ReadMacro", fileName, 0);
			}
		}
	}
}
