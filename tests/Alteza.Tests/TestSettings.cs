/*
 * Gives each test its own settings file in a new temporary folder, which Dispose deletes. Because
 * ApplicationSettings.FilePath is static and shared by all tests, the assembly turns off parallel
 * test runs.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Alteza.Tests
{
	/// <summary>Points the program's settings file at a new temporary file for one test.</summary>
	public sealed class TestSettings : IDisposable
	{
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "alteza-test-" + Guid.NewGuid().ToString("N"));

		public TestSettings(params string[] lines)
		{
			Directory.CreateDirectory(Folder);
			ApplicationSettings.FilePath = Path.Combine(Folder, "settings.txt");
			File.WriteAllLines(ApplicationSettings.FilePath, lines);
		}

		public string File_(string name)
		{
			return Path.Combine(Folder, name);
		}

		public void Dispose()
		{
			Directory.Delete(Folder, true);
		}
	}
}
