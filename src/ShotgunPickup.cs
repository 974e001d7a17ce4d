/// <summary>
/// Shotgun weapon type; BuildPickUp gives this until picked, then shells below 32 rounds.
/// </summary>
public class ShotgunPickup : WeaponPickup
{
}
