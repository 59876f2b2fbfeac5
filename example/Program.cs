// The host's part, in place of Unity's player: starts the game on the engine stand-in, reads typed commands
// as input, runs frames of 1/60 s of game time and prints the screen as text.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Parses the options, loads the scene, then runs one typed command per line until the input
	/// ends or a line reads "quit".
	/// </summary>
	public static void Main(string[] args)
	{
		bool touch = false, dev = false;
		// Set first, so that a later --prefs replaces it.
		PlayerPrefs.UseFile(null);
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "--touch": touch = true; break;
				case "--dev": dev = true; break;
				// Options that take a value read the next argument through ++i, so a missing value
				// throws; an unknown option prints a message and exits before anything loads.
				case "--seed": UnityEngine.Random.seed = int.Parse(args[++i]); break;
				case "--prefs": PlayerPrefs.UseFile(args[++i]); break;
				case "--ntp": EnvironmentManager.ntpServer = args[++i]; break;
				default: Console.WriteLine("unknown option: " + args[i]); return;
			}
		}
		GameScene.Load(touch, dev);

		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			switch (words[0])
			{
				case "wait":
					// "wait N" runs N frames, 1 when N is left out and none for 0; continue skips
					// the extra frame at the end of the loop.
					for (int i = words.Length > 1 ? int.Parse(words[1]) : 1; i > 0; i--)
						Host.Frame(GameScene.FrameTime);
					continue;
				// Commands that break run exactly one frame afterwards; those that continue run
				// none.
				case "click": Host.Click(new Vector3(Number(words[1]), Number(words[2]), 0)); break;
				case "touch":
					// Reads "touch id phase x y [dx dy]" with the phase written as a TouchPhase
					// name, such as "touch 0 Began 270 480"; without both deltas the delta is
					// zero.
					Host.Touch(new Touch { fingerId = int.Parse(words[1]), phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), words[2]), position = new Vector2(Number(words[3]), Number(words[4])),
						deltaPosition = words.Length > 6 ? new Vector2(Number(words[5]), Number(words[6])) : Vector2.zero });
					break;
				case "key": Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); break;
				case "press":
					if (words[1].StartsWith("#"))
						Host.Press(int.Parse(words[1].Substring(1)));
					else
						Host.Press(line.Trim().Substring(6).Trim());
					break;
				case "slide": Host.Slide(int.Parse(words[1]), Number(words[2])); break;
				case "video": ApplifierImpactMobile.ReportVideoCompleted(words[1], words.Length > 2 && words[2] == "skipped"); continue;
				case "time":
					try
					{
						Console.WriteLine(EnvironmentManager.GetNetworkTime().ToString("yyyy-MM-dd HH:mm:ss.fff"));
					}
					catch (Exception e)
					{
						Console.WriteLine("time: " + e.Message);
					}
					continue;
				case "show": Show(); continue;
				default: Console.WriteLine("unknown command: " + line); continue;
			}
			Host.Frame(GameScene.FrameTime);
		}
	}

	/// <summary>
	/// The invariant culture makes "1.5" parse the same under any locale.
	/// </summary>
	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static string Point(Vector3 world)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(world);
		// Screen pixels are cut toward zero by the int casts.
		return (int)screen.x + " " + (int)screen.y;
	}

	static void Show()
	{
		EnvironmentManager manager = EnvironmentManager.instance;
		PlayerController player = PlayerController.instance;
		Console.WriteLine("menu: " + manager.CurrentMenu);
		Console.WriteLine("height: " + manager.heightDisplay.text + "  lives: " + manager.livesDisplay.text + "  agility: " + manager.agilityDisplay.text + "  disarm: " + manager.disarmDisplay.text);
		Console.WriteLine("stats:" + manager.statsField.text.Replace("\n", " |"));
		if (manager.howToHint.gameObject.activeInHierarchy)
			Console.WriteLine("hint: " + manager.howToHint.text);
		DeathPannelContainer panel = UnityEngine.Object.FindObjectOfType<DeathPannelContainer>();
		if (panel != null)
			Console.WriteLine("death summary: " + panel.scoreMesh.text.Replace("\n", " / "));
		foreach (string item in Host.Drawn)
			Console.WriteLine("gui: " + item);
		Console.WriteLine("player: at " + Point(player.transform.position) + ", alive " + player.Alive + ", hooked " + player.IsHooked
			+ (player.Target != null ? ", target " + player.Target.myType + " at " + Point(player.Target.transform.position) : ""));
		Console.WriteLine("camera height: " + Camera.main.transform.position.y.ToString("F2", CultureInfo.InvariantCulture));
		foreach (TargetController target in UnityEngine.Object.FindObjectsOfType<TargetController>())
		{
			Vector3 screen = Camera.main.WorldToScreenPoint(target.transform.position);
			// Lists only enabled targets whose screen point lies within the screen, edges
			// included.
			if (target.enabled && screen.x >= 0 && screen.x <= Screen.width && screen.y >= 0 && screen.y <= Screen.height)
				Console.WriteLine("target " + target.myType + " at " + Point(target.transform.position));
		}
		Console.WriteLine("sounds: " + string.Join(", ", Host.TakeSounds()));
	}
}
