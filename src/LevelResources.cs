using UnityEngine;

/// <summary>
/// Класс содержит ссылки на префабы с картой и всей игровой начинкой.
/// </summary>
public abstract class LevelResources : MonoBehaviour
{
    public Straight[] Straights;
    public Overhang[] Overhangs;
    public Threshold[] Thresholds;
    public Turn[] Turns;
    public Decoration[] Decorations;
    public Enemy[] Enemies;
    public Fork[] Forks;
    public Passage[] Passages;

    /// <summary>
    /// Задет от нуля до комплита в самый конец игры
    /// Каждую кампанию текстуры заменяются в зависимости от зоны
    /// Этот параметр и выбирает текстуру зоны
    /// </summary>
    public Zone Zone { get; set; }
}
