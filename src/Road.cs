/*
 * A plain straight road block built from a random straight prefab. It is skinned with the zone's
 * canyon material, both on its main renderer and on every stone decoration's model.
 */
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Базовый отрезок дороги.
/// </summary>
[AddComponentMenu("Scripts/RoadBuilding/Road")]
public class Road : Straight
{
	public static Road BuildRoad(CommonResources common, LevelResources level)
	{
		return BuildStraight<Road>(common, level);
	}

	protected override void Init(LevelResources level)
	{
		base.Init(level);
	}

	protected override void SetZoneTexture(int index)
	{
		BlockRenderer.material = ZonesResources.Instance.Canyons[index];

		// Every StoneDecoration needs a child named Model that has a renderer, otherwise the
		// material assignment below fails.
		var stones = transform.GetComponentsInChildren<StoneDecoration>().Select(st => st.transform.Find("Model").renderer);

		foreach (var stone in stones)
		{
			stone.material = ZonesResources.Instance.Canyons[index];
		}
	}
}
