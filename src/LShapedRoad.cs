using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/LShapedRoad")]
public abstract class LShapedRoad : Road
{
    /// <summary>
    /// Постройка поворота
    /// </summary>
    /// <typeparam name="T">Тип поворота - LeftTurn, RIghtTurn</typeparam>
    /// <param name="prefab">Префаб поворота</param>
    /// <param name="common"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public static T BuildLTurn<T>(LShapedRoad prefab, CommonResources common, LevelResources level) where T : LShapedRoad
    {
        var road = BlockBase.Cache.Get<T>(prefab);
        road.Build(common, level);
        return road;
    }

}
