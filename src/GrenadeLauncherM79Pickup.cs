/// <summary>
/// Adds no members to WeaponPickup; it exists only as a separate pickup type.
/// </summary>
public class GrenadeLauncherM79Pickup : WeaponPickup
{
}
