/*
 * Exposes the attached LineRenderer, which RequireComponent keeps present on the object.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class BladeTrail : Cacheable
{
	public LineRenderer Line
    {
        get
        {
            return GetComponent<LineRenderer>();
        }
    }
}
