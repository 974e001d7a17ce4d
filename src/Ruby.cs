/// <summary>
/// Ruby pickup type; BuildPickUp creates the requested number from the cache.
/// </summary>
public class Ruby : PickUp
{
}
