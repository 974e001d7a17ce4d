/*
 * Base for flying enemies. SetBlock places one on a free spawn spot of a block. Chase tweens it to
 * a random point near the top of its place while turning it toward the player, then starts the
 * base chase. Die plays a one-second knockback and fall, during which Update copies the tweened
 * Position (x, z) and YAnimated (y) into the transform. The end of the fall disables the
 * component, and Idle turns it back on.
 */
using System;
using UnityEngine;
using System.Linq;
using Holoville.HOTween;
using Random = UnityEngine.Random;

public abstract class Flying : People
{
    /// <summary>
    /// For flying animation purposes
    /// </summary>
    [HideInInspector]
    public float YAnimated;

    public Vector2 Position;

    protected Flying()
    {
        
    }
    
    public override Enemy SetBlock(BlockBase block)
    {
        // A block with no spawn spots at all is an error. A block whose spots are all taken only
        // logs a warning and reuses a random occupied spot, so two flyers can end up sharing one.
        if (!block.SpawnSpots.Any())
        {
            throw new ArgumentException(string.Format("Block {0} has not Spawn spots for flying monsters", block));
        }

        var freeSpots = block.SpawnSpots.Where(s => !s.Occupied);
        SpawnSpot spot;

        if (freeSpots.Any())
        {
            spot = freeSpots.GetRandomItem();
        }
        else
        {
            Debug.LogWarning(string.Format("Block {0} didnt have unoccupied spawn spot for flying monster", block));
            spot = block.SpawnSpots.GetRandomItem();        
        }

        return SetBlock(block, spot);
    }

    public Enemy SetBlock(BlockBase block, SpawnSpot spot)
    {
        if (spot == null)
        {
            throw new ArgumentNullException("spot");
        }

        spot.Occupied = true;
        // The enemy's place is the block place nearest the spot's local position, while the
        // transform moves to the spot's world position.
        var place = block.GetClosestPlace(spot.transform.localPosition);
        SetPlace(place);
        transform.position = spot.transform.position;
        
        return base.SetBlock(block);
    }

    public override void Chase()
    {
        // The facing is computed once, toward where the player's projection is at call time.
        Quaternion rotation = Quaternion.LookRotation(Player.Projection - transform.position);
        
        // The target is a random point in the place's local box, half a unit below its top. With
        // Size (4, 6, 10), x falls in [-2, 2], y is 5.5 and z falls in [-5, 5], and the place
        // transform then converts the point to world space.
        var target = Place.transform.TransformPoint(new Vector3
                                                         (
                                                                Random.Range(-Place.Size.x / 2, Place.Size.x / 2), 
                                                                Place.Size.y - 0.5f, 
                                                                Random.Range(-Place.Size.z / 2, Place.Size.z / 2)
                                                         ));

        // Both tweens last one second. Only the rotation tween's completion hands over to the base
        // Chase, and only if the enemy is still enabled and alive, because it may have died or
        // been disabled during the flight.
        HOTween.To(transform, 1f, new TweenParms()
                                        .Prop("position", target)
                                        .Ease(EaseType.Linear));

        HOTween.To(transform, 1f, new TweenParms()
                                        .Prop("localRotation", rotation)
                                        .Ease(EaseType.Linear)
                                        .OnComplete(() => 
                                                   {
                                                       if (Enabled && State != States.Die)
                                                       {
                                                           base.Chase();
                                                       }
                                                   }));
    }

    protected override void Update()
    {
         if (State == States.Die)
        {
            // While dying, the transform follows the tweened fields instead of velocity, since
            // Enemy.Update does not move an enemy in the Die state.
            transform.position = new Vector3(Position.x, YAnimated, Position.y);
        }

        base.Update();
    }

    public override void Die(Weapon weapon)
    {
        // Checked here as well as in Enemy.Die so a second hit does not restart the knockback
        // tweens.
        if (State == States.Die)
        {
            return;
        }

        base.Die(weapon);

        // bullet can push them only a little distance
        var forwardImpulse = transform.position - Player.transform.position;
        YAnimated = transform.position.y;
        Position = new Vector2(transform.position.x, transform.position.z);
        
        // The push is the direction from player to enemy scaled to 10 units. An enemy at (0, 0,
        // 20) with the player at the origin gets a push of (0, 0, 10) and a target of (0, 0, 30).
        forwardImpulse = forwardImpulse.normalized * 10f;
        forwardImpulse = transform.position + forwardImpulse;

        // Setting y to 0.2 in block space flattens the push onto the block's floor plane. Only x
        // and z of the result feed Position, so on an untilted block the 0.2 has no effect.
        forwardImpulse = Block.transform.InverseTransformPoint(forwardImpulse);
        forwardImpulse = new Vector3(forwardImpulse.x, 0.2f, forwardImpulse.z);

        forwardImpulse = Block.transform.TransformPoint(forwardImpulse);
        
        // YAnimated eases in one second to the place's origin height, or to 4 units below it on a
        // Swimmable place.
        HOTween.To(this, 1f, new TweenParms()
                                .Prop("YAnimated", Place.transform.TransformPoint(0, Place.Kind == Place.Type.Swimmable ? -4 : 0, 0).y)
                                .Ease(EaseType.EaseInOutQuad));

        HOTween.To(this, 1f, new TweenParms()
                                        .Prop("Position", new Vector2(forwardImpulse.x, forwardImpulse.z))
                                        .OnComplete(() =>
                                                        {
                                                            // Disabling the component stops Update, so the body
                                                            // stays where the tweens ended; Idle enables it
                                                            // again.
                                                            enabled = false;
                                                        })
                                        .Ease(EaseType.Linear));
    }

    public override void Idle()
    {
        // Does what Enemy.Idle does and also sets enabled, which undoes the disable left by a
        // finished death tween.
        TargetTrigger.gameObject.SetActive(true);
        enabled = true;
        State = States.Idle;
        Velocity = Vector3.zero;
        StartCoroutine(IdleCoroutine());
    }

    protected override void PlayerOnDied()
    {
        // Does not call the base handler, so a flyer does not go Idle when the player dies; only
        // its local rotation is reset.
        transform.localRotation = Quaternion.identity;
    }
}
