/*
 * Pooled blood effect: Splash aims it along a ray, may lay its Floor child onto a surface, plays
 * the particles, then hands Dispose to DelayedStart with the particle lifetime.
 */
using UnityEngine;

[AddComponentMenu("Scripts/FX/Blood")]
public class Blood : FX
{
    ParticleSystem _particle;
    Transform _floor;
    
    protected void Awake()
    {
        _particle = transform.GetComponentInChildren<ParticleSystem>();
        _floor = transform.FindChild("Floor");
    }

    public void Splash(Ray location, Transform place = null)
    {
        transform.position = location.origin;
        transform.rotation = Quaternion.LookRotation(location.direction);
        // Floor alignment is skipped when the prefab has no Floor child or no place is given.
        if (_floor && place)
        {
            _floor.position = place.position;
            _floor.rotation = place.rotation;
        }
        _particle.Play();
        this.DelayedStart(Dispose, _particle.startLifetime);
    }
}
