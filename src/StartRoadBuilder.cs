/*
 * Builds the opening run of the road: two intro cave blocks and a cave-to-canyon road, each with
 * physical solids turned on. After the last block, it hands off to a tutorial builder or a canyon
 * builder starting from that block's transfer. Construction repeats each time the player enters a
 * block, until Dispose removes the static handler.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityExtension;

/// <summary>
/// Класс реализующий отделение стартовых блоков дороги, чтобы сформировать ее до поворота.
/// </summary>
public class StartRoadBuilder : RoadBuilder<IntroResources>
{
	public StartRoadBuilder(RoadController controller, int zone, BlockBase.Transition transition = null)
		: base(controller, zone, transition)
	{
		Area = (IntroResources) Areas["Intro"];
		BlockBase.Enter += BlockBaseOnEnter;
	}

	public override void Dispose(bool keepThePath = false)
	{
		BlockBase.Enter -= BlockBaseOnEnter;
		base.Dispose(keepThePath);
	}

	private void BlockBaseOnEnter(BlockBase blockBase, Mobility mobility)
	{
		if (mobility is Player)
			Construct();
	}

	protected override IEnumerable<BlockBase> BlockFactory()
	{
		// два блока пещеры
		for (int i = 0; i < 2; i++)
		{
			var block = IntroCave.BuildIntroCave(Common, Area);
			block.SetPhysicalSolids(true);
			yield return block;
		}
		
		// выход с поворота к каньону
		Road lastBlock = BlockBase.BuildBlock<Road>(Area.Cave2Canyon, Common, Area);
		lastBlock.SetPhysicalSolids(true);
		yield return lastBlock;

		RoadBuilderBase builder;
		// This code runs only when enumeration resumes after the final block, so the next builder
		// starts once that block has been taken.
		if (OptionsStorage.Tutorial)
			builder = new TutorialBuilder(Controller, Zone, lastBlock.Transfer);
		else
			builder = new CanyonBuilder(Controller, Zone, lastBlock.Transfer);
		builder.Construct();
	}
}
