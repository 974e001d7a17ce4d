/*
 * Projectile settings that Firearms reads for flight time and blast radius.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {
    public int Speed = 40;
    public int DamageRadius = 6;
}
