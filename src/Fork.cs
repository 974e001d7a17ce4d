/*
 * Base for branching blocks. Awake checks the prefab layout: exactly one start Place and at least
 * two branch Places. It takes the block size from the start Place's collider.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Разветвление
/// </summary>
[AddComponentMenu("Scripts/RoadBuilding/Fork")]
public abstract class Fork : BlockBase
{
    /// <summary>
    /// Raised through DoWrongTurn by subclasses, for example PitFork when the player's body enters
    /// its pit.
    /// </summary>
    public static event Action<BlockBase, Place> WrongTurn;
    GameObject _start;

    /// <summary>
    /// Создание разветвления
    /// </summary>
    /// <typeparam name="T">Тип разветвления - поворот или перекрёсток</typeparam>
    /// <param name="prefab">Префаб разветвления</param>
    /// <param name="common"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public static T BuildFork<T>(Fork prefab, CommonResources common, LevelResources level) where T : Fork
    {
        // Takes an instance from the shared block cache, then builds it with the given resources
        // before returning it.
        var fork = BlockBase.Cache.Get<T>(prefab);
        fork.Build(common, level);
        return fork;
    }

    protected override void Awake()
    {
        base.Awake();

        // Single throws unless exactly one Place is marked Start.
        _start = Places.Single(p => p.Start).gameObject;

        if (Places.Count(p => p.Branch) < 2)
            throw new InvalidOperationException("Fork has less than 2 branch Places");

        // The block's size is the world-space bounds of the start Place's collider, not of the
        // whole model.
        Size = _start.collider.bounds.size;
    }

    public override void Dispose()
    {
        // Refuses to dispose while still linked to a previous or next block. Callers must detach
        // it first.
        if (Prev != null || Nexts.Any())
            throw new InvalidOperationException("Block is not clear: " + this);

        base.Dispose();
    }

    protected static void DoWrongTurn(BlockBase block, Place place)
    {
        if (WrongTurn != null)
            WrongTurn(block, place);
    }
}
