/// <summary>
/// Handgun weapon type; BuildPickUp gives this until picked, then gives handgun rounds instead.
/// </summary>
public class HandgunPickup : WeaponPickup
{
}
