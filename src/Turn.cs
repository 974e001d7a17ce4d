/*
 * Base class for turn road blocks. It builds a random cached turn of a given type, gives its
 * Skinable parts the zone's canyon material, and adds a liana half of the time. It can also place
 * an overhang or a stone at a random place on the turn.
 */
using System;
using System.Linq;
using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/Turn")]
public abstract class Turn : BlockBase
{
	public static T BuildTurn<T>(CommonResources common, LevelResources level) where T : Turn
	{
		var res = Cache.Get<T>(level.Turns.OfType<T>().GetRandomItem());
		res.Build(common, level);

		return res;
	}

	protected override void SetZoneTexture(int index)
	{
		var skins = GetComponents<Skinable>();
	    foreach(var skin in skins)
	    {
	        skin.SetZoneMaterial(ZonesResources.Instance.Canyons[index]);
	    }

		// GetComponentsInChildren also returns this object's own components, so Skinables on the
		// root are given the material a second time.
		skins = GetComponentsInChildren<Skinable>();
	    foreach(var skin in skins)
	    {
	        skin.SetZoneMaterial(ZonesResources.Instance.Canyons[index]);
	    }
	}

	protected override void Init(LevelResources level)
	{
		if(UnityEngine.Random.value < 0.5f)
		{
			Liana.BuildAndPlaceLiana(this, level);
		}

		base.Init(level);
	}

	protected override void Build(CommonResources common, LevelResources level)
	{
		base.Build(common, level);
	}

	public void BuildObstacle(LevelResources level)
	{
		if(UnityEngine.Random.value < 0.5f) 
		{
			BuildOverhang(level);
		}
		else
		{
			BuildStone(level);
		}
	}

	public void BuildOverhang(LevelResources level)
	{
		var place = Places.GetRandomItem();

		// The cast requires level to be a CanyonResources here, or a GroundResources for stones,
		// and throws InvalidCastException otherwise.
		var decor = Decoration.Build(((CanyonResources)level).Overhangs2.GetRandomItem());

		place.IsOverhang = true;
		decor.transform.parent = place.transform;
		decor.transform.localPosition = new Vector3(0, 0, 0);
		decor.transform.localRotation = Quaternion.LookRotation(Vector3.forward);
	}

	public void BuildStone(LevelResources level)
	{
		var place = Places.GetRandomItem();
		// The offset is the random factor times a quarter of Size.x. For example, with Size.x = 8,
		// a factor of -1 puts the stone at local x = -2.
		float dist = NGUITools.RandomRange(-1, 1) * (Size.x/4);

		var decor = Decoration.Build(((GroundResources)level).Stone.GetRandomItem());
		decor.transform.parent = place.transform;
		decor.transform.localPosition = new Vector3(dist, 0, 0);
	}
}
