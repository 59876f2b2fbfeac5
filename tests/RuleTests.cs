/*
 * Checks the single rules behind the jobs, each on a fresh scene from the GameTest base. It covers
 * loading of saved values, the arm's turn rate, which target types a zone spawns, what happens to
 * bonus supply on restart, disarm time and bonus lives, pause and resume, touch and swipe input,
 * the pull's range, and when ads are offered.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TargetController;
using Menu = EnvironmentManager.Menu;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
	/// <summary>
	/// Each touch event is followed by one frame so the game reads it.
	/// </summary>
	static void Touch(int finger, TouchPhase phase, Vector2 position, Vector2 delta = default(Vector2))
	{
		Host.Touch(new UnityEngine.Touch { fingerId = finger, phase = phase, position = position, deltaPosition = delta });
		Wait();
	}

	[Fact]
	public void ASavedRecordPointsVolumeAndDifficultyLoadAtStartWithoutTheHint()
	{
		PlayerPrefs.SetInt("MaxHeight", 42);
		PlayerPrefs.SetInt("BonusPoints", 250);
		PlayerPrefs.SetFloat("SoundVolume", 0);
		PlayerPrefs.SetInt("Difficulty", 2);
		Start();
		Assert.Equal(42, Env.MaxScore);
		Assert.Equal(250, Env.bonusPoints);
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal(EnvironmentManager.DifficultySettings.PresetDificulty.Hard, EnvironmentManager.Settings.DificultyLevel);
		// The Hard preset's gravity scale is 0.9, against 0.5 with no saved difficulty.
		Assert.Equal(0.9f, Player.rigidbody2D.gravityScale);
		Assert.False(Env.howToHint.gameObject.activeSelf);
		Assert.Equal("5 m", Env.heightDisplay.text);
	}

	/// <summary>
	/// Counts frames, starting at 1, until the arm faces a target x across and 3 up, then unloads
	/// its own scene so the caller can start another.
	/// </summary>
	int FramesToFace(float x, float nimbleTime)
	{
		Start();
		Player.nimbleTime = nimbleTime;
		Aim(HookTargetType.Basic, x, 3);
		int frames = 1;
		for (; !Player.armController.amFacingTarget; frames++)
			Wait();
		Host.Unload();
		return frames;
	}

	[Fact]
	public void TheArmTurnsAtTheSameRateEitherWayAndTwiceAsFastInNimbleTime()
	{
		int right = FramesToFace(5.2f, 0), left = FramesToFace(-5.2f, 0), nimble = FramesToFace(5.2f, 30);
		// More than 6 frames shows that the turn is gradual. Nimble time halves the count, e.g. 13
		// frames gives 6 or 7 after integer halving.
		Assert.True(right > 6);
		Assert.Equal(right, left);
		Assert.InRange(nimble, right / 2, right / 2 + 1);
	}

	[Fact]
	public void ZonesSpawnOnlyTheTypesWhoseStartZoneTheyHaveReachedAtTheirDensity()
	{
		Start();
		TargetController[] targets = UnityEngine.Object.FindObjectsOfType<TargetController>().Where(t => t.enabled).ToArray();
		// All 22 targets of zone 0 are basic, zone 1 already holds 1 or 2 hook-armed explosives,
		// and no proximity explosive exists because its start zone is reached only when
		// StartWithMines sets it to 0.
		Assert.Equal(22, targets.Count(t => t.zoneID == 0 && t.myType == HookTargetType.Basic));
		Assert.Equal(22, targets.Count(t => t.zoneID == 0));
		Assert.InRange(targets.Count(t => t.zoneID == 1 && t.myType == HookTargetType.ExplosiveArmedByHook), 1, 2);
		Assert.DoesNotContain(targets, t => t.myType == HookTargetType.ExplosiveOnProximity);
	}

	[Fact]
	public void AnUncollectedBonusGivesItsSupplyBackAndACollectedOneDoesNot()
	{
		perTypeLimitedSupply[3] = perTypeLimitedSupply[4] = 1;
		perTypeBaseDensity[3] = perTypeBaseDensity[4] = 1;
		Start();
		Aim(HookTargetType.LifeGiver, 0, 3);
		Assert.True(WaitFor(() => Player.IsHooked, 30));
		Key(KeyCode.P);
		Press("Restart");
		// The hooked life giver is spent and not rebuilt. The unhooked bomb disarm returns its
		// unit, which the rebuilt zones spend again, so exactly one exists and both supplies read
		// 0.
		Assert.Empty(Targets(HookTargetType.LifeGiver));
		Assert.Single(Targets(HookTargetType.BombDisarm));
		Assert.Equal(new[] { 0, 0 }, perTypeLimitedSupply.Skip(3).Take(2));
	}

	[Fact]
	public void DisarmTimeTurnsEveryExplosionIntoARelease()
	{
		StartWithMines();
		// With disarm time, reaching the hook-armed bomb only releases the hook, and so does
		// passing the mine; neither explodes or is deactivated.
		Player.disarmTime = 30;
		TargetController bomb = Aim(HookTargetType.ExplosiveArmedByHook, 0, 3);
		Assert.True(WaitFor(() => Player.IsHooked, 30));
		Assert.True(WaitFor(() => Player.Target == null));
		TargetController mine = Targets(HookTargetType.ExplosiveOnProximity)[0];
		mine.transform.position = Player.transform.position + new Vector3(0, 1.5f, 0);
		Aim(HookTargetType.Basic, 0, 4);
		Assert.True(WaitFor(() => !Player.IsHooked && Player.transform.position.y > mine.transform.position.y));
		Assert.True(Player.Alive);
		Assert.True(bomb.gameObject.activeSelf && mine.gameObject.activeSelf);
		Assert.DoesNotContain("explode", Host.TakeSounds());
	}

	[Fact]
	public void ABonusLifeRespawnsAtTheCameraCentreAfterAFallButLeavesThePlayerAfterAnExplosion()
	{
		Start();
		Player.bonusLives = 1;
		Aim(HookTargetType.ExplosiveArmedByHook, 0, 3);
		// An explosion spends the bonus life and leaves the player more than 1 below the camera,
		// while a fall spends it and puts the player at the camera's centre.
		Assert.True(WaitFor(() => Player.bonusLives == 0));
		Assert.True(Player.Alive);
		Assert.True(Player.transform.position.y < CameraY - 1);
		Assert.Contains("explode", Host.TakeSounds());
		Player.bonusLives = 1;
		FallToDeath();
		Assert.True(Player.Alive);
		Assert.Equal(new Vector3(0, CameraY, 0), Player.transform.position);
	}

	[Fact]
	public void ASecondProximityExplosionWhileTheFirstEffectIsActiveGetsTheThemesClip()
	{
		StartWithMines();
		Player.bonusLives = 2;
		// Two proximity explosions in turn, each spending one of two lives, must leave two
		// effects, both using the theme's clip.
		for (int lives = 1; lives >= 0; lives--)
		{
			Targets(HookTargetType.ExplosiveOnProximity)[0].transform.position = Player.transform.position + new Vector3(0, 1.5f, 0);
			Aim(HookTargetType.Basic, 0, 4);
			Assert.True(WaitFor(() => Player.bonusLives == lives));
		}
		ExplosiveDeath[] effects = UnityEngine.Object.FindObjectsOfType<ExplosiveDeath>();
		Assert.Equal(2, effects.Length);
		Assert.All(effects, e => Assert.Equal(Env.theme.explosiveDeathClip, e.GetComponent<Animator>().runtimeAnimatorController.animationClips[0]));
	}

	[Fact]
	public void PausingTwiceKeepsTheVelocitySavedTheFirstTime()
	{
		HookAndPause();
		// The second pause comes while the game is still frozen after the first Resume, and must
		// not overwrite the velocity saved by the first pause.
		Vector2 saved = Env.playerVelocity;
		Press("Resume");
		Key(KeyCode.P);
		Press("Resume");
		Click(new Vector3(-2.7f, CameraY, 0));
		Assert.True(saved.y > 1);
		Assert.Equal(saved, Player.rigidbody2D.velocity);
	}

	[Fact]
	public void EscapePausesAndResumesAndTheMenuButtonShowsOnlyInButtonMode()
	{
		Start();
		Key(KeyCode.Escape);
		Assert.Equal(Menu.Pause, Env.CurrentMenu);
		Key(KeyCode.Escape);
		Assert.Equal(Menu.None, Env.CurrentMenu);
		Press("Menu");
		Assert.Equal(Menu.Pause, Env.CurrentMenu);
		Press("Resume");
		// In swipe mode no menu button is drawn.
		EnvironmentManager.Settings.useSwipeToPause = true;
		Wait();
		Assert.Empty(Host.Drawn);
	}

	[Fact]
	public void ATapHooksASwipePausesOnlyInSwipeModeAndAThirdFingerPauses()
	{
		Start(touch: true);
		TargetController target = Targets(HookTargetType.Basic)[0];
		target.transform.position = Player.transform.position + new Vector3(0, 3, 0);
		Vector2 point = Camera.main.WorldToScreenPoint(target.transform.position);
		Touch(0, TouchPhase.Began, point);
		Touch(0, TouchPhase.Ended, point);
		Assert.Same(target, Player.Target);
		// Mode 0 is button mode, where the swipe does nothing; mode 1 is swipe mode, where the
		// same 300-pixel swipe pauses, which is checked after the loop. Neither swipe changes the
		// hooked target.
		for (int mode = 0; mode < 2; mode++)
		{
			Assert.Equal(Menu.None, Env.CurrentMenu);
			EnvironmentManager.Settings.useSwipeToPause = mode == 1;
			Touch(0, TouchPhase.Began, new Vector2(100, 300));
			Touch(0, TouchPhase.Moved, new Vector2(400, 300), new Vector2(300, 0));
			Touch(0, TouchPhase.Ended, new Vector2(400, 300));
			Assert.Same(target, Player.Target);
		}
		Assert.Equal(Menu.Pause, Env.CurrentMenu);
		Press("Resume");
		// One finger does not pause the game; a touch with finger id 2 does.
		Touch(0, TouchPhase.Began, new Vector2(100, 300));
		Assert.False(Env.InGamePause);
		Touch(2, TouchPhase.Began, new Vector2(100, 300));
		Assert.Equal(Menu.Pause, Env.CurrentMenu);
	}

	[Fact]
	public void ThePullFadesToNothingOneOverRangeImpactFromTheOptimalDistance()
	{
		Start();
		Player.rigidbody2D.gravityScale = 0;
		float y = Player.transform.position.y;
		// Gravity is off so only the pull moves the player. The target is 3.1 + 1 / 0.2 = 8.1 up,
		// where the pull has faded to zero, so the height holds for 30 frames.
		TargetController target = Aim(HookTargetType.Basic, 0, 3.1f + 1 / 0.2f);
		Assert.True(WaitFor(() => Player.IsHooked, 30));
		Wait(30);
		Assert.Equal(y, Player.transform.position.y, 3);
		// Moved back to 3.1 up, the target pulls the player more than 0.1 up within 15 frames.
		target.transform.position = Player.transform.position + new Vector3(0, 3.1f, 0);
		Wait(15);
		Assert.True(Player.transform.position.y > y + 0.1f);
	}

	[Fact]
	public void AdOffersComeOnTheFourthAndNinthFallTakingTheNetworksInTurn()
	{
		Start();
		Player.deathCounter = 3;
		FallToDeath();
		Wait();
		Assert.Contains("View an ad for 500 points ?", Host.Drawn);
		Press("No");
		Assert.Equal(Menu.DeathSummary, Env.CurrentMenu);
		// Replays, so the next fall is the fifth, which offers no ad.
		Press(1);
		FallToDeath();
		Assert.Equal(5, Player.deathCounter);
		Assert.Equal(Menu.DeathSummary, Env.CurrentMenu);
		Press(1);
		// The ninth fall offers an ad again, this time for 5 points instead of 500.
		Player.deathCounter = 8;
		FallToDeath();
		Wait();
		Assert.Contains("View an ad for 5 points ?", Host.Drawn);
	}
}
