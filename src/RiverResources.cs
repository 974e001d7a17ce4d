/*
 * Holds the river exit prefab and the candidate blocks placed after each exit branch.
 */
using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/RiverResources")]
public class RiverResources : GroundResources
{
	public RiverOut RiverOut;
	public BlockBase[] AfterRiverExit;
}
