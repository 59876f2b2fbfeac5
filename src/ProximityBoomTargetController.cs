/*
 * Explosive target that reacts on trigger contact whether hooked or not. The player is unhooked.
 * Unless disarmTime is running, the same pooled explosion sequence as the hook-armed bomb kills
 * the player with cause Explosion and returns this target to its pool.
 */
using UnityEngine;

public class ProximityBoomTargetController : TargetController 
{
	private void Awake()
	{
		myType = HookTargetType.ExplosiveOnProximity;
	}

    void OnTriggerEnter2D(Collider2D col)
    {
        if (!enabled) return;
        PlayerController player = col.gameObject.GetComponent<PlayerController>();
        player.UnHook();
		
		if (player.disarmTime == 0)
		{
			SoundManager.ExplodeSound.Play();
			
			// Read before CreatePooled, so that only an explosion object created fresh because the
			// pool was empty gets its first clip overridden with the theme's death clip.
			bool generateClip = ObjectPoolManager.PoolIsEmpty(EnvironmentManager.instance.explosiveDeathPrefab);
			
			GameObject explode = ObjectPoolManager.CreatePooled(EnvironmentManager.instance.explosiveDeathPrefab, 
				transform.position, Quaternion.identity);
			Animator anim = explode.GetComponent<Animator>();
			
			if (generateClip)
			{
				AnimatorOverrideController aoc = new AnimatorOverrideController();
            	aoc.runtimeAnimatorController = anim.runtimeAnimatorController;
            	aoc[aoc.clips[0].originalClip] = EnvironmentManager.Theme.explosiveDeathClip;
            	anim.runtimeAnimatorController = aoc;
			}
			
        	player.latestDeathCause = PlayerController.DeathCause.Explosion;
        	player.Alive = false;
        	anim.SetTrigger("Death");
			
			ObjectPoolManager.DestroyPooled(this.gameObject);
		}
    }
}
