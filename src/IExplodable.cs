/*
 * Hittable object that can also take an explosion's power, origin and radius.
 */
using UnityEngine;

public interface IExplodable : IHittable
{
    void Explode(float power, Vector3 pointOfEntrance, float radius);
}
