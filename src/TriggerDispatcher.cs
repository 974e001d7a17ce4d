using System;
using UnityEngine;

/// <summary>
/// Passes the trigger entries of its collider on to whoever listens, as Place does.
/// </summary>
public class TriggerDispatcher : MonoBehaviour
{
	public event Action<Collider> TriggerEnter;

	private void OnTriggerEnter(Collider other)
	{
		if (TriggerEnter != null)
			TriggerEnter(other);
	}
}
