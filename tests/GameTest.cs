using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TargetController;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh scene built by the example's scene code, fresh preferences and the first
/// commit's static tables, and drives it through the engine stand-in's input and frames.
/// </summary>
public abstract class GameTest : IDisposable
{
	static readonly int[] startZone = TargetController.perTypeStartZone.ToArray(), supply = TargetController.perTypeLimitedSupply.ToArray();
	static readonly float[] density = TargetController.perTypeBaseDensity.ToArray();
	static readonly float[][] presets = EnvironmentManager.DifficultySettings.SavedDificulties.Select(d => new float[] { d.hookTargetDensity, d.hookMaxForce, d.hookOptimalDist, d.hookRangeImpact, d.grapleSpeed, d.gravityScale, d.targetDensityStep, d.linearDrag }).ToArray();
	protected readonly StringWriter log = new StringWriter();

	protected GameTest()
	{
		perTypeStartZone = startZone.ToArray();
		perTypeLimitedSupply = supply.ToArray();
		perTypeBaseDensity = density.ToArray();
		EnvironmentManager.DifficultySettings.SavedDificulties = presets.Select(p => new EnvironmentManager.DifficultySettings((int)p[0], p[1], p[2], p[3], p[4], p[5], p[6], p[7])).ToArray();
		PlayerPrefs.UseFile(null);
		AudioListener.volume = 1;
		UnityEngine.Random.seed = 1;
		Console.SetOut(log);
	}

	public void Dispose()
	{
		Host.Unload();
		Assert.DoesNotContain("Error:", log.ToString());
	}

	protected static EnvironmentManager Env { get { return EnvironmentManager.instance; } }
	protected static PlayerController Player { get { return PlayerController.instance; } }
	protected static float CameraY { get { return Camera.main.transform.position.y; } }

	/// <summary>Starts the game and lets the player land on the floor.</summary>
	protected void Start(bool touch = false, bool dev = false)
	{
		GameScene.Load(touch, dev);
		Wait(150);
		Host.TakeSounds();
	}

	protected static void Wait(int frames = 1)
	{
		for (int i = 0; i < frames; i++)
			Host.Frame(GameScene.FrameTime);
	}

	protected static bool WaitFor(Func<bool> condition, int frames = 600)
	{
		for (int i = 0; i < frames && !condition(); i++)
			Wait();
		return condition();
	}

	protected static void Click(Vector3 world)
	{
		Host.Click(Camera.main.WorldToScreenPoint(world));
		Wait();
	}

	protected static void Press(string label)
	{
		Host.Press(label);
		Wait();
	}

	/// <summary>Starts with explosives on proximity in zone 0 already.</summary>
	protected void StartWithMines()
	{
		perTypeStartZone[2] = 0;
		perTypeBaseDensity[2] = 0.1f;
		Start();
	}

	/// <summary>Hooks a target above, lets it pull, and pauses with P.</summary>
	protected void HookAndPause()
	{
		Start();
		Aim(HookTargetType.Basic, 0, 4);
		Assert.True(WaitFor(() => Player.IsHooked, 30));
		Wait(10);
		Key(KeyCode.P);
	}

	protected static void Key(KeyCode key)
	{
		Host.Key(key);
		Wait();
	}

	protected static void Press(int number)
	{
		Host.Press(number);
		Wait();
	}

	protected static TargetController[] Targets(TargetController.HookTargetType type)
	{
		return UnityEngine.Object.FindObjectsOfType<TargetController>().Where(t => t.enabled && t.myType == type).ToArray();
	}

	/// <summary>Moves a target of the type to this offset from the player and clicks it.</summary>
	protected static TargetController Aim(TargetController.HookTargetType type, float x, float y)
	{
		TargetController target = Targets(type).OrderBy(t => t.zoneID).First();
		target.transform.position = Player.transform.position + new Vector3(x, y, 0);
		Click(target.transform.position);
		return target;
	}

	/// <summary>Hooks basic targets above the player until the camera reaches the height.</summary>
	protected static void Climb(float cameraHeight)
	{
		for (int step = 0; step < 200 && CameraY < cameraHeight; step++)
		{
			Vector3 aim = Player.transform.position + new Vector3(0, 2.6f, 0);
			TargetController next = Targets(TargetController.HookTargetType.Basic).Where(t => t.transform.position.y > Player.transform.position.y + 0.6f)
				.OrderBy(t => Vector3.Distance(t.transform.position, aim)).FirstOrDefault();
			if (next != null)
				Click(next.transform.position);
			Wait(35);
		}
		Assert.True(CameraY >= cameraHeight);
	}

	/// <summary>Climbs, then lets go over the wall where no target is, until a death or a lost life.</summary>
	protected static void FallToDeath()
	{
		int lives = Player.bonusLives;
		Climb(2);
		Host.Click(new Vector3(5, 5, 0));
		Assert.True(WaitFor(() => !Player.Alive || Player.bonusLives < lives));
	}

	protected static string[] Recorded(string log)
	{
		return log.Split('\n').Where(line => line.StartsWith("Everyplay: ")).Select(line => line.Substring(11).Trim()).ToArray();
	}
}
