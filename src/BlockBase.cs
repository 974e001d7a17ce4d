using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base of the road blocks. A block comes from the cache, is built, and is attached by its Start
/// place at the exit of the block before it. It goes back to the cache when the player has left it
/// behind or has taken another branch.
/// </summary>
public abstract class BlockBase : Cacheable
{
	/// <summary>
	/// An exit of a block: the next block is attached at its anchor.
	/// </summary>
	public class Transition
	{
		internal Transition(BlockBase current, Transform exitAnchor)
		{
			Current = current;
			ExitAnchor = exitAnchor;
		}

		/// <summary>
		/// The block this exit leaves.
		/// </summary>
		public BlockBase Current { get; private set; }

		/// <summary>
		/// The FinishAnchor of the exit's Finish place.
		/// </summary>
		public Transform ExitAnchor { get; private set; }
	}

	/// <summary>
	/// Blocks kept behind the one the player has entered.
	/// </summary>
	const int BlocksKeptBehind = 2;

	static readonly InstancesCache _cache = new InstancesCache("Blocks");

	public static InstancesCache Cache
	{
		get { return _cache; }
	}

	/// <summary>
	/// Raised when a mobile entity comes onto the block, before its PlaceChanged.
	/// </summary>
	public static event Action<BlockBase, Mobility> Enter;

	/// <summary>
	/// Raised for every place of the block a mobile entity enters.
	/// </summary>
	public static event Action<BlockBase, Place, Mobility> PlaceChanged;

	readonly List<BlockBase> _nexts = new List<BlockBase>();
	Transition[] _transfers;
	Place _start;
	Place[] _overhangPlaces;
	Entity[] _ownEntities;

	public Place[] Places { get; private set; }

	public SpawnSpot[] SpawnSpots { get; private set; }

	public Vector3 Size { get; protected set; }

	public BlockBase Prev { get; private set; }

	public BlockBase Next
	{
		get { return _nexts.Count > 0 ? _nexts[0] : null; }
	}

	public IEnumerable<BlockBase> Nexts
	{
		get { return _nexts; }
	}

	/// <summary>
	/// The exit of the first Finish place; a builder goes on from it unless it picks another one.
	/// </summary>
	public Transition Transfer
	{
		get { return _transfers.FirstOrDefault(); }
	}

	public IEnumerable<Transition> Transfers
	{
		get { return _transfers; }
	}

	/// <summary>
	/// The builder that attached the block.
	/// </summary>
	public RoadBuilderBase Builder { get; private set; }

	public bool IsOverhang
	{
		get { return Places.Any(p => p.IsOverhang); }
	}

	protected virtual void Awake()
	{
		Places = GetComponentsInChildren<Place>(true);
		SpawnSpots = GetComponentsInChildren<SpawnSpot>(true);
		_start = Places.FirstOrDefault(p => p.Start) ?? Places.FirstOrDefault();
		if (_start != null)
			Size = _start.Size;
		_transfers = Places.Where(p => p.Finish).Select(p => new Transition(this, p.FinishAnchor)).ToArray();
		_overhangPlaces = Places.Where(p => p.IsOverhang).ToArray();
		// What the prefab holds stays with the block; what was put on it later leaves on Dispose.
		_ownEntities = GetComponentsInChildren<Entity>(true);

		foreach (var place in Places)
			place.TriggerEnter += PlaceOnTriggerEnter;
	}

	public static T BuildBlock<T>(T prefab, CommonResources common, LevelResources level) where T : BlockBase
	{
		var block = Cache.Get(prefab);
		block.Build(common, level);
		return block;
	}

	protected virtual void Build(CommonResources common, LevelResources level)
	{
		Init(level);
	}

	protected virtual void Init(LevelResources level)
	{
	}

	protected virtual void SetZoneTexture(int index)
	{
	}

	public virtual List<Vector3> GetPickUpPositions(float height, float xPos)
	{
		return new List<Vector3>();
	}

	public virtual int GetPickUpCount()
	{
		return 0;
	}

	/// <summary>
	/// The place whose centre is nearest to a point in the block's space.
	/// </summary>
	public Place GetClosestPlace(Vector3 localPosition)
	{
		return Places.OrderBy(p => (p.Center - localPosition).sqrMagnitude).FirstOrDefault();
	}

