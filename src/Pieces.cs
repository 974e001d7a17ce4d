/*
 * Pooled burst of rigidbody pieces: SetEnemy puts it one unit above an enemy on that enemy's
 * place, and Go throws each piece outward with gravity turned on. Gravity is off between uses, so
 * the pieces hold their pose until Go.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Shattered-piece effect. The local positions and rotations of the pieces are recorded once and
/// restored on disable, so the effect can be pooled.
/// </summary>
[AddComponentMenu("Scripts/FX/Piece")]
public class Pieces : FX
{
    IEnumerable<Rigidbody> _rigidbodies;
    Vector3[] _positions;
    Quaternion[] _rotations;

    private void Awake()
    {
        _rigidbodies = GetComponentsInChildren<Rigidbody>();
        // GetComponentsInChildren returns an array, so Count and ElementAt index it directly; slot
        // i always matches rigidbody i.
        _positions = new Vector3[_rigidbodies.Count()];
        _rotations = new Quaternion[_positions.Length];
        for (var i = 0; i < _positions.Length; i++)
        {
            _positions[i] = _rigidbodies.ElementAt(i).transform.localPosition;
            _rotations[i] = _rigidbodies.ElementAt(i).transform.localRotation;
        }
    }

    private void OnDisable()
    {
        for (var i = 0; i < _positions.Length; i++)
        {
            // Pieces destroyed since Awake compare false and are skipped.
            if (_rigidbodies.ElementAt(i))
            {
                _rigidbodies.ElementAt(i).transform.localPosition = _positions[i];
                _rigidbodies.ElementAt(i).transform.localRotation = _rotations[i];
                _rigidbodies.ElementAt(i).useGravity = false;
            }
        }
    }

    public void SetEnemy(Enemy enemy)
    {
        SetPlace(enemy.Place, enemy.transform.localPosition + Vector3.up);
    }

    public void Go(float power, Vector3 position, float radius)
    {
        foreach (var rb in _rigidbodies)
        {
            rb.useGravity = true;
            // Impulse strength is random between power and 1.5 times power, so 4 gives 4 to 6,
            // with no upward bias. Torque is a random impulse of up to 10.
            rb.AddExplosionForce(Random.Range(power, power * 1.5f), position, radius, 0, ForceMode.Impulse);
            rb.AddTorque(Random.insideUnitSphere * 10, ForceMode.Impulse);
        }
    }
}
