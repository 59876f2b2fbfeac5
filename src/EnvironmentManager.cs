/*
 * Runs one endless-climb level: Awake builds settings, skins the player, wall, floor and
 * background prefabs from the active theme and spawns the player, and Start loads saved
 * preferences and difficulty, starts music and seeds the first two zones. Each frame Update
 * compares the camera height with the current zone to add the next zone, drop old ones and detect
 * a fall death. OnGUI draws whichever immediate-mode menu CurrentMenu selects, and those menus
 * change settings, pause state, bonus stock and recording mode. Most state is reached through the
 * static instance, so Awake must run before anything else reads it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System;

//This is the glue that keeps everything functioning, giving access to the theme's assets, as well as checking the camera's height from time to time to
//create new zones.
public class EnvironmentManager : MonoBehaviour {

	/// <summary>
	/// Player-facing options plus the active difficulty; assigning a difficulty also pushes its
	/// physics values onto the live player, so it needs instance.playerController to exist.
	/// </summary>
	public class GameSettings
	{
		public bool useSwipeToPause;
		/// <summary>
		/// Holds a reference to one of the shared preset objects, not a copy, so edits made through
		/// Difficulty change that preset entry too.
		/// </summary>
		DifficultySettings difficulty;
		DifficultySettings.PresetDificulty presetDificulty;
		public float globalScale;

		/// <summary>
		/// Only set to false in the shown code; when true, Start and the pause menu switch to the
		/// developer tuning path.
		/// </summary>
		public bool devAccess;

		public GameSettings(bool useSwipeToPause, float globalScale)
		{
			this.useSwipeToPause = useSwipeToPause;
			this.globalScale = globalScale;
			devAccess = false;
		}

		public DifficultySettings Difficulty {
			get { 
				return difficulty;
			}
			set {
				difficulty = value;
				// Pushes gravity and drag straight to the player's Rigidbody2D, which is why this
				// must not run before Awake has instantiated the player.
				EnvironmentManager.instance.playerController.rigidbody2D.gravityScale = difficulty.gravityScale;
				EnvironmentManager.instance.playerController.rigidbody2D.drag = difficulty.linearDrag;
			}
		}

		public DifficultySettings.PresetDificulty DificultyLevel {
			get {
				return presetDificulty;
			}
			set {
				presetDificulty = value;
				// The enum value is used as the array index, so enum order must match the order of
				// SavedDificulties (Easy 0, Average 1, Hard 2).
				Difficulty = DifficultySettings.SavedDificulties[(int)value];
				// Only writes PlayerPrefs when the stored value is missing or different, so
				// re-selecting the same level does not rewrite the key.
				if(!PlayerPrefs.HasKey("Difficulty") || PlayerPrefs.GetInt("Difficulty") != (int)value)
				{
					PlayerPrefs.SetInt("Difficulty", (int)value);
				}
			}
		}
	}

	/// <summary>
	/// Tuning numbers for hooking and player physics; a preset is picked from SavedDificulties and
	/// then read and edited through GameSettings.Difficulty.
	/// </summary>
	public class DifficultySettings {
		public int hookTargetDensity;
		public float hookMaxForce;
		public float hookOptimalDist;
		public float hookRangeImpact;
		public float grapleSpeed;
		public float gravityScale;
		public float targetDensityStep;
		public float linearDrag;
		
		public DifficultySettings(int hookTargetDensity, float hookMaxForce, float hookOptimalDist, float hookRangeImpact, float grapleSpeed, float gravityScale, float targetDensityStep, float linearDrag) {
			this.hookTargetDensity = hookTargetDensity;
			this.hookMaxForce = hookMaxForce;
			this.hookOptimalDist = hookOptimalDist;
			this.hookRangeImpact = hookRangeImpact;
			this.grapleSpeed = grapleSpeed;
			this.gravityScale = gravityScale;
			this.targetDensityStep = targetDensityStep;
			this.linearDrag = linearDrag;
		}

		public enum PresetDificulty
		{
			Easy = 0,
			Average = 1,
			Hard = 2
		}
	
		/// <summary>
		/// Three presets indexed by PresetDificulty; the argument order in each row follows the
		/// constructor. The developer sliders edit these shared objects in place.
		/// </summary>
		public static DifficultySettings[] SavedDificulties = new DifficultySettings[] {
			new DifficultySettings(22, 2.5f, 3.1f, 0.2f, 17f, 0.5f, 3f, 0.6f),
			new DifficultySettings(18, 3.1f, 3.1f, 0.3f, 16f, 0.7f, 2f, 0.4f),
			new DifficultySettings(20, 3f, 2.6f, 0.4f, 15f, 0.9f, 1.5f, 0.1f)
		};
	}

	/// <summary>
	/// Static shortcut to the settings of the single manager; reading it before Awake has set
	/// instance fails.
	/// </summary>
	public static GameSettings Settings
	{
		get
		{
			return instance.settings;
		}
		set
		{
			instance.settings = value;
		}
	}

	/// <summary>
	/// Created in Awake with the saved menu-access choice and a base scale of 1.1, then overwritten
	/// by the GlobalScale setter.
	/// </summary>
	GameSettings settings;
	public float smoothTime = 0.01f;
	float buttonWidth;
	float buttonHeight;
	int buttonTextureID;
	/// <summary>
	/// Declared but not read in the shown code; the camera start height lives in yOrigin instead.
	/// </summary>
	float startHeight;
	int savedFontSize;
	public enum Menu { None, Pause, Options, DevOptions, BonusPoints, AdInterface, DeathSummary, RecConfirm}
	/// <summary>
	/// Currency for the bonus shop; Start replaces this with the saved value or seeds it with 1000.
	/// </summary>
	public int bonusPoints = 1000;
	/// <summary>
	/// When true, pausing and resuming also pause and resume the Everyplay recording, and Reset
	/// starts a new one.
	/// </summary>
	public bool recModeEnabled;

	/// <summary>
	/// Switching menus runs exit work for the old menu, then entry work for the new one, and only
	/// when the value really changes.
	/// </summary>
	public Menu CurrentMenu
	{
		get
		{
			return currentMenu;
		}
		set
		{
			if(value != currentMenu)
			{
				switch(currentMenu)
				{
				case Menu.DeathSummary:
					deathSummary.gameObject.SetActive(false);
					break;
				// Leaving gameplay for any menu marks the game paused; returning to None does not
				// unpause, so callers clear InGamePause themselves.
				case Menu.None:
					InGamePause = true;
					break;
				}
				switch(value)
				{
				case Menu.DeathSummary:
					// The summary text is refreshed on entry, so it shows the score and record as
					// they are at the moment of death.
					deathSummary.scoreMesh.text = "Last: " + currentScore + "\nRecord: " + maxscore;
					deathSummary.gameObject.SetActive(true);
					break;
				case Menu.AdInterface:
					// Remembers where the ad prompt was opened from.
					previousMenu = currentMenu;
					break;
				}
				currentMenu = value;
			}
		}
	}
	
	/// <summary>
	/// Player height minus camera height, recomputed each Update; below -orthographicSize the
	/// player is off the bottom of the view.
	/// </summary>
	float playerToCameraYDelta;
	/// <summary>
	/// Camera height above the current zone's AreaYCoord, recomputed each Update to decide when to
	/// add or leave zones.
	/// </summary>
	float cameraToWallYDelta;
	
	/// <summary>
	/// Keeps the zone being discarded during TransitionToNextArea.
	/// </summary>
	GHZone oldZone;

	public EveryplayContainer everyplayContainer;

	public Menu currentMenu;
	public Menu previousMenu;
	public static EnvironmentManager instance;
	
	public GameObject playerPrefab;
	public GameObject wallPrefab;
	
	[SerializeField] private GameObject hookTargetPrefab;

	public GameObject floorPrefab;
	public GameObject backgroundPrefab;
	public GameObject explosiveDeathPrefab;

	[HideInInspector] public bool inGamePause;
	[HideInInspector] public PlayerController playerController;

	/// <summary>
	/// Bottom edge of the camera view at startup; heights shown to the player are measured from
	/// here.
	/// </summary>
	[HideInInspector] public static float yOrigin;
	[HideInInspector] public Camera mainCamera;
	
	/// <summary>
	/// Key of the zone the camera is in; starts at 0 and only grows until Reset.
	/// </summary>
	int currentAreaId;

	/// <summary>
	/// Live zones keyed by area id; TransitionToNextArea and Update keep at most the previous,
	/// current and next zone.
	/// </summary>
	Dictionary<int, GHZone> zones;

	public GUIText statsField, howToHint;

	[HideInInspector] public ThemeContainer theme;


	public static string debugText;

	public static GameObject DecorationsPrefab
	{
		get
		{
			return instance.theme.decorationsPrefab;
		}
	}

	public static ThemeContainer Theme
	{
		get
		{
			return instance.theme;
		}
		// Only replaces the reference; nothing is re-skinned until ApplyTheme and LateApplyTheme
		// run again.
		set
		{
			if(instance.theme != value)
			{
				instance.theme = value;
			}
		}
	}

	public GUIStyle buttonStyle;
	
	int maxscore;
	int currentScore;

	public static GameObject HookTargetPrefab
	{
		get
		{
			return instance.hookTargetPrefab;
		}
	}

	/// <summary>
	/// Setting the record also saves it under "MaxHeight" and refreshes the on-screen stats.
	/// </summary>
	public int MaxScore
	{
		get
		{
			return maxscore;
		}
		set
		{
			maxscore = value;
			PlayerPrefs.SetInt("MaxHeight", maxscore);
			UpdateStats();
		}
	}

	public int CurrentScore
	{
		get
		{
			return currentScore;
		}
		set
		{
			currentScore = value;
			UpdateStats();
		}
	}

	/// <summary>
	/// The stored value is scaled by camera size relative to 4 units. With orthographicSize 5 the
	/// ratio is 1.25, so setting 0.7 stores 0.875 and reading returns 0.875 / 1.25 = 0.7.
	/// </summary>
	public static float GlobalScale
	{
		get
		{
			float globalScaleCameraSizeRatio = instance.mainCamera.orthographicSize/4;
			return instance.settings.globalScale/globalScaleCameraSizeRatio;
		}
		set
		{
			float globalScaleCameraSizeRatio = instance.mainCamera.orthographicSize/4;
			instance.settings.globalScale = value*globalScaleCameraSizeRatio;

			// Makes a target sprite's world width equal orthographicSize *
			// targetToCameraSizeBaseRatio * targetSizeBias * scale; with size 5, base 0.05 and
			// bias 1 that is 0.25 * scale.
			float ratio = instance.mainCamera.orthographicSize*instance.targetToCameraSizeBaseRatio*Theme.targetSizeBias/(Theme.targetSprites[0].bounds.size.x);
			HookTargetPrefab.gameObject.transform.localScale = new Vector3(instance.settings.globalScale*ratio, instance.settings.globalScale*ratio, 1);

			if(Theme == null)
			{
				Debug.LogError("Theme is null");
			}
			else if(Theme.targetSprites == null)
			{
				Theme.Init();
			}
			// Minimum spacing between targets: the largest scaled collider radius over all target
			// sprites times 2.1, a diameter plus a 5% margin. With radii 0.3 and 0.5 at
			// scale*ratio 2, candidates are 1.26 and 2.1, so 2.1 wins.
			instance.intraTargetMinDist = 0;
			foreach(Sprite sprite in Theme.targetSprites)
			{
				float potentialIntraTargetMinDist = ((CircleCollider2D)Theme.SpriteColliders[sprite]).radius * instance.settings.globalScale*ratio;
				if(potentialIntraTargetMinDist*2.1f > instance.intraTargetMinDist)
				{
					instance.intraTargetMinDist = potentialIntraTargetMinDist*2.1f;
				}
			}
			
			// Undoes the 2.1 margin and the transform scale, so the prefab collider gets the
			// largest unscaled sprite radius (0.5 in the example above).
			HookTargetPrefab.GetComponent<CircleCollider2D>().radius = instance.intraTargetMinDist/2.1f/instance.settings.globalScale/ratio;


			//Rescale player
			SpriteRenderer renderer = instance.playerPrefab.transform.GetChild(0).GetComponent<SpriteRenderer>();
			// The player prefab uses the same width rule as targets, but measured against its own
			// sprite.
			ratio = instance.mainCamera.orthographicSize*instance.targetToCameraSizeBaseRatio*Theme.targetSizeBias/(renderer.sprite.bounds.size.x);
			instance.playerPrefab.transform.localScale = new Vector3(instance.settings.globalScale*ratio, instance.settings.globalScale*ratio, 1);
			float particleSizex = instance.playerPrefab.transform.GetChild(0).GetChild(0).renderer.bounds.size.x;
			// Sizes the hook-arm child so its world width becomes orthographicSize * base / 10;
			// the scale is applied with *=, and the 0.001 threshold leaves it alone once it
			// already matches, so repeated calls do not keep multiplying it.
			ratio = instance.mainCamera.orthographicSize*instance.targetToCameraSizeBaseRatio/particleSizex/10;
			if(Mathf.Abs(ratio - 1) > 0.001f)
			{
				instance.playerPrefab.transform.GetChild(0).GetChild(0).transform.localScale *= ratio;
			}
		}
	}

	public float intraTargetMinDist;
	
	/// <summary>
	/// Only a real change does anything; with recording mode on, the Everyplay recording follows
	/// the pause state.
	/// </summary>
	public bool InGamePause
	{
		get
		{
			return inGamePause;
		}
		set
		{
			if(value != inGamePause)
			{
				if (value) {
					if(recModeEnabled)
					{
						Everyplay.PauseRecording();
					}
				} else {
					if(recModeEnabled)
					{
						Everyplay.ResumeRecording();
					}
				}
				inGamePause = value;
			}
		}
	}

	public TextMesh heightDisplay, livesDisplay, agilityDisplay, disarmDisplay;
	public SpriteRenderer statsBkgRenderer;

	public Texture2D menuBackground;

	/// <summary>
	/// Death summary panel created by ApplyTheme from the theme prefab; shown and hidden by the
	/// CurrentMenu setter.
	/// </summary>
	DeathPannelContainer deathSummary;

	public LP_InterfataReclama LPInterfaceObj;
	
	/// <summary>
	/// Order matters here: the camera and instance must be set before ApplyTheme and the
	/// GlobalScale setter, which read both, and the player is spawned last so it comes from the
	/// already re-skinned prefab.
	/// </summary>
	void Awake () {
		Application.targetFrameRate = 60;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;


		mainCamera = Camera.main;
		// Camera centre minus half the view height gives the bottom of the initial view.
		yOrigin = mainCamera.transform.position.y - mainCamera.orthographicSize;
		
		currentAreaId = 0;

		instance = this;

		zones = new Dictionary<int, GHZone>();


		// Rewarded-video completions from Applifier are routed to AppyApplifierBonus.
		ApplifierImpactMobile.setVideoCompletedDelegate(AppyApplifierBonus);
		
		settings = new GameSettings(
			          PlayerPrefs.HasKey("MenuAccessMethod") ? PlayerPrefs.GetInt("MenuAccessMethod") == 1 : false,
							1.1f);
		ApplyTheme();

		// devAccess was just set to false by the GameSettings constructor, so this always takes
		// the 0.7 branch in Awake.
		if(Settings.devAccess && PlayerPrefs.HasKey("GlobalScale"))
		{
			GlobalScale = PlayerPrefs.GetFloat("GlobalScale");
		}
		else
		{
			GlobalScale = 0.7f;
		}

		// Spawned at the camera's x and y, so the player starts in the middle of the view.
		playerController = ((GameObject)(Instantiate(playerPrefab, new Vector3(mainCamera.transform.position.x, mainCamera.transform.position.y, 0), Quaternion.identity))).GetComponent<PlayerController>();
		if(theme.playerAnimation != null)
		{
			// Replaces the first clip of the player's animator with the theme's animation while
			// keeping the rest of the controller.
			Animator animator = playerController.transform.GetChild(0).GetComponent<Animator>();
			AnimatorOverrideController aoc = new AnimatorOverrideController();
			aoc.runtimeAnimatorController = animator.runtimeAnimatorController;
			aoc[aoc.clips[0].originalClip] = theme.playerAnimation;
			animator.runtimeAnimatorController = aoc;
			animator.enabled = true;
		}
	}

	/// <summary>
	/// Runs after every Awake, so the player exists when the difficulty setter below pushes physics
	/// values to it.
	/// </summary>
	void Start ()
	{
		if(PlayerPrefs.HasKey("MaxHeight"))
		{
			// Going through MaxScore also re-saves the key and draws the stats; with no saved
			// record the game is treated as a first run and shows the how-to hint.
			MaxScore = PlayerPrefs.GetInt("MaxHeight");
		}
		else
		{
			StartCoroutine(ShowHowTo());
		}
		if(PlayerPrefs.HasKey("BonusPoints"))
		{
			bonusPoints = PlayerPrefs.GetInt("BonusPoints");
		}
		else
		{
			bonusPoints = 1000;
			PlayerPrefs.SetInt("BonusPoints", bonusPoints);
		}
		if(PlayerPrefs.HasKey("SoundVolume"))
		{
			AudioListener.volume = PlayerPrefs.GetFloat("SoundVolume");
		}
		else
		{
			PlayerPrefs.SetFloat("SoundVolume", AudioListener.volume);
		}

		// Developer mode starts from the Easy preset and then overrides single fields from saved
		// tuning keys, which edits that shared preset object.
		if(settings.devAccess)
		{
			settings.DificultyLevel = DifficultySettings.PresetDificulty.Easy;
			if(PlayerPrefs.HasKey("targetSelectByProximity"))
			{
				playerController.targetSelectByProximity = PlayerPrefs.GetInt("targetSelectByProximity") > 0;
			}
			if(PlayerPrefs.HasKey("maxForce"))
			{
				settings.Difficulty.hookMaxForce = PlayerPrefs.GetFloat("maxForce");
			}
			
			if(PlayerPrefs.HasKey("optimalPullDistance"))
			{
				settings.Difficulty.hookOptimalDist = PlayerPrefs.GetFloat("optimalPullDistance");
			}
			
			if(PlayerPrefs.HasKey("rangeImpactOnForce"))
			{
				settings.Difficulty.hookRangeImpact = PlayerPrefs.GetFloat("rangeImpactOnForce");
			}
			
			if(PlayerPrefs.HasKey("grapleSpeed"))
			{
				settings.Difficulty.grapleSpeed = PlayerPrefs.GetFloat("grapleSpeed");
			}
			
			if(PlayerPrefs.HasKey("gravityScale"))
			{
				// Gravity is also written to the rigidbody here because editing a Difficulty field
				// does not rerun the Difficulty setter.
				playerController.rigidbody2D.gravityScale = settings.Difficulty.gravityScale = PlayerPrefs.GetFloat("gravityScale");
			}
			
			if(PlayerPrefs.HasKey("hookTargetDensity"))
			{
				settings.Difficulty.hookTargetDensity = PlayerPrefs.GetInt("hookTargetDensity");
			}
		}
		else
		{
			if(PlayerPrefs.HasKey("Difficulty"))
			{
				settings.DificultyLevel = (DifficultySettings.PresetDificulty)PlayerPrefs.GetInt("Difficulty");
			}
			else
			{
				settings.DificultyLevel = DifficultySettings.PresetDificulty.Easy;
			}
		}

		// Sounds are assigned only after the difficulty is settled; this also starts the theme
		// music.
		LateApplyTheme();

		// Zone 0 is built with the flag set to true and zone 1 with it false; Update adds later
		// zones the same way as zone 1.
		zones.Add(currentAreaId, new GHZone(currentAreaId, true));
		zones.Add(currentAreaId + 1, new GHZone(currentAreaId + 1, false));
	}
	
	/// <summary>
	/// Re-skins the shared prefabs from the theme, so it changes what later Instantiate calls
	/// produce, not objects already spawned.
	/// </summary>
	public void ApplyTheme()
	{
		// Spawned far to the left at x = -500, away from the play area.
		deathSummary = ((GameObject)(Instantiate(theme.deathSummaryPannel, new Vector3(-500, 0, 0), Quaternion.identity))).GetComponent<DeathPannelContainer>();
		if(deathSummary == null)
		{
			Debug.LogError("Could not instantiate Death Summary Pannel prefab");
		}
		BoxCollider2D myCollider;
		BoxCollider2D prefabCollider;

		GameObject adPrefab = Instantiate(theme.adPrefab) as GameObject;
		if(adPrefab.GetComponentInChildren<LP_VungleAds>() == null)
		{
			Debug.Log("Could not find an instance of LP_VungleAds in the ad prefab");
		}
		adPrefab.GetComponentInChildren<LP_VungleAds>().AdInterface = LPInterfaceObj.gameObject;
		adPrefab.GetComponentInChildren<LP_AdColony>().AdInterface = LPInterfaceObj.gameObject;

		playerPrefab.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = theme.PlayerSprite;
		// Each prefab collider is resized to the collider the theme stores for that sprite in
		// SpriteColliders.
		myCollider = (BoxCollider2D) playerPrefab.collider2D;
		prefabCollider= (BoxCollider2D) theme.SpriteColliders[theme.PlayerSprite];
		myCollider.size = prefabCollider.size;

		playerPrefab.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = theme.hookArmSprite;
		
		if(theme.font != null)
		{
			buttonStyle.font = theme.font;
		}
		howToHint.font = buttonStyle.font;

		wallPrefab.GetComponent<SpriteRenderer>().sprite = theme.WallSprite;
		myCollider = (BoxCollider2D) wallPrefab.collider2D;
		prefabCollider= (BoxCollider2D) theme.SpriteColliders[theme.WallSprite];
		myCollider.size = prefabCollider.size;
		// Wall width is orthographicSize * aspect / 6 world units, one twelfth of the visible
		// width when the sprite is one unit wide, and its height is 4 * orthographicSize, twice
		// the visible height.
		wallPrefab.transform.localScale = new Vector3(mainCamera.orthographicSize*mainCamera.aspect/theme.WallSprite.bounds.size.x/6, mainCamera.orthographicSize*4/theme.WallSprite.bounds.size.y, 1);


		// Dividing by the parent's scale cancels it, so the hit child's world size is 2 *
		// orthographicSize * base / wallHitClipHeight on both axes.
		wallPrefab.transform.GetChild(0).localScale = new Vector3(2*mainCamera.orthographicSize*targetToCameraSizeBaseRatio/Theme.wallHitClipHeight/wallPrefab.transform.localScale.x, 2*mainCamera.orthographicSize*targetToCameraSizeBaseRatio/Theme.wallHitClipHeight/wallPrefab.transform.localScale.y);
		// Passes the wall's height-to-width scale ratio to the material as the second component of
		// _TextureParams.
		wallPrefab.renderer.sharedMaterial.SetVector("_TextureParams", new Vector4(1, wallPrefab.transform.localScale.y/wallPrefab.transform.localScale.x, 0, 0));

		
		floorPrefab.GetComponent<SpriteRenderer>().sprite = theme.FloorSprite;
		myCollider = (BoxCollider2D) floorPrefab.collider2D;
		prefabCollider= (BoxCollider2D) theme.SpriteColliders[theme.FloorSprite];
		myCollider.size = prefabCollider.size;
		
		float floorSpriteWidth = floorPrefab.renderer.bounds.size.x;
		// Uniform scale that stretches the floor across the full visible width, 2 *
		// orthographicSize * aspect.
		float newScaleX = instance.mainCamera.orthographicSize*instance.mainCamera.aspect*2/floorSpriteWidth;
		floorPrefab.transform.localScale = new Vector3(floorPrefab.transform.localScale.x*newScaleX, floorPrefab.transform.localScale.y*newScaleX, floorPrefab.transform.localScale.z);


		backgroundPrefab.GetComponent<SpriteRenderer>().sprite = theme.backgroundSprite;
		
		// The background spans the visible width and twice the visible height.
		float newBkgScaleX = mainCamera.aspect*mainCamera.orthographicSize*2/theme.backgroundSprite.bounds.size.x;
		float newBkgScaleY = mainCamera.orthographicSize*4/theme.backgroundSprite.bounds.size.y;
		backgroundPrefab.transform.localScale = new Vector3(newBkgScaleX, newBkgScaleY, 1);
		Transform statsIconTransform;
		// Icon slots 0 to 3 belong to height, bonus lives, agility and bomb disarm; a missing or
		// null entry leaves that display's current icon.
		if(theme.statsIcons.Count > 0 && theme.statsIcons[0] != null)
		{
			statsIconTransform = instance.heightDisplay.transform.parent.FindChild("Icon");
			if(statsIconTransform != null)
			{
				statsIconTransform.GetComponent<SpriteRenderer>().sprite = theme.statsIcons[0];
			}
			else
			{
				Debug.LogError("Could not find display object for height");
			}
		}
		if(theme.statsIcons.Count > 1 && theme.statsIcons[1] != null)
		{
			statsIconTransform = instance.livesDisplay.transform.parent.FindChild("Icon");;
			if(statsIconTransform != null)
			{
				statsIconTransform.GetComponent<SpriteRenderer>().sprite = theme.statsIcons[1];
			}
			else
			{
				Debug.LogError("Could not find display object for bonus lives");
			}
		}
		if(theme.statsIcons.Count > 2 && theme.statsIcons[2] != null)
		{
			statsIconTransform = instance.agilityDisplay.transform.parent.FindChild("Icon");;
			if(statsIconTransform != null)
			{
				statsIconTransform.GetComponent<SpriteRenderer>().sprite = theme.statsIcons[2];
			}
			else
			{
				Debug.LogError("Could not find display object for agility bonus");
			}
		}
		if(theme.statsIcons.Count > 3 && theme.statsIcons[3] != null)
		{
			statsIconTransform = instance.disarmDisplay.transform.parent.FindChild("Icon");;
			if(statsIconTransform != null)
			{
				statsIconTransform.GetComponent<SpriteRenderer>().sprite = theme.statsIcons[3];
			}
			else
			{
				Debug.LogError("Could not find display object for bomb disarm");
			}
		}

		statsBkgRenderer.sprite = theme.statsPannel32x32Background;

		// Font size follows screen width; with a width of 1080 and a ratio of 30 it is 36.
		buttonStyle.fontSize = (int)(Screen.width/theme.screenWidthToFontSizeRation);
	}

	/// <summary>
	/// Assigns every themed sound clip and starts the music; the SoundManager sources must already
	/// exist when Start calls this.
	/// </summary>
	void LateApplyTheme()
	{
		SoundManager.BounceSound.clip = theme.wallHitSoundClip;
		SoundManager.DisarmedSound.clip = theme.disarmTimerSoundClip;
		SoundManager.ExplodeSound.clip = theme.explodeSoundClip;
		SoundManager.FallingSound.clip = theme.fallingSoundClip;
		SoundManager.ExtendSoundSource.clip = theme.extendSoundClip;
		SoundManager.HookedSound.clip = theme.hookedSoundClip;
		SoundManager.LifeGiverSound.clip = theme.lifeGiverSoundClip;
		SoundManager.NinjaSound.clip = theme.agilityTimerSoundClip;
		SoundManager.ClickSoundSource.clip = theme.clickSoundClip;
		mainCamera.GetComponent<AudioSource>().clip = theme.musicSoundClip;
		mainCamera.GetComponent<AudioSource>().Play();
	}

	/// <summary>
	/// Returns early until Awake has spawned the player.
	/// </summary>
	void Update()
	{
		if(playerController == null)
		{
			return;
		}
		playerToCameraYDelta = playerController.transform.position.y - mainCamera.transform.position.y;
		cameraToWallYDelta = mainCamera.transform.position.y - zones[currentAreaId].AreaYCoord;
		
		// The next zone is created only once the camera has risen past the current zone's
		// AreaYCoord.
		if(!zones.ContainsKey(currentAreaId + 1))
		{
			if(cameraToWallYDelta > 0)
			{
				zones.Add(currentAreaId + 1, new GHZone(currentAreaId + 1, false));
			}
		}
		
		// After climbing three half-view heights past the current zone, the next zone becomes
		// current.
		if(zones.ContainsKey(currentAreaId + 1) && cameraToWallYDelta > 3* mainCamera.orthographicSize)
		{
			TransitionToNextArea();
		}
		
		// The player dies by falling once it is more than half a view height below the camera
		// centre, which is the bottom edge of the view; the Alive check keeps this from firing
		// again each frame.
		if(playerToCameraYDelta < -mainCamera.orthographicSize && playerController.Alive)
		{
			playerController.UnHook();
			playerController.gameObject.SetActive(false);
			playerController.latestDeathCause = PlayerController.DeathCause.Falling;
			playerController.Alive = false;
		}

		if(Input.GetKeyDown(KeyCode.P))
		{
			TogglePause();
		}
	}

	/// <summary>
	/// Drops the zone behind the current one before moving up. Trace: zones {0,1}, id 0 becomes 1
	/// with nothing removed; later {0,1,2} at id 1 loses zone 0 and id becomes 2.
	/// </summary>
	void TransitionToNextArea()
	{
		if(currentAreaId > 0)
		{
			oldZone = zones[currentAreaId - 1];
			zones.Remove(currentAreaId - 1);
			oldZone.DestroyGameObjects();
		}
		currentAreaId ++;
	}

	/// <summary>
	/// Destroys all zones, rebuilds zone 0 as at startup, puts the camera back at its start height
	/// and resets the player; with recording mode on a new recording starts.
	/// </summary>
	public void Reset()
	{
		currentAreaId = 0;
		foreach(GHZone area in zones.Values)
		{
			area.DestroyGameObjects();
		}
		zones = new Dictionary<int, GHZone>();
		zones.Add(currentAreaId, new GHZone(currentAreaId, true));
		mainCamera.transform.position = new Vector3(mainCamera.transform.position.x, yOrigin + mainCamera.orthographicSize, mainCamera.transform.position.z);
		playerController.Reset();
		if(recModeEnabled)
		{
			Everyplay.StartRecording();
		}
	}
	
	/// <summary>
	/// Immediate-mode GUI, so the chosen menu is redrawn and its clicks handled every GUI event.
	/// </summary>
	void OnGUI()
	{
		switch(CurrentMenu)
		{
		case Menu.Pause:
			PauseMenuGUI();
			break;
		case Menu.Options:
			OptionsMenuGUI();
			break;
		case Menu.DevOptions:
			DevOptionsMenuGUI();
			break;
		case Menu.BonusPoints:
			BonusPointShopGUI();
			break;
		case Menu.None:
			InGameGUI();
			break;
		case Menu.AdInterface:
			IncentivizedAdQuestionGUI();
			break;
		case Menu.DeathSummary:
			DeathSummaryGUI();
			break;
		case Menu.RecConfirm:
			ConfirmRecEnabledGUI();
			break;
		}
	}

	/// <summary>
	/// The font size is changed only for this button and restored afterwards, so other menus keep
	/// their own size.
	/// </summary>
	void InGameGUI()
	{
		buttonWidth = Screen.width/4f;
		buttonHeight = Screen.height * 0.08f;
		
		buttonTextureID = 0;
		savedFontSize = buttonStyle.fontSize;
		buttonStyle.fontSize = (int)(Screen.width/theme.screenWidthToFontSizeRation);
		// The on-screen Menu button appears only when swipe-to-pause is off; it sits in the
		// bottom-right corner and uses the last button texture.
		if(!settings.useSwipeToPause)
		{
			if(Theme.buttonTextures.Count > 0)
			{
				instance.buttonStyle.normal.background = Theme.buttonTextures[Theme.buttonTextures.Count - 1];
			}
			if(GUI.Button(new Rect(Screen.width - buttonWidth, Screen.height - buttonHeight*1.05f, buttonWidth, buttonHeight), "Menu", buttonStyle).Play(theme.clickSoundClip))
			{
				TogglePause();
			}
		}
		buttonStyle.fontSize = savedFontSize;
	}
	
	/// <summary>
	/// Builds a texture of one flat colour; Apply uploads the filled pixels before it is returned.
	/// </summary>
	Texture2D MakeTex( int width, int height, Color col )
	{
		Color[] pix = new Color[width * height];
		for(int i = 0; i < pix.Length; i++)
		{
			pix[i] = col;
		}
		Texture2D result = new Texture2D( width, height );
		result.SetPixels(pix);
		result.Apply();
		return result;
	}
	
	void PauseMenuGUI()
	{
		float buttonWidthScreenFraction = Screen.width * 0.75f;
		float topButtonHeight = Screen.height * 0.11f;

		// Draws the full-screen background first, since it sets GUI.skin.box, which the title
		// image then overrides for its own box.
		MenuBackgroundBox();

		if(theme.titleTexture != null)
		{
			GUI.skin.box.normal.background = theme.titleTexture;
			float imageHeight = Screen.height * 0.12f;
			// Width keeps the title texture's aspect ratio at 12% of the screen height.
			float imageWidth = (float)theme.titleTexture.width/theme.titleTexture.height * imageHeight;
			GUILayout.BeginArea(new Rect((Screen.width - imageWidth)/2, (Screen.height * 0.05f), imageWidth, imageHeight));
			GUILayout.Box(string.Empty, new GUILayoutOption[]{GUILayout.Width(imageWidth), GUILayout.Height(imageHeight)} );
			GUILayout.EndArea();
		}

		GUILayout.BeginArea(new Rect((Screen.width - buttonWidthScreenFraction)/2, Screen.height * 0.17f, buttonWidthScreenFraction, Screen.height * 0.05f));
		GUI.skin.label.font = buttonStyle.font;
		GUI.skin.label.fontSize = buttonStyle.fontSize;
		GUI.skin.label.fontStyle = FontStyle.Normal;
		GUI.skin.label.alignment = TextAnchor.LowerCenter;
		GUILayout.Label ("Height Record: " + maxscore, GUILayout.Width(buttonWidthScreenFraction));
		GUILayout.EndArea();

		GUILayout.BeginArea(new Rect((Screen.width - buttonWidthScreenFraction)/2, Screen.height * 0.22f, buttonWidthScreenFraction, Screen.height * 0.7f));

		// Each button takes the next texture in turn and wraps to 0; Resume is skipped when the
		// player is dead, so the textures shift by one.
		int localIndex = 0;
		
		if (playerController.Alive) {
			if(Theme.buttonTextures.Count > 0)
			{
				instance.buttonStyle.normal.background = Theme.buttonTextures[localIndex];
				localIndex = localIndex == Theme.buttonTextures.Count - 1 ? 0 : localIndex + 1;
			}
			if (GUILayout.Button ("Resume", instance.buttonStyle, GUILayout.Width(buttonWidthScreenFraction), GUILayout.Height(topButtonHeight)).Play(theme.clickSoundClip)) {
				TogglePause();
			}
		}
		
		if(Theme.buttonTextures.Count > 0)
		{
			instance.buttonStyle.normal.background = Theme.buttonTextures[localIndex];
			localIndex = localIndex == Theme.buttonTextures.Count - 1 ? 0 : localIndex + 1;
		}
		if (GUILayout.Button ("Restart", instance.buttonStyle, GUILayout.Width(buttonWidthScreenFraction), GUILayout.Height(topButtonHeight)).Play(theme.clickSoundClip)) {
			// TogglePause returns to gameplay, but pause is cleared explicitly because leaving a
			// menu does not clear it.
			TogglePause();
			InGamePause = false;
			Reset();
		}
		
		if(Theme.buttonTextures.Count > 0)
		{
			instance.buttonStyle.normal.background = Theme.buttonTextures[localIndex];
			localIndex = localIndex == Theme.buttonTextures.Count - 1 ? 0 : localIndex + 1;
		}

		if(settings.devAccess)
		{
			if (GUILayout.Button ("Dev. Options", instance.buttonStyle, GUILayout.Width(buttonWidthScreenFraction), GUILayout.Height(topButtonHeight)).Play(theme.clickSoundClip)) {
				// Copies the current scale into the slider buffer so the developer slider starts
				// from the value in use.
				tempGlobalScale = GlobalScale;
				CurrentMenu = Menu.DevOptions;
			}
		}
		else if (GUILayout.Button ("Options", instance.buttonStyle, GUILayout.Width(buttonWidthScreenFraction), GUILayout.Height(topButtonHeight)).Play(theme.clickSoundClip)) {
			CurrentMenu = Menu.Options;
		}
		if(Theme.buttonTextures.Count > 0)
		{
			instance.buttonStyle.normal.background = Theme.buttonTextures[localIndex];
			localIndex = localIndex == Theme.buttonTextures.Count - 1 ? 0 : localIndex + 1;
		}
		if(GUILayout.Button ("Bonus Shop", instance.buttonStyle, GUILayout.Width(buttonWidthScreenFraction), GUILayout.Height(topButtonHeight)).Play(theme.clickSoundClip))
		{
			CurrentMenu = Menu.BonusPoints;
		}

		GUILayout.EndArea();
	}

	void OptionsMenuGUI()
	{
		buttonWidth = Screen.width * 0.75f;

		savedFontSize = buttonStyle.fontSize;
		// Shrinks the font when a line is taller than the button height divided by 2.5. With a
		// screen height of 1000 the limit is 48; a line height of 60 scales the font by 0.8.
		if((Screen.height*0.12f/2.5f)/buttonStyle.lineHeight < 1)
		{
			buttonStyle.fontSize = (int)(buttonStyle.fontSize*((Screen.height*0.12f/2.5f)/buttonStyle.lineHeight));
		}

		buttonHeight = Screen.height * 0.12f;
		buttonTextureID = 0;

		MenuBackgroundBox();

		GUILayout.BeginArea(new Rect(Screen.width*0.125f, Screen.height*0.12f, buttonWidth, Screen.height * 0.9f));

		setMenuButtonTexture(ref buttonTextureID);
		string difficultyReading = "Dificulty :\n" + settings.DificultyLevel.ToString();
		if (GUILayout.Button (difficultyReading, instance.buttonStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)).Play(theme.clickSoundClip))
		{
			// Cycles the levels: Hard has index 2, which equals the enum count minus one, so it
			// wraps to Easy.
			if((int)settings.DificultyLevel == System.Enum.GetValues(typeof(DifficultySettings.PresetDificulty)).Length - 1)
			{
				settings.DificultyLevel = DifficultySettings.PresetDificulty.Easy;
			}
			else
			{
				settings.DificultyLevel = (DifficultySettings.PresetDificulty)((int)settings.DificultyLevel + 1);
			}
			// Puts the player's body to sleep after the physics values change.
			playerController.rigidbody2D.Sleep();
		}

		string menuAccessReading = "Menu Acces Via:\n" + (settings.useSwipeToPause ? "Swipe" : "Button");
		setMenuButtonTexture(ref buttonTextureID);
		if (GUILayout.Button (menuAccessReading, instance.buttonStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)).Play(theme.clickSoundClip)) {
			settings.useSwipeToPause = !settings.useSwipeToPause;
			PlayerPrefs.SetInt("MenuAccessMethod", settings.useSwipeToPause ? 1 : 0);
		}

		setMenuButtonTexture(ref buttonTextureID);
		// Any non-zero volume counts as On; toggling sets it to exactly 0 or 1 and saves it.
		string soundState = AudioListener.volume > 0 ? "On" : "Off";
		bool wasOn = AudioListener.volume > 0;
		if(GUILayout.Button ("Sound: " + soundState, instance.buttonStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)).Play(theme.clickSoundClip)) {
			if(wasOn)
			{
				AudioListener.volume = 0;
			}
			else
			{
				AudioListener.volume = 1;
			}
			PlayerPrefs.SetFloat("SoundVolume", AudioListener.volume);
		}

		string recModeReading = "Recording Mode:\n" + (recModeEnabled ? "Enabled" : "Disabled");
		setMenuButtonTexture(ref buttonTextureID);
		if(GUILayout.Button(recModeReading, instance.buttonStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)).Play(theme.clickSoundClip))
		{
			if(recModeEnabled)
			{
				recModeEnabled = false;
			}
			else
			{
				// Writes the field instead of the property; neither Options nor RecConfirm has
				// enter or exit work in the setter, so the result is the same.
				currentMenu = Menu.RecConfirm;
			}
		}

		if(Theme.buttonTextures.Count > 0)
		{
			instance.buttonStyle.normal.background = Theme.buttonTextures[Theme.buttonTextures.Count - 1];
		}
		if (GUILayout.Button ("Back", instance.buttonStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)).Play(theme.clickSoundClip)) {
			CurrentMenu = Menu.Pause;
		}
		
		GUILayout.EndArea();

		// Restores the size changed at the top so shrinking applies only to this menu.
		buttonStyle.fontSize = savedFontSize;
	}

	void DeathSummaryGUI()
	{
		// Clears the default button skin so the invisible buttons over the panel's sprites draw
		// nothing.
		GUI.skin.button.normal.background = null;
		GUI.skin.button.active.background = null;
		GUI.skin.button.hover.background = null;
		if(SpriteBasedButton(deathSummary.myCamera, deathSummary.closeButton.bounds))
		{
			CurrentMenu = Menu.None;
			InGamePause = false;
			Reset();
		}
		// The replay needs an existing recording, so with recording off the player is first asked
		// to enable it.
		if(SpriteBasedButton(deathSummary.myCamera, deathSummary.watchReplayButton.bounds))
		{
			if(recModeEnabled)
			{
				Everyplay.PlayLastRecording();
			}
			else
			{
				CurrentMenu = Menu.RecConfirm;
			}
		}
		if(SpriteBasedButton(deathSummary.myCamera, deathSummary.watchvidsButton.bounds))
		{
			Everyplay.Show();
		}
		if(SpriteBasedButton(deathSummary.myCamera, deathSummary.shareButton.bounds))
		{
			Everyplay.ShowSharingModal();
		}
	}

	/// <summary>
	/// Locals named buttonWidth and buttonHeight hide the fields of the same name inside this
	/// method.
	/// </summary>
	void DevOptionsMenuGUI()
	{
		float areaWidth = Screen.width/4;
		float buttonWidth = areaWidth*2;
		float buttonHeight = Screen.height/20;
		float sliderHeight = Screen.height/50;
		GUI.skin.horizontalSlider.fixedHeight = sliderHeight;
		GUI.skin.horizontalSliderThumb.fixedHeight = sliderHeight;

		GUILayout.BeginArea(new Rect(areaWidth, Screen.height/10, buttonWidth, Screen.height * 8/10));
		GUI.skin.label.fontSize = 10;
		string readOutText = playerController.targetSelectByProximity ? "Targetting Mode:\nBy Proximity" : "Targetting Mode:\nOn Colider Hit";
		if(GUILayout.Button(readOutText, instance.buttonStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)).Play(theme.clickSoundClip)) {
			playerController.targetSelectByProximity = !playerController.targetSelectByProximity;
		}
		
		GUI.skin.label.normal.textColor = Color.black;

		GUILayout.Label("Optimal grapple distance:\n" + settings.Difficulty.hookOptimalDist);
		// Sliders write straight into the active preset object every frame; gravity reaches the
		// rigidbody and the size reaches the prefabs only when Back calls saveDevOptions.
		settings.Difficulty.hookOptimalDist = GUILayout.HorizontalSlider(settings.Difficulty.hookOptimalDist, 1, 6, GUILayout.Width(buttonWidth), GUILayout.Height(sliderHeight*1.5f));

		GUILayout.Label("Max grapple strength:\n" + settings.Difficulty.hookMaxForce);
		settings.Difficulty.hookMaxForce = GUILayout.HorizontalSlider(settings.Difficulty.hookMaxForce, 0, 10, GUILayout.Width(buttonWidth), GUILayout.Height(sliderHeight*1.5f));

		GUILayout.Label("Range Impact on strength:\n" + settings.Difficulty.hookRangeImpact);
		settings.Difficulty.hookRangeImpact = GUILayout.HorizontalSlider(settings.Difficulty.hookRangeImpact, 0, 2, GUILayout.Width(buttonWidth), GUILayout.Height(sliderHeight*1.5f));

		GUILayout.Label("Graple Arm Speed:\n" + settings.Difficulty.grapleSpeed);
		settings.Difficulty.grapleSpeed = GUILayout.HorizontalSlider(settings.Difficulty.grapleSpeed, 3, 20, GUILayout.Width(buttonWidth), GUILayout.Height(sliderHeight*1.5f));

		GUILayout.Label("Hook Target Count:\n" + settings.Difficulty.hookTargetDensity);
		settings.Difficulty.hookTargetDensity = (int)GUILayout.HorizontalSlider(settings.Difficulty.hookTargetDensity, 10, 100, GUILayout.Width(buttonWidth), GUILayout.Height(sliderHeight*1.5f));

		GUILayout.Label("Global Object Size:\n" + tempGlobalScale);
		tempGlobalScale = GUILayout.HorizontalSlider(tempGlobalScale, .5f, 3, GUILayout.Width(buttonWidth), GUILayout.Height(sliderHeight*1.5f));

		GUILayout.Label("Gravity Scale:\n" + settings.Difficulty.gravityScale);
		settings.Difficulty.gravityScale = GUILayout.HorizontalSlider(settings.Difficulty.gravityScale, 0, 2, GUILayout.Width(buttonWidth), GUILayout.Height(sliderHeight*1.5f));


		if (GUILayout.Button ("Reset Score", instance.buttonStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)).Play(theme.clickSoundClip)) {
			MaxScore = 0;
		}
		if (GUILayout.Button ("Back", instance.buttonStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)).Play(theme.clickSoundClip)) {
			saveDevOptions();
			CurrentMenu = Menu.Pause;
		}
		
		GUILayout.EndArea();
	}

	public void BonusPointShopGUI()
	{
		buttonWidth = Screen.width * 0.75f;
		buttonHeight = Screen.height * 0.13f;

		buttonTextureID = 0;

		MenuBackgroundBox();

		GUILayout.BeginArea(new Rect(Screen.width*0.125f, Screen.height*0.08f, buttonWidth, Screen.height * 0.9f));
		GUI.skin.label.font = buttonStyle.font;
		GUI.skin.label.fontSize = buttonStyle.fontSize;
		GUI.skin.label.fontStyle = FontStyle.Normal;
		GUILayout.Label("Owned bonus points: " + bonusPoints);
		GUILayout.Space(20);
		setMenuButtonTexture(ref buttonTextureID);
		// The button call comes first in the condition so it is always drawn; a click without 100
		// points fails the second check and does nothing.
		if(GUILayout.Button("Agility Upgrade \n [Cost: 100, Spawnable: " + TargetController.perTypeLimitedSupply[(int)TargetController.HookTargetType.AgilityBoost] + "]", instance.buttonStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)).Play(theme.clickSoundClip) && bonusPoints >= 100)
		{
			bonusPoints -= 100;
			PlayerPrefs.SetInt("BonusPoints", bonusPoints);
			TargetController.perTypeLimitedSupply[(int)TargetController.HookTargetType.AgilityBoost]++;
		}
		setMenuButtonTexture(ref buttonTextureID);
		if(GUILayout.Button("Extra Life \n [Cost: 100, Spawnable: " + TargetController.perTypeLimitedSupply[(int)TargetController.HookTargetType.LifeGiver] + "]", instance.buttonStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)).Play(theme.clickSoundClip) && bonusPoints >= 100)
		{
			bonusPoints -= 100;
			PlayerPrefs.SetInt("BonusPoints", bonusPoints);
			TargetController.perTypeLimitedSupply[(int)TargetController.HookTargetType.LifeGiver]++;
		}

		setMenuButtonTexture(ref buttonTextureID);
		if(GUILayout.Button("Bomb Disarm \n [Cost: 100, Spawnable: " + TargetController.perTypeLimitedSupply[(int)TargetController.HookTargetType.BombDisarm] + "]", instance.buttonStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)).Play(theme.clickSoundClip) && bonusPoints >= 100)
		{
			bonusPoints -= 100;
			PlayerPrefs.SetInt("BonusPoints", bonusPoints);
			TargetController.perTypeLimitedSupply[(int)TargetController.HookTargetType.BombDisarm]++;
		}

		if(Theme.buttonTextures.Count > 0)
		{
			instance.buttonStyle.normal.background = Theme.buttonTextures[Theme.buttonTextures.Count - 1];
		}
		if (GUILayout.Button ("Back", instance.buttonStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)).Play(theme.clickSoundClip)) {
			CurrentMenu = Menu.Pause;
		}
		
		GUILayout.EndArea();
	}

	/// <summary>
	/// From gameplay, velocity is stored only if play was not already paused, so a second pause
	/// cannot overwrite it with the sleeping body's velocity. From any menu it goes straight back
	/// to gameplay.
	/// </summary>
	public void TogglePause()
	{
		if (CurrentMenu == Menu.None) {
			if(!InGamePause)
			{
				playerVelocity = playerController.rigidbody2D.velocity;
			}
			playerController.rigidbody2D.Sleep();
			CurrentMenu = Menu.Pause;
		} else {
			CurrentMenu = Menu.None;
		}
	}

	/// <summary>
	/// Saves every tuning value, then applies what the sliders do not apply live: gravity on the
	/// rigidbody, the new global scale on the prefabs, and that scale on live and pooled targets.
	/// </summary>
	public void saveDevOptions()
	{
		PlayerPrefs.SetInt("targetSelectByProximity", playerController.targetSelectByProximity ? 1 : 0);
		PlayerPrefs.SetFloat("maxForce", settings.Difficulty.hookMaxForce);
		PlayerPrefs.SetFloat("optimalPullDistance", settings.Difficulty.hookOptimalDist);
		PlayerPrefs.SetFloat("rangeImpactOnForce", settings.Difficulty.hookRangeImpact);
		PlayerPrefs.SetFloat("grapleSpeed", settings.Difficulty.grapleSpeed);
		PlayerPrefs.SetFloat("gravityScale", settings.Difficulty.gravityScale);
		PlayerPrefs.SetFloat("GlobalScale", tempGlobalScale);
		PlayerPrefs.SetInt("hookTargetDensity", settings.Difficulty.hookTargetDensity);
		playerController.rigidbody2D.gravityScale = settings.Difficulty.gravityScale;

		GlobalScale = tempGlobalScale;

		HookTargetManager.RescaleTargets(hookTargetPrefab.transform.localScale);
		ObjectPoolManager.RescaleObjectsInPool(hookTargetPrefab, hookTargetPrefab.transform.localScale);
		playerController.rigidbody2D.Sleep();
	
	}

	/// <summary>
	/// Static, so any code can refresh the stat texts; height is camera height above yOrigin, which
	/// is orthographicSize metres at the start (5 m for a size of 5).
	/// </summary>
	public static void UpdateStats()
	{
		string statsDisplay = string.Empty;
		statsDisplay += "\nFPS: " + FrameCounter.instance.ShownFps.ToString("F0");
		statsDisplay += "\nSlow Frame Count: " + FrameCounter.instance.DropCount;
		statsDisplay += "\nLowest FPS within " + FrameCounter.instance.frameRetention + " frames : " + FrameCounter.instance.SlowestRecent.ToString("F0");

		instance.heightDisplay.text = (int)(instance.mainCamera.transform.position.y - yOrigin) + " m";
		instance.livesDisplay.text = PlayerController.instance.bonusLives.ToString();
		instance.disarmDisplay.text = PlayerController.instance.disarmTime.ToString("F0") + " s";
		instance.agilityDisplay.text = PlayerController.instance.nimbleTime.ToString("F0") + " s";
		
		instance.statsField.text = statsDisplay;
	}
	
	/// <summary>
	/// Averages the RGB of the pixels inside rect and returns full alpha; if the rect gives no
	/// pixels, each division is 0/0 and yields NaN.
	/// </summary>
	Color AverageColorFromTexture( Texture2D tex, Rect rect)
	{
		Color[] texColors = tex.GetPixels((int)rect.x, (int)rect.y, (int)rect.width, (int)rect.height);
		
		int total = texColors.Length;
		float rValue = 0;
		float gValue = 0;
		float bValue = 0;
		for( int i = 0; i < total; i++ )
		{
			rValue += texColors[i].r;
			gValue += texColors[i].g;
			bValue += texColors[i].b;
		}
		return new Color(rValue/total, gValue/total, bValue/total, 1);
	}

	void IncentivizedAdQuestionGUI()
	{
		int rewardValue = 0;

		buttonTextureID = 0;
		
		LP_AdsMessager currentMessenger = LP_AdsManager.instance.adMessagers[LP_AdsManager.instance.lastMessengerID];
		LP_InterfataReclama adInterface = null;
		// Compares exact types, so a subclass of either ad messenger falls through to the error
		// branch; the AdColony value is multiplied by 100 and the Vungle value is used as it is.
		if(currentMessenger.GetType() ==  typeof(LP_AdColony))
		{
			adInterface = ((LP_AdColony)currentMessenger).AdInterface.GetComponent<LP_InterfataReclama>();
			rewardValue = Convert.ToInt32(adInterface.adValue) * 100;
		}
		else if(currentMessenger.GetType() ==  typeof(LP_VungleAds))
		{
			adInterface = ((LP_VungleAds)currentMessenger).AdInterface.GetComponent<LP_InterfataReclama>();
			rewardValue = Convert.ToInt32(adInterface.adValue);
		}

		if(adInterface != null)
		{
			// Hides the ad interface object while this question is shown.
			adInterface.gameObject.SetActive(false);

			buttonWidth = Screen.width * 0.75f;
			buttonHeight = Screen.height * 0.13f;

			MenuBackgroundBox();

			GUILayout.BeginArea(new Rect(Screen.width*0.125f, Screen.height*0.2f, buttonWidth, Screen.height * 0.9f));
			GUI.skin.label.font = buttonStyle.font;
			GUI.skin.label.fontSize = buttonStyle.fontSize;
			GUILayout.Label("View an ad for " + rewardValue + " points ?");
			setMenuButtonTexture(ref buttonTextureID);
			if (GUILayout.Button ("Yes", instance.buttonStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)).Play(theme.clickSoundClip))
			{
				adInterface.OnClickYes();
				CurrentMenu = Menu.DeathSummary;
			}
			setMenuButtonTexture(ref buttonTextureID);
			if (GUILayout.Button ("No", instance.buttonStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)).Play(theme.clickSoundClip)) {
				CurrentMenu = Menu.DeathSummary;
				adInterface.OnClickNo();
			}
			
			GUILayout.EndArea();
		}
		else
		{
			Debug.LogError("Trying to open an incentivized ad interface for a party that is neither AdColony nor Vungle");
		}
	}

	/// <summary>
	/// A completed, unskipped video with the key "targets" adds one spawnable of each of the three
	/// bonus target types.
	/// </summary>
	void AppyApplifierBonus(string rewardItemKey, bool skipped)
	{
		if(!skipped && rewardItemKey == "targets")
		{
			TargetController.perTypeLimitedSupply[(int)TargetController.HookTargetType.LifeGiver] ++;
			TargetController.perTypeLimitedSupply[(int)TargetController.HookTargetType.BombDisarm] ++;
			TargetController.perTypeLimitedSupply[(int)TargetController.HookTargetType.AgilityBoost] ++;
		}
	}

	/// <summary>
	/// Shows the first-run hint for 10 seconds and then hides it.
	/// </summary>
	IEnumerator ShowHowTo()
	{
		howToHint.gameObject.SetActive(true);
		yield return new WaitForSeconds(10);
		howToHint.gameObject.SetActive(false);
	}

	void MenuBackgroundBox()
	{
		GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
		GUI.skin.box.normal.background = menuBackground;
		GUILayout.Box(string.Empty, new GUILayoutOption[]{GUILayout.Width(Screen.width), GUILayout.Height(Screen.height)} );
		GUILayout.EndArea();
	}

	/// <summary>
	/// Applies the texture at localIndex and advances it with wraparound; with three textures the
	/// index runs 0, 1, 2, 0. With no textures the style and index stay as they are.
	/// </summary>
	void setMenuButtonTexture(ref int localIndex)
	{
		if(Theme.buttonTextures.Count > 0)
		{
			instance.buttonStyle.normal.background = Theme.buttonTextures[localIndex];
			localIndex = localIndex == Theme.buttonTextures.Count - 1 ? 0 : localIndex + 1;
		}
	}

	void ConfirmRecEnabledGUI()
	{
		buttonWidth = Screen.width * 0.75f;
		buttonHeight = Screen.height * 0.13f;

		buttonTextureID = 0;
		GUI.skin.label.font = theme.font;
		GUI.skin.label.fontSize = buttonStyle.fontSize;

		MenuBackgroundBox();

		GUILayout.BeginArea(new Rect(Screen.width*0.125f, Screen.height*0.2f, buttonWidth, Screen.height * 0.9f));
		GUILayout.Label("Recording is not supported on all devices or may lower the game's video quality. Are you sure you want to enable it?");
		setMenuButtonTexture(ref buttonTextureID);
		if(GUILayout.Button("Yes", instance.buttonStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)).Play(theme.clickSoundClip))
		{
			recModeEnabled = true;
			CurrentMenu = Menu.Options;
		}
		setMenuButtonTexture(ref buttonTextureID);
		if(GUILayout.Button("No", instance.buttonStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)).Play(theme.clickSoundClip))
		{
			CurrentMenu = Menu.Options;
		}
		GUILayout.EndArea();
	}

	/// <summary>
	/// Makes an invisible GUI button over a sprite's world bounds as seen by the given camera.
	/// </summary>
	public static bool SpriteBasedButton(Camera myCamera, Bounds bounds)
	{
		bool result = false;
		Vector2 min = myCamera.WorldToScreenPoint(bounds.min);
		Vector2 max = myCamera.WorldToScreenPoint(bounds.max);

		float width = max.x - min.x;
		float height = max.y - min.y;

		// Screen points count y from the bottom while GUI rects count from the top, so the top
		// edge is Screen.height - max.y; with a height of 1000 and max.y 800 the rect starts at
		// 200.
		GUILayout.BeginArea(new Rect(min.x, (Screen.height - max.y), width, height));
		result = GUILayout.Button(string.Empty, new GUILayoutOption[]{GUILayout.Width(width), GUILayout.Height(height)}).Play(Theme.clickSoundClip);
		GUILayout.EndArea();
		

		return result;
	}

	
	/// <summary>
	/// Waits, then writes the field directly, so the CurrentMenu enter and exit work does not run.
	/// </summary>
	IEnumerator SwitchMenuDelayed(float timeInSeconds, Menu nextMenu)
	{
		yield return new WaitForSeconds(timeInSeconds);
		currentMenu = nextMenu;
	}

	/// <summary>
	/// Host queried by GetNetworkTime; it is resolved by DNS on every call.
	/// </summary>
	public static string ntpServer = "time.windows.com";
	/// <summary>
	/// Blocking SNTP query over UDP port 123 using the first address DNS returns. Socket errors or
	/// a 3 s timeout surface as exceptions, and the socket is closed either way.
	/// </summary>
	public static DateTime GetNetworkTime()
	{
		byte[] ntpData = new byte[48];
		ntpData[0] = 0x1B; // LI = 0, VN = 3, Mode = 3 (client)

		IPAddress[] addresses = Dns.GetHostEntry(ntpServer).AddressList;
		IPEndPoint ipEndPoint = new IPEndPoint(addresses[0], 123);
		Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

		try
		{
			socket.Connect(ipEndPoint);
			socket.ReceiveTimeout = 3000; // 3 second receive timeout
			socket.Send(ntpData);
			socket.Receive(ntpData);
		}
		finally
		{
			socket.Close();
		}

		// The server's transmit timestamp is at byte 40: 32 bits of seconds since 1900 followed by
		// 32 bits of fraction, both big-endian.
		const int serverReplyTime = 40;
		ulong intPart = BitConverter.ToUInt32(ntpData, serverReplyTime);
		ulong fractPart = BitConverter.ToUInt32(ntpData, serverReplyTime + 4);
		intPart = SwapEndianness(intPart);
		fractPart = SwapEndianness(fractPart);

		// The fraction is in units of 1/2^32 s, so 0x80000000 adds 500 ms; intPart stays below
		// 2^32, so multiplying by 1000 fits in a ulong.
		ulong milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000UL);

		DateTime networkDateTime = (new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).AddMilliseconds((long)milliseconds);

		return networkDateTime.ToLocalTime();
	}

	/// <summary>
	/// Reverses the four low bytes, turning the network's big-endian order around on a
	/// little-endian host; 0x11223344 becomes 0x44332211.
	/// </summary>
	private static uint SwapEndianness(ulong x)
	{
		return (uint)(((x & 0x000000ff) << 24) + ((x & 0x0000ff00) << 8) + ((x & 0x00ff0000) >> 8) + ((x & 0xff000000) >> 24));
	}

	/// <summary>
	/// Player velocity saved by TogglePause when gameplay is first paused.
	/// </summary>
	[HideInInspector] public Vector2 playerVelocity;

	/// <summary>
	/// Buffer for the developer size slider; it becomes GlobalScale only in saveDevOptions.
	/// </summary>
	float tempGlobalScale;

	/// <summary>
	/// Base fraction of the camera's orthographic size used to size targets, the player, the hook
	/// arm and the wall hit child.
	/// </summary>
	public float targetToCameraSizeBaseRatio = 0.05f;
}
