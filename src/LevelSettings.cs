/*
 * Unity component whose Start hook runs but does nothing.
 */
using UnityEngine;

public class LevelSettings : MonoBehaviour
{
    void Start()
    {
    }
}
