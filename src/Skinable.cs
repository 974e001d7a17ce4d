using System;
using UnityEngine;

public class Skinable : MonoBehaviour
{
	/// <summary>
	/// Main renderer, only this set material for skinable objects
	/// </summary>
	public Renderer Renderer;

	/// <summary>
	/// Only for backlist
	/// other renderers dont use
	/// </summary>
	public Renderer[] Renderers;

	public void SetZoneMaterial(Material material)
	{
	    // A null material is rejected before any renderer changes.
	    if (material == null)
	    {
	        throw new ArgumentNullException("material");
	    }

		Renderer.material = material;

		// Every extra renderer gets the same material as the main one.
		if (Renderers != null && Renderers.Length > 0)
		{
			foreach (var r in Renderers)
			{
				r.material = material;
			}
		}
	}
}
