/*
 * Base for guns. A screen position becomes a ray, and the targets along it are gathered nearest
 * first, stopping at the first solid. The entry point is the nearest target's position, else the
 * solid's hit point, else zero. A trail, plus a bullet object when a Bullet prefab is set, is then
 * animated for distance divided by speed. Without a prefab the hits are reported at once; with
 * one, damage comes from Explode when the curved trail tween completes. Ammo is split into
 * Magazine and reserve Rounds, and the total is saved after each shot and restored through
 * AddRounds in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public abstract class Firearms : Weapon
{
    /// <summary>
    /// Flight speed when no Bullet prefab is set, and the power passed to Explode.
    /// </summary>
    protected const int DefaultBulletSpeed = 200;

    /// <summary>
    /// Overwritten by each Explode call with the colliders inside the blast sphere.
    /// </summary>
    private Collider[] _overlapSphere;
    /// <summary>
    /// Light animation found under the fire particle system, set during a shot and cleared 0.5 s
    /// later.
    /// </summary>
    private Animation _fireLightAnimation;

    /// <summary>
    /// Null means hits land at once with no area damage; a prefab gives an arced path, a visible
    /// bullet and area damage on arrival.
    /// </summary>
    public Bullet Bullet;
    public bool HasFire = true;
    /// <summary>
    /// When false, Reload emits MagazineCapacity particles from CartridgesParticleSystem.
    /// </summary>
    public bool HasOwnCartridgesPS;
    public bool HasTrail = true;

    public ParticleSystem CartridgesParticleSystem { get; private set; }
    public ParticleSystem FireParticleSystem { get; private set; }

    /// <summary>
    /// Subclasses set MagazineCapacity before calling this, because AddRounds splits the saved
    /// total by capacity; e.g. capacity 8 and a saved 20 give Magazine 8 and Rounds 12.
    /// </summary>
    protected virtual void Awake()
    {
        AddRounds(OptionsStorage.GetRounds(Name));

        // Both children are optional; the matching property stays null when its child is absent.
        var fire = transform.FindChildRecursively("Fire");
        if (fire != null)
            FireParticleSystem = fire.GetComponent<ParticleSystem>();
        var shells = transform.FindChildRecursively("Shells");
        if (shells != null)
            CartridgesParticleSystem = shells.GetComponent<ParticleSystem>();
    }

    /// <summary>
    /// parms is [end point, trail object], as passed by OnComplete in the path overload of
    /// ShowBulletTrail; a zero end point means the shot hit nothing, so it does not explode.
    /// </summary>
    private void TrailTweenComplete(TweenEvent e)
    {
        var pointOfEntrance = (Vector3) ((object[]) e.parms)[0];
        if (pointOfEntrance != Vector3.zero && Bullet != null)
            Explode(pointOfEntrance);
        var trail = ((object[]) e.parms)[1] as GameObject;
        if (trail != null)
            Destroy(trail);
    }

    /// <summary>
    /// Each target trigger within DamageRadius is reported through DoHit, looked up as Enemy first
    /// and Obstacle second. Those closer than half the radius also get Explode; with radius 6,
    /// targets within 3 units explode and those from 3 to 6 are only hit. The explosion effect
    /// always spawns.
    /// </summary>
    private void Explode(Vector3 pointOfEntrance)
    {
        _overlapSphere = Physics.OverlapSphere(pointOfEntrance, Bullet.DamageRadius,
                                               Constants.EnemyTargetLayerMask);
        foreach (var coll in _overlapSphere)
        {
            if (Enemy.IsTargetTrigger(coll))
            {
                IExplodable e = Entity.GetEntity<Enemy>(coll);
                if (e == null)
                    e = Entity.GetEntity<Obstacle>(coll);
                DoHit(e, this);

                if (Vector3.Distance(pointOfEntrance, coll.transform.position) < Bullet.DamageRadius * 0.5f)
                    e.Explode(DefaultBulletSpeed, pointOfEntrance, Bullet.DamageRadius);
            }
        }
        ShowExplosion(pointOfEntrance);
    }

    /// <summary>
    /// Returns the nearest solid-layer hit within ActionRange, or null.
    /// </summary>
    protected virtual RaycastHit? GetSolids(Ray direction)
    {
        RaycastHit hit;
        if (Physics.Raycast(direction, out hit, ActionRange, Constants.SolidLayerMask))
            return hit;
        return null;
    }

    /// <summary>
    /// RaycastAll returns hits unordered, so they are sorted by distance, and the loop stops at the
    /// first solid so walls shield what lies behind. As an iterator it runs only as far as the
    /// caller enumerates, so the Take limits in Handgun and Shotgun end the scan early.
    /// </summary>
    protected virtual IEnumerable<IHittable> GetTargets(Ray direction)
    {
        var hits = Physics.RaycastAll(direction, ActionRange, Constants.SolidEnemyTargetLayerMask);
        Array.Sort(hits, (raycastHit1, raycastHit2) => raycastHit1.distance.CompareTo(raycastHit2.distance));

        foreach (var hit in hits)
        {
            if (Solid.IsSolid(hit.collider)) break;

            // A head trigger on an enemy whose name contains "Zombie" marks a headshot and yields
            // that enemy; the check below is separate, so a collider passing both is yielded
            // twice.
            if (Enemy.IsHeadTargetTrigger(hit.collider) && Entity.GetEntity<Enemy>(hit.collider) != null && Entity.GetEntity<Enemy>(hit.collider).name.Contains("Zombie"))
            {
                Debug.LogWarning("----> HEADSHOT!!! -------");
                Entity.GetEntity<Zombie>(hit.collider).IsHeadShot = true;
                yield return Entity.GetEntity<Enemy>(hit.collider);
            }

            if (Enemy.IsTargetTrigger(hit.collider))
            {
                IHittable h = Entity.GetEntity<Enemy>(hit.collider);
                if (h == null)
                    h = Entity.GetEntity<Obstacle>(hit.collider);
                yield return h;
            }
        }
    }

    /// <summary>
    /// Moves the trail along a curved path through the points; the completion callback then handles
    /// any explosion and destroys the trail.
    /// </summary>
    private void ShowBulletTrail(Vector3[] path, float trailTime)
    {
        var trail =
            (GameObject) Instantiate(CommonResources.Instance.BulletTrail, path[0], Quaternion.identity);
        HOTween.To(trail.transform, trailTime,
                   new TweenParms()
                       .Prop("position", new PlugVector3Path(path, EaseType.Linear, PathType.Curved))
                       .OnComplete(TrailTweenComplete, path[path.Length - 1], trail));

        if (Bullet != null)
            ShowBullet(path, trailTime);
    }

    /// <summary>
    /// Straight, linear trail destroyed by timer; it has no completion callback, so no explosion
    /// follows.
    /// </summary>
    private void ShowBulletTrail(Vector3 from, Vector3 to, float trailTime = 0.5f)
    {
        var trail =
            (GameObject) Instantiate(CommonResources.Instance.BulletTrail, from, Quaternion.identity);
        HOTween.To(trail.transform, trailTime, new TweenParms().Prop("position", to).Ease(EaseType.Linear));
        Destroy(trail, trailTime);

        if (Bullet != null)
            ShowBullet(new[] {from, to}, trailTime);
    }

    /// <summary>
    /// The bullet faces the last point, follows the same curved path and is destroyed when the
    /// flight time ends.
    /// </summary>
    private void ShowBullet(Vector3[] path, float time)
    {
        var bullet = (Bullet) Instantiate(Bullet, path[0], Quaternion.identity);
        bullet.transform.LookAt(path[path.Length - 1]);
        HOTween.To(bullet.transform, time, new TweenParms().Prop("position", new PlugVector3Path(path, EaseType.Linear, PathType.Curved)));
        Destroy(bullet.gameObject, time);
    }

    /// <summary>
    /// The explosion's audio follows the sound option, and the object is removed after 1 s.
    /// </summary>
    private void ShowExplosion(Vector3 position)
    {
        var explosion = (GameObject) Instantiate(CommonResources.Instance.Explosion, position, Quaternion.identity);
        if (OptionsStorage.IsSoundEnabled == false)
            explosion.gameObject.GetComponent<AudioSource>().enabled = false;
        else
            explosion.gameObject.GetComponent<AudioSource>().enabled = true;
        Destroy(explosion, 1.0f);
    }

    public override void UseWeapon(Vector2 position, float time = 0f)
    {
        // An empty magazine fires nothing and skips the base sound too.
        if (Magazine == 0)
            return;
        var direction = Camera.main.ScreenPointToRay(position);
        var hitTargets = GetTargets(direction).ToList();
        var pointOfEntrance = Vector3.zero;
        var nearestEnemy = hitTargets.FirstOrDefault();
        // The entry point is the target's transform position, not the point where the ray struck
        // it.
        if (nearestEnemy != null)
            pointOfEntrance = ((Entity)nearestEnemy).transform.position;
        else
        {
            var target = GetSolids(direction);
            if (target != null)
            {
                var targetGo = target.Value.transform.gameObject;
                if (targetGo != null)
                    pointOfEntrance = target.Value.point;
            }
        }
        // E.g. 80 units with Bullet.Speed 40 gives 2 s; with no prefab, 80 / 200 gives 0.4 s.
        float bulletTime = Vector3.Distance(transform.position, pointOfEntrance) / (Bullet == null ? DefaultBulletSpeed : Bullet.Speed);

        if (HasTrail)
        {
            // A zero entry point means nothing was hit: a straight trail runs to full range over a
            // fixed 2 s.
            if (pointOfEntrance == Vector3.zero)
            {
                ShowBulletTrail(transform.position, direction.GetPoint(ActionRange), 2f);
            }
            else if (Bullet != null)
            {
                // The middle point lifts the arc 3 units above the midpoint; from (0,0,0) to
                // (0,0,40) it is (0,3,20).
                var path = new Vector3[]
                               {
                                   this.transform.position,
                                   (transform.position + pointOfEntrance) * 0.5f + Vector3.up * 3f,
                                   pointOfEntrance
                               };
                ShowBulletTrail(path, bulletTime);
            }
            else
                ShowBulletTrail(new[] {transform.position, pointOfEntrance}, bulletTime);
        }

        // Emits one flash particle and plays its light animation, both cleared 0.5 s later.
        if (HasFire)
        {
            FireParticleSystem.Emit(1);
            _fireLightAnimation = FireParticleSystem.GetComponentInChildren<Animation>();
            _fireLightAnimation.Play();
            this.DelayedStart(() =>
                              {
                                  FireParticleSystem.Clear();
                                  _fireLightAnimation = null;
                              }, 0.5f);
        }

        // Only shots with no Bullet prefab report hits here; with a prefab they come later from
        // Explode.
        if (Bullet == null)
        {
            foreach (var target in hitTargets)
                DoHit(target, this);
        }
        // After the last round in the magazine, OutOfRounds fires if the reserve is empty, else
        // MagazineEmptied, each 0.5 s later.
        Magazine--;
        if (Magazine == 0)
        {
            if (Rounds == 0)
                this.DelayedStart(OnOutOfRounds, 0.5f);
            else
                this.DelayedStart(OnEmptiedMagazine, 0.5f);
        }
        // The saved total is what Awake passes back into AddRounds.
        OptionsStorage.SetRounds(Name, Magazine + Rounds);
        base.UseWeapon(position, time);
    }

    /// <summary>
    /// Fills the magazine from the reserve. With capacity 6, magazine 2 and rounds 10, you get
    /// magazine 6 and rounds 6; with rounds 3 instead, magazine 5 and rounds 0. Cartridges are
    /// emitted whenever the magazine was not full, even if no rounds moved.
    /// </summary>
    public void Reload()
    {
        if (Magazine == MagazineCapacity)
            return;
        if (Rounds >= (MagazineCapacity - Magazine))
        {
            Rounds -= MagazineCapacity - Magazine;
            Magazine = MagazineCapacity;
        }
        else if (Rounds > 0)
        {
            Magazine += Rounds;
            Rounds = 0;
        }

        if (!HasOwnCartridgesPS)
            CartridgesParticleSystem.Emit(MagazineCapacity);
    }

    /// <summary>
    /// With rounds already in reserve, everything goes there. Otherwise the magazine is topped up
    /// and the overflow goes to reserve; e.g. capacity 8, magazine 5, adding 10 gives magazine 8
    /// and rounds 7.
    /// </summary>
    public void AddRounds(int amount)
    {
        if (Rounds > 0)
        {
            Rounds += amount;
        }
        else
        {
            var tMagazine = Magazine + amount;
            if (tMagazine <= MagazineCapacity)
            {
                Magazine = tMagazine;
            }
            else
            {
                Rounds += amount - (MagazineCapacity - Magazine);
                Magazine = MagazineCapacity;
            }
        }
    }

    /// <summary>
    /// Same clean-up as the delayed action in UseWeapon.
    /// </summary>
    void ResetFireLight()
    {
        FireParticleSystem.Clear();
        _fireLightAnimation = null;
    }
}
