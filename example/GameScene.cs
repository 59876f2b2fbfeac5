// The host's part, in place of Unity's scene file: builds the game's scene in code, with blank placeholder
// art, and loads it. The example and the tests both start the game through it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class GameScene
{
	/// <summary>
	/// One frame of game time at 60 frames per second, about 0.0167 s; Program passes it to
	/// Host.Frame once per frame it runs.
	/// </summary>
	public const float FrameTime = 1f / 60;

	/// <summary>Builds and loads the scene; a dev start sets devAccess after Awake and before Start.</summary>
	public static void Load(bool touch, bool dev)
	{
		// A touch start reports Android as the platform, any other start the Windows player.
		Application.platform = touch ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer;
		// A 540 by 960 portrait screen; with the camera's orthographic size of 5 set in Build the
		// view is 10 units tall, and 5.625 units wide if the camera's aspect follows this screen.
		Screen.width = 540;
		Screen.height = 960;
		// Build runs first so that every object and prefab already exists when Host.Load loads the
		// scene.
		Build();
		Host.Load();
		if (dev)
			EnvironmentManager.Settings.devAccess = true;
	}

	/// <summary>
	/// A null parent leaves the object at the root; components are added in the order given.
	/// </summary>
	static GameObject Make(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		foreach (Type type in components)
			go.AddComponent(type);
		return go;
	}

	/// <summary>
	/// The SpriteRenderer is added after the other components; a null sprite leaves the renderer
	/// blank.
	/// </summary>
	static GameObject SpriteObject(string name, Transform parent, Sprite sprite, params Type[] components)
	{
		GameObject go = Make(name, parent, components);
		go.AddComponent<SpriteRenderer>().sprite = sprite;
		return go;
	}

	/// <summary>A private field that the scene file would hold.</summary>
	static void Serialized(object owner, string field, object value)
	{
		// GetField looks only at the owner's runtime type, so a misspelled name or a private field
		// declared on a base class returns null and SetValue then throws.
		owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(owner, value);
	}

	static List<T> Each<T>(Func<string, T> make)
	{
		// Enum.GetNames sorts the names by the enum's values, so every list built here has one
		// entry per target type and all of them line up by index.
		return new List<string>(Enum.GetNames(typeof(TargetController.HookTargetType))).ConvertAll(name => make(name));
	}

	static void Build()
	{
		// The MainCamera tag is what lets Camera.main find this camera; at z -10 it looks toward
		// the sprites at z 0.
		GameObject cameraObject = Make("Main Camera", null, typeof(Camera), typeof(AudioSource));
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3(0, 0, -10);
		cameraObject.GetComponent<Camera>().orthographicSize = 5;

		// The ThemeContainer comes from the object that Host.Prefab returns, so the fields below
		// fill that object's component.
		ThemeContainer theme = Host.Prefab(Make("Theme", null, typeof(ThemeContainer))).GetComponent<ThemeContainer>();
		theme.PlayerSprite = new Sprite("player", 1, 1);
		theme.playerHookedSprite = new Sprite("player hooked", 1, 1);
		theme.hookArmSprite = new Sprite("arm", 0.1f, 1);
		theme.WallSprite = new Sprite("wall", 1, 1);
		theme.FloorSprite = new Sprite("floor", 10, 1);
		theme.backgroundSprite = new Sprite("background", 1, 2);
		theme.statsPannel32x32Background = new Sprite("stats panel", 0.32f, 0.32f);
		// Each target sprite is named after its type, such as a type "X" giving "X target".
		theme.targetSprites = Each(name => new Sprite(name + " target", 1, 1));
		theme.statsIcons = new List<Sprite> { new Sprite("height icon", 1, 1), new Sprite("lives icon", 1, 1), new Sprite("agility icon", 1, 1), new Sprite("disarm icon", 1, 1) };
		theme.hookedAnimations = Each(name => new AnimationClip(name + " hooked", 0.5f));
		theme.targetIdleAnimations = Each(name => new AnimationClip(name + " idle", 1));
		theme.playerAnimation = new AnimationClip("player climbing", 1);
		theme.explosiveDeathClip = new AnimationClip("theme explosion", 1);
		theme.wallHitSoundClip = new AudioClip("wall hit");
		theme.disarmTimerSoundClip = new AudioClip("disarm timer");
		theme.explodeSoundClip = new AudioClip("explode");
		theme.fallingSoundClip = new AudioClip("falling");
		theme.extendSoundClip = new AudioClip("extend");
		theme.hookedSoundClip = new AudioClip("hooked");
		theme.lifeGiverSoundClip = new AudioClip("life giver");
		theme.agilityTimerSoundClip = new AudioClip("agility timer");
		theme.clickSoundClip = new AudioClip("click");
		theme.musicSoundClip = new AudioClip("music");
		theme.buttonTextures = new List<Texture2D> { new Texture2D(64, 32), new Texture2D(64, 32), new Texture2D(64, 32) };
		theme.titleTexture = new Texture2D(256, 64);
		theme.font = new Font();
		theme.targetSizeBias = 2;

		// The reference colliders, each on an object showing the sprite it sizes.
		theme.referenceColliders = new List<Collider2D>();
		// ThemeContainer.Init keys each collider by the sprite of the SpriteRenderer on the same
		// object, which is why SpriteObject is used here; player, wall and floor come first, so
		// index 2 is the floor, whose box is widened to 10 by 1 to match its sprite.
		foreach (Sprite sprite in new Sprite[] { theme.PlayerSprite, theme.WallSprite, theme.FloorSprite })
			theme.referenceColliders.Add(Host.Prefab(SpriteObject(sprite.name, null, sprite, typeof(BoxCollider2D))).GetComponent<BoxCollider2D>());
		((BoxCollider2D)theme.referenceColliders[2]).size = new Vector2(10, 1);
		// One circle collider per target sprite, in the same order as targetSprites.
		foreach (Sprite sprite in theme.targetSprites)
			theme.referenceColliders.Add(Host.Prefab(SpriteObject(sprite.name, null, sprite, typeof(CircleCollider2D))).GetComponent<CircleCollider2D>());

		GameObject decorations = Make("Decorations", null);
		GameObject backDecoration = SpriteObject("Background decoration", decorations.transform, new Sprite("far rocks", 2, 2), typeof(DecourBehaviour));
		backDecoration.layer = 9;
		backDecoration.transform.localPosition = new Vector3(-1, 3, 0);
		GameObject frontDecoration = SpriteObject("Foreground decoration", decorations.transform, new Sprite("vines", 1, 3), typeof(DecourBehaviour));
		frontDecoration.layer = 8;
		frontDecoration.transform.localPosition = new Vector3(1, -3, 0);
		// Only the foreground sets its type; the background one keeps the enum's first member,
		// Background.
		frontDecoration.GetComponent<DecourBehaviour>().type = DecourBehaviour.DecorationType.Foreground;
		// The group and both of its children are stored as a single prefab.
		theme.decorationsPrefab = Host.Prefab(decorations);

		// The death summary panel, hidden until shown, with its own camera over its sprites.
		GameObject panel = Make("Death Summary", null, typeof(DeathPannelContainer));
		panel.SetActive(false);
		DeathPannelContainer container = panel.GetComponent<DeathPannelContainer>();
		container.myCamera = Make("Panel Camera", panel.transform, typeof(Camera)).GetComponent<Camera>();
		container.myCamera.transform.localPosition = new Vector3(0, 0, -10);
		container.scoreMesh = Make("Score", panel.transform, typeof(TextMesh)).GetComponent<TextMesh>();
		Renderer[] buttons = new Renderer[4];
		string[] buttonNames = { "Close", "Replay", "Videos", "Share" };
		// The four buttons sit at x = -1.8 + 1.2 i, that is -1.8, -0.6, 0.6 and 1.8, all at y -2,
		// centred on the panel; sprite names are lower-cased, such as "close button".
		for (int i = 0; i < 4; i++)
		{
			buttons[i] = SpriteObject(buttonNames[i], panel.transform, new Sprite(buttonNames[i].ToLower() + " button", 1, 0.5f)).GetComponent<SpriteRenderer>();
			buttons[i].transform.localPosition = new Vector3(-1.8f + 1.2f * i, -2, 0);
		}
		// The fields take the buttons in the order of buttonNames.
		container.closeButton = buttons[0];
		container.watchReplayButton = buttons[1];
		container.watchvidsButton = buttons[2];
		container.shareButton = buttons[3];
		theme.deathSummaryPannel = Host.Prefab(panel);

		// The messengers must be children of the Ads object, since LP_AdsManager gathers them in
		// Awake with GetComponentsInChildren; ShowAd_Cyclic then steps through these two.
		GameObject ads = Make("Ads", null, typeof(LP_AdsManager));
		Make("Vungle", ads.transform, typeof(LP_VungleAds));
		Make("AdColony", ads.transform, typeof(LP_AdColony));
		theme.adPrefab = Host.Prefab(ads);

		// The prefabs that EnvironmentManager names.
		GameObject player = Make("Player", null, typeof(PlayerController), typeof(Rigidbody2D), typeof(BoxCollider2D));
		player.GetComponent<Rigidbody2D>().mass = 0.1f;
		GameObject body = SpriteObject("Body", player.transform, null, typeof(Animator));
		body.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(new AnimationClip("player idle", 1));
		// ArmController reads its own renderer's bounds in Awake, so the Arm gets a SpriteRenderer
		// through SpriteObject even without a sprite.
		SpriteObject("Arm", body.transform, null, typeof(ArmController));

		GameObject wall = SpriteObject("Wall", null, null, typeof(BoxCollider2D));
		wall.renderer.sharedMaterial = new Material();
		SpriteObject("Hit", wall.transform, new Sprite("wall hit", 1, 1));
		GameObject floor = SpriteObject("Floor", null, null, typeof(BoxCollider2D));
		GameObject background = SpriteObject("Background", null, null);

		GameObject explosion = SpriteObject("Explosion", null, new Sprite("explosion", 1, 1), typeof(Animator), typeof(ExplosiveDeath));
		explosion.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(new AnimationClip("default explosion", 0.5f));

		GameObject hookTarget = SpriteObject("Hook Target", null, null, typeof(Animator), typeof(CircleCollider2D));
		hookTarget.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(new AnimationClip("default target", 1));
		// The collider is a trigger, and HookTargetManager casts a target's collider2D to
		// CircleCollider2D.
		hookTarget.GetComponent<CircleCollider2D>().isTrigger = true;
		// Every target type's component sits on this one prefab, disabled; GHZone.PlaceTarget
		// fetches the component of the type it chooses and enables only that one.
		foreach (Type type in TargetController.systemTypes)
			((Behaviour)hookTarget.AddComponent(type)).enabled = false;

		// The HUD.
		GUIText statsField = Make("Stats", null, typeof(GUIText)).GetComponent<GUIText>();
		GUIText howToHint = Make("How To", null, typeof(GUIText)).GetComponent<GUIText>();
		howToHint.text = "Tap a target to hook it and be pulled up. Don't fall!";
		// Program prints the hint only while it is active in the hierarchy.
		howToHint.gameObject.SetActive(false);
		TextMesh[] displays = new TextMesh[4];
		// Each display is a parent holding a Text and an Icon, with Text starting at the matching
		// entry of displayTexts, such as "0 m" for Height.
		string[] displayNames = { "Height", "Lives", "Agility", "Disarm" }, displayTexts = { "0 m", "0", "0 s", "0 s" };
		for (int i = 0; i < 4; i++)
		{
			GameObject display = Make(displayNames[i], null);
			displays[i] = Make("Text", display.transform, typeof(TextMesh)).GetComponent<TextMesh>();
			displays[i].text = displayTexts[i];
			SpriteObject("Icon", display.transform, null, typeof(Animator));
		}

		GameObject interfaceObject = Make("Ad Interface", null, typeof(LP_InterfataReclama));
		// Replaces the component's default of "0".
		interfaceObject.GetComponent<LP_InterfataReclama>().adValue = "5";

		SoundManager sounds = Make("Sound Manager", null, typeof(SoundManager)).GetComponent<SoundManager>();
		// These fields are private, so each is set by reflection to its own AudioSource on the
		// Sound Manager object, nine in all.
		foreach (string field in new string[] { "fallingSound", "explodeSound", "bounceSound", "clickSoundSource", "extendSoundSource", "hookedSound", "lifeGiverSound", "disarmedSound", "ninjaSound" })
			Serialized(sounds, field, sounds.gameObject.AddComponent<AudioSource>());

		Make("Frame Counter", null, typeof(FrameCounter));

		EnvironmentManager manager = Make("Environment Manager", null, typeof(EnvironmentManager)).GetComponent<EnvironmentManager>();
		manager.everyplayContainer = Make("Everyplay", null, typeof(EveryplayContainer)).GetComponent<EveryplayContainer>();
		manager.playerPrefab = Host.Prefab(player);
		manager.wallPrefab = Host.Prefab(wall);
		// hookTargetPrefab is private, unlike the other prefab fields, so it goes through
		// Serialized.
		Serialized(manager, "hookTargetPrefab", Host.Prefab(hookTarget));
		manager.floorPrefab = Host.Prefab(floor);
		manager.backgroundPrefab = Host.Prefab(background);
		manager.explosiveDeathPrefab = Host.Prefab(explosion);
		manager.statsField = statsField;
		manager.howToHint = howToHint;
		manager.theme = theme;
		manager.buttonStyle = new GUIStyle();
		manager.heightDisplay = displays[0];
		manager.livesDisplay = displays[1];
		manager.agilityDisplay = displays[2];
		manager.disarmDisplay = displays[3];
		manager.statsBkgRenderer = Make("Stats Background", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
		manager.menuBackground = new Texture2D(32, 32);
		manager.LPInterfaceObj = interfaceObject.GetComponent<LP_InterfataReclama>();
	}
}
