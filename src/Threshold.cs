/*
 * An obstacle block whose child trigger springs a trap when the player enters it. It is built from
 * a random threshold prefab and skinned through the renderers under its Model child.
 */
using UnityEngine;
using UnityExtension;

[AddComponentMenu("Scripts/RoadBuilding/Threshold")]
public class Threshold : ObstacleBlock
{
    private const string ThresholdTriggerName = "ThresholdTrigger";

    protected override void Awake()
    {
        base.Awake();
        // Requires a child named ThresholdTrigger that has both a collider and a
        // TriggerDispatcher.
        var trigger = transform.FindChildRecursively(ThresholdTriggerName).GetComponent<Collider>();
        var disp = trigger.GetComponent<TriggerDispatcher>();

        disp.TriggerEnter += (col) =>
        {
            // Only the player springs the trap, and other entities pass through.
            if (GetMobileEntity(col) is Player)
                DoTrap();
        };
    }

	public static Threshold BuildThreshold(CommonResources common, LevelResources level)
	{
		// Integer Random.Range excludes its maximum, so any index from 0 to Length - 1 can be
		// chosen.
		Threshold block = BlockBase.Cache.Get<Threshold>(level.Thresholds[Random.Range(0, level.Thresholds.Length)]);
		block.Build(common, level);
		return block;
	}

	protected override void SetZoneTexture(int index)
	{
		var renderers = transform.Find("Model").GetComponentsInChildren<Renderer>();

		foreach (var r in renderers)
		{
			r.material = ZonesResources.Instance.Canyons[index];
		}
	}
}
