/*
 * A fork at the river entrance that finds its coast and river exit transitions by anchor name. It
 * reports a wrong turn when the player's body enters the river place while the player is standing
 * on that place.
 */
using System.Linq;
using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/RiverIn")]
public class RiverIn : Fork
{
	public Place River;
	public Renderer BlockRenderer;
	
	protected override void Awake()
	{
		base.Awake();

		// Single throws unless exactly one transfer has this exit anchor name, so the prefab needs
		// exactly one CoastExit and one RiverExit.
		CoastTransition = Transfers.Single(t => t.ExitAnchor.name == "CoastExit");
		RiverTransition = Transfers.Single(t => t.ExitAnchor.name == "RiverExit");

		River.TriggerEnter += (place, collider) =>
		{
			if(Player.Instance.IsPlayerBody(collider) && Player.Instance.Place == River)
				DoWrongTurn(this, place);
		};
	}

	public Transition CoastTransition { get; private set; }
	public Transition RiverTransition { get; private set; }

	protected override void SetZoneTexture(int index)
	{
		BlockRenderer.material = ZonesResources.Instance.Canyons[index];
	}
}
