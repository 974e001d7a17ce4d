using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Materials of the five zones (0..4), indexed by zone. Blocks paint themselves from these.
/// </summary>
public class ZonesResources : MonoBehaviour
{
    /// <summary>
    /// One Zone per zone index, holding its canyon, mines and passage materials.
    /// </summary>
    public Zone[] Zones;
    public Material[] Overhangs;

    public static ZonesResources Instance { get; private set; }

    public Material[] Canyons
    {
        get { return Select(z => z.Canyon); }
    }

    public Material[] Mines
    {
        get { return Select(z => z.Mines); }
    }

    public Material[] Canyon2Mines
    {
        get { return Select(z => z.Canyon2Mines); }
    }

    public Material[] Canyon2NextMines
    {
        get { return Select(z => z.Canyon2NextMines); }
    }

    public Material[] Mines2NextCanyon
    {
        get { return Select(z => z.Mines2NextCanyon); }
    }

    Material[] Select(Func<Zone, Material> material)
    {
        return Zones.Select(material).ToArray();
    }

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
