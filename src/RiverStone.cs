/*
 * Gives a river stone's model a random tilt and heading each time the stone is enabled.
 */
using UnityEngine;
using Random = UnityEngine.Random;

[AddComponentMenu("Scripts/RoadBuilding/RiverStone")]
public class RiverStone : CommonObstacle
{
	public Transform Model;

	protected void OnEnable()
	{
		// Integer Random.Range excludes its maximum, so the tilts fall between -15 and 14 degrees
		// and the heading between 0 and 358.
		Model.localRotation = Quaternion.Euler(Random.Range(-15, 15), Random.Range(0, 359), Random.Range(-15, 15));
	}
}
