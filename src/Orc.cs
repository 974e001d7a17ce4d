/*
 * Orc enemy: sets its run, walk and sight values before base setup, and starts the model's clip
 * before the base attack, chase and death logic. When idle, it also wanders through
 * IdleWalkCoroutine.
 */
using UnityEngine;

public class Orc : Pedestrian
{
    protected OrcModelConroller Model
    {
        get
        {
            return (OrcModelConroller)model;
        }
    }

    protected void Awake()
    {
        MaxRunSpeed = 6f;
        MaxWalkSpeed = 1.5f;
        SightRange = 40f;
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
