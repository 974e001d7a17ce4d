/// <summary>
/// Separate WeaponPickup type that BuildPickUp matches to hand out the launcher or its grenades.
/// </summary>
public class GrenadeLauncherRGP40Pickup : WeaponPickup
{
}
