/*
 * Checks the engine's lifetime as a component. A headless engine shuts down with EventResultOk;
 * Disconnect then raises Disconnecting, Disconnected and Disposed in that order and leaves it
 * uninitialized. An engine never initialized but created in a Container is disposed when the
 * container is.
 */
using System.Collections.Generic;
using System.ComponentModel;
using FendaLin.Basic;
using Xunit;

namespace FendaLin.Basic.Tests
{
	public class HostTests
	{
		[Fact]
		public void HeadlessEngineStartsShutsDownAndDisconnects()
		{
			var basic = new BasicNoUIObj();
			var seen = new List<string>();
			basic.Disconnecting += (s, e) => seen.Add("Disconnecting");
			basic.Disconnected += (s, e) => seen.Add("Disconnected");
			basic.Disposed += (s, e) => seen.Add("Disposed");

			basic.Initialize();
			Assert.True(basic.IsInitialized());
			Assert.Equal((int)EventReturnConstants.EventResultOk, basic.Shutdown());

			Assert.True(basic.Disconnect());
			Assert.Equal(new[] { "Disconnecting", "Disconnected", "Disposed" }, seen);
			Assert.False(basic.IsInitialized());
		}

		[Fact]
		public void ComponentOfAContainerIsDisposedUninitialized()
		{
			var container = new Container();
			var basic = new BasicNoUIObj(container);
			bool disposed = false;
			basic.Disposed += (s, e) => disposed = true;
			container.Dispose();
			Assert.True(disposed);
		}
	}
}
