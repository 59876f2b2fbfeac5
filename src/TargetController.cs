/*
 * Base class for hook targets. Static tables are indexed by HookTargetType. Each instance swaps
 * between sprites and animations on hook and unhook, and while enabled it sizes its collider from
 * the theme and registers with HookTargetManager. Subclasses set myType in Awake and extend
 * behaviour through CustomOnEnable, CustomOnDisable and overrides of BeenHookedOnTo.
 */
using UnityEngine;
using System;

public class TargetController : MonoBehaviour
{
	/// <summary>
	/// The enum order is the index into every per-type array below and into the theme's sprite and
	/// animation lists, so all of them must stay aligned.
	/// </summary>
	public enum HookTargetType
	{
		Basic,
		ExplosiveArmedByHook,
		ExplosiveOnProximity,
		LifeGiver,
		BombDisarm,
		AgilityBoost
	}
	
	// CHANGE THE FOLLOWING TO INCORPORATE A NEW HOOK TYPE
	public static Type[]	systemTypes	=		{typeof(BasicTargetController),
												 typeof(ExplodeIfHookedTargetController),
												 typeof(ProximityBoomTargetController),
												 typeof(LifeGiverTarget),
												 typeof(BombDisarm),
												 typeof(AgilityBoost)
												}; // CHANGE THIS TOO
												
    public static int[]		perTypeStartZone		=		{0,1,2,0,0,0}; // ZONE When this target type inits
	public static float[]	perTypeBaseDensity		=		{1f,0.05f,0.02f,0.2f,0.2f,0.2f}; // Multiplier, base is 1
	public static float[]	perTypeHeightBias		=		{0f,0.005f,0.005f,0f,0f,0f}; // Multiplier for spawn squashing
	/// <summary>
	/// Bonus subclasses add 1 here when disabled with their bonus unclaimed.
	/// </summary>
	public static int[]		perTypeLimitedSupply	=		{-100,-100,-100,0,0,0}; // (-100 if infinite) Else, available ; used once per spawning per zone
	/// <summary>
	/// For types marked true, hooking clears canGoIdle, so unhooking shows the static sprite until
	/// the next enable.
	/// </summary>
	public static bool[]	oneTimeIdleOnly			=		{false,false,false,true,true,true}; // one-time unique events

	public HookTargetType myType = HookTargetType.Basic;

	public int zoneID;
	
	public GHZone myZone;

	private bool beenHookedOnTo = false;

	private Animator aTor;

	public virtual bool BeenHookedOnTo
    {
        get { return beenHookedOnTo; }
        set
        {
            // Setting the current value again plays no sound and swaps no animation.
            if (beenHookedOnTo != value)
            {
                if (value)
                {
					SoundManager.HookedSound.Play();
					// The hooked clip is used only if the theme has one at this type's index.
					// Otherwise the animator is disabled and the plain sprite is shown.
					if ((int)myType < EnvironmentManager.Theme.hookedAnimations.Count && EnvironmentManager.Theme.hookedAnimations[(int)myType] != null)
					{
						aTor.enabled = true;
		                AnimatorOverrideController aoc = new AnimatorOverrideController();
		                aoc.runtimeAnimatorController = aTor.runtimeAnimatorController;
		                aoc[aoc.clips[0].originalClip] = EnvironmentManager.Theme.hookedAnimations[(int)myType];
		                aTor.runtimeAnimatorController = aoc;
					}
					else
					{
						aTor.enabled = false;
						GetComponent<SpriteRenderer>().sprite = EnvironmentManager.Theme.targetSprites[(int)myType];
					}
					
					if (oneTimeIdleOnly[(int)myType])
					{
						canGoIdle = false;
					}
					
                }
                else
                {
					if ((int)myType < EnvironmentManager.Theme.targetIdleAnimations.Count && EnvironmentManager.Theme.targetIdleAnimations[(int)myType] != null && canGoIdle)
					{
						aTor.enabled = true;
		                AnimatorOverrideController aoc = new AnimatorOverrideController();
		                aoc.runtimeAnimatorController = aTor.runtimeAnimatorController;
		                aoc[aoc.clips[0].originalClip] = EnvironmentManager.Theme.targetIdleAnimations[(int)myType];
		                aTor.runtimeAnimatorController = aoc;
					}
					else
					{
						aTor.enabled = false;
						GetComponent<SpriteRenderer>().sprite = EnvironmentManager.Theme.targetSprites[(int)myType];
					}

                }

                beenHookedOnTo = value;
            }
        }
    }
	
	public virtual void CustomOnEnable()
	{
	}

	public bool canGoIdle = true;
	
	public virtual void CustomOnDisable()
	{
		
	}
	
    void OnEnable()
    {
		aTor = GetComponent<Animator>();
		
		// Sprite and collider radius come from the theme for this type. The radius is copied from
		// the reference collider stored for that sprite, if the theme has one.
		Sprite intendedSprite = EnvironmentManager.Theme.targetSprites[(int)myType];
		
        GetComponent<SpriteRenderer>().sprite = 
			intendedSprite;
        
        if ( !EnvironmentManager.Theme.SpriteColliders.ContainsKey( intendedSprite ) )
			EnvironmentManager.debugText = "Could not find sprite " + intendedSprite.name + " in SpriteColliders";
		else
			((CircleCollider2D)this.collider2D).radius = ((CircleCollider2D)EnvironmentManager.Theme.SpriteColliders[intendedSprite]).radius;
        
        if (!HookTargetManager.IsThisRegistered(this))
            HookTargetManager.RegisterHookTarket(this);
		
		CustomOnEnable();
		
		// Reset after CustomOnEnable, so a reused pooled target can play its idle animation again
		// after a one-time hook.
		canGoIdle = true;
    }

    void OnDisable()
    {
		CustomOnDisable();
		
		// Unregisters from both the manager and myZone, so myZone must be set by the time the
		// target is disabled.
		this.enabled = false;
        HookTargetManager.UnregisterHookTarket(this);
        
		myZone.UnregisterTarget(this);

    }
	
}
