/*
 * Overhanging rock block. Its child trigger traps the player and stops ground or flying enemies
 * that run into it. When a zone's texture is applied, the rock and its stalactite decorations are
 * re-textured.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Скала повисшая над дорогой
/// </summary>
[AddComponentMenu("Scripts/RoadBuilding/Overhang")]
public class Overhang : ObstacleBlock
{
    private const string OverhangTriggerName = "OverhangTrigger";

    protected override void Awake()
    {
        base.Awake();
		
        // Requires a child named OverhangTrigger somewhere below this block with a
        // TriggerDispatcher on it. Otherwise Awake fails.
        var overhangTrigger = transform.FindChildRecursively(OverhangTriggerName).GetComponent<Collider>();
        var triggerDispatcher = overhangTrigger.GetComponent<TriggerDispatcher>();
        triggerDispatcher.TriggerEnter += (col =>
        {
            if (GetMobileEntity(col) is Player)
                DoTrap();

            if (ContactWithObstacle(col) is Pedestrian)
            {
                // Selects the enemy type by a substring of the Mobility object's name. StopEnemy
                // is then called on the component on the collider's parent.
                var objectName = NGUITools.FindInParents<Mobility>(col.gameObject).name;
                
                if (objectName.Contains("Orc"))
                {
                    col.transform.parent.gameObject.GetComponent<Orc>().StopEnemy();
                }
                else if (objectName.Contains("Werewolf"))
                {
                    col.transform.parent.gameObject.GetComponent<Werewolf>().StopEnemy();
                } 
                else if (objectName.Contains("Zombie"))
                {
                    col.transform.parent.gameObject.GetComponent<Zombie>().StopEnemy();
                }
            }

            if (ContactWithObstacle(col) is Flying)
            {
                // Every Flying contact is assumed to carry a Bat on the collider's parent.
                col.transform.parent.gameObject.GetComponent<Bat>().StopEnemy();
            }
        });
    }

    private Mobility ContactWithObstacle(Collider col)
    {
        // Logs the Mobility found for each contact before returning it, so every trigger entry
        // writes a warning.
        Debug.LogWarning("OBJECT overhang ==> " + NGUITools.FindInParents<Mobility>(col.gameObject));
        return NGUITools.FindInParents<Mobility>(col.gameObject);
    }

    /// <summary>
    /// Построить скалу
    /// </summary>
    /// <param name="common"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public static Overhang BuildOverhang(CommonResources common, LevelResources level)
    {
        var overhang = BlockBase.Cache.Get<Overhang>(
            level.Overhangs[Random.Range(0, level.Overhangs.Length)]);
        overhang.Build(common, level);
        return overhang;
    }

	protected override void Build (CommonResources common, LevelResources level)
	{
		base.Build(common, level);

	}

    protected override void SetZoneTexture(int index)
    {
        // The rock mesh takes the overhang material for the zone. Every StoneDecoration child's
        // model takes the canyon material for the same zone.
        transform.Find("Model/Mesh").GetComponent<Renderer>().material = ZonesResources.Instance.Overhangs[index];

        var stalaktits = GetComponentsInChildren<StoneDecoration>().Select(st => st.transform.Find("Model").renderer);

        foreach (var stalaktit in stalaktits)
            stalaktit.material = ZonesResources.Instance.Canyons[index];
    }
}
