using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The canyon builder. The canyon is the default zone: stretches of road, turns and obstacles
/// with pickups and enemies, each followed by a fork that hands one branch to the river or the
/// mines, and past the zone-change distance a passage into the next zone's mines.
/// </summary>
public class CanyonBuilder : RoadBuilder<CanyonResources>
{
	Passage _passageBlock;
	/// <summary>
	/// Left turns count down and right turns up; it stays within two turns of straight ahead, so
	/// the road never loops back on itself.
	/// </summary>
	int _heading;

	/// <summary>
	/// Every block the player enters builds more (Construct stops the builder once the road it
	/// continues has gone back to the cache).
	/// </summary>
	public CanyonBuilder(RoadController controller, int zone, BlockBase.Transition transition = null)
		: base(controller, zone, transition)
	{
		Area = (CanyonResources)Areas["Canyon"];
		BlockBase.Enter += BlockBaseOnEnter;
	}

	public override void Dispose(bool keepThePath = false)
	{
		BlockBase.Enter -= BlockBaseOnEnter;
		BlockBase.Enter -= OnPassageBlockEnter;
		base.Dispose(keepThePath);
	}

	void BlockBaseOnEnter(BlockBase blockBase, Mobility mobility)
	{
		if (mobility is Player)
			Construct();
	}

	protected override IEnumerable<BlockBase> BlockFactory()
	{
		while (true)
		{
			// 4 to 7 blocks, since Random.Range excludes the upper int bound.
			var count = Random.Range(4, 8);
			for (var i = 0; i < count; i++)
				yield return BuildStretchBlock(i == 0);

			// The zone changes past the configured distance, and not within 100 m of the last change.
			if (Player.Distance > Controller.NextZoneChangeDistance && Player.Distance > Controller.LastZoneChangeDistance + 100)
			{
				Debug.Log("Build passage to next zone, current zone " + Zone);
				Controller.LastZoneChangeDistance = Player.Distance;
				var passage = Passage.BuildPassage(Common, Area);
				BlockBase.Enter += OnPassageBlockEnter;
				_passageBlock = passage;

				// The passage leads into the next zone's mines; zones go 0 to 4 and wrap to 0. This
				// builder stops after it.
				new MinesBuilder(Controller, Zone == 4 ? 0 : Zone + 1, passage.Transfer);
				yield return passage;
				yield break;
			}

			// Each fork's other branch gets its own builder before the fork is yielded; this builder
			// goes on from the canyon exit, set once the fork is attached.
			var prefab = Area.Forks.GetRandomItem();
			if (prefab is RiverIn)
			{
				var riverIn = Fork.BuildFork<RiverIn>(prefab, Common, Area);
				new RiverBuilder(Controller, Zone, riverIn.RiverTransition);
				yield return riverIn;
				_last = riverIn.CoastTransition;
			}
			else if (prefab is PitFork)
			{
				// A fall into the pit leads to the mines; the road goes on over it.
				var pit = Fork.BuildFork<PitFork>(prefab, Common, Area);
				new MinesBuilder(Controller, Zone, pit.BottomTransition);
				yield return pit;
				_last = pit.TopTransition;
			}
			else
			{
				// As in TutorialBuilder, the side branch (left on a LeftFork, right on any other)
				// goes to the mines.
				var crossroad = Fork.BuildFork<CrossroadFork>(prefab, Common, Area);
				var isLeft = crossroad is LeftFork;
				new MinesBuilder(Controller, Zone, isLeft ? crossroad.LeftTransition : crossroad.RightTransition);
				yield return crossroad;
				_last = isLeft ? crossroad.RightTransition : crossroad.LeftTransition;
			}
		}
	}

	/// <summary>
	/// A quarter of the blocks are turns, with an obstacle or pickups; one in five is a threshold
	/// or an overhang; the rest is road with decorations, pickups and enemies. The first block of a
	/// stretch (the road's start, or right after a fork) is road without enemies.
	/// </summary>
	BlockBase BuildStretchBlock(bool first)
	{
		var value = first ? 1f : Random.value;
		if (value < 0.25f)
		{
			var turn = BuildTurn();
			if (Random.value < 0.5f)
				turn.BuildObstacle(Area);
			else
				BuildPickups(turn);
			return turn;
		}

		if (value < 0.45f)
			return ObstacleBlock.BuildObstacle(Common, Area);

		var road = Road.BuildRoad(Common, Area);
		for (var i = Random.Range(0, 3); i > 0; i--)
			Decoration.BuildDecoration(Area).Put(road, 0, true);
		BuildPickups(road);
		if (!first)
			BuildEnemies(road);
		return road;
	}

