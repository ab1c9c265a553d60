// Stands in for the Unity engine's runtime services: time, input, preferences, resources, the log
// and coroutine yields.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1;
		public static int frameCount { get; internal set; }
	}

	public static class Input
	{
		public static bool GetKeyDown(string name) { return Engine.keysDown.Contains(name); }
	}

	public static class PlayerPrefs
	{
		internal static SortedDictionary<string, string> prefs = new SortedDictionary<string, string>();

		public static void SetFloat(string key, float value) { prefs[key] = value.ToString(CultureInfo.InvariantCulture); }

		// Writes every preference beside the running program, one "key value" line each.
		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pref in prefs)
				lines.Add(pref.Key + " " + pref.Value);
			File.WriteAllLines(Path.Combine(System.AppContext.BaseDirectory, "PlayerPrefs.txt"), lines);
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		// An asset the host registered under the path, else the text of Resources/<path>.* beside
		// the running program, else null.
		public static Object Load(string path)
		{
			Object asset;
			if (Engine.assets.TryGetValue(path, out asset))
				return asset;
			string folder = Path.Combine(System.AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*") : new string[0];
			if (files.Length == 0)
				return null;
			TextAsset text = new TextAsset();
			text.name = Path.GetFileName(path);
			text.text = File.ReadAllText(files[0]);
			return text;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { System.Console.WriteLine(message); }
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Coroutine { }
}
