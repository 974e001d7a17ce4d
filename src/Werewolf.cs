/*
 * Werewolf enemy: sets faster speeds and longer sight before base setup, and starts the model's
 * clip before the base attack, chase and death logic. When idle, it wanders through
 * IdleWalkCoroutine.
 */
using UnityEngine;

public class Werewolf : Pedestrian
{
    WerewolfModelController Model
    {
        get
        {
            return (WerewolfModelController)model;
        }
    }

    protected void Awake()
    {
        MaxRunSpeed = 7f;
        MaxWalkSpeed = 2f;
        SightRange = 50f;
        base.Awake();
    }

    public override void Attack()
    {
        Model.Attack();
        base.Attack();
    }

    public override void Chase()
    {
        Model.Run();
        base.Chase();
    }

    public override void Die(Weapon weapon)
    {
        Model.Die();
        base.Die(weapon);
    }

    public override void Idle()
    {
        base.Idle();
        StartCoroutine(IdleWalkCoroutine());
    }
}
