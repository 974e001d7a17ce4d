/*
 * Builds the opening cave as a straight block. It hangs three stalactites and drops four stones
 * before the normal straight-block build runs.
 */
using UnityEngine;

/// <summary>
/// Вступительная пещера со сталактитами и падающими камнями
/// </summary>
[AddComponentMenu("Scripts/RoadBuilding/IntroCave")]
public class IntroCave : Straight
{
    /// <summary>
    /// Построить вступительную пещеру
    /// </summary>
    /// <param name="common"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public static IntroCave BuildIntroCave(CommonResources common, IntroResources level)
    {
        return Straight.BuildStraight<IntroCave>(common, level);
    }

    protected override void Build(CommonResources common, LevelResources level)
    {
        // The cast throws if the block is built with any LevelResources other than IntroResources.
        var intro = (IntroResources)level;

        for (var i = 0; i < 3; i++)
        {
            var stalaktit = Decoration.Build(intro.Stalaktit);
            // Put picks a random spot on this block at height 6 with the default forward rotation.
            stalaktit.Put(this, 6f, false);
        }

        var stonePrefab = intro.FallingStone;
        for (var i = 0; i < 4; i++)
        {
            var stone = FallingStone.Create(stonePrefab, this);
            // Each stone starts falling with a random delay from 0 to 10.
            stone.Fall(Random.value * 10f);
        }

        base.Build(common, level);
    }

    /// <summary>
    /// Left empty, so zone textures are not applied to this block.
    /// </summary>
    protected override void SetZoneTexture(int index)
    {
    }
}
