/*
 * Checks that a value assigned by name reads back through Evaluate and EvaluateVariant.
 * EvaluateObject wraps that value in a ComObject but gives null for a name never assigned.
 * Evaluating before Initialize throws ApplicationException.
 */
using System;
using FendaLin.Basic;
using Xunit;

namespace FendaLin.Basic.Tests
{
	/// <summary>Evaluate and assign.</summary>
	public class EvaluateTests
	{
		[Fact]
		public void AssignedValueComesBack()
		{
			using (BasicNoUIObj basic = new BasicNoUIObj())
			{
				basic.Initialize();
				basic.Assign("x", "5");
				Assert.Equal("5", basic.Evaluate("x"));
				Assert.Equal("5", basic.EvaluateVariant("x"));
				Assert.IsType<ComObject>(basic.EvaluateObject("x"));
				// No object: no ComObject either.
				Assert.Null(basic.EvaluateObject("y"));
				basic.Disconnect();
			}
		}

		[Fact]
		public void EvaluateBeforeInitializeIsRefused()
		{
			using (BasicNoUIObj basic = new BasicNoUIObj())
			{
				ApplicationException e = Assert.Throws<ApplicationException>(() => basic.Evaluate("x"));
				Assert.StartsWith("Basic Object has not been initialized.", e.Message);
			}
		}
	}
}
