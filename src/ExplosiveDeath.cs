using UnityEngine;

/// <summary>
/// The explosion effect. Once its death animation has played while the player is dead and no menu is open,
/// it opens the death summary.
/// </summary>
public class ExplosiveDeath : MonoBehaviour
{
	private float playedTime;

	void OnEnable()
	{
		playedTime = 0;
	}

	void Update()
	{
		playedTime += Time.deltaTime;
		if (playedTime >= EnvironmentManager.Theme.explosiveDeathClip.length && !PlayerController.instance.Alive
			&& EnvironmentManager.instance.CurrentMenu == EnvironmentManager.Menu.None)
		{
			EnvironmentManager.instance.CurrentMenu = EnvironmentManager.Menu.DeathSummary;
		}
	}
}
