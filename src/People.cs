/*
 * Shared behaviour of humanoid enemies: idle polling for sight of the player, chasing, a timed
 * attack, and a blood splash on death. Each state's coroutine loops only while State keeps its
 * value, so a state change ends it. The model controller found in Awake supplies attack timing.
 * The attack's _lockRotation flag is cleared on disable for reuse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class People : Enemy
{
    public Blood Blood;

    protected EnemyModelController model;
    bool _lockRotation;

    protected People()
    {
    }

    protected override void Awake(IEnumerable<Place.Type> ignoredPlaces = null)
    {
        base.Awake(ignoredPlaces);
        model = transform.GetComponentInChildren<EnemyModelController>();
    }

    protected override void Start()
    {
        // Target triggers under a Zombie keep their own scale; other kinds start at
        // TargetTriggerScale.
        if (!TargetTrigger.GetComponentInParent<Zombie>())
        {
            TargetTrigger.transform.localScale = TargetTriggerScale;
        }
        
        base.Start();
    }

    public override void Die(Weapon weapon = null)
    {
        // Repeated deaths are ignored, so the blood and death callbacks fire once.
        if (State == States.Die)
        {
            return;
        }
        
        SplashBlood();
        TargetTrigger.gameObject.SetActive(false);
        DoDied();
        base.Die(weapon);
    }

    protected void SplashBlood()
    {
        // Points from the player to this body, so blood sprays away from the player.
        var velocity = transform.position - Player.transform.position;
        var blood = FX.Build<Blood>(Blood);
        blood.Splash(new Ray(TargetTrigger.transform.position, velocity), Place.transform);
    }

    protected virtual bool CheckPlayerVisibility()
    {
        var distance = Vector3.Distance(transform.position, Player.transform.position);
        if (distance < SightRange)
        {
            // Casts from 2 units above the feet toward 1 unit above the player; any solid hit
            // within the distance blocks sight.
            var ray = new Ray(transform.position + 2 * transform.up, Player.transform.position + Player.transform.up - (transform.position + 2 * transform.up));
            return !Physics.Raycast(ray, distance, Constants.SolidLayerMask);
        }
        return false;
    }

    protected override void OnDrawGizmosSelected()
    {
        if (Player != null)
        {
            var distance = Vector3.Distance(transform.position, Player.transform.position);
            if (State == States.Idle && distance < SightRange)
            {
                Gizmos.color = Color.red;
                var ray = new Ray(transform.position + 2*transform.up, 
                                  Player.transform.position + Player.transform.up - (transform.position + 2*transform.up));
                Gizmos.DrawLine(ray.origin, ray.GetPoint(distance));
            }
        }
        base.OnDrawGizmosSelected();
    }

    public override void Idle()
    {
        base.Idle();
    }

    protected override IEnumerator IdleCoroutine()
    {
        while (State == States.Idle)
        {
            // Polls every 0.5 s; the player must be alive and on a block before the raycast is
            // tried.
            if (Player != null && !Player.IsDied && Player.Block != null && CheckPlayerVisibility())
            {
                Chase();
                yield break;
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    public override void Chase()
    {
        base.Chase();
        Velocity = transform.forward * MaxRunSpeed;
        // Scales the attack trigger by the distance the player runs during the attack windup; for
        // example, run speed 10 and attack time 0.6 s give scale 6.
        AttackRangeTrigger.transform.localScale = Vector3.one * Player.NominalRunSpeed * model.GetAttackTime();
    }

    protected override IEnumerator ChaseCoroutine()
    {
        while (State == States.Chase)
        {
            var distance = Vector3.Distance(transform.position, Player.TargetPosition);
            if (!TargetTrigger.GetComponentInParent<Zombie>())
            {
                // Lerp clamps its factor, so the trigger is at full TargetTriggerScale from
                // SightRange away and shrinks to unit scale at the player. At half of SightRange,
                // it is halfway.
                TargetTrigger.transform.localScale = Vector3.Lerp(Vector3.one, TargetTriggerScale, distance / SightRange);
            }
            transform.LookAt(Player.transform, Vector3.up);
            // Turns Velocity to the new forward, in the place's local space, and keeps its speed.
            Velocity = Quaternion.FromToRotation(Velocity, Place.transform.InverseTransformDirection(transform.forward)) * Velocity;
            yield return new WaitForSeconds(0.3f);
        }
    }

    public override void Attack()
    {
        base.Attack();
        this.DelayedStart(ModelOnAttackMoment, model.GetAttackTime());
    }

    private void ModelOnAttackMoment()
    {
        // The hit counts only if the enemy is still attacking and within 5 units. After a hit, the
        // enemy stops moving and stops turning.
        if (State == States.Attack && Vector3.Distance(transform.position, Player.TargetPosition) < 5)
        {
            DoAttacked();
            _lockRotation = true;
            Velocity = Vector3.zero;
        }
    }

    protected override IEnumerator AttackCoroutine()
    {
        while (State == States.Attack)
        {
            var toPlayer = Quaternion.LookRotation(Place.transform.InverseTransformDirection(Player.TargetPosition - transform.position));
            var toPlayerEuler = toPlayer.eulerAngles;

            if (!_lockRotation)
            {
                // Once the player's yaw falls between 270 and 90 through 0, turning locks. The
                // clamped turn below still applies this frame, so the final facing is 90 or 270.
                if (toPlayerEuler.y <= 90 || toPlayerEuler.y >= 270)
                {
                    _lockRotation = true;
                }

                var face = Quaternion.Euler(this is Flying ? toPlayerEuler.x : 0,
                                            Mathf.Clamp(toPlayerEuler.y, 90, 270),
                                            0);
                transform.localRotation = face;
                Velocity = Quaternion.FromToRotation(Velocity, Place.transform.InverseTransformDirection(transform.forward)) * Velocity;
            }
            
            // Within 2 units, any movement with squared speed above 0.1 (about 0.32) is cut.
            if (Vector3.Distance(transform.position, Player.TargetPosition) < 2)
            {
                if (Velocity.sqrMagnitude > 0.1f)
                {
                    Velocity = Vector3.zero;
                }
            }
            yield return null;
        }
    }

    protected override void OnDisable()
    {
        _lockRotation = false;
        base.OnDisable();
    }
}
