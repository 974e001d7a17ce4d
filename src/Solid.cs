/*
 * Marks colliders as solid; IsSolid looks for the component only on the collider's own game
 * object.
 */
using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/Solid")]
[RequireComponent(typeof(Collider))]
public class Solid : MonoBehaviour
{
    public static bool IsSolid(Collider collider)
    {
        return collider.GetComponent<Solid>() != null;
    }
}
