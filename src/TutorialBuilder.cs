/*
 * Builds the fixed tutorial road as a scripted sequence of blocks. The sequence shows a threshold,
 * an overhang, enemies, three weapon pickups and three forks, then repeats plain road while the
 * tutorial runs. It ends at a crossroad whose two exits go to new mines and canyon builders. The
 * constructor subscribes two handlers to the static BlockBase.Enter event. When the player first
 * enters a Road, the tutorial UI is shown, and each time the player enters a block, Construct
 * extends the road. Dispose removes both handlers before the base cleanup runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Action = System.Action;

public class TutorialBuilder : RoadBuilder<CanyonResources>
{

	public TutorialBuilder(RoadController controller, int zone, BlockBase.Transition transition = null) : base(controller, zone, transition, 100)
	{
		// The cast throws if the "Tutorial" area is not a CanyonResources.
		Area = (CanyonResources)Areas["Tutorial"];

		BlockBase.Enter+=StartTutorial;
		BlockBase.Enter+=BlockBaseOnEnter;
	}

	static private void StartTutorial(BlockBase blockBase, Mobility mobility)
	{
		if(mobility == Player.Instance && blockBase is Road)
		{
			// The handler unsubscribes itself on the first match, so the tutorial UI is shown only
			// once.
			BlockBase.Enter-=StartTutorial;
			GameUI.Tutorial.Show();
		}
	}

	void BlockBaseOnEnter(BlockBase blockBase, Mobility mobility)
	{
		// Entries by other mobilities are ignored, so only the player's progress makes the road
		// grow.
		if(mobility == Player.Instance)
		{
			Construct();
		}
	}

	public override void Dispose(bool keepThePath = false)
	{
		BlockBase.Enter -= StartTutorial;
		BlockBase.Enter -= BlockBaseOnEnter;
		
		base.Dispose(keepThePath);
	}

	/// <summary>
	/// This is an iterator, so code after each yield runs only when the base builder asks for the
	/// next block. Spawns and transitions placed between yields therefore happen one request at a
	/// time.
	/// </summary>
	protected override IEnumerable<BlockBase> BlockFactory()
	{
		foreach(var block in BuildSimpleRoad(1)) yield return block;

		BlockBase newBlock = Threshold.BuildThreshold(Common, Area);
		yield return newBlock;

		foreach(var block in BuildSimpleRoad(2)) yield return block;

		newBlock = Overhang.BuildOverhang(Common, Area);
		yield return newBlock;

		foreach(var block in BuildSimpleRoad(2)) yield return block;

		newBlock = Road.BuildRoad(Common, Area);
		// Both tutorial zombies are attached to this one road block, at different local offsets,
		// before the block is handed out.
		Enemy enemy = Enemy.BuildEnemy<TutorialZombie>(Area);
		enemy.SetBlock(newBlock);
		enemy.transform.localPosition = new Vector3(-1.5f, 0, 3);
		enemy = Enemy.BuildEnemy<TutorialZombie>(Area);
		enemy.SetBlock(newBlock);
		enemy.transform.localPosition = new Vector3(1.5f, 0, 14);
		yield return newBlock;

		yield return Road.BuildRoad(Common, Area);

		newBlock = Road.BuildRoad(Common, Area);
		var pistol = PickUp.BuildPickUp<HandgunPickup>(Common.PickUps.Handgun);
		pistol.Value = 16;
		pistol.SetBlock(newBlock);
		yield return newBlock;

		yield return Road.BuildRoad(Common, Area);

		newBlock = Road.BuildRoad(Common, Area);
		enemy = Enemy.BuildEnemy<TutorialOrc>(Area);
		// The orcs are put into Idle through the value that SetBlock returns.
		enemy.SetBlock(newBlock).Idle();
		enemy.transform.localPosition = new Vector3(-1, 0, 3);
		yield return newBlock;

		newBlock = Road.BuildRoad(Common, Area);
		enemy = Enemy.BuildEnemy<TutorialOrc>(Area);
		enemy.SetBlock(newBlock).Idle();
		enemy.transform.localPosition = new Vector3(1,0,3);
		yield return newBlock;

		newBlock = Road.BuildRoad(Common, Area);
		var shotgun = PickUp.BuildPickUp<ShotgunPickup>(Common.PickUps.Shotgun);
		shotgun.Value = 4;
		shotgun.SetBlock(newBlock);
		yield return newBlock;

		yield return Road.BuildRoad(Common, Area);

		newBlock = Road.BuildRoad(Common, Area);
		enemy = Enemy.BuildEnemy<TutorialOrc>(Area);
		enemy.SetBlock(newBlock).Idle();
		enemy.transform.localPosition = new Vector3(0, 0, 3);
		enemy = Enemy.BuildEnemy<TutorialZombie>(Area);
		enemy.SetBlock(newBlock).Idle();
		enemy.transform.localPosition = new Vector3(0.3f, 0, 5);
		yield return newBlock;

		newBlock = Road.BuildRoad(Common, Area);
		var launcher = PickUp.BuildPickUp<GrenadeLauncherRGP40Pickup>(Common.PickUps.GrenadeLauncherRGP40);
		launcher.Value = 12;
		launcher.SetBlock(newBlock);
		yield return newBlock;

		yield return Road.BuildRoad(Common, Area);

		foreach(var block in BuildSimpleRoad(1)) yield return block;

		newBlock = Road.BuildRoad(Common, Area);
		enemy = Enemy.BuildEnemy<TutorialOrc>(Area);
		enemy.SetBlock(newBlock).Idle();
		enemy.transform.localPosition = new Vector3(1, 0, 3);
		enemy = Enemy.BuildEnemy<TutorialOrc>(Area);
		enemy.SetBlock(newBlock).Idle();
		enemy.transform.localPosition = new Vector3(0, 0, 5);
		enemy = Enemy.BuildEnemy<TutorialOrc>(Area);
		enemy.SetBlock(newBlock).Idle();
		enemy.transform.localPosition = new Vector3(-1, 0, 4);
		enemy = Enemy.BuildEnemy<TutorialOrc>(Area);
		enemy.SetBlock(newBlock).Idle();
		enemy.transform.localPosition = new Vector3(0, 0, 2);
		yield return newBlock;

		// Uses the area's first RiverIn fork, and First throws if the area has none.
		newBlock = Fork.BuildFork<RiverIn>(Area.Forks.OfType<RiverIn>().First(), Common, Area);
		yield return newBlock;
		// This line runs on the next request. It switches _last to the river's CoastTransition
		// before the following simple road is built.
		_last = ((RiverIn)newBlock).CoastTransition;

		foreach(var block in BuildSimpleRoad(2)) yield return block;

		newBlock = Fork.BuildFork<PitFork>(Area.Forks.OfType<PitFork>().First(), Common, Area);
		yield return newBlock;

		foreach(var block in BuildSimpleRoad(2)) yield return block;
		// ElementAt(1) takes the second PitFork and throws if the area has fewer than two.
		newBlock = Fork.BuildFork<PitFork>(Area.Forks.OfType<PitFork>().ElementAt(1), Common, Area);
		yield return newBlock;

		foreach(var block in BuildSimpleRoad(1))
		{
			block.name = "TutorialSwipe";
			yield return block;
		}

		// Plain road keeps coming in one-block stretches while Game.IsTutorialRun is true. Once it
		// becomes false, the next request builds the crossroad.
		while(Game.IsTutorialRun)
		{
			foreach(var block in BuildSimpleRoad(1)) yield return block;
		}

		newBlock = Fork.BuildFork<CrossroadFork>(Area.Forks.OfType<CrossroadFork>().First(), Common, Area);
		BlockBase.Transition toCanyon, toMines;
		// The side that leads to the mines depends on whether the crossroad is a LeftFork: a
		// LeftFork sends its left exit to the mines, and any other crossroad sends its right exit.
		if(newBlock is LeftFork)
		{
			toCanyon = ((CrossroadFork)newBlock).RightTransition;
			toMines = ((CrossroadFork)newBlock).LeftTransition;
		}
		else
		{
			toCanyon = ((CrossroadFork)newBlock).LeftTransition;
			toMines = ((CrossroadFork)newBlock).RightTransition;
		}

		// Both builders are created before the crossroad is yielded, and this class keeps no
		// reference to them.
		new MinesBuilder(Controller, Zone, toMines);
		new CanyonBuilder(Controller, Zone, toCanyon);
		yield return newBlock;
	}

}
