/*
 * Runs whole-game scenarios, one per job, each on a fresh scene from the GameTest base: a test
 * starts or loads the game, feeds clicks, keys, touches, button presses and frames through the
 * host, then checks the game's state, saved preferences, drawn text, sounds and the recorder's log
 * lines. Start already drains Host.TakeSounds, so later calls see only the sounds the test itself
 * caused. The base constructor restores the static target tables, so a test may change them before
 * Start.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static TargetController;
using Menu = EnvironmentManager.Menu;

/// <summary>One test a job of shared/DESIGN.md, J1 to J18.</summary>
public class JobTests : GameTest
{
	/// <summary>
	/// Uses GameScene.Load without Start so the state before the first frame can be checked:
	/// loading alone sets the wall sprite and the target prefab's scale, but the player's sprite
	/// appears only after one frame.
	/// </summary>
	[Fact]
	public void J01_StartAppliesTheThemeBuildsTwoZonesAndLoadsTheSettings()
	{
		GameScene.Load(false, false);
		Assert.Equal(Env.theme.WallSprite, Env.wallPrefab.GetComponent<SpriteRenderer>().sprite);
		Assert.Equal(0.4375f, EnvironmentManager.HookTargetPrefab.transform.localScale.x, 4);
		Wait();
		Assert.Equal(Env.theme.PlayerSprite, Player.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
		Assert.Contains(Targets(HookTargetType.Basic), t => t.zoneID == 0);
		Assert.Contains(Targets(HookTargetType.Basic), t => t.zoneID == 1);
		Assert.Equal(1000, PlayerPrefs.GetInt("BonusPoints"));
		Assert.Equal(1, PlayerPrefs.GetFloat("SoundVolume"));
		Assert.Equal(0.5f, Player.rigidbody2D.gravityScale);
		Assert.True(Camera.main.GetComponent<AudioSource>().isPlaying);
		// After 1 + 598 frames the hint still shows and after 3 more it is gone, so it hides at
		// frame 600, 601 or 602.
		Wait(598);
		Assert.True(Env.howToHint.gameObject.activeSelf);
		Wait(3);
		Assert.False(Env.howToHint.gameObject.activeSelf);
	}

	[Fact]
	public void J02_ATargetClickedIsHookedAndPullsUntilReached()
	{
		Start();
		float startY = Player.transform.position.y;
		TargetController target = Aim(HookTargetType.Basic, 1, 3);
		// The click sets the target at once; IsHooked turns true only later, within 30 frames,
		// when the hook arrives.
		Assert.Same(target, Player.Target);
		Assert.Equal(Env.theme.playerHookedSprite, Player.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
		Assert.True(WaitFor(() => Player.IsHooked, 30));
		// The extend sound comes before the hooked sound.
		Assert.Equal(new[] { "extend", "hooked" }, Host.TakeSounds());
		Assert.Equal(Env.theme.hookedAnimations[0], target.GetComponent<Animator>().runtimeAnimatorController.animationClips[0]);
		// Target goes back to null once the pull reaches it, by which time the player has risen
		// more than 2 of the 3 units.
		Assert.True(WaitFor(() => Player.Target == null));
		Assert.True(Player.transform.position.y > startY + 2);
		Aim(HookTargetType.Basic, 0, 3);
		Assert.True(WaitFor(() => Player.IsHooked, 30));
		// A click at x -2.7, level with the camera, hits no target and lets go at once.
		Click(new Vector3(-2.7f, CameraY, 0));
		Assert.Null(Player.Target);
		Assert.False(Player.IsHooked);
	}

	[Fact]
	public void J03_ClimbingRaisesTheCameraAndBuildsZonesAheadAndRemovesThemBelow()
	{
		Start();
		// Sorted by height, so the first of each kind is the lowest: a background that the climb
		// later removes, and a foreground.
		DecourBehaviour[] decorations = UnityEngine.Object.FindObjectsOfType<DecourBehaviour>().OrderBy(d => d.transform.position.y).ToArray();
		DecourBehaviour back = decorations.First(d => d.type == DecourBehaviour.DecorationType.Background), front = decorations.First(d => d.type == DecourBehaviour.DecorationType.Foreground);
		float backY = back.transform.position.y, frontY = front.transform.position.y;
		Climb(10);
		// The background rises with the camera while the foreground stays put.
		Assert.True(back.transform.position.y > backY);
		Assert.Equal(frontY, front.transform.position.y);
		Assert.Equal(Env.CurrentScore + " m", Env.heightDisplay.text);
		// The camera sits between 0 and 2 units above yOrigin plus the whole-metre score.
		Assert.InRange(CameraY - EnvironmentManager.yOrigin - Env.CurrentScore, 0, 2);
		Climb(31);
		// Unity's overloaded == makes a destroyed object equal null, so this checks the background
		// was destroyed.
		Assert.True(back == null);
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<TargetController>(), t => t.enabled && t.zoneID == 0);
		Assert.Contains(Targets(HookTargetType.Basic), t => t.zoneID == 2);
		Assert.False(ObjectPoolManager.PoolIsEmpty(EnvironmentManager.HookTargetPrefab));
		Host.Click(new Vector3(5, 5, 0));
		// After letting go, the camera must never move down while the player falls, until the
		// player is 3 units below it.
		for (float last = CameraY; Player.transform.position.y > CameraY - 3; last = CameraY)
		{
			Wait();
			Assert.True(CameraY >= last);
		}
	}

	[Fact]
	public void J04_AFallBelowTheCameraEndsTheRunWithTheRecordSavedAndItsSummary()
	{
		Start();
		FallToDeath();
		Assert.False(Player.Alive);
		Assert.Contains("falling", Host.TakeSounds());
		// The record is the camera's height above yOrigin cut to an int, e.g. 12.8 above the
		// origin saves 12.
		Assert.Equal((int)(CameraY - EnvironmentManager.yOrigin), Env.MaxScore);
		Assert.Equal(Env.MaxScore, PlayerPrefs.GetInt("MaxHeight"));
		Assert.Equal(Menu.DeathSummary, Env.CurrentMenu);
		Assert.Equal("Last: " + Env.CurrentScore + "\nRecord: " + Env.MaxScore, UnityEngine.Object.FindObjectOfType<DeathPannelContainer>().scoreMesh.text);
	}

	[Fact]
	public void J05_ReachingAHookedExplosiveKillsWithTheThemesExplosion()
	{
		Start();
		TargetController bomb = Aim(HookTargetType.ExplosiveArmedByHook, 0, 3);
		Assert.True(WaitFor(() => !Player.Alive));
		Assert.Contains("explode", Host.TakeSounds());
		Assert.False(bomb.gameObject.activeSelf);
		Animator effect = UnityEngine.Object.FindObjectOfType<ExplosiveDeath>().GetComponent<Animator>();
		Assert.Equal(Env.theme.explosiveDeathClip, effect.runtimeAnimatorController.animationClips[0]);
		Assert.Contains("Death", effect.triggers);
		// The summary must not show within 50 frames of the death, but must within the next 20.
		Wait(50);
		Assert.Equal(Menu.None, Env.CurrentMenu);
		Assert.True(WaitFor(() => Env.CurrentMenu == Menu.DeathSummary, 20));
	}

	[Fact]
	public void J06_TouchingAProximityExplosiveReleasesAndKills()
	{
		StartWithMines();
		// The mine sits 1.5 up, on the line of the pull towards the basic target 4 up, so the pull
		// carries the player into it.
		Targets(HookTargetType.ExplosiveOnProximity)[0].transform.position = Player.transform.position + new Vector3(0, 1.5f, 0);
		Aim(HookTargetType.Basic, 0, 4);
		Assert.True(WaitFor(() => !Player.Alive));
		Assert.False(Player.IsHooked);
		Assert.Contains("explode", Host.TakeSounds());
		Assert.Equal(Env.theme.explosiveDeathClip, UnityEngine.Object.FindObjectOfType<ExplosiveDeath>().GetComponent<Animator>().runtimeAnimatorController.animationClips[0]);
	}

	[Fact]
	public void J07_EachBonusIsGivenOnItsFirstHookWithItsSoundAndIcon()
	{
		for (int type = 3; type <= 5; type++)
		{
			// One unit of each bonus type 3 to 5, at full density.
			perTypeLimitedSupply[type] = 1;
			perTypeBaseDensity[type] = 1;
		}
		Start();
		// Building the first zones spends all three supplies.
		Assert.Equal(new[] { 0, 0, 0 }, perTypeLimitedSupply.Skip(3));
		Aim(HookTargetType.LifeGiver, -1, 3);
		Assert.True(WaitFor(() => Player.IsHooked, 30));
		Aim(HookTargetType.BombDisarm, 1, 3);
		Assert.True(WaitFor(() => Player.IsHooked, 30));
		Aim(HookTargetType.AgilityBoost, -1, 4.5f);
		Assert.True(WaitFor(() => Player.IsHooked, 30));
		Assert.Equal(1, Player.bonusLives);
		Assert.Equal(30, Player.disarmTime, 0);
		Assert.Equal(30, Player.nimbleTime, 0);
		// Only the bonus sounds are compared, in hook order, with the hook's own sounds filtered
		// out.
		Assert.Equal(new[] { "life giver", "disarm timer", "agility timer" }, Host.TakeSounds().Where(s => !new[] { "extend", "hooked" }.Contains(s)));
		foreach (TextMesh display in new[] { Env.livesDisplay, Env.disarmDisplay, Env.agilityDisplay })
			Assert.Equal(new[] { "BonusCollected" }, display.transform.parent.FindChild("Icon").GetComponent<Animator>().triggers);
		Wait(60);
		// 60 frames lower the nimble time by about one; the next 60 frames, paused by P, leave it
		// unchanged.
		Assert.Equal(29, Player.nimbleTime, 1);
		Host.Key(KeyCode.P);
		Wait(60);
		Assert.Equal(29, Player.nimbleTime, 1);
	}

	[Fact]
	public void J08_APausedGameResumesOnTheNextTapWithTheStoredVelocity()
	{
		HookAndPause();
		Vector3 position = Player.transform.position;
		Wait(30);
		Assert.Equal(Menu.Pause, Env.CurrentMenu);
		Assert.Contains("Height Record: 0", Host.Drawn);
		Press("Resume");
		// Resume closes the menu but keeps the game frozen, so the position is still unchanged 30
		// frames later.
		Wait(30);
		Assert.Equal(Menu.None, Env.CurrentMenu);
		Assert.Equal(position, Player.transform.position);
		// The next click, even on empty space, only resumes: it restores the stored upward
		// velocity and keeps the hook, unlike the release in J02.
		Click(new Vector3(-2.7f, CameraY, 0));
		Assert.True(Env.playerVelocity.y > 1);
		Assert.Equal(Env.playerVelocity, Player.rigidbody2D.velocity);
		Assert.False(Env.InGamePause);
		Assert.True(Player.IsHooked);
	}

	[Fact]
	public void J09_RestartRebuildsTheLevelFromZoneZero()
	{
		Start();
		Climb(5);
		Key(KeyCode.P);
		Press("Restart");
		Assert.Equal(Menu.None, Env.CurrentMenu);
		// Restart puts the camera and player back at the origin, refills zone 0 with its 22 basic
		// targets and leaves exactly one floor.
		Assert.Equal(0, CameraY);
		Assert.Equal(Vector3.zero, Player.transform.position);
		Assert.Equal(22, Targets(HookTargetType.Basic).Count(t => t.zoneID == 0));
		Assert.Single(UnityEngine.Object.FindObjectsOfType<BoxCollider2D>(), c => c.gameObject.name == "Floor");
	}

	[Fact]
	public void J10_OptionsCycleTheDifficultyAndToggleMenuAccessSoundAndRecording()
	{
		Start();
		Key(KeyCode.P);
		Press("Options");
		// From the default level 0, each press steps to the next of the three presets, wrapping
		// from 2 to 0, and applies its gravity scale and drag to the player.
		foreach (int level in new[] { 1, 2, 0 })
		{
			Press("Dificulty");
			Assert.Equal(level, PlayerPrefs.GetInt("Difficulty"));
			Assert.Equal(EnvironmentManager.DifficultySettings.SavedDificulties[level].gravityScale, Player.rigidbody2D.gravityScale);
			Assert.Equal(EnvironmentManager.DifficultySettings.SavedDificulties[level].linearDrag, Player.rigidbody2D.drag);
		}
		// Buttons are matched by their drawn label, spelling included.
		Press("Menu Acces");
		Assert.True(EnvironmentManager.Settings.useSwipeToPause);
		Assert.Equal(1, PlayerPrefs.GetInt("MenuAccessMethod"));
		Press("Sound");
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal(0, PlayerPrefs.GetFloat("SoundVolume"));
		// Recording opens a confirmation first; only Yes turns it on.
		Press("Recording");
		Assert.Equal(Menu.RecConfirm, Env.CurrentMenu);
		Press("Yes");
		Assert.True(Env.recModeEnabled);
		Press("Back");
		Assert.Equal(Menu.Pause, Env.CurrentMenu);
	}

	[Fact]
	public void J11_DevOptionsSaveOnBackAndEscapeAndRescaleLiveAndPooledTargets()
	{
		// Saved before Start, so dev mode loads the pull force of 4 from the preferences.
		PlayerPrefs.SetFloat("maxForce", 4);
		PlayerPrefs.SetInt("MaxHeight", 42);
		Start(dev: true);
		Assert.Equal(4, EnvironmentManager.Settings.Difficulty.hookMaxForce);
		TargetController pooled = Targets(HookTargetType.Basic)[0], live = Targets(HookTargetType.Basic)[1];
		// One target goes back to the pool, to check that rescaling reaches pooled targets as well
		// as live ones.
		ObjectPoolManager.DestroyPooled(pooled.gameObject);
		Key(KeyCode.P);
		Press("Dev. Options");
		Assert.Equal(Menu.DevOptions, Env.CurrentMenu);
		Press("Targetting");
		// Reset Score clears the record at once, before Back.
		Press("Reset Score");
		Assert.Equal(0, PlayerPrefs.GetInt("MaxHeight"));
		// The targeting toggle and slider 6 are saved when Back leaves the dev options; later,
		// Escape saves slider 1 the same way.
		Host.Slide(6, 1.5f);
		Wait();
		Press("Back");
		Assert.Equal(Menu.Pause, Env.CurrentMenu);
		Assert.Equal(1, PlayerPrefs.GetInt("targetSelectByProximity"));
		Assert.Equal(1.5f, PlayerPrefs.GetFloat("GlobalScale"));
		Assert.Equal(0.9375f, live.transform.localScale.x, 4);
		Assert.Equal(0.9375f, pooled.transform.localScale.x, 4);
		Press("Dev. Options");
		Host.Slide(1, 5);
		Wait();
		Key(KeyCode.Escape);
		Assert.Equal(Menu.Pause, Env.CurrentMenu);
		Assert.Equal(5, PlayerPrefs.GetFloat("optimalPullDistance"));
	}

	[Fact]
	public void J12_TheShopSellsEachBonusForAHundredPoints()
	{
		Start();
		Key(KeyCode.P);
		Press("Bonus Shop");
		Press("Agility");
		Press("Extra Life");
		Press("Bomb");
		// Start holds 1000 points, as J01 checks, so three buys at 100 leave 700, which is saved
		// as well.
		Assert.Equal(700, Env.bonusPoints);
		Assert.Equal(700, PlayerPrefs.GetInt("BonusPoints"));
		Assert.Equal(new[] { 1, 1, 1 }, perTypeLimitedSupply.Skip(3));
		// With 99, one short of the price, a buy changes neither the points nor the supply.
		Env.bonusPoints = 99;
		Press("Agility");
		Assert.Equal(99, Env.bonusPoints);
		Assert.Equal(1, perTypeLimitedSupply[5]);
	}

	[Fact]
	public void J13_TheDeathSummaryButtonsReplayShowShareAndClose()
	{
		Start();
		FallToDeath();
		Press(3);
		Press(4);
		// With recording on, button 2 plays the last recording instead of asking to enable
		// recording.
		Env.recModeEnabled = true;
		Press(2);
		Press(1);
		// Four presses give five recorder lines, in this order, and the recorder has nothing to
		// show, share, play or resume.
		Assert.Equal(new[] { "Show (no videos to show here)", "ShowSharingModal (no video to share here)", "PlayLastRecording (no video to play here)", "ResumeRecording (no recording is paused)", "StartRecording" }, Recorded(log.ToString()));
		// The last press closes the summary and starts a new run at camera height 0.
		Assert.Equal(Menu.None, Env.CurrentMenu);
		Assert.True(Player.Alive);
		Assert.Equal(0, CameraY);
		Env.recModeEnabled = false;
		FallToDeath();
		Press(2);
		// With recording off, button 2 opens the recording confirmation instead.
		Assert.Equal(Menu.RecConfirm, Env.CurrentMenu);
	}

	[Fact]
	public void J14_RecordingFollowsRestartPauseResumeAndDeath()
	{
		Start();
		Key(KeyCode.P);
		Press("Options");
		Press("Recording");
		Press("Yes");
		Press("Back");
		Press("Restart");
		Key(KeyCode.P);
		Press("Resume");
		FallToDeath();
		string[] calls = Recorded(log.ToString());
		// Counting from the first StartRecording, the next three calls follow the pause, the
		// resume and the death, and the last carries the run's score.
		Assert.Equal(new[] { "StartRecording", "PauseRecording", "ResumeRecording", "StopRecording Height=" + Env.CurrentScore }, calls.Skip(Array.IndexOf(calls, "StartRecording")).Take(4));
	}

	[Fact]
	public void J15_TheFourthFallOffersAnAdBeforeTheSummary()
	{
		Start();
		// Three earlier deaths make this fall the fourth.
		Player.deathCounter = 3;
		FallToDeath();
		Assert.Equal(Menu.AdInterface, Env.CurrentMenu);
		// One frame so that the offer gets drawn.
		Wait();
		Assert.Contains("View an ad for 500 points ?", Host.Drawn);
		Press("Yes");
		Assert.Equal(Menu.DeathSummary, Env.CurrentMenu);
		Assert.Contains("no ad is shown", log.ToString());
	}

	[Fact]
	public void J16_ACompletedTargetsVideoAddsOneOfEachBonus()
	{
		Start();
		// Neither a completed video with the second argument true nor one for points adds bonus
		// supply; only targets with false adds one of each.
		ApplifierImpactMobile.ReportVideoCompleted("targets", true);
		ApplifierImpactMobile.ReportVideoCompleted("points", false);
		Assert.Equal(new[] { 0, 0, 0 }, perTypeLimitedSupply.Skip(3));
		ApplifierImpactMobile.ReportVideoCompleted("targets", false);
		Assert.Equal(new[] { 1, 1, 1 }, perTypeLimitedSupply.Skip(3));
	}

	[Fact]
	public void J17_AScoreChangeShowsTheStatsAndFrameRates()
	{
		Start();
		Player.bonusLives = 2;
		Aim(HookTargetType.Basic, 0, 6);
		// Waits for the camera to rise, which changes the score and refreshes the displays.
		Assert.True(WaitFor(() => CameraY > 0.1f, 120));
		// One frame twice as long as the usual counts as slow and sets the lowest rate to 30,
		// while the usual frames read 60.
		Host.Frame(1f / 30);
		Wait(2);
		Assert.Equal("2", Env.livesDisplay.text);
		Assert.Equal((int)(CameraY - EnvironmentManager.yOrigin) + " m", Env.heightDisplay.text);
		Assert.Equal("\nFPS: 60\nSlow Frame Count: 1\nLowest FPS within 60 frames : 30", Env.statsField.text);
	}

	[Fact]
	public void J18_NetworkTimeComesFromTheTimeServer()
	{
		// A local time server answers, so the network time must lie within a second of the local
		// clock.
		using (new NtpServer())
		{
			EnvironmentManager.ntpServer = "localhost";
			Assert.InRange((EnvironmentManager.GetNetworkTime() - DateTime.Now).TotalSeconds, -1, 1);
		}
	}
}
