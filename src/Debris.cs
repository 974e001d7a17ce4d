/*
 * Pooled debris burst: BuildDebris takes an instance from the FX cache and positions it, and Play
 * runs the particles then disposes after their duration.
 */
using UnityEngine;

public class Debris : FX
{
    public static Debris BuildDebris(Vector3 position)
    {
        var debris = Build(CommonResources.Instance.Debris);
        debris.transform.position = position;
        return debris;
    }

    public void Play()
    {
        particleSystem.Play();
        this.DelayedStart(Dispose, particleSystem.duration);
    }
}
