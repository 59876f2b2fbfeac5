/*
 * Ordinary hook target. When the player's collider enters its trigger while this object is the
 * player's current Target, the player unhooks.
 */
using UnityEngine;

public class BasicTargetController : TargetController
{
	void Awake()
	{
		myType = HookTargetType.Basic;
	}

    void OnTriggerEnter2D(Collider2D col)
    {
        if (!enabled) return;

        PlayerController player = col.gameObject.GetComponent<PlayerController>();
		
        if (player.Target != null && player.Target.gameObject == gameObject)
        {
            col.gameObject.GetComponent<PlayerController>().UnHook();
        }

    }
}
