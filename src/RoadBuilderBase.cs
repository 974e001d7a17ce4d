using System.Collections.Generic;

/// <summary>
/// A builder of one stretch of road. It is listed in its controller's Builders from its creation
/// until it is disposed.
/// </summary>
public abstract class RoadBuilderBase
{
	readonly List<BlockBase> _blocks = new List<BlockBase>();

	/// <summary>
	/// The exit the next block is attached at; null until the first block of a new road.
	/// </summary>
	protected BlockBase.Transition _last;
	protected bool _disposed;

	protected RoadBuilderBase(RoadController controller, BlockBase.Transition transition)
	{
		Controller = controller;
		_last = transition;
		controller.Builders.Add(this);
	}

	protected RoadController Controller { get; private set; }

	public BlockBase FirstBlock { get; private set; }

	public abstract void Construct();

	/// <summary>
	/// Leaves the controller's list; unless the path is kept, the blocks it built go back to the
	/// cache.
	/// </summary>
	public virtual void Dispose(bool keepThePath = false)
	{
		if (_disposed)
			return;

		_disposed = true;
		Controller.Builders.Remove(this);

		if (!keepThePath)
		{
			// With its own blocks go those of the paths kept by builders already gone.
			foreach (var block in _blocks.ToArray())
			{
				if (!IsMine(block))
					continue;
				foreach (var linked in BlockBase.LinkedRoad(block))
				{
					if (IsMine(linked) || (linked.Enabled && linked.Builder != null && linked.Builder._disposed))
						linked.Release();
				}
			}
		}

		_blocks.Clear();
	}

	/// <summary>
	/// Attaches the block at the last exit and goes on from the block's own exit.
	/// </summary>
	protected void Attach(BlockBase block, int zone)
	{
		block.Attach(this, zone, _last, Controller.transform);
		_blocks.RemoveAll(b => !IsMine(b));
		_blocks.Add(block);
		if (FirstBlock == null)
			FirstBlock = block;

		if (block.Transfer == null)
			throw new System.InvalidOperationException("Block has no Finish place: " + block);
		_last = block.Transfer;
	}

	bool IsMine(BlockBase block)
	{
		// A block that went back to the cache may have been taken again by another builder.
		return block != null && block.Enabled && block.Builder == this;
	}

	/// <summary>
	/// Disposes, keeping their path, the builders that would go on from a block leaving the road.
	/// </summary>
	internal static void StopBuildersAt(BlockBase block)
	{
		if (block.Builder == null)
			return;

		foreach (var builder in block.Builder.Controller.Builders.ToArray())
		{
			if (builder._last != null && builder._last.Current == block)
				builder.Dispose(true);
		}
	}
}
