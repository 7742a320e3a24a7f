/*
 * Exercises Util's static helpers: Base64 and password round trips through the engine, the
 * IgnoreDialogs flag, how bad input is reported, JSON parsing into dynamic objects, and where the
 * engine is loaded from. Most tests call InitializeNetHelper before using the engine. The DllDir
 * test copies the library and this test assembly into a temporary folder, then runs FreshDomain
 * inside separate AppDomains based there, each given a different DllDir.
 */
using System;
using System.IO;
using FendaLin.Basic;
using Microsoft.Win32;
using Newtonsoft.Json;
using Xunit;

namespace FendaLin.Basic.Tests
{
	/// <summary>Runs Util in a domain of its own, where no engine has been loaded yet.</summary>
	public class FreshDomain : MarshalByRefObject
	{
		/// <summary>
		/// Setting DllDir before InitializeNetHelper decides where this domain looks for the
		/// engine; a load failure is returned as its message rather than thrown back across the
		/// domain boundary.
		/// </summary>
		public string Load(string dllDir)
		{
			Util.DllDir = dllDir;
			try
			{
				Util.InitializeNetHelper();
				return Util.Encode64("x");
			}
			catch (ApplicationException e)
			{
				return e.Message;
			}
		}
	}

	/// <summary>The static utilities.</summary>
	public class UtilTests
	{
		private const string Text = "Grüße, world";

		[Fact]
		public void TextRoundTripsThroughTheEngine()
		{
			Util.InitializeNetHelper();

			string encoded = Util.Encode64(Text);
			Assert.NotEqual(Text, encoded);
			Assert.Equal(Text, Util.Decode64(encoded));

			string encrypted = Util.Encrypt64("secret", Text);
			Assert.NotEqual(encoded, encrypted);
			Assert.Equal(Text, Util.Decrypt64("secret", encrypted));

			// Setting the shared static flag back to false leaves it as the other tests expect.
			Util.IgnoreDialogs = true;
			Assert.True(Util.IgnoreDialogs);
			Util.IgnoreDialogs = false;
			Assert.False(Util.IgnoreDialogs);
		}

		[Fact]
		public void AWrongPasswordOrBadTextDoesNotDecrypt()
		{
			Util.InitializeNetHelper();
			string encrypted = Util.Encrypt64("secret", Text);

			string wrong;
			// A wrong password may either throw or yield other text; catching the exception and
			// comparing its message treats both outcomes as not decrypting.
			try { wrong = Util.Decrypt64("Secret", encrypted); }
			catch (ApplicationException e) { wrong = e.Message; }
			Assert.NotEqual(Text, wrong);

			ApplicationException failed = Assert.Throws<ApplicationException>(() => Util.Decrypt64("secret", "not base 64!"));
			Assert.Equal("Decrypt64 failed.", failed.Message);
			// Unlike Decrypt64, which throws, Decode64 reports input that is not Base64 by
			// returning null.
			Assert.Null(Util.Decode64("not base 64!"));
		}

		[Fact]
		public void ParseJsonGivesDynamicObjectsAndArrays()
		{
			dynamic obj = Util.ParseJson("{\"name\": \"basic\", \"size\": 3}");
			Assert.Equal("basic", (string)obj.name);
			Assert.Equal(3, (int)obj.size);

			dynamic array = Util.ParseJson("[1, \"two\"]");
			Assert.Equal(2, (int)array.Count);
			Assert.Equal("two", (string)array[1]);

			// Truncated JSON surfaces as some JsonException subtype, hence ThrowsAny.
			Assert.ThrowsAny<JsonException>(() => Util.ParseJson("{\"name\": "));
		}

		/// <summary>
		/// DllDir counts when the engine is first loaded, which in this process has happened, so a
		/// fresh domain loads a copy of the library from a folder without the engine.
		/// </summary>
		[Fact]
		public void TheEngineIsLoadedFromDllDir()
		{
			Util.InitializeNetHelper();
			string bin = Path.GetDirectoryName(typeof(Util).Assembly.Location);
			string library = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dlldir-" + Guid.NewGuid().ToString("N"))).FullName;
			string empty = Directory.CreateDirectory(Path.Combine(library, "empty")).FullName;
			// The test assembly is copied too, because the fresh domain resolves assemblies from
			// this folder and must create FreshDomain there.
			foreach (string file in new[] { "FendaLin.Basic.dll", "FendaLin.Basic.dll.config", "libwin32standin.so", "FendaLin.Basic.Tests.dll" })
				File.Copy(Path.Combine(bin, file), Path.Combine(library, file));
			try
			{
				// The build folder holds the engine, so encoding succeeds; the empty folder makes
				// loading fail with a message naming it.
				Assert.Equal("eA==", InFreshDomain(library, bin));
				Assert.StartsWith("Can't find ww10_64.dll in " + empty, InFreshDomain(library, empty));

				// "@key\value" reads the folder from the registry; a machine-wide entry counts too.
				using (RegistryKey key = Registry.LocalMachine.CreateSubKey("@" + Path.GetFileName(library)))
					key.SetValue("Dir", empty);
				Assert.StartsWith("Can't find ww10_64.dll in " + empty, InFreshDomain(library, "@" + Path.GetFileName(library) + "\\Dir"));
			}
			finally
			{
				// Passing false keeps the cleanup from throwing when the key was never created.
				Registry.LocalMachine.DeleteSubKeyTree("@" + Path.GetFileName(library), false);
				Directory.Delete(library, true);
			}
		}

		private static string InFreshDomain(string applicationBase, string dllDir)
		{
			// ApplicationBase points the new domain's assembly lookup at the copied folder.
			AppDomain domain = AppDomain.CreateDomain("DllDir", null, new AppDomainSetup { ApplicationBase = applicationBase });
			try
			{
				FreshDomain fresh = (FreshDomain)domain.CreateInstanceAndUnwrap(typeof(FreshDomain).Assembly.FullName, typeof(FreshDomain).FullName);
				return fresh.Load(dllDir);
			}
			finally
			{
				// Unloading after each call means the next call gets another domain where no
				// engine has been loaded.
				AppDomain.Unload(domain);
			}
		}
	}
}
