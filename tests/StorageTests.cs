/*
 * Checks where script code is read from and written to. Plain files are used when no
 * IVirtualFileSystem is set, and the store once one is assigned. Names the host handles itself go
 * to the ReadMacro, WriteMacro, GetMacroCaption and MapMacroName events instead. Code the engine
 * wrote stays cached until SetMacroStale, and setting Code with no FileName raises an error
 * instead of writing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FendaLin.Basic;
using FendaLin.Basic.Classic;
using Xunit;

namespace FendaLin.Basic.Tests
{
	/// <summary>Keep scripts in storage.</summary>
	public class StorageTests : TempFolder
	{
		/// <summary>
		/// In-memory IVirtualFileSystem keyed by script path. Combine ignores the base path, so
		/// names reach Files unchanged, and Read throws KeyNotFoundException for a name never
		/// written.
		/// </summary>
		private class Store : IVirtualFileSystem
		{
			public Dictionary<string, string> Files = new Dictionary<string, string>();
			public string Combine(string baseScriptPath, string name) { return name; }
			public string GetCaption(string scriptPath) { return "caption of " + scriptPath; }
			public void Delete(string scriptPath) { Files.Remove(scriptPath); }
			public bool Exists(string scriptPath) { return Files.ContainsKey(scriptPath); }
			public DateTime GetTimeStamp(string scriptPath) { return DateTime.MinValue; }
			public string Read(string scriptPath) { return Files[scriptPath]; }
			public void Write(string scriptPath, string text) { Files[scriptPath] = text; }
		}

		[Fact]
		public void CodeGoesToDiskWithoutAStore()
		{
			string file = Path.Combine(dir, "main.bas");
			string other = Path.Combine(dir, "other.bas");
			File.WriteAllText(other, "Sub Main\nEnd Sub\n");
			using (BasicNoUIObj basic = new BasicNoUIObj())
			{
				basic.Initialize();
				basic.FileName = file;
				basic.Code = "Sub Main\nEnd Sub\n";
				Assert.Equal(file, basic.FileName);
				Assert.Equal("Sub Main\nEnd Sub\n", basic.Code);
				// Setting Code with a disk path writes the text to that file exactly as given,
				// with no EOF character added.
				Assert.Equal("Sub Main\nEnd Sub\n", File.ReadAllText(file));
				// A file read from disk ends with the EOF character.
				Assert.Equal("Sub Main\nEnd Sub\n\u001a", basic.MacroCode(other));
				Assert.True(basic.SyntaxCheck());
				basic.Disconnect();
			}
		}

		[Fact]
		public void StoreTakesReadsWritesAndCaptions()
		{
			Store store = new Store();
			store.Files["lib.bas"] = "old";
			using (BasicNoUIObj basic = new BasicNoUIObj())
			{
				basic.Initialize();
				basic.VirtualFileSystem = store;
				Assert.Same(store, basic.VirtualFileSystem);
				basic.FileName = "main.bas";
				basic.Code = "new";
				Assert.Equal("new", store.Files["main.bas"]);
				// The part after '>' names the file; a trailing "/" and eight hex digits is a checksum.
				Assert.Equal("old", basic.MacroCode("host>lib.bas/0123abcd"));
				Assert.Equal("caption of lib.bas", basic.MacroCaption("lib.bas"));
				// The engine keeps the code it wrote until it is marked stale.
				store.Files["main.bas"] = "changed";
				Assert.Equal("new", basic.MacroCode("main.bas"));
				basic.SetMacroStale("main.bas");
				Assert.Equal("changed", basic.MacroCode("main.bas"));
				basic.Disconnect();
			}
		}

		[Fact]
		public void EventsTakeQuestionAndStarNames()
		{
			Store store = new Store();
			using (BasicNoUIObj basic = new BasicNoUIObj())
			{
				List<string> written = new List<string>();
				// Names beginning with '?', or with '*' after the '>', go to these events and
				// never to the store, as the empty Files at the end shows. The handler supplies
				// code only for ?memo and must clear Cancel for that code to be used.
				basic.ReadMacro += (s, e) => { if (e.FileName == "?memo") { e.Code = "memo code"; e.Cancel = false; } };
				basic.WriteMacro += (s, e) => written.Add(e.FileName + "=" + e.Code);
				basic.GetMacroCaption += (s, e) => e.Caption = "event " + e.Caption;
				basic.Initialize();
				basic.VirtualFileSystem = store;
				Assert.Equal("memo code", basic.MacroCode("?memo"));
				// Left cancelled, the event gives no code.
				Assert.Null(basic.MacroCode("?other"));
				basic.FileName = "?memo";
				basic.Code = "a";
				basic.FileName = "lib>*memo";
				basic.Code = "b";
				Assert.Equal(new[] { "?memo=a", "lib>*memo=b" }, written);
				Assert.Empty(store.Files);
				// GetMacroCaption receives a default caption in e.Caption and may rewrite it. Here
				// the default for *memo is the name itself.
				Assert.Equal("event *memo", basic.MacroCaption("*memo"));
				basic.Disconnect();
			}
		}

		[Fact]
		public void MapMacroNameMapsUsedModules()
		{
			Store store = new Store();
			store.Files["main.bas"] = "'#Uses \"util.bas\"\n";
			using (BasicNoUIObj basic = new BasicNoUIObj())
			{
				string baseName = null;
				// MapMacroName is raised for the name in the '#Uses line, with BaseName set to the
				// module that uses it. The FileName the handler leaves is what Uses then reports.
				basic.MapMacroName += (s, e) => { baseName = e.BaseName; e.FileName = "lib/" + e.FileName; };
				basic.Initialize();
				basic.VirtualFileSystem = store;
				using (Module module = basic.ModuleInstance("main.bas", false))
					Assert.Equal(new[] { "lib/util.bas" }, module.Uses);
				Assert.Equal("main.bas", baseName);
				basic.Disconnect();
			}
		}

		[Fact]
		public void CodeWithoutFileNameIsAnError()
		{
			using (BasicNoUIObj basic = new BasicNoUIObj())
			{
				int alerts = 0;
				basic.ErrorAlert += (s, e) => alerts++;
				basic.Initialize();
				// With no FileName set, writing Code has no target. It fails through ErrorAlert
				// with the WriteMacro message rather than by throwing.
				basic.Code = "Sub Main\nEnd Sub\n";
				Assert.Equal(1, alerts);
				Assert.Equal("Invalid WriteMacro file name.", basic.Error.Text);
				basic.Disconnect();
			}
		}
	}
}
