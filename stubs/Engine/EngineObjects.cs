// STAND-IN engine members for evaluating, modules and script objects, storage and errors
// (ENGINE-BOUNDARY 2; the objects are in ScriptObjects.cs). A module is loaded by reading its file
// through the library's ReadMacro; variables are what Assign gave. A failed read or write or call
// becomes the engine's error and an ErrorAlert; a failed SyntaxCheck is also logged (ErrorLog,
// Special 12 = the count logged); an error the host reports is kept as the engine's error and
// raised as HandleError.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace FendaLin.Basic.StandIn
{
	public partial class Engine
	{
		private Dictionary<string, string> modules = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private Dictionary<string, ModuleObject> moduleInstances = new Dictionary<string, ModuleObject>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Set by Shutdown: calls into script objects are terminated from then on.</summary>
		internal bool ShutDown;

		public object EvaluateVariant(string expression, int depth)
		{
			string value;
			return Variables.TryGetValue(expression, out value) ? value : null;
		}

		public object EvaluateObject(string expression, int depth)
		{
			return EvaluateVariant(expression, depth);
		}

		/// <summary>The module's text, read once through ReadMacro; null when it cannot be read.</summary>
		internal string LoadModule(string name)
		{
			string code;
			if (!modules.TryGetValue(name, out code))
			{
				code = ReadFile(name);
				if (code != null)
					modules[name] = code;
			}
			return code;
		}

		public bool Load(string name)
		{
			return LoadModule(name) != null;
		}

		public bool IsMacro(string name)
		{
			return modules.ContainsKey(name);
		}

		public bool Unload(string name)
		{
			moduleInstances.Remove(name);
			return modules.Remove(name);
		}

		/// <summary>The module's instance, or a new one when createNew is set.</summary>
		public object Macro(string name, bool createNew)
		{
			ModuleObject module;
			if (!createNew && moduleInstances.TryGetValue(name, out module))
				return module;
			string code = LoadModule(name);
			if (code == null)
				return null;
			module = new ModuleObject(this, name, code);
			if (!createNew)
				moduleInstances[name] = module;
			return module;
		}

		public object Macro2(string name)
		{
			return LoadModule(name) != null ? new InstanceObject(name) : null;
		}

		public object CreateHandler(string prototype)
		{
			return new HandlerObject(this, prototype);
		}

		public object CreateHandlers(string prefix, object eventObject)
		{
			return new HandlersObject(this, prefix, eventObject);
		}

		public object Query(string command, params object[] args)
		{
			return new ResultObject(command, args);
		}

		/// <summary>A failed call into a script object: the engine's error, as the exception to raise.</summary>
		internal COMException CallError(string file, string text)
		{
			SetError(file, text);
			return new COMException(text, unchecked((int)0x800A0000) | ErrorNumber);
		}

		public string MacroCaption(string name)
		{
			return (string)Call("GetMacroCaption", name);
		}

		/// <summary>Drops the code kept for the name, so that the next read goes to ReadMacro again.</summary>
		public void SetMacroStale(string name, bool stale)
		{
			if (stale)
				macros.Remove(name);
		}

		/// <summary>Checks nothing of Basic: the code must only be readable.</summary>
		public bool SyntaxCheck(string name)
		{
			if (ReadFile(name) != null)
				return true;
			long logged;
			specials.TryGetValue(12, out logged);
			specials[12] = logged + 1;
			Notify(5);
			return false;
		}

		/// <summary>Keeps the host's Error (read by late binding) as the engine's error.</summary>
		public void ReportError(object error)
		{
			Func<string, object> get = name => error.GetType().InvokeMember(name, BindingFlags.GetProperty, null, error, null);
			ErrorDesc = (string)get("Description");
			ErrorMacroName = (string)get("File");
			ErrorLineNum = (int)get("Line");
			ErrorOffset = (short)(int)get("Offset");
			ErrorNumber = (int)get("scode");
			ErrorSource = (string)get("Source");
			ErrorHelpFile = (string)get("HelpFile");
			ErrorHelpContext = (int)get("HelpContext");
			ErrorEx = get("InnerException");
			Notify(19);
		}
	}
}
