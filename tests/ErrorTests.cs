/*
 * Checks how failures surface. Running a file that does not exist raises ErrorAlert once and fills
 * Error. ReportError turns a host exception into Error and raises HandleError. Each failed
 * SyntaxCheck logs another entry. Each test initializes before acting and disconnects at the end.
 */
using System;
using System.IO;
using FendaLin.Basic;
using Xunit;

namespace FendaLin.Basic.Tests
{
	/// <summary>Report errors.</summary>
	public class ErrorTests
	{
		[Fact]
		public void EngineErrorFillsError()
		{
			// A fresh GUID in the name means no file at this path exists, so RunFile is bound to
			// fail.
			string missing = Path.Combine(Path.GetTempPath(), "missing-" + Guid.NewGuid().ToString("N") + ".bas");
			using (BasicNoUIObj basic = new BasicNoUIObj())
			{
				int alerts = 0;
				basic.ErrorAlert += (s, e) => alerts++;
				basic.Initialize();
				Assert.Null(basic.Error);
				basic.RunFile(missing);
				Assert.Equal(1, alerts);
				Error error = basic.Error;
				Assert.Contains(Path.GetFileName(missing), error.Text);
				Assert.Equal(error.Text, error.Description);
				Assert.Equal(missing, error.File);
				Assert.Equal(10094, error.Number);
				Assert.Equal(0, error.Line);
				Assert.Equal(0, error.Offset);
				Assert.Equal("stand-in engine", error.Source);
				basic.Disconnect();
			}
		}

		[Fact]
		public void ReportedErrorBecomesTheEngineError()
		{
			InvalidOperationException boom = new InvalidOperationException("boom");
			using (BasicNoUIObj basic = new BasicNoUIObj())
			{
				int unhandled = 0;
				basic.HandleError += (s, e) => unhandled++;
				basic.Initialize();
				// ReportError returns false here and raises HandleError once. The Error it builds
				// keeps the exception as InnerException and has an Offset of -1, where the
				// engine's own error had 0.
				Assert.False(basic.ReportError(boom));
				Assert.Equal(1, unhandled);
				Assert.Equal("boom", basic.Error.Text);
				Assert.Same(boom, basic.Error.InnerException);
				Assert.Equal(-1, basic.Error.Offset);
				basic.Disconnect();
			}
		}

		[Fact]
		public void FailedSyntaxCheckIsLogged()
		{
			using (BasicNoUIObj basic = new BasicNoUIObj())
			{
				int index = 0, alerts = 0;
				basic.ErrorLog += (s, e) => index = e.Index;
				basic.ErrorAlert += (s, e) => alerts++;
				basic.Initialize();
				basic.FileName = Path.Combine(Path.GetTempPath(), "missing-" + Guid.NewGuid().ToString("N") + ".bas");
				Assert.False(basic.SyntaxCheck());
				Assert.False(basic.SyntaxCheck());
				// Two failed checks make two log entries, and the Index of the last one is 2.
				Assert.Equal(2, index);
				Assert.Equal(2, alerts);
				basic.Disconnect();
			}
		}
	}
}
