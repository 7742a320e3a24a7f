/*
 * Checks that tracing set to All makes Evaluate raise DebugTrace lines naming it, and that None
 * stops them.
 */
using System.Collections.Generic;
using FendaLin.Basic;
using Xunit;

namespace FendaLin.Basic.Tests
{
	public class TraceTests
	{
		[Fact]
		public void TraceRaisesDebugTraceWithTheLibrarysLines()
		{
			using (var basic = new BasicNoUIObj())
			{
				basic.Initialize();
				var lines = new List<string>();
				basic.DebugTrace += (s, e) => lines.Add(e.Text);

				basic.Trace(TraceConstants.All);
				basic.Evaluate("x");

				Assert.Contains(lines, l => l.Contains("Evaluate"));
				// Clearing before switching to None means the empty check sees only output raised
				// after tracing was off.
				lines.Clear();
				basic.Trace(TraceConstants.None);
				basic.Evaluate("x");
				Assert.Empty(lines);
				basic.Disconnect();
			}
		}
	}
}
