using System.Linq;
using UnityEngine;

/// <summary>
/// Перекрёсток: дорога расходится налево и направо
/// </summary>
[AddComponentMenu("Scripts/RoadBuilding/CrossroadFork")]
public abstract class CrossroadFork : Fork
{
	public BlockBase.Transition LeftTransition { get; private set; }
	public BlockBase.Transition RightTransition { get; private set; }

	protected override void Awake()
	{
		base.Awake();

		// The exit anchors must be named "LeftExit" and "RightExit", or Single throws.
		LeftTransition = Transfers.Single(t => t.ExitAnchor.name == "LeftExit");
		RightTransition = Transfers.Single(t => t.ExitAnchor.name == "RightExit");
	}

	/// <summary>
	/// A crossroad built by the mines builder takes the mines material; any other the canyon one.
	/// </summary>
	protected override void SetZoneTexture(int index)
	{
		var material = Builder is MinesBuilder ? ZonesResources.Instance.Mines[index] : ZonesResources.Instance.Canyons[index];

		// GetComponentsInChildren also returns the skinables on this object itself.
		foreach (var skinable in GetComponentsInChildren<Skinable>())
		{
			skinable.SetZoneMaterial(material);
		}
	}
}
