/*
 * A turn that places its pickups along a curved path, one every 1.5 units.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/UpTurn")]
public class UpTurn : Turn
{
	const float dist = 1.5f;

	public override List<Vector3> GetPickUpPositions(float height, float xPos)
	{
		var count = GetPickUpCount();
		var result = new List<Vector3>(count);

		for(int i = 0; i < count; i++)
		{
			var z = dist * i + dist / 2;
			var yAdj = (61 * Mathf.Pow(z, 3) - 2410 * Mathf.Pow(z, 2) - 10056 * z) / 74880f;
			result.Add(new Vector3(0, height - yAdj, z));
		}

		return result;
	}

	public override int GetPickUpCount()
	{
		// 30 / 1.5 = 20 pickups, at z = 0.75, 2.25, up to 29.25.
		return Mathf.CeilToInt(30f / dist);
	}
}
