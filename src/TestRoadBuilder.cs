/*
 * A test builder that yields four simple road blocks and then a river entrance. It then starts a
 * RiverBuilder on that entrance's river transition and ends the sequence. It also stores the
 * area's first werewolf as TestEnemy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityExtension;

public class TestRoadBuilder : CanyonBuilder
{
    public const int BlocksBetween = 4;
    public static Enemy TestEnemy;

    public TestRoadBuilder(RoadController controller, int zone, BlockBase.Transition transition = null)
		: base(controller, zone, transition)
	{
		// First throws when the area's enemies include no Werewolf.
		TestEnemy = Area.Enemies.OfType<Werewolf>().First();
 	}

	public override void Dispose(bool keepThePath = false)
	{
		base.Dispose(keepThePath);
	}

	private void BlockBaseOnEnter(BlockBase blockBase, Mobility mobility)
	{
		if (mobility is Player)
			Construct();
	}

	protected override IEnumerable<BlockBase> BlockFactory()
	{
	    // The loop body runs only once, because yield break ends the sequence after the river
	    // entrance.
	    while (true)
	    {
	        foreach (var block in BuildSimpleRoad(BlocksBetween))
	        {
	            yield return block;
	        }

	        var riverIn = Fork.BuildFork<RiverIn>(Area.River, Common, Area);
	        yield return riverIn;

	        // The RiverBuilder is created after the entrance has been yielded, so its transition
	        // belongs to a block that is already built.
	        new RiverBuilder(Controller, 0, riverIn.RiverTransition);
	        yield break;
	    }
	}
}
