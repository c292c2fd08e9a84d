using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace FileHandling
{
	/// <summary>
	/// Saved progress as "key=value" lines in a text file in the game's save folder. A value set is
	/// kept until Flush writes it; a key never saved reads as the default.
	/// </summary>
	public static class FileIO
	{
		static readonly Dictionary<string, int> unsaved = new Dictionary<string, int>();

		static string SaveFile => Path.Combine(Application.persistentDataPath, "save.txt");

		static Dictionary<string, int> Saved()
		{
			if (!File.Exists(SaveFile))
			{
				return new Dictionary<string, int>();
			}
			return File.ReadAllLines(SaveFile).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]));
		}

		public static int GetInt(string key, int defaultValue)
		{
			if (unsaved.TryGetValue(key, out int value) || Saved().TryGetValue(key, out value))
			{
				return value;
			}
			return defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			unsaved[key] = value;
		}

		public static void Flush()
		{
			var values = Saved();
			foreach (var pair in unsaved)
			{
				values[pair.Key] = pair.Value;
			}
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(SaveFile, values.Select(pair => pair.Key + "=" + pair.Value));
			unsaved.Clear();
		}
	}
}
