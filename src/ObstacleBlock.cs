/*
 * Base for obstacle blocks. It chooses at random between an overhang and a threshold, and exposes
 * a static Trap event that subclasses raise when the player is caught.
 */
using System;
using UnityEngine;

/// <summary>
/// Препятствие
/// </summary>
[AddComponentMenu("Scripts/RoadBuilding/ObstacleBlock")]
public abstract class ObstacleBlock : BlockBase
{
    /// <summary>
    /// Случилось препятствие
    /// </summary>
    public static event Action<ObstacleBlock> Trap;

    /// <summary>
    /// Построить препятствие
    /// </summary>
    /// <param name="common"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public static ObstacleBlock BuildObstacle(CommonResources common, LevelResources level)
    {
        // The switch handles only values 1 and 2. Any other value returns null.
        switch (NGUITools.RandomRange(1, 2))
        {
            case 1:
                return Overhang.BuildOverhang(common, level);
            case 2:
                return Threshold.BuildThreshold(common, level);
            default:
                return null;
        }
    }

    protected void DoTrap()
    {
        // Subclasses call this. For example, Overhang calls it when the player enters its trigger.
        if (Trap != null)
            Trap(this);
    }
}
