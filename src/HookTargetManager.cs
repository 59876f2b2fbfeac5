using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The registry of live hook targets. Targets register themselves when enabled and leave when disabled.
/// </summary>
public class HookTargetManager
{
	private static HookTargetManager instance;

	private List<TargetController> targets = new List<TargetController>();

	public static HookTargetManager Instance
	{
		get
		{
			if (instance == null)
				instance = new HookTargetManager();
			return instance;
		}
	}

	public static bool IsThisRegistered(TargetController target)
	{
		return Instance.targets.Contains(target);
	}

	public static void RegisterHookTarket(TargetController target)
	{
		Instance.targets.Add(target);
	}

	public static void UnregisterHookTarket(TargetController target)
	{
		Instance.targets.Remove(target);
	}

	public static void RescaleTargets(Vector3 scale)
	{
		foreach (TargetController target in Instance.targets)
		{
			target.transform.localScale = scale;
		}
	}

	/// <summary>
	/// The registered target nearest the point, or null.
	/// </summary>
	public TargetController GetNearestHookController(Vector3 position)
	{
		TargetController nearest = null;
		float nearestDistance = float.MaxValue;
		foreach (TargetController target in targets)
		{
			float distance = Vector3.Distance(target.transform.position, position);
			if (distance < nearestDistance)
			{
				nearest = target;
				nearestDistance = distance;
			}
		}
		return nearest;
	}

	/// <summary>
	/// The target whose circle collider, at its world size, holds the point, or null.
	/// </summary>
	public TargetController GetHookControllerAtPosition(Vector3 position)
	{
		foreach (TargetController target in targets)
		{
			Vector3 scale = target.transform.lossyScale;
			float radius = ((CircleCollider2D)target.collider2D).radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
			if (Vector3.Distance(target.transform.position, position) <= radius)
				return target;
		}
		return null;
	}
}
