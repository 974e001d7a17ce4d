using System.Collections;
using UnityEngine;

/// <summary>
/// A boulder. It waits on the road until the player comes in sight, then rolls down its lane toward
/// the player. Only the grenade launcher breaks it (Game.WeaponOnHit).
/// </summary>
[AddComponentMenu("Scripts/Enemies/Boulder")]
public class Boulder : Enemy
{
    protected void Awake()
    {
        MaxRunSpeed = 10f;
        MaxWalkSpeed = 0f;
        SightRange = 40f;

        base.Awake(null);
    }

    /// <summary>
    /// It starts in the middle lane or a side lane of the far half of a place, facing back down the
    /// road.
    /// </summary>
    public override Enemy SetBlock(BlockBase block)
    {
        var place = block.Places.GetRandomItem();
        var x = NGUITools.RandomRange(-1, 1) * place.Size.x / 4;
        SetPlace(place, new Vector3(x, 0, Random.Range(0.5f, 1f) * place.Size.z));
        transform.localRotation = Quaternion.LookRotation(Vector3.back);
        return base.SetBlock(block);
    }

    /// <summary>
    /// Sight is distance only, checked every 0.5 s. The first check waits, since the boulder is put
    /// on its block before the block is attached to the road.
    /// </summary>
    protected override IEnumerator IdleCoroutine()
    {
        while (State == States.Idle)
        {
            yield return new WaitForSeconds(0.5f);
            if (State == States.Idle && Player != null && !Player.IsDied && Player.Block != null && Vector3.Distance(transform.position, Player.transform.position) < SightRange)
            {
                Chase();
                yield break;
            }
        }
    }

    /// <summary>
    /// The velocity is local to the place, so the boulder keeps to its lane down the road as it
    /// rolls from place to place.
    /// </summary>
    public override void Chase()
    {
        Velocity = Vector3.back * MaxRunSpeed;
        base.Chase();
    }

    /// <summary>
    /// A boulder that the player dodged is gone once it has rolled out of sight.
    /// </summary>
    protected override IEnumerator ChaseCoroutine()
    {
        while (State == States.Chase)
        {
            if (Player == null || Vector3.Distance(transform.position, Player.transform.position) > SightRange)
            {
                Dispose();
                yield break;
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// The hit lands at once on contact. The boulder rolls on past the player and is gone 2 s later.
    /// </summary>
    protected override IEnumerator AttackCoroutine()
    {
        DoAttacked();
        yield return new WaitForSeconds(2f);
        Dispose();
    }

    /// <summary>
    /// It breaks into debris and goes back to the cache. It is not a kill, so Died is not raised.
    /// </summary>
    public override void Die(Weapon weapon)
    {
        if (State == States.Die)
            return;

        base.Die(weapon);
        Velocity = Vector3.zero;
        Debris.BuildDebris(transform.position).Play();
        Dispose();
    }

    /// <summary>
    /// A blast near the boulder breaks it like a hit; it leaves no Pieces.
    /// </summary>
    public override void Explode(float power, Vector3 pointOfEntrance, float radius)
    {
        Die(null);
    }
}
