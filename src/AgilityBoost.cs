/*
 * Bonus target. On its first hook while the bonus is unclaimed, it plays a sound, triggers the
 * agility icon animation and adds 30 to the player's nimbleTime. It then marks the bonus as used.
 */
using UnityEngine;

public class AgilityBoost : TargetController 
{
	public bool bonusAvailable = true;
	
	private void Awake()
	{
		myType = HookTargetType.AgilityBoost;
	}
	
	public override void CustomOnEnable ()
	{
		bonusAvailable = true;
	}
	
	public override void CustomOnDisable ()
	{
		
		// An unclaimed bonus goes back into the shared per-type supply, so this type can be
		// spawned again.
		if (bonusAvailable)
			perTypeLimitedSupply[(int)myType] += 1;
	}

	public override bool BeenHookedOnTo
    {
        get { return base.BeenHookedOnTo; }
        set
        {
        	if (!BeenHookedOnTo && value && bonusAvailable)
			{
				SoundManager.NinjaSound.Play();
				
				Transform icon = EnvironmentManager.instance.agilityDisplay.transform.parent.FindChild("Icon");
				
				if ( icon != null )
				{
					icon.GetComponent<Animator>().SetTrigger("BonusCollected");
				}
				else
				{
					Debug.LogError("Could not find display icon for " + myType.ToString());
				}
				
				PlayerController.instance.nimbleTime += 30;
				
				bonusAvailable = false;
			}
				
            base.BeenHookedOnTo = value;
        }
    }
	
}
