using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Точка для размещения препятствий или декорации
/// </summary>
[AddComponentMenu("Scripts/RoadBuilding/DecorationPlace")]
public class DecorationPlace : MonoBehaviour
{
    /// <summary>
    /// Получить все точки для размещения препятствий
    /// </summary>
    /// <param name="container"></param>
    /// <returns></returns>
    public static IEnumerable<DecorationPlace> GetPlaces(Transform container)
    {
        return container.GetComponentsInChildren<DecorationPlace>();
    }
}
