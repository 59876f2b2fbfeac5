using UnityEngine;

/// <summary>
/// The grapple arm. Once it faces the player's target it reaches the target and hooks; while there is a
/// target its length follows the distance to it.
/// </summary>
public class ArmController : MonoBehaviour
{
	public bool amFacingTarget;

	private Vector3 restScale;
	private float restLength;

	void Awake()
	{
		restScale = transform.localScale;
		restLength = renderer.bounds.size.y;
	}

	void Update()
	{
		PlayerController player = PlayerController.instance;
		if (player.Target == null)
			return;

		if (amFacingTarget && !player.IsHooked)
			player.Hook();

		float length = Vector3.Distance(transform.position, player.Target.transform.position);
		transform.localScale = new Vector3(restScale.x, restScale.y * length / restLength, restScale.z);
	}

	public void Reset()
	{
		amFacingTarget = false;
		transform.localScale = restScale;
	}
}
