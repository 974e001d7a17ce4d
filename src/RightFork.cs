/*
 * Adds nothing to CrossroadFork and exists only as its own component type.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[AddComponentMenu("Scripts/RoadBuilding/RightFork")]
public class RightFork : CrossroadFork
{
	
}
