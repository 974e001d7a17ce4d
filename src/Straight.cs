/*
 * An abstract straight block built from a random straight prefab taken from the cache. It adds a
 * liana half the time and lays its pickups in a straight line along z.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Базовый отрезок дороги.
/// </summary>
public abstract class Straight : BlockBase
{
	const float dist = 1.5f;

	public Renderer BlockRenderer;

	public static T BuildStraight<T>(CommonResources common, LevelResources level)
		where T: Straight
	{
		var block = BlockBase.Cache.Get<T>(level.Straights.GetRandomItem());
		block.Build(common, level);
		return block;
	}

	public override List<Vector3> GetPickUpPositions(float height, float xPos)
	{
		var count = GetPickUpCount();
		var result = new List<Vector3>(count);

		for (int i = 0; i < count; i++)
		{
			// Pickups start at 0.75 and step by 1.5, giving 0.75, 2.25 and so on up to 14.25 for
			// ten pickups.
			var z = (dist * i) + 0.75f;
			result.Add(new Vector3(xPos, height, z));
		}

		return result;
	}

	protected override void Init(LevelResources level)
	{
		if (Random.value < 0.5f)
			Liana.BuildAndPlaceLiana(this, level);

		base.Init(level);
	}

	public override int GetPickUpCount()
	{
		// 40/4 is integer division, so the count is 10.
		return Mathf.CeilToInt(40/4);
	}
}
