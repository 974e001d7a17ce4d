/*
 * Places this turn block's pickups along a circular arc that bends to the right.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[AddComponentMenu("Scripts/RoadBuilding/RightTurn")]
public class RightTurn : Turn
{
	const float dist = 1.5f;

	public override List<Vector3> GetPickUpPositions(float height, float xPos)
	{
		var count = GetPickUpCount();
		var result = new List<Vector3>(count);
		// With a radius of 135/π, each 1.5° step covers 135 × 1.5 / 180 = 1.125 units of arc.
		var radius = 135f / Mathf.PI;

		for (int i = 0; i < count; i++)
		{
			// The angle starts at 180.75° and drops 1.5° per pickup; with the circle centered at
			// (radius, 0), points start near x = 0 and move toward positive x as the angle drops.
			var angle = 180 * Mathf.Deg2Rad - (i * dist * Mathf.Deg2Rad) + 0.75f * Mathf.Deg2Rad;
			var x = radius * Mathf.Cos(angle) + radius;
			var z = radius * Mathf.Sin(angle);
			result.Add(new Vector3(x + xPos, height, z));
		}

		return result;
	}

	public override int GetPickUpCount()
	{
		// 40f/3 ≈ 13.33, which rounds up to 14 pickups.
		return Mathf.CeilToInt(40f / 3);
	}
}
