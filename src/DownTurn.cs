/*
 * Lays pickups along a downward-curving block. It steps forward 1.5 units per pickup and takes
 * each height from a fixed cubic in the forward distance.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/DownTurn")]
public class DownTurn : Turn
{
    const float dist = 1.5f;

    public override List<Vector3> GetPickUpPositions(float height, float xPos)
    {
        var max = GetPickUpCount();
        var res = new List<Vector3>(max);

        for (var i = 0; i < max; i++)
        {
            // Positions start 0.75 units in and grow by 1.5, so the 20 pickups span z from 0.75 to
            // 29.25. At i = 0, x = 0.75 and y ≈ 7.83 / 14250 ≈ 0.00055 above height.
            var x = dist * i + 0.75f;
            var y = (7 * Mathf.Pow(x, 3) - 378 * Mathf.Pow(x, 2) + 290 * x) / 14250;
            res.Add(new Vector3(xPos, height + y, x));
        }

        return res;
    }

    public override int GetPickUpCount()
    {
        // Always returns 20.
        return Mathf.CeilToInt(20);
    }
}
