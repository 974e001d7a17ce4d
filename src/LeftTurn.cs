/*
 * Lays pickups along a left-curving arc of fixed radius. Each pickup sits 1.5 degrees further
 * round the arc than the one before.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Поворот налево
/// </summary>
[AddComponentMenu("Scripts/RoadBuilding/LeftTurn")]
public class LeftTurn : Turn
{
    const float dist = 1.5f;
    const float radius = 42.971836f;

    public override List<Vector3> GetPickUpPositions(float height, float xPos)
    {
        var count = GetPickUpCount();
        var positions = new List<Vector3>(count);

        for (var i = 0; i < count; i++)
        {
            // Converts i × 1.5 degrees to radians, plus a small fixed start offset.
            var angle = Mathf.Deg2Rad * i * dist + 0.01308997f;
            // Subtracting the radius puts the arc's start at local x ≈ 0. X then grows more
            // negative as the angle rises, bending left while z moves forward.
            var x = radius * Mathf.Cos(angle) - radius;
            var z = radius * Mathf.Sin(angle);
            positions.Add(new Vector3(x + xPos, height, z));
        }

        return positions;
    }

    public override int GetPickUpCount()
    {
        // ceil(20 / 1.5) = ceil(13.33) = 14 pickups.
        return Mathf.CeilToInt(20f / dist);
    }
}
