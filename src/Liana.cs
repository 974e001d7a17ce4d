using System;
using UnityEngine;

/// <summary>
/// Лиана
/// </summary>
public class Liana : Decoration
{
    /// <summary>
    /// Рэндер лианы, явно задаётся через инспектор
    /// </summary>
    public Renderer LianaRenderer;
	
    /// <summary>
    /// Построить лиану
    /// </summary>
    /// <param name="resources"></param>
    /// <returns></returns>
    public static Liana BuildLiana(GroundResources resources)
    {
        var liana = Decoration._cache.Get<Liana>(resources.Liana.GetRandomItem());
        liana.Enabled = true;

        // outlet the same texture anywhere so that have a moving up look
        liana.LianaRenderer.material.mainTextureOffset = new Vector2(UnityEngine.Random.value, 0);

        return liana;
    }

    /// <summary>
    /// Построить и разместить лиану
    /// </summary>
    /// <param name="block"></param>
    /// <param name="resources"></param>
    public static void BuildAndPlaceLiana(BlockBase block, LevelResources resources)
    {
        GroundResources ground = resources as GroundResources;
        if (ground && block.GetPickUpCount() > 0)
        {
            var liana = BuildLiana(ground);
            liana.PlaceLiana(block);
        }
    }

    /// <summary>
    /// Разместить лиану
    /// </summary>
    /// <param name="block"></param>
    public void PlaceLiana(BlockBase block)
    {
        //  take coordinate from pickups
        if (block.GetPickUpCount() == 0)
            throw new ArgumentException("Block has not position for liana");

        // Reuses the pickup path as anchor points. The liana hangs 3.5 to 11 units above a random
        // one.
        var coordinates = block.GetPickUpPositions(0f, 0f);
        SetBlock(block, coordinates.GetRandomItem() + new Vector3(0, UnityEngine.Random.Range(3.5f, 11), 0), Quaternion.identity);
    }
}
