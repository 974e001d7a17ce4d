/// <summary>
/// Shotgun ammo type; BuildPickUp matches it like ShotgunPickup to choose weapon or shells.
/// </summary>
public class ShotgunBullets : BulletsPickup
{
}
