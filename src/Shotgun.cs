/*
 * Two-round default firearm at level 2; GetTargets passes on at most the first two targets,
 * nearest first, so one shot can hit two.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Shotgun : Firearms
{
    public int Capacity = 2;
    public float Range = 200;

    private void Awake()
    {
        MagazineCapacity = Capacity;
        ActionRange = Range;
        Level = 2;
        Name = "Shotgun";
        base.Awake();
    }

    protected override IEnumerable<IHittable> GetTargets(Ray direction)
    {
        return base.GetTargets(direction).Take(2);
    }
}
