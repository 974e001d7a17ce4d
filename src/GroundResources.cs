/// <summary>
/// Суб класс и наследники используюстя для загрузки ресурсов, заданных в префабах, в классы построителя дороги
/// В качестве example - GroundResources, наследованный от LevelResources используется в канион билдере
/// и содержит ссылки на префабы со всех worksов - поворотов, перекрестков, герой структур...
/// Которые передаются в класс канион билдера для построения уровня
/// </summary>
public abstract class GroundResources : LevelResources
{
    public Decoration[] Liana;
    public Obstacle[] Stone;
}
