/// <summary>
/// Anything a weapon can hit; Die receives the weapon responsible.
/// </summary>
public interface IHittable
{
    void Die(Weapon weapon);
}
