/*
 * Passive tutorial zombie: it keeps zombie speeds but sees to 40 units because these values
 * override Zombie's after base setup. Its attack trigger is off, it turns to local back, and when
 * idle it stands still while polling for sight.
 */
using UnityEngine;

public class TutorialZombie : Zombie
{
    protected override void Awake()
    {
        base.Awake();
        MaxRunSpeed = 2f;
        MaxWalkSpeed = 1f;
        SightRange = 40f;
        AttackRangeTrigger.enabled = false;
        transform.localRotation = Quaternion.LookRotation(Vector3.back);
    }

    public override void Attack()
    {

    }

    public override void Idle()
    {
        // Replaces Zombie.Idle completely, so the idle walk never starts and the wound flags are
        // not reset.
        State = States.Idle;
        Velocity = Vector3.zero;
        StartCoroutine(IdleCoroutine());
    }

    public override void Die(Weapon weapon)
    {
        base.Die(weapon);
    }
}
