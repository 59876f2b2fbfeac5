/*
 * Bonus target. On its first hook while unclaimed, it plays the disarm sound, triggers the disarm
 * icon animation and adds 30 to the player's disarmTime. While disarmTime is running, explosive
 * targets do not kill the player.
 */
using UnityEngine;

public class BombDisarm : TargetController 
{
	public bool bonusAvailable = true;
	
	private void Awake()
	{
		myType = HookTargetType.BombDisarm;
	}
	
	public override void CustomOnEnable ()
	{
		bonusAvailable = true;
	}
	
	public override void CustomOnDisable ()
	{
		
		// Returning an unclaimed bonus to the per-type supply lets this type be spawned again.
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
				SoundManager.DisarmedSound.Play();
				
				Transform icon = EnvironmentManager.instance.disarmDisplay.transform.parent.FindChild("Icon");
				
				if ( icon != null )
				{
					icon.GetComponent<Animator>().SetTrigger("BonusCollected");
				}
				else
				{
					Debug.LogError("Could not find display icon for " + myType.ToString());
				}
				
				PlayerController.instance.disarmTime += 30;
				
				bonusAvailable = false;
			}
				
            base.BeenHookedOnTo = value;
        }
    }
}
