/*
 * Covers the objects the engine hands out for script code: loaded modules with their parsed Uses
 * and public classes, class instances, handlers bound to procedures, and query results. Each test
 * writes its module into the folder TempFolder provides, initializes, and disconnects at the end.
 * Failures reach the caller as ErrorException, COMException or TerminatedException.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using FendaLin.Basic;
using Xunit;

namespace FendaLin.Basic.Tests
{
	/// <summary>
	/// Event source passed to CreateHandlers. Its Click and Hover events are never raised here,
	/// hence the suppressed unused-event warning.
	/// </summary>
	[ComVisible(true)]
	public class ButtonEvents
	{
#pragma warning disable 67
		public event EventHandler Click;
		public event EventHandler Hover;
#pragma warning restore 67
	}

	/// <summary>Call into script objects.</summary>
	public class ScriptObjectTests : TempFolder
	{
		/// <summary>
		/// Writes code to a file of that name inside the test folder and returns the full path,
		/// which the engine calls then take as the module's file name.
		/// </summary>
		private string Module(string name, string code)
		{
			string path = Path.Combine(dir, name);
			File.WriteAllText(path, code);
			return path;
		}

		[Fact]
		public void ModuleLoadsAndUnloads()
		{
			// The '#Uses line names util.bas, which is never written, yet ModuleInstance still
			// lists it in Uses.
			string file = Module("lib.bas", "'#Uses \"util.bas\"\nPublic Class Shape\nEnd Class\nSub Main\nEnd Sub\n");
			using (BasicNoUIObj basic = new BasicNoUIObj())
			{
				basic.Initialize();
				Assert.True(basic.LoadModule(file));
				Assert.True(basic.IsModuleLoaded(file));
				using (Module module = basic.ModuleInstance(file, false))
				{
					Assert.Equal(file, module.FileName);
					Assert.Equal(new[] { "util.bas" }, module.Uses);
					Assert.Equal(new[] { "Shape" }, module.PublicClassNames);
				}
				Assert.True(basic.UnloadModule(file));
				Assert.False(basic.IsModuleLoaded(file));
				Assert.False(basic.LoadModule(Path.Combine(dir, "missing.bas")));
				basic.Disconnect();
			}
		}

		[Fact]
		public void CreateInstanceGivesInstanceOrThrowsTheEngineError()
		{
			string file = Module("shape.bas", "Public Class Shape\nEnd Class\n");
			string missing = Path.Combine(dir, "missing.bas");
			using (BasicNoUIObj basic = new BasicNoUIObj())
			{
				basic.Initialize();
				using (Instance instance = basic.CreateInstance(file))
					Assert.Equal(file, instance.FileName);
				// For a missing file CreateInstance throws ErrorException carrying the engine's
				// Error, and that Error's Text is also the exception message.
				ErrorException e = Assert.Throws<ErrorException>(() => basic.CreateInstance(missing));
				Assert.Equal(missing, e.Error.File);
				Assert.Equal(basic.Error.Text, e.Message);
				basic.Disconnect();
			}
		}

		[Fact]
		public void HandlersFindDeclaredProcedures()
		{
			string file = Module("form.bas", "Sub Main()\nEnd Sub\nPrivate Sub Button_Click(sender As Object, e As EventArgs)\nEnd Sub\n");
			using (BasicNoUIObj basic = new BasicNoUIObj())
			{
				basic.Initialize();
				basic.FileName = file;
				// A prototype beginning with '|' is taken relative to FileName, so Prototype comes
				// back with the file path in front.
				using (Handler handler = basic.CreateHandler("|Sub Main()"))
				{
					Assert.True(handler.Exists);
					Assert.Equal("Main", handler.ProcName);
					Assert.Equal(file + "|Sub Main()", handler.Prototype);
					handler.Call();
				}
				// CreateHandlers matches the prefix plus the object's event names. Of Button_Click
				// and Button_Hover, only Button_Click is declared in the module, so one handler
				// results.
				using (Handlers handlers = basic.CreateHandlers("|Button_", new ButtonEvents()))
				{
					Assert.Equal(1, handlers.Count);
					using (Handler click = handlers[0])
						Assert.Equal("Button_Click", click.ProcName);
				}
				basic.Disconnect();
			}
		}

		[Fact]
		public void HandlerErrorsReachTheCaller()
		{
			string file = Module("form.bas", "Sub Main()\nEnd Sub\n");
			using (BasicNoUIObj basic = new BasicNoUIObj())
			{
				int alerts = 0, unhandled = 0;
				basic.ErrorAlert += (s, e) => alerts++;
				basic.HandleError += (s, e) => unhandled++;
				basic.Initialize();
				using (Handler handler = basic.CreateHandler(file + "|Other"))
				{
					Assert.False(handler.Exists);
					// The caller gets the handler's LastException; ReportError hands on the Error
					// that AdoptError made of it.
					COMException e = Assert.Throws<COMException>(() => handler.Call(1, "a"));
					Assert.Equal(1, alerts);
					Assert.Equal(file, basic.Error.File);
					handler.ReportError(e);
					Assert.Equal(1, unhandled);
					Assert.Equal(e.Message, basic.Error.Text);
					Assert.Same(e, basic.Error.InnerException);
				}
				using (Handler main = basic.CreateHandler(file + "|Main"))
				{
					basic.Shutdown();
					// After Shutdown, calling into a handler throws TerminatedException instead of
					// running the procedure.
					Assert.Throws<TerminatedException>(() => main.Evaluate());
				}
				basic.Disconnect();
			}
		}

		[Fact]
		public void QueryGivesResult()
		{
			using (BasicNoUIObj basic = new BasicNoUIObj())
			{
				basic.Initialize();
				// Query takes a command followed by alternating names and values. The pairs become
				// the result's keys, readable by name or by position, so result[1] is Age.
				using (Result result = basic.Query("Find", "Name", "Ann", "Age", 30))
				{
					Assert.Equal("Find", result.QueryCommand);
					Assert.Equal(new object[] { "Name", "Ann", "Age", 30 }, result.QueryArgs);
					Assert.Equal(2, result.Count);
					Assert.Equal(new[] { "Name", "Age" }, result.Keys);
					Assert.Equal("Ann", result["Name"]);
					result["Age"] = 31;
					Assert.Equal(31, result[1]);
					Assert.True(result.Next());
					Assert.True(result.Next());
					Assert.False(result.Next());
					Assert.True(result.Rewind());
				}
				basic.Disconnect();
			}
		}
	}
}
