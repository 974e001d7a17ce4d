/*
 * Ground enemy that avoids slippery and free-fall places, spawns at a random spot on a block, and
 * while idle wanders inside its place's width, pausing for an idle clip between walks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pedestrian : People
{
    static readonly IEnumerable<Place.Type> PedestriansIgnoredPlaces = new[] { Place.Type.Slippery, Place.Type.FreeFall };

    protected void Awake()
    {
        base.Awake(PedestriansIgnoredPlaces);
    }

    public override Enemy SetBlock(BlockBase block)
    {
        var place = block.Places.GetRandomItem();
        // Centres X within 70% of the place width: for width 10, 0..10 minus 5 gives -5..5, and
        // times 0.7 gives -3.5..3.5. Z covers the first 70% of the depth.
        var offsetX = (UnityEngine.Random.Range(0, place.Size.x) - place.Size.x / 2) * 0.7f;
        SetPlace(place, new Vector3(offsetX, 0, UnityEngine.Random.Range(0, place.Size.z) * 0.7f));
        return base.SetBlock(block);
    }

    protected virtual IEnumerator IdleWalkCoroutine()
    {
        while (State == States.Idle)
        {
            Vector3 destination;
            float walkTime;

            // Redraws a flat heading and a 1–2 s walk until the end point stays within the place's
            // X bounds; Z is not checked.
            do
            {
                var walkDir = UnityEngine.Random.onUnitSphere;
                walkTime = UnityEngine.Random.Range(1f, 2f);
                Velocity = new Vector3(walkDir.x, 0, walkDir.z).normalized * MaxWalkSpeed;
                destination = transform.localPosition + Velocity * walkTime;
            } while (destination.x < -Place.Size.x/2 || destination.x > Place.Size.x/2);

            transform.LookAt(Place.transform.TransformPoint(destination));
            model.Walk();
            yield return new WaitForSeconds(walkTime);
            // If the state changed during the walk, stops here and leaves Velocity to the new
            // state.
            if (State != States.Idle)
            {
                yield break;
            }

            Velocity = Vector3.zero;
            yield return new WaitForSeconds(model.Idle());
        }
    }
}
