using UnityEngine;

/// <summary>
/// Ссылки на префабы для построения шахт
/// </summary>
[AddComponentMenu("Scripts/RoadBuilding/MinesResources")]
public class MinesResources : LevelResources
{
    public Decoration[] Bars;
    public Lamp Lamp;
    public Decoration Stalaktit;
    public Decoration Railway;
    public Obstacle Trolley;
    public Obstacle FallTrolley;
    public Obstacle FallTrolley2;
}
