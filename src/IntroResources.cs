using UnityEngine;

/// <summary>
/// Суб класс и наследники используюстя для загрузки ресурсов, заданных в префабах, в классы построителя дороги
/// В качестве примера - IntroResources, наследованный от LevelResources используется в IntroBuilder
/// и содержит ссылки на префабы со всех блоков - поворотов, перекрестков, герой структур...
/// Которые передаются в класс интро билдера для построения уровня
/// </summary>
[AddComponentMenu("Scripts/RoadBuilding/IntroResources")]
public class IntroResources : LevelResources
{
    public Decoration Stalaktit;
    public Road Cave2Canyon;
    public FallingStone FallingStone;
}
