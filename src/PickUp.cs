/*
 * Base for collectible items placed on level blocks. Every instance comes from one shared
 * InstancesCache. BuildPickUp<T> chooses which prefab to hand out and how many, based on T and on
 * whether the player already picked the matching weapon. SetBlock and SetBlockForSequence then
 * attach the pickups to a block. Touching the player's body raises the static Collect event, and
 * GetBonusProbability spaces bonuses out with a countdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class PickUp : Entity
{
    
    /// <summary>
    /// Height above the place surface used by SetBlock(block).
    /// </summary>
    public const float FloatingHeight = 0.5f;
    public AudioClip PickupSound;
    
    public int Value;
    
    /// <summary>
    /// A single static subscription receives collection events from every pickup instance.
    /// </summary>
    public static event Action<PickUp> Collect;

    /// <summary>
    /// Shared by all subclasses; the Cache override below returns it, so every pickup type reuses
    /// the same pool.
    /// </summary>
    protected static readonly InstancesCache _cache = new InstancesCache("Pickups");

    /// <summary>
    /// Countdown of calls left before GetBonusProbability returns true again.
    /// </summary>
    static int _bonusFrequencyCounter;

    /// <summary>
    /// Returns null when T matches none of the branches. The count is used only for rubies, and the
    /// aid kit branch always returns a single item. For weapons, the player receives the weapon
    /// until it is picked and ammo after that.
    /// </summary>
    public static IEnumerable<PickUp> BuildPickUp<T>(CommonResources common, int count)  where T : PickUp
    {
        IEnumerable<PickUp> pickups = null;
        
        if (typeof(T) == typeof(AidKit))
        {
            var aidKit = _cache.Get(common.PickUps.FirstAid);
            // Explicitly enables the cached aid kit, which SetBlock(block) does not do itself.
            aidKit.Enabled = true;
            pickups = new List<PickUp> {aidKit};
        }
        else if (typeof (T) == typeof (Ruby))
        {
            var rubies = CreatePickUps(common.PickUps.Ruby, count);
            pickups = rubies.Cast<PickUp>();
        }
        else if (typeof (T) == typeof (HandgunPickup) || typeof (T) == (typeof (HandgunBullets)))
        {
            if (OptionsStorage.GetPickedWeapon(common.PickUps.Handgun))
            {
                
                // Below 56 rounds the player gets the distance-scaled default amount; at 56 or
                // more, a small random count between 1 and 2.
                var numOfBullets = Player.Instance.Weapons.Find(w => w is Handgun).Rounds < 56 ? GetDefaultBulletsCount() : NGUITools.RandomRange(1, 2);
                var bullets = CreatePickUps(common.PickUps.HandgunBullet, numOfBullets);
                pickups = bullets.Cast<PickUp>();
            }
            else
            {
                // Set to 2 in each branch that hands out a weapon rather than ammo.
                Player.Instance.LeaveCreateBlockWithoutAnimals = 2;
                pickups = new List<PickUp> {BuildPickUp(common.PickUps.Handgun)};
            }
        }
        else if (typeof (T) == typeof (ShotgunPickup) || typeof (T) == (typeof (ShotgunBullets)))
        {
            if (OptionsStorage.GetPickedWeapon(common.PickUps.Shotgun))
            {
                var numOfBullets = Player.Instance.Weapons.Find(w => w is Shotgun).Rounds < 32 ? GetDefaultBulletsCount() : NGUITools.RandomRange(1, 2);
                var bullets = CreatePickUps(common.PickUps.ShotgunBullet, numOfBullets);
                pickups = bullets.Cast<PickUp>();
            }
            else
            {
                Player.Instance.LeaveCreateBlockWithoutAnimals = 2;
                pickups = new List<PickUp> { BuildPickUp(common.PickUps.Shotgun) };
            }
        }
        else if (typeof(T) == typeof(GrenadeLauncherRGP40Pickup) || typeof(T) == (typeof(GrenadeLauncherBullets)))
        {
            if (OptionsStorage.GetPickedWeapon(common.PickUps.GrenadeLauncherRGP40))
            {
                // Grenades get half the default by integer division, so a default of 9 gives 4.
                // The threshold is 24 rounds.
                var numOfBullets = Player.Instance.Weapons.Find(w => w is GrenadeLauncherRGP40).Rounds < 24 ? GetDefaultBulletsCount() / 2 : NGUITools.RandomRange(1, 2);
                var bullets = CreatePickUps(common.PickUps.GrenadeLauncherBullets, numOfBullets);
                pickups = bullets.Cast<PickUp>();
            }
            else
            {
                Player.Instance.LeaveCreateBlockWithoutAnimals = 2;
                pickups = new List<PickUp> { BuildPickUp(common.PickUps.GrenadeLauncherRGP40) };
            }
        }

        return pickups;
    }

    /// <summary>
    /// Дефолтное число патронов
    /// </summary>
    private static int GetDefaultBulletsCount()
    {
        // Random base plus one for each started 2000 of player distance. A distance of 4500 gives
        // ceil(2.25) = 3 extra.
        return NGUITools.RandomRange(4, 8) + Mathf.CeilToInt(Player.Instance.Distance / 2000f);
    }
    
    /// <typeparam name="T">Type must be child of PickUp</typeparam>
    public static PickUp BuildPickUp<T>(T pickupPrefab) where T : PickUp
    {
        return _cache.Get(pickupPrefab);
    }

    protected static IEnumerable<T> CreatePickUps<T>(T prefab, int count) where T:PickUp
    {
        // A count of 0 returns an empty array; each slot is filled with a separate instance from
        // the cache.
        var pickups = new T[count];
        
        for (int i = 0; i < count; i ++)
        {
            pickups[i] = _cache.Get(prefab);
        }

        return pickups;
    }

    protected void DoCollect()
    {
        if (Collect != null)
        {
            Collect(this);
        }
    }

    /// <summary>
    /// Pairs a pickup with a position.
    /// </summary>
    public struct PickUpCoord
    {
        public PickUp PickUp;
        public Vector3 Coord;
    }
    
    
    void OnTriggerEnter(Collider other)
    {
        // Only the player's body triggers collection; other colliders are ignored.
        if (Player.Instance.IsPlayerBody(other))
        {
            DoCollect();
        }
    }

    public void SetBlock(BlockBase block)
    {
        // Picks a random place on the block and offsets the pickup by FloatingHeight on y and half
        // the place depth on z.
        var place = block.Places.GetRandomItem();
        SetPlace(place, new Vector3(0, FloatingHeight, place.Size.z / 2));
    }

    public void SetBlock(BlockBase block, Vector3 localPosition)
    {
        // Parents the pickup to the block so it moves with the block; the position is local to the
        // block.
        Enabled = true;
        transform.parent = block.transform;
        transform.localPosition = localPosition;
    }

    protected override InstancesCache Cache
    {
        get { return _cache; }
    }

    public static int SetBlockForSequence(BlockBase block, IEnumerable<PickUp> sequence, IEnumerable<Vector3> coordinates)
    {
        // Places only as many items as both inputs allow.
        var count = sequence.Count() <= coordinates.Count() ? sequence.Count() : coordinates.Count();

        var nudge = 0;
        
        // Смещение вправо и влево если секвенция меньше чем диапозон координат
        if (count < coordinates.Count())
        {
            // Centers a shorter sequence: with 7 coordinates and 3 pickups, the offset is 2, so
            // coordinates 2, 3 and 4 are used.
            nudge = (coordinates.Count() - count) / 2;
        }

        for (int i = 0; i < count; i ++)
        {
            var pickUp = sequence.ElementAt(i);
            pickUp.SetBlock(block, coordinates.ElementAt(i + nudge));
        }

        // Returns how many pickups were actually placed.
        return count;
    }

    public static bool GetBonusProbability()
    {
        // Post-decrement: true when the counter was already at 0 or below. The first call returns
        // true. After a reset to 2, the next two calls return false and the third returns true.
        if (_bonusFrequencyCounter-- <= 0)
        {
            _bonusFrequencyCounter = NGUITools.RandomRange(OptionsStorage.BonusFreq[0], OptionsStorage.BonusFreq[1]);
            return true;
        }
        return false;
    }
}
