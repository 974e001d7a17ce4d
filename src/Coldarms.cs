/*
 * Base for melee weapons. A screen tap becomes a camera ray, and at most one enemy is reported
 * through DoHit: the one whose target trigger is the first thing the ray hits within ActionRange.
 * A blade trail is then drawn between the hero's screen position and the tap before the base plays
 * the sound.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Coldarms : Weapon
{
    /// <summary>
    /// Yields nothing when the first collider hit is not a target trigger, even if an enemy lies
    /// behind it.
    /// </summary>
    protected virtual IEnumerable<Enemy> GetTargets(Ray direction)
    {
        RaycastHit hit;
        if (Physics.Raycast(direction, out hit, ActionRange, Constants.EnemyTargetLayerMask) &&
            Enemy.IsTargetTrigger(hit.collider))
        {
            yield return Entity.GetEntity<Enemy>(hit.collider);
        }
    }

    public override void UseWeapon(Vector2 position, float time = 0f)
    {
        Ray direction = Camera.main.ScreenPointToRay(position);
        foreach (Enemy enemy in GetTargets(direction))
        {
            DoHit(enemy, this);
        }
		Vector3 heroScreenPos = Camera.mainCamera.WorldToScreenPoint(transform.position);
		// If the horizontal gap is over 10% of screen width the trail runs hero to tap, otherwise
		// tap to hero; on a 1000 px screen the limit is 100 px.
		if (Mathf.Abs(heroScreenPos.x - position.x) > Screen.width * 0.1f)
			HUD.ShowBladeTrail(heroScreenPos, position);
		else
			HUD.ShowBladeTrail(position, heroScreenPos);
        base.UseWeapon(position, time);
    }
}
