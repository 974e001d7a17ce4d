/*
 * A river exit fork with a left and a right exit place. While the player is in the river place, a
 * coroutine runs every frame and enables only the exit on the player's side, chosen by the sign of
 * the player's local x, until the river's trigger exit sets a stop flag. Entering an exit place
 * raises SelectPlace for that side and sets PlayerController's IsShiftingOnHit, which is cleared
 * after a delay. Subscriptions made in Awake are removed in OnDestroy.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

using UnityExtension;

public class RiverOut : Fork
{
	public Place River;

	public Place LeftExit;
	public Place RightExit;

	/// <summary>
	/// Set by the river's trigger exit and cleared on each player entry; the coroutine checks it
	/// after updating the exits, so one last update runs before it stops.
	/// </summary>
	private bool _stopCheckPlayerCoroutine;

	public event Action<RiverOut, Place> SelectPlace;
	
	protected override void Awake()
	{
		base.Awake();
		River.TriggerEnter += RiverOnTriggerEnter;
		River.TriggerExit += RiverOnTriggerExit;

		LeftExit.TriggerEnter += ExitPlaceOnTriggerEnter;
		RightExit.TriggerEnter += ExitPlaceOnTriggerEnter;

		// Single requires exactly one transfer for each of these anchor names.
		LeftTransition = Transfers.Single(t => t.ExitAnchor.name == "ToRoadLeft");
		RightTransition = Transfers.Single(t => t.ExitAnchor.name == "ToRoadRight");
	}

	private void ExitPlaceOnTriggerEnter(Place place, Collider collider)
	{
		Debug.Log(string.Format("ExitPlaceOnTriggerEnter() IsShiftingOnHit true"));
		// The flag is set for any collider that enters, not just the player's body.
		PlayerController.Instance.IsShiftingOnHit = true;
		if (Player.Instance.IsPlayerBody(collider))
		{
			if (place == LeftExit)
			{
				DoSelectPlace(LeftExit);
			}
			else if (place == RightExit)
			{
				DoSelectPlace(RightExit);
			}
		}

		// Each entry schedules its own delayed reset of the flag.
		this.DelayedStart(() =>
		{
			Debug.Log(string.Format("ExitPlaceOnTriggerEnter() IsShiftingOnHit false"));
			PlayerController.Instance.IsShiftingOnHit = false;
		}, 0.5f);
	}

	private void RiverOnTriggerExit(Place place, Collider collider)
	{
		_stopCheckPlayerCoroutine = true;
	}

	public Transition LeftTransition { get; private set; }

	public Transition RightTransition { get; private set; }

	private void OnDestroy()
	{
		River.TriggerEnter -= RiverOnTriggerEnter;
		River.TriggerExit -= RiverOnTriggerExit;

		LeftExit.TriggerEnter -= ExitPlaceOnTriggerEnter;
		RightExit.TriggerEnter -= ExitPlaceOnTriggerEnter;
	}

	private void RiverOnTriggerEnter(Place place, Collider collider)
	{
		if (Player.Instance.IsPlayerBody(collider))
		{
			_stopCheckPlayerCoroutine = false;
			StartCoroutine(CheckPlayer(Player.Instance));
		}
	}

	IEnumerator CheckPlayer(Player player)
	{
		while (true)
		{
			Debug.Log(string.Format("CheckPlayer() localPosition.x {0}", player.transform.localPosition.x));
			// An x of exactly 0 counts as the left side.
			if (player.transform.localPosition.x > 0)
			{
				RightExit.gameObject.SetActive(true);
				LeftExit.gameObject.SetActive(false);
			}
			else
			{
				RightExit.gameObject.SetActive(false);
				LeftExit.gameObject.SetActive(true);
			}

			if (_stopCheckPlayerCoroutine)
				yield break;

			yield return null;
		}
	}

	protected override void SetZoneTexture(int index)
	{
		var skinables = GetComponents<Skinable>();
		foreach (var skinable in skinables)
		{
			skinable.SetZoneMaterial(ZonesResources.Instance.Canyons[index]);
		}

		skinables = GetComponentsInChildren<Skinable>();
		foreach (var skinable in skinables)
		{
			skinable.SetZoneMaterial(ZonesResources.Instance.Canyons[index]);
		}
	}

	protected void DoSelectPlace(Place place)
	{
		// A null place is rejected before any subscriber runs.
		if (place == null)
			throw new ArgumentNullException("place");

		if (SelectPlace != null)
			SelectPlace.Invoke(this, place);
	}
}
