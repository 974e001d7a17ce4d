using UnityEngine;

/// <summary>
/// Декоративный предмет или препятствие
/// </summary>
[AddComponentMenu("Scripts/RoadBuilding/Decoration")]
public class Decoration : Entity
{
    /// <summary>
    /// One pool shared by every Decoration subclass; Lamp and Liana draw from it too.
    /// </summary>
    protected static readonly InstancesCache _cache = new InstancesCache("Decors");
    /// <summary>
    /// Decorations stay when the entity is disposed; Obstacle overrides this to true.
    /// </summary>
    protected override InstancesCache Cache { get { return _cache; } }
    public override bool IsDisposable { get { return false; } }

    /// <summary>
    /// Построить декорацию
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static Decoration BuildDecoration(LevelResources level)
    {
        return Decoration.Build(level.Decorations.GetRandomItem());
    }

    /// <summary>
    /// Создать декорацию по префабу
    /// </summary>
    /// <param name="prefab"></param>
    /// <returns></returns>
    public static Decoration Build(Decoration prefab)
    {
        // The instance may come back from the pool, so it is re-enabled on every build.
        var dec = _cache.Get<Decoration>(prefab);
        dec.Enabled = true;
        return dec;
    }

    /// <summary>
    /// Задать положение декорации
    /// </summary>
    /// <param name="block"></param>
    /// <param name="position"></param>
    /// <param name="rotation"></param>
    public virtual void SetBlock(BlockBase block, Vector3 position, Quaternion rotation)
    {
        transform.parent = block.transform;
        transform.localPosition = position;
        transform.localRotation = rotation;
    }

    /// <summary>
    /// Разместить декорацию на блоке на рандомной, случайно повёрнутой позиции
    /// </summary>
    /// <param name="block"></param>
    /// <param name="yOffset"></param>
    /// <param name="rotate"></param>
    public virtual void Put(BlockBase block, float yOffset = 0, bool rotate = false)
    {
        if (block == null)
            throw new System.ArgumentNullException("block");

        transform.parent = block.transform;
        // Example: for a block of Size.x 6, X falls between -3 and 3.
        Vector3 position = new Vector3(UnityEngine.Random.Range(-block.Size.x / 2f, block.Size.x / 2f), yOffset, UnityEngine.Random.Range(0f, block.Size.z));
        Quaternion rotation;

        if (rotate)
            rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0, 360), Vector3.up);
        else
            rotation = Quaternion.LookRotation(Vector3.forward);
        SetBlock(block, position, rotation);

    }
}
