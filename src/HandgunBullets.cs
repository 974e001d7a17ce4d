/// <summary>
/// Handgun ammo type; BuildPickUp matches it like HandgunPickup to choose weapon or rounds.
/// </summary>
public class HandgunBullets : BulletsPickup
{
}
