using UnityEngine;

/// <summary>
/// Prefabs of the canyon road (the "Canyon" and "Tutorial" resources).
/// </summary>
[AddComponentMenu("Scripts/RoadBuilding/CanyonResources")]
public class CanyonResources : GroundResources
{
    /// <summary>
    /// Props hung over a turn's place that the player must slide under (Turn.BuildOverhang).
    /// </summary>
    public Decoration[] Overhangs2;
    /// <summary>
    /// Prefab of the river fork.
    /// </summary>
    public RiverIn River;
}
