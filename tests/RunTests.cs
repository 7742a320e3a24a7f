/*
 * Checks the events of a run. RunThis raises Begin, one DebugPrint per printed line, then End.
 * RunFile also brackets the file's code with MacroBegin and MacroEnd naming the file. RunFile of a
 * missing file raises only ErrorAlert and fills Error with that path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FendaLin.Basic;
using Xunit;

namespace FendaLin.Basic.Tests
{
	public class RunTests
	{
		/// <summary>
		/// Subscribes to the run and error events and records each as a short string, so a test can
		/// compare the whole sequence in one assertion. The returned list keeps filling for as long
		/// as the handlers stay attached.
		/// </summary>
		static List<string> Observe(BasicNoUIObj basic)
		{
			var seen = new List<string>();
			basic.Begin += (s, e) => seen.Add("Begin");
			basic.MacroBegin += (s, e) => seen.Add("MacroBegin " + Path.GetFileName(e.FileName));
			basic.DebugPrint += (s, e) => seen.Add("Print " + e.Text);
			basic.MacroEnd += (s, e) => seen.Add("MacroEnd " + Path.GetFileName(e.FileName));
			basic.End += (s, e) => seen.Add("End");
			basic.ErrorAlert += (s, e) => seen.Add("ErrorAlert");
			return seen;
		}

		[Fact]
		public void RunThisAndRunFileRaiseTheEventsOfARun()
		{
			string file = Path.Combine(Path.GetTempPath(), "runtests_" + Guid.NewGuid().ToString("N") + ".bas");
			File.WriteAllText(file, "Sub Main\r\n  Debug.Print \"from file\"\r\nEnd Sub\r\n");
			using (var basic = new BasicNoUIObj())
			{
				basic.Initialize();
				var seen = Observe(basic);

				basic.RunThis("Debug.Print \"one\"\nDebug.Print \"two\"");
				Assert.Equal(new[] { "Begin", "Print one", "Print two", "End" }, seen);

				seen.Clear();
				basic.RunFile(file);
				string name = Path.GetFileName(file);
				Assert.Equal(new[] { "Begin", "MacroBegin " + name, "Print from file", "MacroEnd " + name, "End" }, seen);
				basic.Disconnect();
			}
			File.Delete(file);
		}

		[Fact]
		public void RunFileOfAMissingFileReportsTheEngineError()
		{
			string file = Path.Combine(Path.GetTempPath(), "missing_" + Guid.NewGuid().ToString("N") + ".bas");
			using (var basic = new BasicNoUIObj())
			{
				basic.Initialize();
				var seen = Observe(basic);

				basic.RunFile(file);

				Assert.Equal(new[] { "ErrorAlert" }, seen);
				Error error = basic.Error;
				Assert.NotNull(error);
				Assert.Equal(file, error.File);
				Assert.False(string.IsNullOrEmpty(error.Text));
				basic.Disconnect();
			}
		}
	}
}