	Turn BuildTurn()
	{
		switch (Random.Range(0, 4))
		{
			case 0:
				return Turn.BuildTurn<UpTurn>(Common, Area);
			case 1:
				return Turn.BuildTurn<DownTurn>(Common, Area);
		}

		if (_heading > -2 && (_heading >= 2 || Random.value < 0.5f))
		{
			_heading--;
			return Turn.BuildTurn<LeftTurn>(Common, Area);
		}
		_heading++;
		return Turn.BuildTurn<RightTurn>(Common, Area);
	}

	/// <summary>
	/// Half of the blocks get rubies on 80% of their slots. Otherwise a low player (40 health or
	/// less) gets an aid kit; else, half the time each, the grenade launcher past its distance once
	/// the shotgun is picked, the shotgun past its distance once the handgun is picked, or the
	/// handgun. A picked weapon comes as its ammo (PickUp.BuildPickUp).
	/// </summary>
	void BuildPickups(BlockBase block)
	{
		IEnumerable<PickUp> pickups;
		var count = block.GetPickUpCount();

		// Game.Init2 builds the road before Player.Init hands the weapons back, and the ammo pickups
		// read the player's weapon: until then blocks get rubies only.
		if (Random.value < 0.5f || Player.Weapons.Count == 0)
			pickups = PickUp.BuildPickUp<Ruby>(Common, (int)(count * 0.8f));
		else if (Player.Health <= 40)
			pickups = PickUp.BuildPickUp<AidKit>(Common, 1);
		else if (Player.Distance > OptionsStorage.GrenadeDistanceAvailability && OptionsStorage.GetPickedWeapon(Common.PickUps.Shotgun) && Random.value < 0.5f)
			pickups = PickUp.BuildPickUp<GrenadeLauncherRGP40Pickup>(Common, count);
		else if (Player.Distance > OptionsStorage.ShotgunDistanceAvailability && OptionsStorage.GetPickedWeapon(Common.PickUps.Handgun) && Random.value < 0.5f)
			pickups = PickUp.BuildPickUp<ShotgunPickup>(Common, count);
		else
			pickups = PickUp.BuildPickUp<HandgunPickup>(Common, count);

		var positions = block.GetPickUpPositions(0.5f, Random.Range(-1f, 1f));
		MinesBuilder.ModifyPickupPositions(positions);
		PickUp.SetBlockForSequence(block, pickups, positions);
	}

	/// <summary>
	/// The pack grows with distance as in the mines (at 5000 m with the multiplier 10: 2 to 3), up
	/// to OptionsStorage.MaxEnemiesCanyon, and to 2 until the player has the shotgun. The run after
	/// the tutorial gets none.
	/// </summary>
	void BuildEnemies(BlockBase block)
	{
		if (Game.IsPostTutorialRun)
			return;

		var dist = Game.Distance / 1000f * OptionsStorage.EnemyMultiplier;
		var max = Math.Min(Mathf.RoundToInt(2 + .02f * dist), OptionsStorage.MaxEnemiesCanyon);
		if (!Player.Weapons.Has<Shotgun>())
			max = Math.Min(max, 2);

		var count = NGUITools.RandomRange(Math.Min(Mathf.RoundToInt(1 + .01f * dist), max), max);
		for (var i = 0; i < count; i++)
			BuildEnemy(block, true);
	}

	void OnPassageBlockEnter(BlockBase block, Mobility mobility)
	{
		if (block == _passageBlock && mobility is Player)
		{
			BlockBase.Enter -= OnPassageBlockEnter;
			// The next change is allowed only the configured distance past this passage.
			Controller.NextZoneChangeDistance = Player.Distance + OptionsStorage.ZoneChangeDistance;
		}
	}
}
