/*
 * Base for weapons: holds ammo counts, range, level and name, creates instances from shared
 * prefabs, and raises static events for hits, emptied magazines and running out of rounds.
 * Subclasses set capacity, range, level and name in Awake. Firearms and Coldarms call UseWeapon's
 * base at the end, so the sound plays after the shot logic. Weapons order by Level through
 * IComparable.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public abstract class Weapon : MonoBehaviour, IComparable<Weapon>
{
    public AudioClip Sound;
    public BulletsPickup BulletsType;

    /// <summary>
    /// These events are static, so each subscriber receives them from every weapon instance.
    /// </summary>
    public static event Action MagazineEmptied;

    public static event Action OutOfRounds;

    public static event Action<IHittable, Weapon> Hit;

    /// <summary>
    /// A null other returns 1, so null sorts before any weapon.
    /// </summary>
    int IComparable<Weapon>.CompareTo(Weapon other)
    {
        return other != null ? Level.CompareTo(other.Level) : 1;
    }

    public int Magazine { get; set; }

    public int MagazineCapacity { get; protected set; }

    /// <summary>
    /// Reserve ammo beyond what is loaded in the magazine.
    /// </summary>
    public int Rounds { get; protected set; }

    public int Level { get; protected set; }

    public float ActionRange { get; protected set; }

    public string Name { get; protected set; }

    /// <summary>
    /// Only the four listed types map to a prefab; the instance gets the prefab's name, dropping
    /// Unity's "(Clone)" suffix.
    /// </summary>
    public static T CreateWeapon<T>(CommonResources common) where T : Weapon
    {
        GameObject weaponGo = null;
        if (typeof (T) == typeof (Machete))
            weaponGo = common.Machete.gameObject;
        else if (typeof (T) == typeof (Handgun))
            weaponGo = common.Handgun.gameObject;
        else if (typeof (T) == typeof (Shotgun))
            weaponGo = common.Shotgun.gameObject;
        else if (typeof (T) == typeof (GrenadeLauncherRGP40))
            weaponGo = common.GrenadeLauncherRGP40.gameObject;
        var weapon = ((GameObject)Instantiate(weaponGo)).GetComponent<T>();
        weapon.name = weaponGo.name;
        return weapon;
    }

    /// <summary>
    /// Same mapping as above, chosen by pickup subclass instead of generic type.
    /// </summary>
    public static Weapon CreateWeapon(WeaponPickup pickup, CommonResources common)
    {
        GameObject weaponGo = null;
        if (pickup is MachetePickup)
            weaponGo = common.Machete.gameObject;
        else if (pickup is HandgunPickup)
            weaponGo = common.Handgun.gameObject;
        else if (pickup is ShotgunPickup)
            weaponGo = common.Shotgun.gameObject;
        else if (pickup is GrenadeLauncherRGP40Pickup)
            weaponGo = common.GrenadeLauncherRGP40.gameObject;
        var weapon = ((GameObject)Instantiate(weaponGo)).GetComponent<Weapon>();
        weapon.name = weaponGo.name;
        return weapon;
    }

    public virtual void UseWeapon(Vector2 position, float time = 0f)
    {
        // && binds before ||: a melee sound plays only when that clip isn't already playing, while
        // a firearm sound plays on every shot.
        if(this is Coldarms && !Audio.IsPlaying(Sound) || this is Firearms)
            Audio.PlaySoundAudioClip(Sound);
    }

    protected void OnEmptiedMagazine()
    {
        if (MagazineEmptied != null)
            MagazineEmptied();
    }

    protected void OnOutOfRounds()
    {
        if (OutOfRounds != null)
            OutOfRounds();
    }

    /// <summary>
    /// Forwards to the Hit event, doing nothing when no one has subscribed.
    /// </summary>
    protected void DoHit(IHittable enemy, Weapon weapon)
    {
        if (Hit != null)
            Hit(enemy, weapon);
    }
}
