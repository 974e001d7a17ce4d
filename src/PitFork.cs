/*
 * Fork with a pit. It exposes its top and bottom exits and the pit Place. When the player's body
 * enters the pit, it raises the shared WrongTurn event. MinesBuilder watches the same pit Place to
 * start building below.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Разветвление с ямой
/// </summary>
[AddComponentMenu("Scripts/RoadBuilding/PitFork")]
public class PitFork : Fork
{
    public Place PitPlace { get; private set; }
    public BlockBase.Transition TopTransition { get; private set; }
    public BlockBase.Transition BottomTransition { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        // Single throws unless exactly one transfer's exit anchor is named TopExit, and likewise
        // for BottomExit.
        TopTransition = Transfers.Single(t => t.ExitAnchor.name == "TopExit");
        BottomTransition = Transfers.Single(t => t.ExitAnchor.name == "BottomExit");

        // Requires a direct child named "Pit" with a Place component.
        PitPlace = transform.FindChild("Pit").GetComponent<Place>();
        PitPlace.TriggerEnter += (place, collider) =>
        {
            if (Player.Instance.IsPlayerBody(collider))
                DoWrongTurn(this, place);
        };
    }

    protected override void SetZoneTexture(int index)
    {
        var mesh = transform.Find("Model/Mesh").GetComponent<Renderer>();
        // The fork mesh gets the zone's canyon material plus the canyon-to-mines material.
        mesh.materials = new Material[] { ZonesResources.Instance.Canyons[index], ZonesResources.Instance.Canyon2Mines[index] };
    }
}
