/*
 * Single-round firearm: Awake sets capacity, range, level 3 and name before base Awake restores
 * saved ammo.
 */
using UnityEngine;

public class GrenadeLauncherM79 : Firearms
{
    public int Capacity = 1;
    public float Range = 200;
    
    private void Awake()
    {
        MagazineCapacity = Capacity;
        ActionRange = Range;
        Level = 3;
        Name = "GrenadeLauncherM79";
        base.Awake();
    }
}
