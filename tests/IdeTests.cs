/*
 * Drives the IDE window object. Properties set after Initialize but before CreateOverlappedWindow
 * are carried into the window when it is created, and afterwards reads and writes go through that
 * window. Sheet and selection members throw until the window exists. The licensed IDE control
 * refuses construction without a key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using FendaLin.Basic;
using Xunit;

namespace FendaLin.Basic.Tests
{
	/// <summary>The IDE window, and the licensed IDE control and its menus.</summary>
	public class IdeTests
	{
		[Fact]
		public void IdeWindowTakesTheHostsFileAndAnswersThroughTheWindow()
		{
			using (var ide = new BasicIdeObj())
			{
				var events = new List<string>();
				ide.Change += (s, e) => events.Add("Change");
				ide.Begin += (s, e) => events.Add("Begin");
				ide.DebugPrint += (s, e) => events.Add("Print " + e.Text);
				ide.End += (s, e) => events.Add("End");
				ide.Disconnected += (s, e) => events.Add("Disconnected");
				ide.Initialize();
				ide.FileName = "a.bas";
				ide.Code = "Sub Main\nEnd Sub";
				ide.Left = 10; ide.Top = 20; ide.Width = 300; ide.Height = 200;
				ide.TabWidth = 3;
				ide.CreateOverlappedWindow();

				Assert.True(ide.IsHandleCreated);
				// Creating the window with the preset code raises Change and no other recorded
				// event.
				Assert.Equal(new[] { "Change" }, events);
				Assert.Equal("a.bas", ide.FileName);
				Assert.Equal("Sub Main\nEnd Sub", ide.Code);
				Assert.Equal(new[] { 10, 20, 300, 200, 3 }, new[] { ide.Left, ide.Top, ide.Width, ide.Height, ide.TabWidth });
				Assert.True(ide.Visible);

				ide.Caption = "Macro";
				ide.SelStart = 2;
				ide.SelText = "ub";
				ide.HighlightComment = Color.Orange;
				ide.FileMRU = new[] { "x.bas", "y.bas", "z.bas", "w.bas" };
				ide.Width = 500;
				ide.Visible = false;
				Assert.Equal("Macro", ide.Caption);
				Assert.Equal(2, ide.SelStart);
				Assert.Equal("ub", ide.SelText);
				Assert.Equal(Color.Orange.ToArgb(), ide.HighlightComment.ToArgb());
				Assert.Equal(new[] { "x.bas", "y.bas", "z.bas", "w.bas" }, ide.FileMRU);
				Assert.Equal(new[] { 10, 500 }, new[] { ide.Left, ide.Width });
				Assert.False(ide.Visible);

				// A second file opens a second sheet; a selected sheet answers the next sheet call only.
				ide.FileName = "b.bas";
				// Setting a new FileName opened sheet 2 and made it active, while a.bas is still
				// found as sheet 1, so sheet numbers start at 1.
				Assert.Equal(new[] { 2, 2, 1 }, new[] { ide.SheetCount, ide.ActiveSheet, ide.FindSheet("a.bas") });
				Assert.True(ide.SelectSheet(1));
				Assert.Equal("a.bas", ide.FileName);
				Assert.Equal("b.bas", ide.FileName);
				// SelectSheet refuses 3 because only two sheets are open. Closing sheet 1 then
				// leaves b.bas as sheet 1, the only and active one.
				Assert.False(ide.SelectSheet(3));
				Assert.True(ide.CloseSheet(1));
				Assert.Equal(new[] { 1, 1, 1 }, new[] { ide.SheetCount, ide.ActiveSheet, ide.FindSheet("b.bas") });

				Assert.True(ide.IsMenuCommandEnabled(CommandConstants.EditCopy));
				Assert.True(ide.ExecuteMenuCommand(CommandConstants.EditCopy));
				ide.Enabled = false;
				Assert.False(ide.IsMenuCommandEnabled(CommandConstants.EditCopy));
				Assert.False(ide.ExecuteMenuCommand(CommandConstants.EditCopy));

				events.Clear();
				ide.RunThis("Debug.Print \"hi\"");
				Assert.Equal(new[] { "Begin", "Print hi", "End" }, events);

				Assert.True(ide.Disconnect());
				Assert.Contains("Disconnected", events);
			}
		}

		[Fact]
		public void IdeCallsThatNeedTheWindowFailBeforeItExists()
		{
			using (var ide = new BasicIdeObj())
			{
				// Before Initialize even window creation is refused. After Initialize, sheet and
				// selection members still fail until the window exists, and the message names the
				// property and whether it was a get or a set.
				Assert.Equal("Basic Object has not been initialized.",
					Assert.Throws<ApplicationException>(() => ide.CreateOverlappedWindow()).Message);
				ide.Initialize();
				Assert.Equal("SheetCount Property get is not supported.",
					Assert.Throws<ApplicationException>(() => ide.SheetCount).Message);
				Assert.Equal("SelStart Property set is not supported.",
					Assert.Throws<ApplicationException>(() => ide.SelStart = 1).Message);
			}
		}

		[Fact]
		public void MruLimitSetBeforeTheWindowAppliesToTheListTheWindowGets()
		{
			using (var ide = new BasicIdeObj())
			{
				ide.Initialize();
				ide.FileMRULimit = 6;
				ide.FileMRU = new[] { "a.bas", "b.bas", "c.bas", "d.bas" };
				ide.CreateOverlappedWindow();
				// With a limit of 6 set before the window existed, the four names are padded with
				// empty strings to six, and a later one-name list is padded the same way.
				Assert.Equal(new[] { "a.bas", "b.bas", "c.bas", "d.bas", "", "" }, ide.FileMRU);
				ide.FileMRU = new[] { "e.bas" };
				Assert.Equal(new[] { "e.bas", "", "", "", "", "" }, ide.FileMRU);
			}
		}

		[Fact]
		public void IdeControlWithoutLicenceKeyIsRefused()
		{
			// Merely constructing the control without a licence key throws LicenseException, so no
			// member of it can be reached.
			Assert.Contains("(Error=28", Assert.Throws<LicenseException>(() => new BasicIdeCtl()).Message);
		}
	}
}
