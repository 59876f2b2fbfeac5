/*
 * Runs the player each frame. It reads mouse clicks on the Windows player and touches elsewhere to
 * choose and release targets, and treats swipes, a third finger and Escape as pause controls. It
 * also turns the arm toward Target and pulls the body toward a hooked target above it. The camera
 * rises smoothly with parallax decorations, and the disarm and agility timers count down. Hook and
 * UnHook keep the target's BeenHookedOnTo in step with the local hooked flag, and the Alive setter
 * spends bonus lives or ends the run.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour 
{
	
	public static PlayerController instance;
	public enum DeathCause { Falling, Explosion }
	
	/// <summary>
	/// Set by the killing object before Alive is set to false. With a bonus life left, a Falling
	/// death respawns through Reset, while an Explosion death only spends the life.
	/// </summary>
	public DeathCause latestDeathCause;
	
	private TargetController target;
	private Vector3 target_pos;
	private float angle_with_target;
	private float angleDiff;
	private float playerToCameraYDelta;
	private Vector3 rotationVector;
	private float newPosition;
	private Vector3 newPos;
	
	
	private Camera mainCamera;
    private bool alive = true;

    private bool hooked = false;
	private RuntimePlatform platform;
	private Vector2 swipeDelta;

	/// <summary>
	/// Largest absolute x and y that swipeDelta reached during a finger-0 drag. Its magnitude,
	/// compared with swipeMargin, separates a tap from a swipe.
	/// </summary>
	private Vector2 swipeBounds;

	public float swipeMargin = Screen.width/2;

	/// <summary>
	/// Ids of fingers whose touch began during play; a touch end counts only for a finger in this
	/// list.
	/// </summary>
	private List<int> fingerIDs;
	
	public bool targetSelectByProximity = false;
	
	
	private float yVelocity = 0.0F;

	/// <summary>
	/// Only an actual change has any effect. A non-null target plays the extend sound and shows the
	/// hooked sprite, and null restores the plain player sprite.
	/// </summary>
	public TargetController Target 
	{
		get {return this.target;}
		set 
		{
			
			if (this.target != value) 
			{
				if (value == null)
				{
					this.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = EnvironmentManager.Theme.PlayerSprite;
				}
				else
				{
					if (SoundManager.ExtendSoundSource.clip != null) SoundManager.ExtendSoundSource.Play();
					this.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = EnvironmentManager.Theme.playerHookedSprite;					
				}
				this.target = value;
			}
		}
	}


	private Vector2 SwipeBounds {
		get {return this.swipeBounds;}
		set { this.swipeBounds = value;}
	}

	public int bonusLives = 0;
	
	public float disarmTime = 0;
	
	public float nimbleTime = 0;
	
    /// <summary>
    /// Setting false with bonusLives above 0 spends one life, and the player stays alive. Otherwise
    /// the setter stores the height if it is a new best, counts the death, stops recording in rec
    /// mode, and for a fall plays the sound and opens DeathSummary. It then deactivates the player.
    /// Setting true returns any active explosion to its pool and reactivates the player.
    /// </summary>
    public bool Alive 
    {
        get { return this.alive; }
        set
        {

            if (this.alive != value)
            {
                var explod = FindObjectOfType<ExplosiveDeath>();
                if (!value)
                {
					if (bonusLives > 0)
					{
						bonusLives--;
						
						if (latestDeathCause == DeathCause.Falling)
							Reset();
					}
					else
					{
						// Height is camera y minus yOrigin, truncated when stored; for example,
						// 152.7 beats a MaxScore of 150 and stores 152.
						if (EnvironmentManager.instance.mainCamera.transform.position.y - EnvironmentManager.yOrigin > EnvironmentManager.instance.MaxScore) EnvironmentManager.instance.MaxScore = (int)(EnvironmentManager.instance.mainCamera.transform.position.y - EnvironmentManager.yOrigin);
						
	                    deathCounter ++;
	
						if (EnvironmentManager.instance.recModeEnabled)
						{
							Everyplay.SetMetadata("Height", EnvironmentManager.instance.CurrentScore);
							Everyplay.StopRecording();	
						}
						if (latestDeathCause == DeathCause.Falling)
						{
							SoundManager.FallingSound.Play();	
			                // deathCounter is already incremented, so ShowAd_Cyclic runs at counts
			                // 4, 9, 14 and so on. The count includes deaths of every cause, but
			                // the check happens only on a fall.
			                if(deathCounter % 5 == 4)
				            {
					            LP_AdsManager.instance.ShowAd_Cyclic();
			                }
						
							if (EnvironmentManager.instance.CurrentMenu == EnvironmentManager.Menu.None)
								EnvironmentManager.instance.CurrentMenu = EnvironmentManager.Menu.DeathSummary;
						}
		                this.gameObject.SetActive(false);
		                this.alive = false;
					}
                }
                else
                {
                	if (explod != null && explod.gameObject.activeInHierarchy)
					{
						explod.GetComponent<Animator>().SetTrigger("Respawn");
						ObjectPoolManager.DestroyPooled(explod.gameObject);	
					}
                    this.gameObject.SetActive(true);
                    this.alive = true;
                }
            }
        }
    }
    
    public bool IsHooked 
    {
        get { return this.hooked; }
    }

    public int deathCounter = 0;

    void Awake()
    {
        instance = this;
		// The arm is child 0 of child 0. Child 0 itself is the part whose sprite and rotation this
		// class sets.
		this.armController = this.transform.GetChild(0).GetChild(0).GetComponent<ArmController>();
		platform = Application.platform;
		fingerIDs = new List<int>();
		swipeMargin = Screen.width / 2.0f;
		mainCamera = Camera.main;
    }

    void Start()
    {
    }
	
    void Update()
    {
		// Timers run only during unpaused play. Min clamps each one to exactly 0 so the == 0 test
		// fires: with 0.01 left and a deltaTime of 0.016, it subtracts 0.01.
		if (EnvironmentManager.instance.CurrentMenu == EnvironmentManager.Menu.None && !EnvironmentManager.instance.inGamePause)
		{
			if (disarmTime > 0)
			{
				disarmTime -= Mathf.Min(disarmTime, Time.deltaTime);
				if (disarmTime == 0) SoundManager.DisarmedSound.Stop();
			}
			
			if (nimbleTime > 0)
			{
				nimbleTime -= Mathf.Min(nimbleTime, Time.deltaTime);
				if (nimbleTime == 0) SoundManager.NinjaSound.Stop();
			}
		}
		
        // A click while paused resumes with the stored velocity and retargets only when not
        // hooked. A click during play drops the current hook and selects whatever lies under the
        // cursor.
        if (platform == RuntimePlatform.WindowsPlayer &&
            Input.GetButtonDown("Fire1") && EnvironmentManager.instance.CurrentMenu == EnvironmentManager.Menu.None
			&& GUIUtility.hotControl == 0)
        {
            if (EnvironmentManager.instance.InGamePause)
            {
				rigidbody2D.velocity = EnvironmentManager.instance.playerVelocity;
                EnvironmentManager.instance.InGamePause = false;
                rigidbody2D.WakeUp();
                
				// For resume from mouse, but touch must hold through
				if (!IsHooked)
				{
                	Target = this.GetObjectAtPosition(Input.mousePosition);
				}
            }
            else
            {
            	UnHook();
                Target = this.GetObjectAtPosition(Input.mousePosition);
            }
        }
		else if (platform != RuntimePlatform.WindowsPlayer && Input.touchCount > 0 &&
			EnvironmentManager.instance.CurrentMenu == EnvironmentManager.Menu.None
			&& GUIUtility.hotControl == 0)
		{
			foreach (Touch touch in Input.touches)
			{
				switch (touch.phase)
				{
					case TouchPhase.Began:
						if (EnvironmentManager.instance.InGamePause)
		                {
							rigidbody2D.velocity = EnvironmentManager.instance.playerVelocity;
		                    EnvironmentManager.instance.InGamePause = false;
		                    rigidbody2D.WakeUp();
		                    // A touch that resumes the game while still hooked is not recorded, so
		                    // its release will not retarget.
		                    if (IsHooked) continue;
		                }
						fingerIDs.Add(touch.fingerId);
						swipeDelta = Vector2.zero;
						SwipeBounds = Vector2.zero;
						// A third finger (fingerId 2 or higher) clears tracking and toggles pause.
						if (touch.fingerId > 1)
						{
							fingerIDs = new List<int>();
							EnvironmentManager.instance.TogglePause();
						}
						break;
					case TouchPhase.Ended:
					case TouchPhase.Canceled:
						if (fingerIDs.Contains(touch.fingerId))
						{
							// A small movement is a tap, which releases the hook and targets what
							// lies under the lifting finger. A larger one is a swipe, which clears
							// all tracking and toggles pause if useSwipeToPause is set.
							if (this.SwipeBounds.magnitude < swipeMargin)
							{
								if (EnvironmentManager.instance.CurrentMenu == EnvironmentManager.Menu.None)
								{
									UnHook();
									Target = this.GetObjectAtPosition(touch.position);
								}
								
								fingerIDs.Remove(touch.fingerId);
							}
							else 
							{
								swipeDelta = Vector2.zero;
								SwipeBounds = Vector2.zero;
								fingerIDs = new List<int>();
								if (EnvironmentManager.Settings.useSwipeToPause)
								{
									EnvironmentManager.instance.TogglePause();
								}
							}
						}
						break;
					case TouchPhase.Moved:
						// Only finger 0 builds the swipe. A drag of +300 then -100 in x leaves a
						// delta of 200 but a bound of 300.
						if (touch.fingerId == 0)
						{
							swipeDelta += touch.deltaPosition;
							if (Mathf.Abs(swipeDelta.x) > this.SwipeBounds.x) this.SwipeBounds = new Vector2(Mathf.Abs(swipeDelta.x), this.SwipeBounds.y);
							if (Mathf.Abs(swipeDelta.y) > this.SwipeBounds.y) this.SwipeBounds = new Vector2(this.SwipeBounds.x, Mathf.Abs(swipeDelta.y));
						}
						break ;
					default:
						if (touch.deltaPosition != Vector2.zero)
							EnvironmentManager.instance.statsField.text += "\n got position delta " + touch.deltaPosition + " with phase " + touch.phase;
						break ;
				}
			}
		}
		
		// Escape pauses from play after clearing tracking, unpauses only while alive, and saves
		// dev options before returning to the Pause menu.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			switch (EnvironmentManager.instance.CurrentMenu)
			{
				case EnvironmentManager.Menu.None: 
					swipeDelta = Vector2.zero;
					SwipeBounds = Vector2.zero;
					fingerIDs = new List<int>();
					EnvironmentManager.instance.TogglePause(); 
					break;
				case EnvironmentManager.Menu.Pause: 
					if (Alive) EnvironmentManager.instance.TogglePause(); 
					break;
				case  EnvironmentManager.Menu.DevOptions:
					EnvironmentManager.instance.saveDevOptions();
					EnvironmentManager.instance.CurrentMenu = EnvironmentManager.Menu.Pause;
					break;
			}
		}
		
        if (this.Target != null && EnvironmentManager.instance.CurrentMenu == EnvironmentManager.Menu.None && !EnvironmentManager.instance.InGamePause)
        {
			target_pos = this.Target.transform.position;
            target_pos.z = 0.0f;
            target_pos.x = target_pos.x - this.transform.position.x;
            target_pos.y = target_pos.y - this.transform.position.y;

            // Atan2 gives 0 along +x, and subtracting 90 makes straight up 0. A target to the
            // right gives -90, which wraps to 270.
            angle_with_target = Mathf.Atan2(target_pos.y, target_pos.x) * Mathf.Rad2Deg - 90;

            while (angle_with_target < 0) angle_with_target += 360.0f;
            
            rotationVector = Vector3.zero;
            rotationVector.z = angle_with_target;
            angleDiff = Mathf.Abs(Mathf.DeltaAngle(this.transform.GetChild(0).eulerAngles.z, angle_with_target));
			// The arm turns gradually, either way, only while it is more than 1 degree off and has
			// not yet faced the target. After that, and whenever the difference is small, the
			// arm snaps to the angle every frame.
			if (angleDiff>1f && !armController.amFacingTarget)
			{
				// Turn rate is grapleSpeed × 25 degrees per second, doubled while nimbleTime is
				// running.
				this.transform.GetChild(0).rotation = Quaternion.RotateTowards(
				    this.transform.GetChild(0).rotation,
				    Quaternion.Euler(rotationVector), EnvironmentManager.Settings.Difficulty.grapleSpeed * Time.deltaTime * 25 * (nimbleTime > 0 ? 2 : 1));
			}
			else
			{
				armController.amFacingTarget = true;
				this.transform.GetChild(0).rotation = Quaternion.Euler(rotationVector);
			}
        }

        if (hooked && Target != null && !EnvironmentManager.instance.InGamePause)
        {
            // The pull applies only while the target is above the player; once the player rises
            // past it, the hook is released.
            if (Target.transform.position.y > this.transform.position.y)
            {
                if (EnvironmentManager.instance.CurrentMenu == EnvironmentManager.Menu.None)
                    this.rigidbody2D.AddForce(getForce(Target.transform.position - this.transform.position));
            }
            else
                UnHook();
        }
		
		// After all velocities & forces are applied, do the Camera recentering.
		
		playerToCameraYDelta = this.transform.position.y - mainCamera.transform.position.y;
		
		// The camera only follows upward. The score is taken from the camera position before this
		// frame's step, and decorations are moved by a fraction of that step.
		if (playerToCameraYDelta > 0)
		{
			newPosition = Mathf.SmoothDamp(mainCamera.transform.position.y, this.transform.position.y, ref yVelocity, EnvironmentManager.instance.smoothTime);
			newPos = new Vector3();
			EnvironmentManager.instance.CurrentScore = (int)(mainCamera.transform.position.y - EnvironmentManager.yOrigin);
			
			foreach(DecourBehaviour deco in FindObjectsOfType<DecourBehaviour>())
			{
				if (deco.gameObject.activeSelf)
				{
					if (deco.transform.position.y < mainCamera.transform.position.y + mainCamera.orthographicSize)
					{
						if(deco.type == DecourBehaviour.DecorationType.Background)
						{
							newPos.x = deco.transform.position.x;
							// Parallax scales with layer. Background decorations rise by 0.2 ×
							// (layer − 7) of the step, so layer 9 rises by 0.4. Others sink by 0.2
							// × (layer − 8).
							newPos.y = deco.transform.position.y + (newPosition - mainCamera.transform.position.y) * 0.2f * (deco.gameObject.layer - 7);
							deco.transform.position = newPos;
						}
						else
						{
							newPos.x = deco.transform.position.x;
							newPos.y = deco.transform.position.y - (newPosition - mainCamera.transform.position.y ) * 0.2f * (deco.gameObject.layer - 8);
							deco.transform.position = newPos;
						}
					}
				}
			}
			
			newPos.x = mainCamera.transform.position.x;
			newPos.y = newPosition;
            newPos.z = mainCamera.transform.position.z;
			mainCamera.transform.position = newPos;
			
		}
    }

    void FixedUpdate()
    {
    }

    /// <summary>
    /// Force is hookMaxForce toward the target, scaled by deltaTime/0.02, at hookOptimalDist. It
    /// fades linearly as the distance departs from that value. With an optimum of 3, an impact of
    /// 0.25 and a distance of 5, t is 0.5 and the force is halved; Lerp clamps t, so the force is
    /// zero once t reaches 1.
    /// </summary>
    private Vector2 getForce(Vector2 distance)
    {
        return Vector2.Lerp(distance.normalized * EnvironmentManager.Settings.Difficulty.hookMaxForce * Time.deltaTime / 0.02f, 
			Vector2.zero, 
			Mathf.Abs(distance.magnitude - EnvironmentManager.Settings.Difficulty.hookOptimalDist) * EnvironmentManager.Settings.Difficulty.hookRangeImpact);
    }

    public GameObject GetObjectAtMouse()
    {
        Vector3 clickPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        clickPos.z = 0;
        TargetController hookController = HookTargetManager.Instance.GetNearestHookController(clickPos);

        if (hookController == null)
        {
            return null;
        }

        return hookController.gameObject;
    }

	public ArmController armController;

    /// <summary>
    /// Picks the nearest registered target or the one at the world point, depending on
    /// targetSelectByProximity. Assigning a null result to Target restores the plain sprite.
    /// </summary>
    public TargetController GetObjectAtPosition(Vector2 pos)
    {
        
        Vector3 clickPos = Camera.main.ScreenToWorldPoint(pos);
        clickPos.z = 0;
        TargetController hookController = targetSelectByProximity ? HookTargetManager.Instance.GetNearestHookController(clickPos) : HookTargetManager.Instance.GetHookControllerAtPosition(clickPos);

        if (hookController != null && !hookController.gameObject.activeSelf)
            Debug.Log("Connecting to a disabled hook");
		
        return hookController;
    }

    /// <summary>
    /// Does nothing without a Target. Otherwise it fires the target's hooked sound and animation,
    /// and any bonus the target grants.
    /// </summary>
    public void Hook()
    {
        if (Target != null)
        {
            Target.BeenHookedOnTo = true;
            hooked = true;
        }
    }

    /// <summary>
    /// Resets the arm and clears Target and hooked even when there is no Target. The old target is
    /// unhooked first, so it gets its idle look back.
    /// </summary>
    public void UnHook()
    {
        if (Target != null)
        {
            Target.BeenHookedOnTo = false;
        }
		armController.Reset();
		Target = null;
        hooked = false;
    }

    /// <summary>
    /// Respawns the player at the camera centre. When called from the Alive setter, alive is still
    /// true, so Alive = true changes nothing there; the explicit reactivation below covers that
    /// case.
    /// </summary>
    public void Reset()
    {
		Alive = true;
        this.UnHook();
        gameObject.transform.rotation = Quaternion.identity;
        Vector3 center = EnvironmentManager.instance.mainCamera.transform.position;
        this.transform.position = new Vector3(center.x, center.y, 0);
        this.rigidbody2D.velocity = Vector2.zero;
        this.transform.GetChild(0).rotation = Quaternion.identity;
        this.gameObject.SetActive(true);
        this.alive = true;

		
        swipeDelta = SwipeBounds = Vector2.zero;
        fingerIDs = new List<int>();
    }
}
