using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A builder that takes its blocks from BlockFactory, one at a time, while the end of its road is
/// less than the build distance ahead of the player.
/// </summary>
public abstract class RoadBuilder<T> : RoadBuilderBase where T : LevelResources
{
	/// <summary>
	/// Most blocks one Construct attaches, whatever the distance says.
	/// </summary>
	const int MaxBlocksPerConstruct = 20;

	readonly float _buildDistance;
	IEnumerator<BlockBase> _factory;
	BlockBase _enemyBlock;
	bool _isEnemyBlockEmpty;

	/// <param name="buildDistance">How far ahead of the player, in metres, the road is kept built.</param>
	protected RoadBuilder(RoadController controller, int zone, BlockBase.Transition transition = null, int buildDistance = 100)
		: base(controller, transition)
	{
		Zone = zone;
		_buildDistance = buildDistance;
	}

	protected T Area { get; set; }

	protected Dictionary<string, LevelResources> Areas
	{
		get { return Controller.ResourcesDict; }
	}

	protected CommonResources Common
	{
		get { return Controller.Common; }
	}

	protected Player Player
	{
		get { return global::Player.Instance; }
	}

	protected int Zone { get; private set; }

	protected abstract IEnumerable<BlockBase> BlockFactory();

	/// <summary>
	/// Attaches blocks until the road reaches the build distance ahead of the player (of the road's
	/// origin while the player is not on the road). A builder whose exit went back to the cache
	/// disposes itself, keeping its path.
	/// </summary>
	public override void Construct()
	{
		if (_disposed)
			return;

		if (_last != null && !_last.Current.Enabled)
		{
			Dispose(true);
			return;
		}

		if (_factory == null)
			_factory = BlockFactory().GetEnumerator();

		for (var i = 0; i < MaxBlocksPerConstruct && !_disposed && IsShort(); i++)
		{
			if (!_factory.MoveNext())
				return;

			Attach(_factory.Current, Zone);
		}
	}

	bool IsShort()
	{
		if (_last == null)
			return true;

		var player = Player;
		var from = player != null && player.Block != null && player.Block.Enabled ? player.transform.position : Controller.transform.position;
		return Vector3.Distance(from, _last.ExitAnchor.position) < _buildDistance;
	}

	protected IEnumerable<BlockBase> BuildSimpleRoad(int count)
	{
		for (var i = 0; i < count; i++)
			yield return Road.BuildRoad(Common, Area);
	}

	/// <summary>
	/// Puts one of the area's enemies on the block (a flying one only where the block has spawn
	/// spots), idle when asked. While Player.LeaveCreateBlockWithoutAnimals is above 0 a block gets
	/// none, and each such block counts it down by one.
	/// </summary>
	protected void BuildEnemy(BlockBase block, bool idle)
	{
		if (block != _enemyBlock)
		{
			_enemyBlock = block;
			_isEnemyBlockEmpty = Player != null && Player.LeaveCreateBlockWithoutAnimals > 0;
			if (_isEnemyBlockEmpty)
				Player.LeaveCreateBlockWithoutAnimals--;
		}

		if (_isEnemyBlockEmpty)
			return;

		var prefab = Area.Enemies.Where(e => !(e is Flying) || block.SpawnSpots.Any()).GetRandomItem();
		if (prefab == null)
			return;

		var enemy = Enemy.BuildEnemy(prefab).SetBlock(block);
		if (idle)
			enemy.Idle();
	}
}
