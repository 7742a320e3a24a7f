using System;
using System.Diagnostics;
using System.Windows.Forms;
using FendaLin.Basic;
using Xunit;

namespace FendaLin.Basic.Tests
{
	/// <summary>The engine's life tied to a host form (AttachToForm with Disconnecting).</summary>
	public class FormTests
	{
		/// <summary>Pumps the form's messages until the condition holds or 5 seconds pass.</summary>
		private static bool PumpUntil(Func<bool> condition)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (!condition() && clock.ElapsedMilliseconds < 5000)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
			return condition();
		}

		[Fact]
		public void ClosingTheFormDisconnectsTheEngine()
		{
			using (Form form = new Form())
			{
				BasicNoUIObj basic = new BasicNoUIObj();
				basic.Initialize();
				int disconnecting = 0, disconnected = 0;
				basic.Disconnecting += (s, e) => disconnecting++;
				basic.Disconnected += (s, e) => disconnected++;
				basic.AttachToForm(form, ManageConstants.Disconnecting);
				form.Show();

				form.Close();

				Assert.True(form.IsDisposed);
				Assert.Equal(1, disconnecting);
				Assert.Equal(1, disconnected);
				Assert.False(basic.IsInitialized());
			}
		}

		[Fact]
		public void AClosePendingOnAnEventWaitsForTheEngine()
		{
			using (Form form = new Form())
			{
				BasicNoUIObj basic = new BasicNoUIObj();
				basic.Initialize();
				bool disconnected = false, visibleAfterClose = false;
				basic.Disconnected += (s, e) => disconnected = true;
				basic.DebugPrint += (s, e) => { form.Close(); visibleAfterClose = form.Visible; };
				basic.AttachToForm(form, ManageConstants.Disconnecting);
				form.Show();

				basic.RunThis("Debug.Print \"close\"");

				// Shutdown was pending inside the event: the close was cancelled, the engine kept.
				Assert.True(visibleAfterClose);
				Assert.False(disconnected);
				Assert.True(basic.IsInitialized());
				// Out of the event, the timer closes the form again and the engine disconnects.
				Assert.True(PumpUntil(() => form.IsDisposed));
				Assert.True(disconnected);
			}
		}

		[Fact]
		public void OnlyTheFormAttachedForDisconnectingDisconnects()
		{
			using (Form first = new Form())
			using (Form second = new Form())
			using (Form other = new Form())
			using (BasicNoUIObj basic = new BasicNoUIObj())
			{
				basic.Initialize();
				basic.AttachToForm(first, ManageConstants.Disconnecting);
				basic.AttachToForm(second, ManageConstants.Disconnecting);
				basic.AttachToForm(other, ManageConstants.ISynchronizeInvoke);
				first.Show();
				other.Show();

				first.Close();
				other.Close();

				Assert.True(basic.IsInitialized());
			}
		}
	}
}
