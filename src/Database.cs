/*
 * Saved settings live as string key/value pairs in a dictionary that the static constructor fills
 * from disk the first time the class is used. The typed Load/Save pairs convert through loadBool,
 * loadInt and save, so a Save call only changes memory. Nothing is written until SaveToDisk
 * rewrites the whole file, and calling Load drops any changes that were not saved.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The saved settings. They are kept in memory; SaveToDisk writes them to one file under
/// Application.persistentDataPath, which is read back at the next start.
/// </summary>
public static class Database
{
	private const string FILE_NAME = "settings.txt";

	private static Dictionary<string, string> values = new Dictionary<string, string>();

	/// <summary>
	/// Runs once, before any member is first used, so every Load... call already sees the values in
	/// the file.
	/// </summary>
	static Database()
	{
		Load();
	}

	private static string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
	}

	/// <summary>
	/// Reads the saved file, one "key=value" a line, as at start.
	/// </summary>
	public static void Load()
	{
		values.Clear();
		if (File.Exists(FilePath))
		{
			foreach (string line in File.ReadAllLines(FilePath))
			{
				// Splits at the first '=', so a value may contain '=' but a key cannot. For
				// example, "a=b=c" gives key "a" and value "b=c". A line with no '=', or one that
				// starts with '=', is skipped, and if a key repeats, its last value wins.
				int separator = line.IndexOf('=');
				if (separator > 0)
				{
					values[line.Substring(0, separator)] = line.Substring(separator + 1);
				}
			}
		}
	}

	public static void SaveToDisk()
	{
		// File.WriteAllLines throws when the folder is missing, so the folder is created first.
		Directory.CreateDirectory(Application.persistentDataPath);
		var lines = new List<string>();
		foreach (var pair in values)
		{
			lines.Add(pair.Key + "=" + pair.Value);
		}
		File.WriteAllLines(FilePath, lines);
	}

	private static bool loadBool(string key, bool defaultValue)
	{
		string value;
		// A stored value that bool.Parse cannot read throws FormatException instead of falling
		// back to the default.
		return values.TryGetValue(key, out value) ? bool.Parse(value) : defaultValue;
	}

	private static int loadInt(string key)
	{
		string value;
		return values.TryGetValue(key, out value) ? int.Parse(value) : 0;
	}

	private static void save(string key, object value)
	{
		// A bool is stored as "True" or "False", which bool.Parse reads back without regard to
		// case. An int key that was never saved reads as 0.
		values[key] = value.ToString();
	}

	public static bool LoadSound() { return loadBool("Sound", true); }
	public static void SaveSound(bool sound) { save("Sound", sound); }

	public static bool LoadNoAds() { return loadBool("NoAds", false); }

	public static bool IsFirstRaceDone() { return loadBool("FirstRaceDone", false); }

	public static int LoadPlayerConnectionAttemps() { return loadInt("PlayerConnectionAttemps"); }
	public static void SavePlayerConnectionAttemps(int attemps) { save("PlayerConnectionAttemps", attemps); }

	public static bool LoadPlayerConnected() { return loadBool("PlayerConnected", false); }
	public static void SavePlayerConnected(bool connected) { save("PlayerConnected", connected); }

	public static bool LoadShowingLeaderboard() { return loadBool("ShowingLeaderboard", false); }
	public static void SaveShowingLeaderboard(bool showing) { save("ShowingLeaderboard", showing); }

	public static int LoadHighscore() { return loadInt("Highscore"); }
	public static void SaveHighscore(int highscore) { save("Highscore", highscore); }
}
