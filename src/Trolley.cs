using UnityEngine;

/// <summary>
/// Препятствие на дороге.
/// </summary>
[AddComponentMenu("Scripts/RoadBuilding/Trolley")]
public class Trolley : CommonObstacle
{
}
