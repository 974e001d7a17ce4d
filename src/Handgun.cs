/*
 * Eight-round default firearm at level 1; GetTargets keeps only the first entry of the
 * distance-sorted base scan, so one shot hits one target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Handgun : Firearms
{
    public int Capacity = 8;
    public float Range = 200;

    protected override void Awake()
    {
        MagazineCapacity = Capacity;
        ActionRange = Range;
        Level = 1;
        Name = "Handgun";
        base.Awake();
    }

    protected override IEnumerable<IHittable> GetTargets(Ray direction)
    {
        return base.GetTargets(direction).Take(1);
    }
}
