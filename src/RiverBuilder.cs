/*
 * Builds the river stretch of the road: a few river blocks with bats, then a river exit fork, then
 * a canyon block on each exit branch, each canyon passed to a new CanyonBuilder. When created from
 * a transition, the builder waits until the player reaches that entrance's river place before it
 * constructs anything. While it waits, it disposes itself with keepThePath set if the last
 * transition's block is no longer enabled. Without a transition, it constructs each time the
 * player enters any block. All handlers hang on static BlockBase events, so Dispose must remove
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityExtension;
using Random = UnityEngine.Random;

public class RiverBuilder : RoadBuilder<RiverResources>
{
	Place _riverPlace;

	public RiverBuilder(RoadController controller, int zone, BlockBase.Transition transition = null)
		: base(controller, zone, transition)
	{
		Area = (RiverResources)Areas["River"];

		if (transition != null)
		{
			// The transition's current block must be a RiverIn, because its River place is read on
			// the next line.
			var riverIn = transition.Current as RiverIn;
			_riverPlace = riverIn.River;
			BlockBase.PlaceChanged += BlockBaseOnPlaceChanged;
			BlockBase.Enter += BlockBaseOnEnterCheckDispose;
		}
		else
		{
			BlockBase.Enter += BlockBaseOnEnter;
		}
	}

	private void BlockBaseOnPlaceChanged(BlockBase blockBase, Place place, Mobility mob)
	{
		// Only the player reaching the stored river place starts construction, and only once; the
		// handlers then switch to ordinary construction on every block entry.
		if ((_riverPlace == place) && (mob == Player))
		{
			Construct();
			BlockBase.PlaceChanged -= BlockBaseOnPlaceChanged;
			BlockBase.Enter += BlockBaseOnEnter;
			BlockBase.Enter -= BlockBaseOnEnterCheckDispose;
			_riverPlace = null;
		}
	}

	public override void Dispose(bool keepThePath = false)
	{
		// Removing a handler that was never added has no effect, so all three are removed
		// whichever constructor path ran.
		BlockBase.Enter -= BlockBaseOnEnter;
		BlockBase.Enter -= BlockBaseOnEnterCheckDispose;
		BlockBase.PlaceChanged -= BlockBaseOnPlaceChanged;
		_riverPlace = null;

		base.Dispose(keepThePath);
	}

	private void BlockBaseOnEnterCheckDispose(BlockBase blockBase, Mobility mobility)
	{
		// Checked on every block entry until construction starts; a disabled last block ends this
		// builder while keeping the path.
		if (!_last.Current.Enabled)
		{
			Dispose(true);
		}
	}

	private void BlockBaseOnEnter(BlockBase blockBase, Mobility mobility)
	{
		if (mobility is Player)
			Construct();
	}

	void PlaceBat(River block, Bat enemy)
	{
		// A block with no spawn spots at all is an error, whereas a block whose spots are all
		// occupied reuses an occupied spot with a warning.
		if (!block.SpawnSpots.Any())
		{
			throw new ArgumentException(string.Format("Block {0} has not Spawn spots for flying monsters", block));
		}
		var spots = block.SpawnSpots.Where(s => !s.Occupied);

		SpawnSpot spot;
		if (spots.Any())
			spot = spots.GetRandomItem();
		else
		{
			Debug.LogWarning(string.Format("Block {0} didnt have unoccupied spawn spot for flying monster", block));
			spot = block.SpawnSpots.GetRandomItem();
		}

		enemy.SetBlock(block, spot);

		// Bats on stone-top spots sit, and all others use the plain idle state.
		if (spot.SpotType == SpawnSpot.SpawnSpotType.StoneTop)
			enemy.IdleSit();
		else
			enemy.Idle();
	}

	protected override IEnumerable<BlockBase> BlockFactory()
	{
		// блоки реки
		for (int i = 0; i < NGUITools.RandomRange(2, 3); i++)
		{
			var block = River.BuildRiver(Common, Area);

			// летучие лисички в реке
			if (i > 0)
			{
				for (int j = 0; j < NGUITools.RandomRange(1, 3); j++)
				{
					var enemy = Enemy.BuildEnemy<Bat>(Area);
					PlaceBat(block, enemy);

					if (Random.value < 1.00f)
					{
						// A second, sleeping bat is added on a free spot that is not a stone top,
						// and only when such a spot exists.
						var spots = block.SpawnSpots.Where(t => t.SpotType != SpawnSpot.SpawnSpotType.StoneTop && !t.Occupied);
						if(spots.Any())
						{
							var spot = spots.GetRandomItem();
							enemy = Enemy.BuildEnemy<Bat>(Area);
							enemy.SetBlock(block, spot);
							if (spot.SpotType == SpawnSpot.SpawnSpotType.StoneTop)
								enemy.IdleSit();
							else
								enemy.Idle();
							enemy.Sleep();
						}
					}
				}
			}

			yield return block;
		}

		// выход из реки
		var shore = Fork.BuildFork<RiverOut>(Area.RiverOut, Common, Area);

		// летучие лисички в меньшем количестве
		int batCount = NGUITools.RandomRange(-1, 1);
		// A count of zero or below adds no bats to the shore.
		if (batCount > 0)
		{
			for (int j = 0; j < batCount; j++)
			{
				var enemy = Enemy.BuildEnemy<Bat>(Area);
				enemy.SetBlock(shore);
				enemy.Idle();
			}
		}

		// Both exit transitions are read before the shore is yielded, so each canyon can later be
		// tied to its own branch.
		var leftTrans = shore.LeftTransition;
		var rightTrans = shore.RightTransition;

		yield return shore;

		// _last points at the left exit before the left canyon is yielded and at the right exit
		// before the right canyon.
		_last = leftTrans;

		// каньон левый
		var leftCanyon = BlockBase.BuildBlock<BlockBase>(
			Area.AfterRiverExit.GetRandomItem(),
			Common, Area);
		new CanyonBuilder(Controller, Zone, leftCanyon.Transfer);

		yield return leftCanyon;

		_last = rightTrans;

		// каньон правый
		var rightCanyon = BlockBase.BuildBlock<BlockBase>(
			Area.AfterRiverExit.GetRandomItem(),
			Common, Area);
		new CanyonBuilder(Controller, Zone, rightCanyon.Transfer);
		yield return rightCanyon;
	}
}
