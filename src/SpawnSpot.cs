/*
 * Marks a spawn position with one of three spot kinds and a settable occupancy flag.
 */
using UnityEngine;

public class SpawnSpot : MonoBehaviour
{
    public SpawnSpotType SpotType;

    public bool Occupied { get; set; }

    [System.Serializable]
    public enum SpawnSpotType
    {
        InWall,
        Liana,
        StoneTop
    }
}
