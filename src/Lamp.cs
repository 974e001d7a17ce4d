using UnityEngine;

/// <summary>
/// Лампа
/// </summary>
[AddComponentMenu("Scripts/RoadBuilding/Lamp")]
public class Lamp : Decoration
{
    /// <summary>
    /// Построить лампу
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static Lamp BuildLamp(MinesResources level)
    {
        var lamp = Decoration._cache.Get<Lamp>(level.Lamp);
        lamp.Enabled = true;
        return lamp;
    }
}
