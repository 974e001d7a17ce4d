using UnityEngine;

/// <summary>
/// Перекрёсток с ответвлением налево
/// </summary>
[AddComponentMenu("Scripts/RoadBuilding/LeftFork")]
public class LeftFork : CrossroadFork
{
}
