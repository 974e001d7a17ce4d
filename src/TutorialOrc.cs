/*
 * Passive tutorial orc: it starts facing local back and never sees the player, so it never chases.
 * It ignores attack and chase calls and, while idle, plays idle clips back to back in place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialOrc : Orc {
    protected void Awake()
    {
        MaxRunSpeed = 6f;
        MaxWalkSpeed = 1.5f;
        SightRange = 40f;
        base.Awake();
        transform.localRotation = Quaternion.LookRotation(Vector3.back);
    }

    /// <summary>
    /// Returning false keeps the idle polling from ever starting a chase.
    /// </summary>
    protected override bool CheckPlayerVisibility()
    {
        return false;
    }

    public override void Attack()
    {

    }

    public override void Chase()
    {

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

    protected override IEnumerator IdleWalkCoroutine()
    {
        while (State == States.Idle)
        {
            yield return new WaitForSeconds(model.Idle());
        }
    }
}
