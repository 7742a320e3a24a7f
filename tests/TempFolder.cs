using System;
using System.IO;

namespace FendaLin.Basic.Tests
{
	/// <summary>A folder of the test's own, made before each test and deleted after it.</summary>
	public abstract class TempFolder : IDisposable
	{
		protected readonly string dir = Path.Combine(Path.GetTempPath(), "FendaLinTests-" + Guid.NewGuid().ToString("N"));

		protected TempFolder()
		{
			Directory.CreateDirectory(dir);
		}

		public void Dispose()
		{
			Directory.Delete(dir, true);
		}
	}
}
