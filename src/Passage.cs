/*
 * Transition block between mines and canyons. It is taken from the shared cache and built like
 * other blocks. Its zone textures blend the current area into the next one, depending on which
 * builder owns it.
 */
using UnityEngine;

/// <summary>
/// Блок проход в шахты или каньоны
/// </summary>
public class Passage : BlockBase
{
    /// <summary>
    /// Построить проход
    /// </summary>
    /// <param name="common"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public static Passage BuildPassage(CommonResources common, LevelResources level)
    {
        var passage = BlockBase.Cache.Get<Passage>(level.Passages.GetRandomItem());
        passage.Build(common, level);
        return passage;
    }

    /// <summary>
    /// Every renderer under Model is re-textured. The one named "Mesh" gets several materials at
    /// once for the blend.
    /// </summary>
    protected override void SetZoneTexture(int index)
    {
        var renderers = transform.Find("Model").GetComponentsInChildren<Renderer>();

        foreach (var rend in renderers)
        {
            // Owned by a canyon builder: Mesh gets canyon plus the canyon-to-mines material, and
            // other renderers get canyon only.
            if (Builder is CanyonBuilder)
            {
                if (rend.name == "Mesh")
                    rend.materials = new Material[] { ZonesResources.Instance.Canyons[index], ZonesResources.Instance.Canyon2NextMines[index] };
                else
                    rend.material = ZonesResources.Instance.Canyons[index];
            }
            else if (rend.name == "Mesh")
            {
                // From the mines side, Mesh gets mines, the next zone's canyon and the
                // mines-to-canyon material. Zone 4 wraps to 0, matching the zone step in
                // MinesBuilder.
                rend.materials = new Material[] { ZonesResources.Instance.Mines[index], ZonesResources.Instance.Canyons[index == 4 ? 0 : index + 1], ZonesResources.Instance.Mines2NextCanyon[index] };
            }
            else
            {
                rend.material = ZonesResources.Instance.Mines[index];
            }
        }
    }
}