	/// <summary>
	/// Makes the colliders of the block's Solid objects solid for bodies that fall or fly (true) or
	/// triggers again, which rays still hit (false).
	/// </summary>
	public void SetPhysicalSolids(bool value)
	{
		foreach (var solid in GetComponentsInChildren<Solid>(true))
			solid.collider.isTrigger = !value;
	}

	protected static Mobility GetMobileEntity(Collider collider)
	{
		return Entity.GetEntity<Mobility>(collider);
	}

	/// <summary>
	/// Puts the block's Start place at the exit (at the origin for the first block of a road), links
	/// it after the exit's block and paints it for the zone.
	/// </summary>
	internal void Attach(RoadBuilderBase builder, int zone, Transition exit, Transform origin)
	{
		Builder = builder;
		var anchor = exit != null ? exit.ExitAnchor : origin;
		var start = _start != null ? _start.transform : transform;
		transform.rotation = anchor.rotation * Quaternion.Inverse(start.rotation) * transform.rotation;
		transform.position += anchor.position - start.position;

		if (exit != null)
		{
			Prev = exit.Current;
			Prev._nexts.Add(this);
		}

		SetZoneTexture(zone);
	}

	/// <summary>
	/// Unlinks the block from its neighbours and sends it back to the cache.
	/// </summary>
	internal void Release()
	{
		if (Prev != null)
			Unlink(Prev, this);
		foreach (var next in _nexts)
			next.Prev = null;
		_nexts.Clear();
		Dispose();
	}

	/// <summary>
	/// Back to the cache with whatever was put on the block. Unlink it first (Release).
	/// </summary>
	public virtual void Dispose()
	{
		foreach (var entity in GetComponentsInChildren<Entity>(true))
		{
			// An entity disposed with its parent, or the player, is not this block's to dispose.
			if (Array.IndexOf(_ownEntities, entity) >= 0 || entity is Player || NGUITools.FindInParents<BlockBase>(entity.gameObject) != this)
				continue;

			if (!entity.IsDisposable)
			{
				entity.transform.parent = null;
				Destroy(entity.gameObject);
			}
			else if (!entity.IsDisposed())
				entity.Dispose();
		}

		foreach (var place in Places)
			place.IsOverhang = Array.IndexOf(_overhangPlaces, place) >= 0;
		foreach (var spot in SpawnSpots)
			spot.Occupied = false;

		Builder = null;
		Cache.Put(this);
	}

	void PlaceOnTriggerEnter(Place place, Collider other)
	{
		// Sensors such as an enemy's attack range do not move their owner between places.
		if (other.GetComponent<TriggerDispatcher>() != null)
			return;

		var mobility = GetMobileEntity(other);
		if (mobility == null)
			return;

		if (mobility.Block != this)
		{
			if (mobility is Player && Prev != null && mobility.Block == Prev)
				LeaveBehind();

			if (Enter != null)
				Enter(this, mobility);
		}

		if (PlaceChanged != null)
			PlaceChanged(this, place, mobility);
	}

	/// <summary>
	/// The player has come here from Prev: the branches it did not take and the road further
	/// back than BlocksKeptBehind go back to the cache.
	/// </summary>
	void LeaveBehind()
	{
		foreach (var other in Prev._nexts.Where(b => b != this).ToArray())
		{
			Unlink(Prev, other);
			ReleaseRoad(other);
		}

		var kept = Prev;
		for (var i = 1; i < BlocksKeptBehind && kept.Prev != null; i++)
			kept = kept.Prev;

		var behind = kept.Prev;
		if (behind != null)
		{
			Unlink(behind, kept);
			ReleaseRoad(behind);
		}
	}

	static void Unlink(BlockBase prev, BlockBase next)
	{
		prev._nexts.Remove(next);
		next.Prev = null;
	}

	/// <summary>
	/// Releases every block linked to the given one, and stops the builders that would go on from
	/// them.
	/// </summary>
	static void ReleaseRoad(BlockBase block)
	{
		foreach (var released in LinkedRoad(block))
		{
			RoadBuilderBase.StopBuildersAt(released);
			released.Release();
		}
	}

	/// <summary>
	/// The block and every block linked to it, through Prev and Nexts.
	/// </summary>
	internal static List<BlockBase> LinkedRoad(BlockBase block)
	{
		var road = new List<BlockBase> { block };
		for (var i = 0; i < road.Count; i++)
		{
			var linked = road[i]._nexts.ToList();
			linked.Add(road[i].Prev);
			foreach (var b in linked)
			{
				if (b != null && !road.Contains(b))
					road.Add(b);
			}
		}

		return road;
	}
}
