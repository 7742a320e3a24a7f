// STAND-IN for the native engine object (the ScriptEngine that FendaLin.Basic drives by late
// binding). It keeps what it is given and gives it back, reads and writes macro files through the
// library's callback, and raises the notifications of a run. It interprets nothing of Basic but
// `Debug.Print "text"` lines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace FendaLin.Basic.StandIn
{
	/// <summary>Holds the indexed Evaluate property (a class has one indexer name).</summary>
	[ComVisible(true)]
	public class EvaluateIndexer
	{
		internal Dictionary<string, string> Variables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		[IndexerName("Evaluate")]
		public string this[string lhs, int depth]
		{
			get { string value; return Variables.TryGetValue(lhs, out value) ? value : ""; }
			set { Variables[lhs] = value; }
		}
	}

	[ComVisible(true)]
	public partial class Engine : EvaluateIndexer
	{
		private object callBack;
		private Dictionary<string, string> macros = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private List<string> extensions = new List<string>();
		private Dictionary<int, long> specials = new Dictionary<int, long>();
		private string[] defaultNames = new string[8];
		private string currentFile;

		public string Version { get { return "10.40.001"; } }
		public Hashtable InitData { get { return null; } }

		public bool Running { get; set; }
		public bool Evaluating { get; set; }
		public bool Paused { get; set; }
		public string MacroName { get; set; }
		public string BlockedKeywords { get; set; }
		public string Caption { get; set; }
		public string HiddenCode { get; set; }
		public string HelpFile { get; set; }
		public bool DesignMode { get; set; }
		public bool DesignModeVisible { get; set; }
		public bool EventMode { get; set; }
		public bool ProjectMode { get; set; }
		private short errorLimit;
		/// <summary>Read as a short, set with an int.</summary>
		public object ErrorLimit
		{
			get { return errorLimit; }
			set { errorLimit = Convert.ToInt16(value); }
		}
		public string ErrorDesc { get; set; }
		public string ErrorMacroName { get; set; }
		public string ErrorHelpFile { get; set; }
		public string ErrorSource { get; set; }
		public int ErrorHelpContext { get; set; }
		public int ErrorNumber { get; set; }
		public int ErrorLineNum { get; set; }
		public short ErrorOffset { get; set; }
		public object ErrorEx { get; set; }
		public short LineNum { get; set; }
		public short StackDepth { get; set; }

		[IndexerName("DefaultName")]
		public string this[short kind]
		{
			get { return defaultNames[kind]; }
			set { defaultNames[kind] = value; }
		}

		public bool SetCallBack(object callBack)
		{
			DispatchWrapper wrapper = callBack as DispatchWrapper;
			this.callBack = wrapper != null ? wrapper.WrappedObject : callBack;
			return true;
		}

		/// <summary>Calls the library's CU.CallBack, with a fresh codeUnit reference first.</summary>
		internal object Call(string name, params object[] args)
		{
			object[] all = new object[args.Length + 1];
			all[0] = Marshal.GetObjectForIUnknown(Exports.CodeUnit);
			Array.Copy(args, 0, all, 1, args.Length);
			object result = callBack.GetType().InvokeMember(name, BindingFlags.InvokeMethod, null, callBack, all);
			Array.Copy(all, 1, args, 0, args.Length);
			return result;
		}

		private void Notify(int kind)
		{
			Call("Notify", kind);
		}

		public long Special(int kind, long arg)
		{
			long value;
			switch (kind)
			{
				case 3: case 5: case 7: case 9: case 12: case 18:
					return specials.TryGetValue(kind, out value) ? value : 0;
				case 46:
					if (arg == 0 || arg == 1)
						specials[kind] = arg;
					return specials.TryGetValue(kind, out value) ? value : 0;
				default:
					// The setters keep their value where its getter reads it: 4 -> 3, 6 -> 5,
					// 8 -> 7, 10 -> 9, 17 -> 18.
					// The icon setters keep a copy (KeepIcon).
					specials[kind == 17 ? 18 : kind - (kind >= 4 && kind <= 10 && kind % 2 == 0 ? 1 : 0)] = kind == 4 || kind == 8 || kind == 10 ? KeepIcon(kind, arg) : arg;
					return 0;
			}
		}

		public bool AddExtension(string prefix)
		{
			extensions.Add(prefix);
			return true;
		}

		public bool AddExtensionEx(string prefix, object extension)
		{
			extensions.Add(prefix);
			return true;
		}

		public bool RemoveExtensions(string prefix)
		{
			extensions.RemoveAll(e => e.StartsWith(prefix ?? "", StringComparison.OrdinalIgnoreCase));
			return true;
		}

		public string Evaluate(string expression, int depth)
		{
			return this[expression, depth];
		}

		public string SetMacroCode(string name, string code)
		{
			if (name == null && code == null)
				return currentFile;
			string error = (string)Call("WriteMacro", name, code);
			if (error != null)
				SetError(name, error);
			else
				macros[name] = code;
			return error;
		}

		public void SetMacroTouch(string name)
		{
			currentFile = name;
		}

		public string MacroCode(string name)
		{
			return ReadFile(name);
		}

		public bool RunThis(string code)
		{
			return Run(null, code);
		}

		public bool RunFile(string name)
		{
			string code = ReadFile(name);
			return code != null && Run(name, code);
		}

		/// <summary>
		/// Reads a macro through the library's ReadMacro callback. A "%ERR%=" answer becomes the
		/// engine's error and an ErrorAlert.
		/// </summary>
		private string ReadFile(string name)
		{
			string code;
			if (name != null && macros.TryGetValue(name, out code))
				return code;
			code = (string)Call("ReadMacro", name, (short)0, 0L);
			if (code != null && code.StartsWith("%ERR%="))
			{
				SetError(name, code.Substring(6));
				return null;
			}
			return code;
		}

		private void SetError(string file, string text)
		{
			ErrorDesc = text;
			ErrorMacroName = file;
			ErrorNumber = 10094;
			ErrorLineNum = 0;
			ErrorSource = "stand-in engine";
			Exports.LastError = text;
			Notify(0);
		}

		/// <summary>Begin, MacroBegin/MacroEnd around a file, a DebugPrint per Debug.Print line, End.</summary>
		private bool Run(string file, string code)
		{
			Running = true;
			Notify(1);
			if (file != null)
			{
				MacroName = file;
				Notify(9);
			}
			foreach (string line in code.Split('\n'))
			{
				string text = line.Trim();
				if (text.StartsWith("Debug.Print ", StringComparison.OrdinalIgnoreCase))
					Call("DebugPrint", text.Substring(12).Trim().Trim('"'));
			}
			if (file != null)
				Notify(10);
			Running = false;
			Notify(2);
			return true;
		}

		public bool Shutdown()
		{
			Running = false;
			ShutDown = true;
			return true;
		}

		public void DoPendingEvents()
		{
		}
	}
}
