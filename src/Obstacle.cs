/*
 * Destructible decoration. Unlike other decorations it returns to the pool through Dispose, and it
 * reports collisions through a static Hit event raised by subclasses.
 */
using System;
using UnityEngine;

/// <summary>
/// Препятствие на дороге, которое можно взорвать
/// </summary>
[AddComponentMenu("Scripts/RoadBuilding/Obstacle")]
public abstract class Obstacle : Decoration, IExplodable, IHittable
{
    public Collider HitCollider;

    /// <summary>
    /// Столкновение с препятствием
    /// </summary>
    public static event Action<Obstacle> Hit;

    /// <summary>
    /// Decoration returns false here; obstacles return true, so Die can dispose them.
    /// </summary>
    public override bool IsDisposable { get { return true; } }

    protected void DoHit()
    {
        if (Hit != null)
            Hit(this);
    }

    public void Explode(float power, Vector3 pointOfEntrance, float radius)
    {
        // Only spawns debris at the entry point. Power and radius are not used.
        Debris.BuildDebris(pointOfEntrance).Play();
    }

    public void Die(Weapon weapon)
    {
        Dispose();
    }
}
