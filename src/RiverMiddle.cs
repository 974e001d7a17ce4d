/*
 * A river block that may add a liana and scatters up to three stones across its river place before
 * running the base build.
 */
using System;
using UnityEngine;

/// <summary>
/// Блок реки со случайными камнями.
/// </summary>
[AddComponentMenu("Scripts/RoadBuilding/RiverMiddle")]
public class RiverMiddle : River
{
	public Place RiverPlace;

	protected override void Init(LevelResources level)
	{
		if (UnityEngine.Random.value < 0.5f)
		{
			Liana.BuildAndPlaceLiana(this, level);
		}

		base.Init(level);
	}

	protected override void Build(CommonResources common, LevelResources level)
	{
		for (int i = 0; i < 3; i++)
		{
			// The chance rises with each third of the river, to 0.75, 0.90 and 1.05, so the last
			// stone is always placed.
			if (UnityEngine.Random.value < 0.75 + (0.15 * i))
			{
				// The offset runs from 1.5 to half the width minus 0.5 and is mirrored to a random
				// side; for example a width of 8 gives 1.5 to 3.5.
				var x = UnityEngine.Random.Range(1.5f, RiverPlace.Size.x / 2 - 0.5f);
				var xpos = UnityEngine.Random.value < 0.5f ? x : -x;
				// Each stone sits at the middle of its third along z; for a length of 30 that is z
				// = 5, 15 and 25.
				var zpos = (i + 0.5f) * RiverPlace.Size.z / 3;
				var decor = Decoration.Build(((RiverResources)level).Stone.GetRandomItem());
				decor.transform.parent = RiverPlace.transform;

				decor.transform.localPosition = new Vector3(xpos, 0, zpos);
				decor.transform.localRotation = Quaternion.LookRotation(Vector3.forward);
			}
		}

		base.Build(common, level);
	}
}
