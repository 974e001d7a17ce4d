/*
 * Holds level resources by name and the list of active road builders. Init creates and constructs
 * the first builder, and Clear disposes of every builder. The zone index cycles through five zones
 * according to the distance the player has covered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RoadController : MonoBehaviour
{
	public LevelResources[] Resources;
    public CommonResources Common;

	public Dictionary<string, LevelResources> ResourcesDict { get; private set; } 

	public readonly List<RoadBuilderBase> Builders = new List<RoadBuilderBase>();

	void Awake()
	{
		ResourcesDict = new Dictionary<string, LevelResources>(Resources.Length);

		foreach (var resource in Resources)
		{
			// Dictionary.Add throws if two resources have the same name.
			ResourcesDict.Add(resource.name, resource);
		}
	}

	public float LastZoneChangeDistance { get; set; }

	public float NextZoneChangeDistance { get; set; }


	public RoadBuilderBase Builder
	{
		// First throws when no builder is in the list.
		get { return Builders.First(); }
	}

	public int ZoneIndex
	{
		get
		{
			// For example, with a ZoneChangeDistance of 500, a distance of 1700 gives 3.4 and so
			// zone 3, while 2600 gives 5.2 % 5 = 0.2 and so zone 0 again.
			return (int)((Player.Instance.Distance / OptionsStorage.ZoneChangeDistance) % 5);
		}
	}

	public void Init(bool continueMode = false)
	{
		// Init refuses to run while Builders holds any entry; Clear empties it.
		if (Builders.Any())
			throw new InvalidOperationException("RoadController already initialized");

		RoadBuilderBase firstBuilder;
		if (continueMode)
		{
			firstBuilder = new CanyonBuilder(this, 0, null);
		}
		else if (Application.loadedLevelName == "TestLevel")
			firstBuilder = new TestRoadBuilder(this, 0);
		else 
			firstBuilder = new StartRoadBuilder(this, 0);

		firstBuilder.Construct();

		NextZoneChangeDistance = OptionsStorage.ZoneChangeDistance;
		LastZoneChangeDistance = 0;
	}

	public void Clear()
	{
		// The loop runs over a copy, so Builders can change while the builders are being disposed.
		var builders = Builders.ToArray();
		foreach (var builder in builders)
		{
			builder.Dispose();
		}

		Builders.Clear();
	}
}
