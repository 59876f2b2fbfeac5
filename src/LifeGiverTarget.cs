/*
 * Bonus target. On its first hook while unclaimed, it plays a sound, triggers the lives icon
 * animation and grants one bonus life. PlayerController.Alive spends that life in place of ending
 * the run.
 */
using UnityEngine;

public class LifeGiverTarget : TargetController 
{
	public bool bonusAvailable = true;
	
	private void Awake()
	{
		myType = HookTargetType.LifeGiver;
	}
	
	public override void CustomOnEnable ()
	{
		bonusAvailable = true;
	}
	
	public override void CustomOnDisable ()
	{
		
		if (bonusAvailable)
			perTypeLimitedSupply[(int)myType] += 1;
	}
	
	public override bool BeenHookedOnTo
    {
        get { return base.BeenHookedOnTo; }
        set
        {
        	// Requires a change from false to true, so setting true again, or hooking again after
        	// collection, grants nothing more.
        	if (!BeenHookedOnTo && value && bonusAvailable)
			{
				SoundManager.LifeGiverSound.Play();
				
				Transform icon = EnvironmentManager.instance.livesDisplay.transform.parent.FindChild("Icon");
				
				if ( icon != null )
				{
					icon.GetComponent<Animator>().SetTrigger("BonusCollected");
				}
				else
				{
					Debug.LogError("Could not find display icon for " + myType.ToString());
				}
				
				PlayerController.instance.bonusLives++;
				
				bonusAvailable = false;
			}
				
            base.BeenHookedOnTo = value;
        }
    }
}
