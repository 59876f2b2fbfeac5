using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One band of the level, two visible heights tall, from AreaYCoord up: its background, a wall at each side
/// of the view, the theme's decorations, the floor in the start zone, and its hook targets.
/// </summary>
public class GHZone
{
	public float AreaYCoord;

	private float height, left, right;
	private List<TargetController> targets = new List<TargetController>();
	private List<GameObject> gameObjects = new List<GameObject>();

	public GHZone(int id, bool isStartZone)
	{
		EnvironmentManager manager = EnvironmentManager.instance;
		Camera camera = manager.mainCamera;
		float x = camera.transform.position.x;
		float halfWidth = camera.orthographicSize * camera.aspect;
		float wallWidth = manager.wallPrefab.renderer.bounds.size.x;
		height = camera.orthographicSize * 4;
		AreaYCoord = EnvironmentManager.yOrigin + id * height;
		Vector3 middle = new Vector3(x, AreaYCoord + height / 2, 0);

		Place(manager.backgroundPrefab, middle);
		Place(manager.wallPrefab, new Vector3(x - halfWidth + wallWidth / 2, middle.y, 0));
		Place(manager.wallPrefab, new Vector3(x + halfWidth - wallWidth / 2, middle.y, 0));
		Place(EnvironmentManager.DecorationsPrefab, middle);
		if (isStartZone)
			Place(manager.floorPrefab, new Vector3(x, AreaYCoord, 0));

		// Targets keep half the minimum distance clear of the walls.
		left = x - halfWidth + wallWidth + manager.intraTargetMinDist / 2;
		right = x + halfWidth - wallWidth - manager.intraTargetMinDist / 2;

		EnvironmentManager.DifficultySettings difficulty = EnvironmentManager.Settings.Difficulty;
		for (int type = 0; type < TargetController.systemTypes.Length; type++)
		{
			if (TargetController.perTypeStartZone[type] > id)
				continue;

			if (TargetController.perTypeLimitedSupply[type] == -100)
			{
				// The whole part of the count, plus one more with the fraction as its chance.
				float count = difficulty.hookTargetDensity * TargetController.perTypeBaseDensity[type]
					* (1 + TargetController.perTypeHeightBias[type] * (AreaYCoord - EnvironmentManager.yOrigin));
				for (int i = 0; i < (int)count + (Random.value < count - (int)count ? 1 : 0); i++)
					PlaceTarget(id, type);
			}
			else if (TargetController.perTypeLimitedSupply[type] > 0 && Random.value < TargetController.perTypeBaseDensity[type])
			{
				if (PlaceTarget(id, type))
					TargetController.perTypeLimitedSupply[type]--;
			}
		}
	}

	private void Place(GameObject prefab, Vector3 position)
	{
		gameObjects.Add((GameObject)Object.Instantiate(prefab, position, Quaternion.identity));
	}

	/// <summary>
	/// Puts a pooled target of this type at a random point of the zone, at least intraTargetMinDist from
	/// the zone's other targets; false when no such point was found.
	/// </summary>
	private bool PlaceTarget(int id, int type)
	{
		for (int attempt = 0; attempt < 20; attempt++)
		{
			Vector3 point = new Vector3(Random.Range(left, right), Random.Range(AreaYCoord, AreaYCoord + height), 0);
			if (targets.TrueForAll(t => Vector3.Distance(t.transform.position, point) >= EnvironmentManager.instance.intraTargetMinDist))
			{
				GameObject target = ObjectPoolManager.CreatePooled(EnvironmentManager.HookTargetPrefab, point, Quaternion.identity);
				TargetController controller = (TargetController)target.GetComponent(TargetController.systemTypes[type]);
				controller.zoneID = id;
				controller.myZone = this;
				targets.Add(controller);
				controller.enabled = true;
				return true;
			}
		}
		return false;
	}

	public void UnregisterTarget(TargetController target)
	{
		targets.Remove(target);
	}

	/// <summary>
	/// Returns the zone's targets to the pool and destroys the rest. Each target's OnDisable unregisters it,
	/// so this walks a copy of the list.
	/// </summary>
	public void DestroyGameObjects()
	{
		foreach (TargetController target in targets.ToArray())
		{
			ObjectPoolManager.DestroyPooled(target.gameObject);
		}
		foreach (GameObject obj in gameObjects)
		{
			Object.Destroy(obj);
		}
	}
}
