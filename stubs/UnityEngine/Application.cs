// Stand-in for Unity's Application, Screen, SystemInfo and Debug (UnityEngine): settings come from environment variables, output goes to the console.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, Unknown, Hungarian
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }

	public static class Application
	{
		static string dataPath;
		static NetworkReachability? reachability;
		static SystemLanguage? language;

		public static List<string> OpenedURLs = new List<string>();
		public static int targetFrameRate = -1;
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";

		// BLACKJACK_DATA, else ~/.blackjack; made if missing.
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
				{
					dataPath = Environment.GetEnvironmentVariable("BLACKJACK_DATA");
					if (string.IsNullOrEmpty(dataPath))
						dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".blackjack");
					Directory.CreateDirectory(dataPath);
				}
				return dataPath;
			}
		}

		// BLACKJACK_REACHABILITY, else ReachableViaLocalAreaNetwork.
		public static NetworkReachability internetReachability
		{
			get
			{
				if (reachability == null) reachability = Setting("BLACKJACK_REACHABILITY", NetworkReachability.ReachableViaLocalAreaNetwork);
				return reachability.Value;
			}
		}

		// BLACKJACK_LANGUAGE, else English.
		public static SystemLanguage systemLanguage
		{
			get
			{
				if (language == null) language = Setting("BLACKJACK_LANGUAGE", SystemLanguage.English);
				return language.Value;
			}
		}

		static T Setting<T>(string variable, T fallback) where T : struct
		{
			T value;
			string text = Environment.GetEnvironmentVariable(variable);
			return !string.IsNullOrEmpty(text) && Enum.TryParse(text, true, out value) ? value : fallback;
		}

		// No browser: prints the URL and keeps it in OpenedURLs.
		public static void OpenURL(string url)
		{
			Console.WriteLine("[OpenURL] " + url);
			OpenedURLs.Add(url);
		}

		// Takes effect at the end of the frame (at once when no frame is running).
		public static void LoadLevel(int index) { Engine.RequestLevel(index); }

		internal static void ResetState()
		{
			dataPath = null;
			reachability = null;
			language = null;
			OpenedURLs.Clear();
			targetFrameRate = -1;
			loadedLevel = 0;
			loadedLevelName = "";
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Settable fields that start at 960 by 640, while Unity's Screen.width and Screen.height
		/// are read-only and report the real window size.
		/// </summary>
		public static int width = 960;
		public static int height = 640;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;

		internal static void ResetState()
		{
			width = 960;
			height = 640;
			orientation = ScreenOrientation.LandscapeLeft;
		}
	}

	public static class SystemInfo
	{
		static string id;

		// Made once and kept in device_id.txt beside the PlayerPrefs file.
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (id != null) return id;
				string path = Path.Combine(Application.persistentDataPath, "device_id.txt");
				if (File.Exists(path)) id = File.ReadAllText(path).Trim();
				if (string.IsNullOrEmpty(id))
				{
					// A random GUID, where Unity reads an identifier tied to the device; removing
					// the file gives a new one.
					id = Guid.NewGuid().ToString("N");
					File.WriteAllText(path, id);
				}
				return id;
			}
		}

		internal static void ResetState() { id = null; }
	}

	public static class Debug
	{
		/// <summary>
		/// Each writes one prefixed line to standard output, with no context overload or stack
		/// trace as in Unity's Debug.
		/// </summary>
		public static void Log(object message) { Console.WriteLine("[Log] " + message); }
		public static void LogWarning(object message) { Console.WriteLine("[Warning] " + message); }
		public static void LogError(object message) { Console.WriteLine("[Error] " + message); }
	}
}
