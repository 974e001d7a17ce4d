using UnityEngine;

/// <summary>
/// Пещера шахт
/// </summary>
[AddComponentMenu("Scripts/RoadBuilding/Cave")]
public class Cave : Straight
{
    /// <summary>
    /// Where BuildRails lays the rails: along the middle of the road or along one side.
    /// </summary>
    public enum TrolleyPlacement
    {
        Center,
        Periphery
    }

    /// <summary>
    /// Построить пещеру из прямых блоков шахт
    /// </summary>
    public static Cave BuildCave(CommonResources common, MinesResources level)
    {
        return BuildStraight<Cave>(common, level);
    }

    /// <summary>
    /// Each decoration place gets a lamp or bars; half of the caves get a stalactite.
    /// </summary>
    protected override void Build(CommonResources common, LevelResources level)
    {
        var mines = (MinesResources)level;

        foreach (var spot in DecorationPlace.GetPlaces(transform))
        {
            var decor = Random.value < 0.5f ? Lamp.BuildLamp(mines) : Decoration.Build(mines.Bars.GetRandomItem());
            Lay(decor, spot.transform, Vector3.zero);
        }

        if (Random.value < 0.5f)
            Decoration.Build(mines.Stalaktit).Put(this, 6f);

        base.Build(common, level);
    }

    /// <summary>
    /// Lays rails with a trolley on them. A trolley on the middle rails stands; by the side it may
    /// also lie overturned (FallTrolley, FallTrolley2).
    /// </summary>
    public void BuildRails(MinesResources level, TrolleyPlacement placement)
    {
        var place = Places.GetRandomItem();
        // Side rails run a quarter of the place's width left or right of the middle.
        var x = placement == TrolleyPlacement.Center ? 0 : (Random.value < 0.5f ? -1 : 1) * place.Size.x / 4;
        Lay(Decoration.Build(level.Railway), place.transform, new Vector3(x, 0, 0));

        Obstacle trolley = level.Trolley;
        if (placement == TrolleyPlacement.Periphery && Random.value < 0.5f)
            trolley = Random.value < 0.5f ? level.FallTrolley : level.FallTrolley2;
        Lay(Decoration.Build(trolley), place.transform, new Vector3(x, 0, Random.Range(0.3f, 0.7f) * place.Size.z));
    }

    static void Lay(Decoration decor, Transform parent, Vector3 position)
    {
        decor.transform.parent = parent;
        decor.transform.localPosition = position;
        decor.transform.localRotation = Quaternion.LookRotation(Vector3.forward);
    }

    protected override void SetZoneTexture(int index)
    {
        BlockRenderer.material = ZonesResources.Instance.Mines[index];
    }
}
