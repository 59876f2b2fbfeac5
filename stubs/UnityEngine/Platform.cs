// Engine stand-in, not Unity: the platform, screen, time, input, saved preferences and log, as the host
// program sets them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsPlayer, Android }

	public enum KeyCode { Escape, P }

	public enum TouchPhase { Began, Moved, Ended, Canceled }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Application
	{
		public static RuntimePlatform platform;
		public static int targetFrameRate = -1;
	}

	public static class Screen
	{
		public static int width = 540, height = 960, sleepTimeout;
	}

	public static class Time
	{
		public static float deltaTime;
	}

	public struct Touch
	{
		public int fingerId;
		public TouchPhase phase;
		public Vector2 position, deltaPosition;
	}

	/// <summary>The host's input for the current frame.</summary>
	public static class Input
	{
		internal static bool fire1;
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; internal set; }
		public static Touch[] touches { get; internal set; }

		public static int touchCount { get { return touches.Length; } }
		public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && fire1; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

		internal static void Clear()
		{
			fire1 = false;
			keys.Clear();
			touches = new Touch[0];
		}

		static Input()
		{
			Clear();
		}
	}

	/// <summary>Kept in memory, and written to the host's file (if it names one) on each Set.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string file;

		/// <summary>Host: keep the preferences in this file (loading what it holds), or with null in memory only, starting empty.</summary>
		public static void UseFile(string path)
		{
			file = path;
			values = new Dictionary<string, string>();
			if (path != null && File.Exists(path))
			{
				foreach (string line in File.ReadAllLines(path))
					values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
			}
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static int GetInt(string key) { return HasKey(key) ? int.Parse(values[key], CultureInfo.InvariantCulture) : 0; }
		public static float GetFloat(string key) { return HasKey(key) ? float.Parse(values[key], CultureInfo.InvariantCulture) : 0; }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }

		static void Set(string key, string value)
		{
			values[key] = value;
			if (file != null)
				File.WriteAllLines(file, values.Select(pair => pair.Key + "=" + pair.Value));
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}
}
