/*
 * CacheId falls back to the object's name when CacheIdDesigner is null or empty, and Enabled shows
 * or sets the GameObject's active state.
 */
using UnityEngine;

public class Cacheable : MonoBehaviour
{
	public string CacheIdDesigner;

	public string CacheId
	{
		get
		{
			return string.IsNullOrEmpty(CacheIdDesigner) ? name : CacheIdDesigner;
		}
	}

	public virtual bool Enabled
	{
		get
		{
			return gameObject.activeInHierarchy;
		}

		set
		{
			gameObject.SetActive(value);
		}
	}
}
