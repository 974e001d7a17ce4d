// Stand-in for the NGUI plug-in's NGUITools helpers; not the real NGUI.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// Random int with both ends included.
	/// </summary>
	public static int RandomRange(int min, int max)
	{
		if (min == max)
		{
			return min;
		}
		return UnityEngine.Random.Range(min, max + 1);
	}

	/// <summary>
	/// Live objects of T whose GameObject is active in the hierarchy.
	/// </summary>
	public static T[] FindActive<T>() where T : Component
	{
		List<T> result = new List<T>();
		foreach (UnityEngine.Object found in UnityEngine.Object.FindObjectsOfType(typeof(T)))
		{
			T component = (T)found;
			if (component.gameObject.activeInHierarchy)
			{
				result.Add(component);
			}
		}
		return result.ToArray();
	}

	/// <summary>
	/// The T on the object or on its nearest parent that has one.
	/// </summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
		{
			return null;
		}
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T component = t.GetComponent<T>();
			if (component != null)
			{
				return component;
			}
		}
		return null;
	}

	/// <summary>
	/// A copy of the prefab under parent, with its local pose reset and the parent's layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void SetActive(GameObject go, bool state)
	{
		go.SetActive(state);
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}
}
