/*
 * Checks that, with Synchronized on, SendAppSyncMessage and Synchronize come back as
 * ReceivedAppSyncMessage and Synchronizing before the calls return. Turning on SynchronizedEdit
 * keeps Synchronized on. No event is raised before Initialize or while Synchronized is off.
 */
using System;
using System.Collections.Generic;
using FendaLin.Basic;
using Xunit;

namespace FendaLin.Basic.Tests
{
	/// <summary>App sync messages and synchronising between instances.</summary>
	public class SyncTests
	{
		[Fact]
		public void MessagesAndActionsComeBackAsEvents()
		{
			using (BasicNoUIObj basic = new BasicNoUIObj())
			{
				basic.Initialize();
				List<string> seen = new List<string>();
				// Each event argument carries the data and id given to the matching call, so the
				// recorded strings show both arrived unchanged and in call order.
				basic.ReceivedAppSyncMessage += (s, e) => seen.Add("message " + e.Data + " " + e.Id);
				basic.Synchronizing += (s, e) => seen.Add("action " + e.Param + " " + e.Id);

				basic.Synchronized = true;
				Assert.True(basic.Synchronized);
				basic.SendAppSyncMessage("hello", 7);
				basic.Synchronize("sheet", 3);

				Assert.Equal(new[] { "message hello 7", "action sheet 3" }, seen);

				basic.SynchronizedEdit = true;
				Assert.True(basic.Synchronized);
				Assert.True(basic.SynchronizedEdit);
			}
		}

		[Fact]
		public void NothingIsSynchronisedUnlessSynchronized()
		{
			using (BasicNoUIObj basic = new BasicNoUIObj())
			{
				List<string> seen = new List<string>();
				basic.ReceivedAppSyncMessage += (s, e) => seen.Add(e.Data);
				basic.Synchronizing += (s, e) => seen.Add(e.Param);

				// Before Initialize there is no engine to reach: nothing happens, nothing throws.
				Assert.False(basic.Synchronized);
				basic.SendAppSyncMessage("early", 1);
				basic.Synchronize("early", 1);

				basic.Initialize();
				basic.Synchronized = false;
				basic.Synchronize("off", 2);

				Assert.Empty(seen);
			}
		}
	}
}
