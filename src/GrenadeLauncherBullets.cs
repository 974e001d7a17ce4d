/*
 * Grenade ammo type; BuildPickUp spawns these once the grenade launcher is picked.
 */
using UnityEngine;

public class GrenadeLauncherBullets : BulletsPickup
{
}
