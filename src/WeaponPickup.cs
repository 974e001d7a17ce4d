/// <summary>
/// Base class for machete, handgun, shootgun and M79
/// </summary>
public class WeaponPickup : PickUp
{
}
