// STAND-IN for the script objects the engine hands the library (ENGINE-BOUNDARY 2.2): a module
// (Macro), an instance (Macro2), a handler and a set of handlers (CreateHandler/CreateHandlers) and
// a query result (Query). They keep what they are given and give it back. A module's text is read
// only for the names it declares, line by line: '#Uses "file" lines, [Public|Private] Sub/Function
// NAME lines and Public Class NAME lines. No procedure is run: a handler call only checks that its
// procedure is declared (else the engine's error), and after Shutdown every call is terminated.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace FendaLin.Basic.StandIn
{
	/// <summary>The names a module's text declares.</summary>
	internal static class ModuleText
	{
		/// <summary>The names in quotes on '#Uses lines.</summary>
		internal static List<string> Uses(string code)
		{
			List<string> names = new List<string>();
			foreach (string line in Lines(code))
				if (line.StartsWith("'#Uses", StringComparison.OrdinalIgnoreCase))
				{
					string[] parts = line.Split('"');
					for (int i = 1; i < parts.Length - 1; i += 2)
						names.Add(parts[i]);
				}
			return names;
		}

		/// <summary>The NAME of "[Public |Private ]Sub|Function NAME" lines.</summary>
		internal static List<string> Procedures(string code)
		{
			List<string> names = new List<string>();
			foreach (string line in Lines(code))
			{
				string[] words = Words(line);
				int i = words.Length > 0 && (Is(words[0], "Public") || Is(words[0], "Private")) ? 1 : 0;
				if (words.Length > i + 1 && (Is(words[i], "Sub") || Is(words[i], "Function")))
					names.Add(words[i + 1]);
			}
			return names;
		}

		/// <summary>The NAME of "Public Class NAME" lines.</summary>
		internal static List<string> PublicClasses(string code)
		{
			List<string> names = new List<string>();
			foreach (string line in Lines(code))
			{
				string[] words = Words(line);
				if (words.Length > 2 && Is(words[0], "Public") && Is(words[1], "Class"))
					names.Add(words[2]);
			}
			return names;
		}

		private static IEnumerable<string> Lines(string code)
		{
			foreach (string line in (code ?? "").Split('\n'))
				yield return line.Trim();
		}

		private static string[] Words(string line)
		{
			return line.Split(new[] { ' ', '\t', '(' }, StringSplitOptions.RemoveEmptyEntries);
		}

		private static bool Is(string word, string keyword)
		{
			return string.Equals(word, keyword, StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>What a module and an instance share: their file, StepInto and the last exception.</summary>
	[ComVisible(true)]
	public class ScriptObject
	{
		private string fileName;

		internal ScriptObject(string fileName)
		{
			this.fileName = fileName;
		}

		public string __MacroName { get { return fileName; } }
		public bool __StepInto { get; set; }
		public object __LastException { get; set; }
	}

	/// <summary>A loaded module (Macro): what it uses (mapped through MapMacroName) and its public classes.</summary>
	[ComVisible(true)]
	public class ModuleObject : ScriptObject
	{
		private string uses;
		private string publicClassNames;

		internal ModuleObject(Engine engine, string fileName, string code) : base(fileName)
		{
			List<string> mapped = new List<string>();
			foreach (string name in ModuleText.Uses(code))
				mapped.Add((string)engine.Call("MapMacroName", name, fileName));
			uses = string.Join("\n", mapped);
			publicClassNames = string.Join("\n", ModuleText.PublicClasses(code));
		}

		public string __Uses { get { return uses; } }
		public string __PublicClassNames { get { return publicClassNames; } }
	}

	/// <summary>An object of a class module (Macro2).</summary>
	[ComVisible(true)]
	public class InstanceObject : ScriptObject
	{
		internal InstanceObject(string fileName) : base(fileName)
		{
		}
	}

	/// <summary>
	/// A handler for "file|[Sub |Function ]NAME[(...)]": it exists when the file declares NAME.
	/// </summary>
	[ComVisible(true)]
	public class HandlerObject
	{
		private Engine engine;
		private string prototype;
		private string fileName;
		private string procName;
		private bool exists;

		internal HandlerObject(Engine engine, string prototype)
		{
			this.engine = engine;
			this.prototype = prototype;
			int bar = prototype.IndexOf('|');
			string[] words = prototype.Substring(bar + 1).Split(new[] { ' ', '(' }, StringSplitOptions.RemoveEmptyEntries);
			int i = words.Length > 1 && (words[0].Equals("Sub", StringComparison.OrdinalIgnoreCase) || words[0].Equals("Function", StringComparison.OrdinalIgnoreCase)) ? 1 : 0;
			procName = words.Length > i ? words[i] : "";
			if (bar > 0)
			{
				fileName = prototype.Substring(0, bar);
				string code = engine.LoadModule(fileName);
				exists = code != null && ModuleText.Procedures(code).Exists(p => p.Equals(procName, StringComparison.OrdinalIgnoreCase));
			}
		}

		public bool Exists { get { return exists; } }
		public bool IsModuleLoaded { get { return fileName != null && engine.IsMacro(fileName); } }
		public string ProcName { get { return procName; } }
		public string Prototype { get { return prototype; } }
		public bool StepInto { get; set; }
		public object LastException { get; set; }

		public object Call(params object[] args)
		{
			return Enter();
		}

		public object Evaluate(params object[] args)
		{
			return Enter();
		}

		public object Start(params object[] args)
		{
			return Enter();
		}

		/// <summary>Runs nothing: a call after Shutdown is terminated, one to an undeclared procedure fails.</summary>
		private object Enter()
		{
			if (engine.ShutDown)
				throw new COMException("Execution terminated.", unchecked((int)0x800A27DA));
			if (!exists)
			{
				COMException e = engine.CallError(fileName, "Sub or Function not defined: " + procName);
				LastException = e;
				throw e;
			}
			return null;
		}
	}

	/// <summary>A handler for each event of the event object whose procedure "prefix" + event name is declared.</summary>
	[ComVisible(true)]
	public class HandlersObject
	{
		private string prefix;
		private List<HandlerObject> handlers = new List<HandlerObject>();

		internal HandlersObject(Engine engine, string prefix, object eventObject)
		{
			this.prefix = prefix;
			DispatchWrapper wrapper = eventObject as DispatchWrapper;
			if (wrapper != null)
				eventObject = wrapper.WrappedObject;
			if (eventObject == null)
				return;
			foreach (EventInfo info in eventObject.GetType().GetEvents())
			{
				HandlerObject handler = new HandlerObject(engine, prefix + info.Name);
				if (handler.Exists)
					handlers.Add(handler);
			}
		}

		public int Count { get { return handlers.Count; } }
		public string Prefix { get { return prefix; } }

		/// <summary>By position, from 0.</summary>
		[IndexerName("Item")]
		public object this[object index]
		{
			get { return handlers[Convert.ToInt32(index)]; }
		}
	}

	/// <summary>
	/// A query's result: its arguments taken as name/value pairs. Item reads or sets a value by name
	/// (or by position, from 0); Next steps through the pairs and Rewind starts over.
	/// </summary>
	[ComVisible(true)]
	public class ResultObject
	{
		private string command;
		private object[] args;
		private List<string> keys = new List<string>();
		private List<object> values = new List<object>();
		private int current = -1;

		internal ResultObject(string command, object[] args)
		{
			this.command = command;
			this.args = args;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				keys.Add(Convert.ToString(args[i]));
				values.Add(args[i + 1]);
			}
		}

		public short Count { get { return (short)keys.Count; } }
		public string[] Keys { get { return keys.ToArray(); } }
		public object[] QueryArgs { get { return args; } }
		public string QueryCommand { get { return command; } }
		public bool Next { get { return ++current < keys.Count; } }
		public bool Rewind { get { current = -1; return keys.Count > 0; } }

		[IndexerName("Item")]
		public object this[object index]
		{
			get { return values[Position(index)]; }
			set
			{
				int i = Position(index);
				if (i == -1)
				{
					keys.Add((string)index);
					values.Add(value);
				}
				else
					values[i] = value;
			}
		}

		private int Position(object index)
		{
			string key = index as string;
			return key != null ? keys.FindIndex(k => k.Equals(key, StringComparison.OrdinalIgnoreCase)) : Convert.ToInt32(index);
		}
	}
}
