/*
 * Melee weapon with a six-unit reach, no magazine and level 0.
 */
using UnityEngine;

public class Machete : Coldarms
{
    protected void Awake()
    {
        MagazineCapacity = 0;
        Level = 0;
        ActionRange = 6f;
        Name = "Machete";
    }
}
