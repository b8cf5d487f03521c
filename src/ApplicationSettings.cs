using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The program's settings, kept between runs in a plain text file of "key=value" lines. A key
/// may repeat (one "Device" line per configured device).
/// </summary>
public class ApplicationSettings
{
	/// <summary>The settings file; by default in the user's application data folder.</summary>
	public static string FilePath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Alteza"), "settings.txt");

	private readonly List<KeyValuePair<string, string>> entries = new List<KeyValuePair<string, string>>();

	public ApplicationSettings()
	{
		if (!File.Exists(FilePath))
			return;
		foreach (string line in File.ReadAllLines(FilePath))
		{
			int eq = line.IndexOf('=');
			if (eq > 0)
				entries.Add(new KeyValuePair<string, string>(line.Substring(0, eq), line.Substring(eq + 1)));
		}
	}

	/// <summary>Folder of the real-time KML files; null: the temp folder.</summary>
	public string GoogleEarthRealTimeDir
	{
		get { return Get("GoogleEarthRealTimeDir"); }
	}

	public string Get(string key)
	{
		List<string> all = GetAll(key);
		return all.Count > 0 ? all[0] : null;
	}

	public List<string> GetAll(string key)
	{
		List<string> values = new List<string>();
		foreach (KeyValuePair<string, string> e in entries)
			if (e.Key == key)
				values.Add(e.Value);
		return values;
	}

	/// <summary>Replaces every value of key by the given ones.</summary>
	public void Set(string key, params string[] values)
	{
		entries.RemoveAll(e => e.Key == key);
		foreach (string v in values)
			entries.Add(new KeyValuePair<string, string>(key, v));
	}

	public void Save()
	{
		Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
		List<string> lines = new List<string>();
		foreach (KeyValuePair<string, string> e in entries)
			lines.Add(e.Key + "=" + e.Value);
		File.WriteAllLines(FilePath, lines.ToArray());
	}
}
