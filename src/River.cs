/*
 * Provides a straight river block that comes from the block cache and is built either from a
 * random straight prefab or from a given prefab. The block skins itself and its children with the
 * canyon material for the zone index.
 */
using System;
using UnityEngine;
using UnityExtension;
using Random = UnityEngine.Random;

[AddComponentMenu("Scripts/RoadBuilding/River")]
public class River : Straight
{
	public static River BuildRiver(CommonResources common, RiverResources level)
	{
		return BuildStraight<River>(common, level);
	}

	public static T BuildRiver<T>(River prefab, CommonResources common, RiverResources level)
		where T: River
	{
		// An instance for the given prefab is taken from the shared block cache and then built
		// with the common and river resources.
		var block = BlockBase.Cache.Get<T>(prefab);
		block.Build(common, level);
		return block;
	}

	protected override void SetZoneTexture(int index)
	{
		var skinables = GetComponents<Skinable>();
		foreach (var skinable in skinables)
		{
			skinable.SetZoneMaterial(ZonesResources.Instance.Canyons[index]);
		}
		
		// Skinable components on child objects receive the same canyon material for the zone
		// index.
		skinables = GetComponentsInChildren<Skinable>();
		foreach (var skinable in skinables)
		{
			skinable.SetZoneMaterial(ZonesResources.Instance.Canyons[index]);
		}
	}
}
