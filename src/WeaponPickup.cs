/// <summary>
/// Base class for machete, handgun, shotgun and M79
/// </summary>
public class WeaponPickup : PickUp
{
}
