/*
 * Bat's Idle, IdleSit, Chase, Attack and Die first play the matching clip on its model and then
 * run the inherited behaviour. It notices the player purely by distance, with SightRange set to 50
 * by the idle states and 0 by Sleep.
 */
using UnityEngine;
using Random = UnityEngine.Random;

[AddComponentMenu("Scripts/Enemies/Bat")]
public class Bat : Flying
{
    protected void Awake()
    {
        MaxRunSpeed = 8f;
        MaxWalkSpeed = 0f;

        base.Awake(null);
    }

    private BatModelController Model
    {
        get { return (BatModelController)model; }
    }

    public override void Idle()
    {
        Model.Idle();
        base.Idle();
        SightRange = 50f;
    }

    public void IdleSit()
    {
        Model.IdleSit();
        base.Idle();
        SightRange = 50f;
    }
    
    public void Sleep()
    {
        SightRange = 0f;
    }

    public override void Chase()
    {
        Model.Fly();
        base.Chase();
    }

    public override void Attack()
    {
        // Over an Overhang block the bat neither plays the clip nor enters the Attack state, so it
        // stays in its current state.
        if (!(Block is Overhang))
        {
            Model.Attack();
            base.Attack();
        }
    }

    public override void Die(Weapon weapon)
    {
        Model.Die();
        base.Die(weapon);
    }

    protected override bool CheckPlayerVisibility()
    {
        float distance = Vector3.Distance(transform.position, Player.transform.position);
        // There is no line-of-sight test. A distance is never below a SightRange of 0, so after
        // Sleep the bat cannot see the player.
        return distance < SightRange;
    }
}
