/*
 * Checks how a run starts and how its road grows in the Level and TestLevel scenes, by loading a
 * scene, stepping the engine and inspecting the RoadController's builders and blocks. Options and
 * PlayerPrefs are static storage, so each test sets them before its Load. Tests that need the
 * player's input wait 3.5 s first, to get past the begin scene. RunUntil is the shared driver: it
 * steps time in Program.Step slices and fails with a message if its condition never comes true.
 * Handlers attached to static events (Enter, Hit, Attacked, Died) are detached once their test has
 * read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The run's start and its road (scenes Level and TestLevel): road and player init, the begin
/// scene, the builders of each zone as the player enters blocks, obstacles, forks and enemies.
/// </summary>
public class RoadTests : GameTest
{
	/// <summary>
	/// xUnit builds a new instance for each test, so these defaults are reset before every test.
	/// Tests that need the tutorial or a shorter zone change overwrite them before their own Load.
	/// </summary>
	public RoadTests()
	{
		OptionsStorage.Tutorial = false;
		OptionsStorage.ZoneChangeDistance = 2000;
	}

	/// <summary>
	/// Looked up on each use, so after a Replay it returns the controller then in the scene.
	/// </summary>
	static RoadController Road
	{
		get { return Find<RoadController>(); }
	}

	static Player Hero
	{
		get { return Player.Instance; }
	}

	/// <summary>
	/// An area whose resources are not of type T fails here with an InvalidCastException.
	/// </summary>
	static T Area<T>(string name) where T : LevelResources
	{
		return (T)Road.ResourcesDict[name];
	}

	static IEnumerable<BlockBase> Blocks()
	{
		// The query is deferred, so each enumeration reads the scene again. Blocks that are not
		// Enabled are skipped.
		return EngineHost.AllSceneObjects().Select(go => go.GetComponent<BlockBase>()).Where(b => b != null && b.Enabled);
	}

	/// <summary>
	/// Every weapon saved as picked, so that pickups on the way are ammo, not the weapon table
	/// that pauses the run.
	/// </summary>
	static void PickAllWeapons()
	{
		// These are the same "Picked_" keys that the single-weapon tests set one at a time.
		foreach (var name in new[] { "Handgun", "Shotgun", "GrenadeLauncherRGP40" })
		{
			PlayerPrefs.SetInt("Picked_" + name, 1);
		}
	}

	void RunUntil(Func<bool> done, float seconds, string what, bool jumpForks = false)
	{
		// The condition is checked before each step, so a condition that is already true costs no
		// step. With seconds = 3, at most about 3 / Program.Step steps are taken.
		for (var t = 0f; t < seconds && !done(); t += Program.Step)
		{
			// Advances the engine directly, rather than through Wait, so that the fork check below
			// runs after every single step.
			EngineHost.Step(Program.Step);
			// A jump keeps the player on the road over a river or a pit.
			if (jumpForks && (Hero.Block is RiverIn || Hero.Block is PitFork) && Hero.State == Player.PlayerState.Run)
			{
				// Swiping only while in Run keeps a jump already under way from being triggered
				// again on each step.
				Do("swipe up");
			}
		}
		// Checked once more, because the loop can end on time before done() turns true.
		Assert.True(done(), what);
	}

	static bool StartsAt(BlockBase block, BlockBase.Transition exit)
	{
		// The block's first Start place must lie within 0.01 m of the anchor. A block with no
		// Start place throws from First.
		return Vector3.Distance(exit.ExitAnchor.position, block.Places.First(p => p.Start).transform.position) < 0.01f;
	}

	/// <summary>
	/// The block follows the exit: linked after its block, its Start place at the exit's anchor.
	/// </summary>
	static void AssertAttachedAt(BlockBase block, BlockBase.Transition exit)
	{
		// The block's predecessor must be the block that owns the exit.
		Assert.Same(exit.Current, block.Prev);
		Assert.True(StartsAt(block, exit), block.name + " does not start at " + exit.ExitAnchor.name);
	}

	[Fact]
	public void BeginningARun_BuildsTheRoad_GivesThePlayerItsSavedWeapons_PlaysTheBeginScene_ThenTheHudCountsDistance()
	{
		// Reset to 0 so that the 1 asserted after Load proves this Load counted exactly one run.
		OptionsStorage.TotalRuns = 0;
		PlayerPrefs.SetInt("Picked_Handgun", 1);
		OptionsStorage.SetRounds("Handgun", 20);
		Load("Level");

		Assert.Same(Road.Builder.FirstBlock, Hero.Block);
		Assert.Equal(100, Hero.Health);
		// The machete comes first, followed by the saved weapons.
		Assert.Equal(new[] { "Machete", "Handgun" }, Hero.Weapons.Select(w => w.name));
		var handgun = Hero.Weapons.Single(w => w is Handgun);
		Assert.Equal(20, handgun.Magazine + handgun.Rounds);
		Assert.Equal(1, OptionsStorage.TotalRuns);
		// The begin scene: the hero runs out with a torch, without HUD and input.
		Assert.False(GameUI.HUD.IsVisible);
		Assert.False(PlayerController.Instance.Enabled);
		Assert.Contains(EngineHost.AllSceneObjects(), go => go.name.StartsWith("Torch") && go.transform.IsChildOf(Hero.transform));

		// 3.2 s is enough for the begin scene to end and hand over HUD and input.
		Wait(3.2f);
		Assert.True(GameUI.HUD.IsVisible);
		Assert.True(PlayerController.Instance.Enabled);
		Assert.Same(handgun, Hero.Weapon);
		Assert.Equal(Player.PlayerState.Run, Hero.State);

		Wait(2f);
		// The label reads, for example, "37m". The trailing 'm' is stripped before parsing.
		var shown = int.Parse(GameUI.HUD.DistanceLabel.text.TrimEnd('m'));
		// The shown distance may lag behind the real one but never exceeds it.
		Assert.InRange(shown, 20, (int)Hero.Distance);
		AssertNoErrors();
	}

	[Theory]
	[InlineData(false, typeof(CanyonBuilder))]
	[InlineData(true, typeof(TutorialBuilder))]
	public void TheStartRoad_BuildsTwoIntroCavesAndTheExitRoad_ThenHandsOverAtItsExit(bool tutorial, Type next)
	{
		// Set before Load, this decides which builder the start road hands over to.
		OptionsStorage.Tutorial = tutorial;
		Load("Level");

		Assert.IsType<StartRoadBuilder>(Road.Builder);
		var cave = Road.Builder.FirstBlock;
		// The third block, after the two intro caves.
		var exitRoad = cave.Next.Next;
		foreach (var intro in new[] { cave, cave.Next })
		{
			Assert.IsType<IntroCave>(intro);
			Assert.Equal(4, intro.GetComponentsInChildren<FallingStone>().Length);
		}
		Assert.Equal("Cave2Canyon", exitRoad.name);
		Assert.All(new[] { cave, cave.Next, exitRoad }, b => Assert.Same(Road.Builder, b.Builder));
		// Exactly two builders, in order: the start road's and the one it hands over to.
		Assert.Equal(new[] { typeof(StartRoadBuilder), next }, Road.Builders.Select(b => b.GetType()));
		Assert.IsType(next, exitRoad.Next.Builder);
		// The next builder's first block starts at the exit road's Transfer anchor.
		AssertAttachedAt(exitRoad.Next, exitRoad.Transfer);
		AssertNoErrors();
	}

	[Fact]
	public void EnteringABlock_MakesTheCanyonBuilderAddItsBlocksAtThePreviousExit_AndTheRoadFarBehindGoesToTheCache()
	{
		PickAllWeapons();
		Load("Level");
		var area = Area<CanyonResources>("Canyon");
		// Built blocks are matched by name, so instances must keep their prefab's name for these
		// checks to pass.
		var prefabs = area.Straights.Concat<BlockBase>(area.Turns).Concat(area.Thresholds).Concat(area.Overhangs).Concat(area.Forks).Select(b => b.name).ToList();
		var first = Hero.Block;
		// With the tutorial off, the second builder is the canyon's.
		var canyon = Road.Builders[1];
		// Counted before the run, so that growth can be told apart from what Load already built.
		var built = Blocks().Count(b => b.Builder == canyon);

		RunUntil(() => Hero.Block.Builder == canyon, 10, "the player reaches the canyon");
		var added = Blocks().Where(b => b.Builder == canyon).ToList();
		Assert.True(added.Count > built, "entering the canyon builds more of it");
		foreach (var block in added)
		{
			Assert.Contains(block.name, prefabs);
			// Any of the predecessor's exits is accepted, since a fork has more than one.
			Assert.Contains(block.Prev.Transfers, exit => StartsAt(block, exit));
		}
		Assert.True(BlockBase.Cache.IsCached(first), "the first cave, three blocks back, is back in the cache");
		// The chain behind the player is cut three blocks back.
		Assert.Null(Hero.Block.Prev.Prev.Prev);
		AssertNoErrors();
	}

	[Fact]
	public void TheTutorialRoad_LaysItsLessonsInOrder_AndShowsTheTutorialOnItsFirstRoad()
	{
		OptionsStorage.Tutorial = true;
		Load("Level");
		var tutorial = Road.Builders[1];
		// Skips the two intro caves and the exit road to reach the tutorial builder's first block.
		var first = Road.Builder.FirstBlock.Next.Next.Next;
		Assert.False(GameUI.Tutorial.IsShow);

		RunUntil(() => Hero.Block == first, 10, "the player reaches the tutorial road");
		Assert.True(GameUI.Tutorial.IsShow);
		var lessons = new List<BlockBase>();
		// Walks Next until null, which collects every tutorial block built so far.
		for (var block = first; block != null; block = block.Next)
		{
			lessons.Add(block);
		}
		Assert.All(lessons, b => Assert.Same(tutorial, b.Builder));
		Assert.Equal(new[] { typeof(Road), typeof(Threshold), typeof(Road), typeof(Road), typeof(Overhang) }, lessons.Take(5).Select(b => b.GetType()));
		AssertNoErrors();
	}

	[Theory]
	[InlineData(typeof(RiverIn), typeof(RiverBuilder), 0)]
	[InlineData(typeof(PitFork), typeof(MinesBuilder), 10)]
	public void AtACanyonFork_APlayerWhoRunsOnTakesTheOtherZonesWay_WhoseBuilderTakesOverAtThatExit(Type fork, Type builder, int cost)
	{
		PickAllWeapons();
		Load("Level");
		// No fork exists at the start, so any fork found later was built after the filter below.
		Assert.Empty(Blocks().OfType<Fork>());
		var canyon = Area<CanyonResources>("Canyon");
		// Only forks of the tested type are left for the canyon to build. The resource object
		// itself is changed for the rest of the scene.
		canyon.Forks = canyon.Forks.Where(fork.IsInstanceOfType).ToArray();
		// Hits on the way do not end the run before the fork.
		Constants.IsGodMode = true;
		RunUntil(() => fork.IsInstanceOfType(Hero.Block), 30, "the player reaches a " + fork.Name);
		Constants.IsGodMode = false;
		var entered = Hero.Block;
		var health = Hero.Health;
		// Recorded while still on the fork, so that its removal from Builders can be checked
		// afterwards.
		var canyonBuilder = entered.Builder;

		// No jumpForks here, so the player runs into the river or drops into the pit.
		RunUntil(() => Hero.Block != entered, 5, "the player goes on");
		// A pit leads on through its BottomTransition, a river through its RiverTransition.
		AssertAttachedAt(Hero.Block, entered is PitFork ? ((PitFork)entered).BottomTransition : ((RiverIn)entered).RiverTransition);
		Assert.IsType(builder, Hero.Block.Builder);
		// The river costs nothing, while the pit costs 10: 100 becomes 90.
		Assert.Equal(health - cost, Hero.Health);
		if (cost > 0)
		{
			Assert.Equal(Constants.ReasonOfDeath.FallPit, Hero.LastAttacker);
		}
		Assert.DoesNotContain(canyonBuilder, Road.Builders);
		AssertNoErrors();
	}

	[Fact]
	public void PastTheZoneChangeDistance_TheCanyonBuildsAPassageToTheNextZonesMines_AndTheMinesOneToTheNextCanyon()
	{
		// A 100 m zone lets the canyon's passage come within the 60 s limit.
		OptionsStorage.ZoneChangeDistance = 100;
		PickAllWeapons();
		Load("Level");
		Constants.IsGodMode = true;
		var zones = ZonesResources.Instance;
		// The canyon's forks lead only to the river, which builds no passage of its own.
		var canyon = Area<CanyonResources>("Canyon");
		// With only river forks and jumpForks on, the player stays in the canyon until the passage
		// appears.
		canyon.Forks = canyon.Forks.OfType<RiverIn>().ToArray();
		// The mines' forks keep a player who runs on in the mines (their left branch).
		var mines = Area<MinesResources>("Mines");
		mines.Forks = mines.Forks.OfType<RightFork>().ToArray();

		// p.Next != null waits until the passage already has the mines' block after it.
		RunUntil(() => Blocks().OfType<Passage>().Any(p => p.Builder is CanyonBuilder && p.Next != null), 60, "a passage out of the canyon", true);
		var passage = Blocks().OfType<Passage>().Single(p => p.Builder is CanyonBuilder);
		Assert.True(Road.LastZoneChangeDistance > 100, "built past the zone-change distance");
		// The passage mesh carries two materials: the current canyon's and the
		// canyon-to-next-mines material.
		Assert.Equal(new[] { zones.Canyons[0], zones.Canyon2NextMines[0] }, passage.transform.Find("Model/Mesh").renderer.materials);
		var cave = (Cave)passage.Next;
		Assert.IsType<MinesBuilder>(cave.Builder);
		AssertAttachedAt(cave, passage.Transfer);
		// The next mines zone uses the Mines material at index 1.
		Assert.Same(zones.Mines[1], cave.BlockRenderer.material);

		// A short zone for the mines, so that they soon build their passage.
		OptionsStorage.ZoneChangeDistance = 10;
		// -1 marks "not yet", since a distance is never negative.
		var entered = -1f;
		Action<BlockBase, Mobility> onEnter = (block, mobility) =>
		{
			// Only the player's entry counts; enemies are Mobility too and also raise Enter.
			if (block == passage && mobility is Player)
				entered = Hero.Distance;
		};
		BlockBase.Enter += onEnter;
		RunUntil(() => entered >= 0, 20, "the player enters the passage", true);
		BlockBase.Enter -= onEnter;
		// For example, entering at 250.4 m gives a next change at 260.4 m. The comparison is
		// exact, so it relies on the same float arithmetic.
		Assert.Equal(entered + 10, Road.NextZoneChangeDistance);

		RunUntil(() => Blocks().OfType<Passage>().Any(p => p.Builder is MinesBuilder && p.Next != null), 60, "a passage out of the mines", true);
		passage = Blocks().OfType<Passage>().Single(p => p.Builder is MinesBuilder);
		// Leaving mines 1 for canyon 2, the mesh has three materials: the mines', the next
		// canyon's, and the mines-to-next-canyon material.
		Assert.Equal(new[] { zones.Mines[1], zones.Canyons[2], zones.Mines2NextCanyon[1] }, passage.transform.Find("Model/Mesh").renderer.materials);
		var road = (Road)passage.Next;
		Assert.IsType<CanyonBuilder>(road.Builder);
		AssertAttachedAt(road, passage.Transfer);
		Assert.Same(zones.Canyons[2], road.BlockRenderer.material);
		AssertNoErrors();
	}

	[Fact]
	public void TheTestLevel_StartsTheTestRoad_FourRoadsThenARiverFork_WhoseRiverTheRiverBuilderBuilds()
	{
		Load("TestLevel");

		Assert.IsType<TestRoadBuilder>(Road.Builder);
		var block = Road.Builder.FirstBlock;
		Assert.Same(block, Hero.Block);
		// After BlocksBetween advances, block points at the block that follows the straight roads.
		for (var i = 0; i < TestRoadBuilder.BlocksBetween; i++, block = block.Next)
		{
			Assert.IsType<Road>(block);
		}
		// Assert.IsType returns the value already cast, so fork can be used as a RiverIn.
		var fork = Assert.IsType<RiverIn>(block);
		Assert.Equal(Area<CanyonResources>("Canyon").River.name, fork.name);
		// The river's builder is already registered while the player is still on the first road.
		Assert.IsType<RiverBuilder>(Road.Builders.Last());

		// No jumpForks, so the player goes into the river instead of over it.
		RunUntil(() => Hero.Block is River, 15, "the player swims on into the river");
		Assert.IsType<RiverBuilder>(Hero.Block.Builder);
		AssertAttachedAt(Hero.Block, fork.RiverTransition);
		AssertNoErrors();
	}

	[Fact]
	public void Replaying_ClearsTheRoad_DisposingEveryBuilderAndReturningItsBlocksToTheCache()
	{
		PickAllWeapons();
		Load("Level");
		// The start road's block positions, to compare against after the replay.
		var fresh = StartRoad();
		// Eight seconds let the road grow and the builders change before replaying.
		Wait(8f);
		var builders = Road.Builders.ToList();
		var blocks = Blocks().ToList();

		Do("click PauseImageBtn");
		Do("click Replay");
		Do("click YES");
		// None of the old builders survive the replay.
		Assert.Empty(Road.Builders.Intersect(builders));
		// Each block from before is either back in the cache or reused by a builder of the new
		// road.
		Assert.All(blocks, b => Assert.True(BlockBase.Cache.IsCached(b) || Road.Builders.Contains(b.Builder), b.name + " is neither cached nor on the new road"));
		// The new start road lies at the same z positions as the first one.
		Assert.Equal(fresh, StartRoad());
		Assert.Same(Road.Builder.FirstBlock, Hero.Block);

		Wait(8f);
		// After a further run, every enabled block belongs to a current builder.
		Assert.All(Blocks(), b => Assert.Contains(b.Builder, Road.Builders));
		AssertNoErrors();
	}

	static List<float> StartRoad()
	{
		// Sorting by z makes the comparison independent of the order in which the scene is
		// enumerated.
		return Blocks().Where(b => b.Builder is StartRoadBuilder).Select(b => b.transform.position.z).OrderBy(z => z).ToList();
	}

	/// <summary>
	/// Puts an obstacle from the level's resources in the running player's way: the player onto
	/// an obstacle block (as a run puts it on its first block), or a road object 4 m ahead.
	/// </summary>
	static Component LayInTheWay(string name)
	{
		var canyon = Area<CanyonResources>("Canyon");
		var ahead = Hero.Place.transform.forward;
		// Thresholds and overhangs are whole blocks. They are built at x = 500, away from the
		// road, and the player is moved onto them.
		if (name == "Threshold" || name == "Overhang")
		{
			var block = name == "Threshold" ? (BlockBase)Threshold.BuildThreshold(Road.Common, canyon) : Overhang.BuildOverhang(Road.Common, canyon);
			block.transform.position = new Vector3(500, 0, 0);
			Hero.SetBlock(block);
			return block;
		}
		// The candidates are the canyon's stones and overhang cliffs plus the mines' trolley. A
		// name not among them throws from First.
		var prefabs = canyon.Stone.Concat(canyon.Overhangs2).Concat(new Decoration[] { Area<MinesResources>("Mines").Trolley });
		var obstacle = Decoration.Build(prefabs.First(o => o.name == name));
		// The point 4 m ahead of the player's projection, converted into the block's local space.
		obstacle.SetBlock(Hero.Block, Hero.Block.transform.InverseTransformPoint(Hero.Projection + ahead * 4), Quaternion.identity);
		return obstacle;
	}

	[Theory]
	[InlineData("Threshold", Constants.ReasonOfDeath.HitGroundBarricades)]
	[InlineData("Overhang", Constants.ReasonOfDeath.HitRockShed)]
	[InlineData("OverhangCliff2", Constants.ReasonOfDeath.HitRockShed)]
	[InlineData("Trunk", Constants.ReasonOfDeath.HitWoodShed)]
	[InlineData("RoadStone1", Constants.ReasonOfDeath.HitRock)]
	[InlineData("Trolley", Constants.ReasonOfDeath.HitTrolley)]
	public void HittingAnObstacleWithTheLastHealth_OpensSaveMe_AndTheGameOverShowsThatDeathsReason(string obstacle, Constants.ReasonOfDeath reason)
	{
		Load("Level");
		// Waits until the begin scene is over and the player runs under control.
		Wait(3.5f);
		// A wounded player, for whom the next hit is the last.
		Hero.HealthDecrease(90);
		LayInTheWay(obstacle);

		// At most 3 s for the obstacle to reach the player.
		RunUntil(() => Hero.Health == 0, 3, "the " + obstacle + " hits the player");
		Assert.Equal(reason, Hero.LastAttacker);
		Assert.True(GameUI.SaveMeDialog.IsVisible);
		// Skipping Save-me leads to the game-over dialog after the 1.5 s wait.
		Do("click SkipBtn");
		Wait(1.5f);
		Assert.True(GameUI.GameOverDialog.IsVisible);
		// GetReasonOfDeath is called 50 times to gather the texts it can return; the title must be
		// one of them.
		var reasons = Enumerable.Range(0, 50).Select(i => Constants.GetReasonOfDeath(reason)).Distinct();
		Assert.Contains(GameUI.GameOverDialog.Title.text, reasons);
		AssertNoErrors();
	}

	[Fact]
	public void ATrolleyHit_RaisesObstacleHit_CostsThePlayerTenHealthThroughGame_AndReboundsItAwayWithinTheRoad()
	{
		Load("Level");
		Wait(3.5f);
		// Every Obstacle.Hit in the test is recorded, so a second hit from the same trolley would
		// show up in the list.
		var hits = new List<Obstacle>();
		Action<Obstacle> onHit = hits.Add;
		Obstacle.Hit += onHit;
		try
		{
			var trolley = LayInTheWay("Trolley");
			RunUntil(() => hits.Any(), 3, "the trolley hits the player");
			Assert.Equal(new[] { trolley }, hits);
			Assert.Equal(90, Hero.Health);
			Wait(1f);
			// Still 90 one second later: the trolley hit only once.
			Assert.Equal(90, Hero.Health);
			// A trolley in the middle throws the player 0.6 of the way to one side.
			Assert.True(Hero.transform.localPosition.x < -1, "rebound to " + Hero.transform.localPosition.x);

			// One off the middle throws the player to the other side, still on the road: 80% of its half-width.
			LayInTheWay("Trolley");
			RunUntil(() => hits.Count == 2, 3, "the side trolley hits the player");
			Wait(1f);
			// 80% of the 3 m half-width of the 6 m road is 2.4 m.
			Assert.Equal(2.4f, Hero.transform.localPosition.x, 2);
			AssertNoErrors();
		}
		finally
		{
			Obstacle.Hit -= onHit;
		}
	}

	static readonly Dictionary<Type, Constants.ReasonOfDeath> Reasons = new Dictionary<Type, Constants.ReasonOfDeath>
	{
		{ typeof(Zombie), Constants.ReasonOfDeath.HitZombie }, { typeof(Orc), Constants.ReasonOfDeath.HitOrc },
		{ typeof(Werewolf), Constants.ReasonOfDeath.HitWerewolf }, { typeof(Bat), Constants.ReasonOfDeath.HitBat },
		{ typeof(Boulder), Constants.ReasonOfDeath.HitRock },
	};

	[Theory]
	[InlineData("Level", typeof(CanyonBuilder))]
	[InlineData("TestLevel", typeof(RiverBuilder))]
	public void EnemiesTheBuildersPlaceOnTheRoad_ChaseThePlayer_AndTheirAttackCostsTenHealth(string scene, Type builder)
	{
		PickAllWeapons();
		Load(scene);
		var chasing = new HashSet<Enemy>();
		Enemy attacker = null;
		BlockBase on = null;
		// before is taken ahead of each step, and after inside the handler, so together they
		// bracket the step in which the attack came. Example: 100 and 90.
		int before = 0, after = 0;
		Action<Enemy> onAttacked = enemy =>
		{
			// Only the first attack is recorded; later ones are ignored.
			if (attacker == null)
			{
				attacker = enemy;
				on = enemy.Block;
				after = Hero.Health;
			}
		};
		Enemy.Attacked += onAttacked;
		try
		{
			// Up to 40 s; the loop stops once an attack has been seen.
			for (var t = 0f; t < 40 && attacker == null; t += Program.Step)
			{
				before = Hero.Health;
				// Every enemy seen in Chase at any step is gathered, so the attacker must have
				// chased at some point.
				chasing.UnionWith(EngineHost.AllSceneObjects().Select(go => go.GetComponent<Enemy>()).Where(e => e != null && e.State == Enemy.States.Chase));
				EngineHost.Step(Program.Step);
			}
		}
		finally
		{
			Enemy.Attacked -= onAttacked;
		}

		Assert.NotNull(attacker);
		Assert.IsType(builder, on.Builder);
		Assert.Contains(attacker, chasing);
		Assert.Equal(before - 10, after);
		Assert.Equal(Reasons[attacker.GetType()], Hero.LastAttacker);
		AssertNoErrors();
	}

	[Fact]
	public void AnOrcAndAWerewolf_AttackWithTheClipTheirHitTimeWasSetFor()
	{
		Load("Level");
		Wait(3.5f);
		var canyon = Area<CanyonResources>("Canyon");
		// The private AttackName field holds the clip chosen for the hit time. It is read before
		// Attack, then compared with the clip that plays.
		var attackName = typeof(EnemyModelController).GetField("AttackName", BindingFlags.NonPublic | BindingFlags.Instance);
		foreach (var prefab in new Enemy[] { canyon.Enemies.OfType<Orc>().First(), canyon.Enemies.OfType<Werewolf>().First() })
		{
			// Three tries for each enemy, as the chosen clip may differ between builds.
			for (var i = 0; i < 3; i++)
			{
				// Two blocks ahead, so the enemy starts some distance from the player.
				var enemy = Enemy.BuildEnemy(prefab).SetBlock(Hero.Block.Next.Next);
				var model = enemy.GetComponentInChildren<EnemyModelController>();
				var chosen = (string)attackName.GetValue(model);
				enemy.Attack();
				Assert.True(model.animation.IsPlaying(chosen), enemy.name + " plays another clip than " + chosen);
			}
		}
		AssertNoErrors();
	}

	[Fact]
	public void APedestrianChasingThePlayerOverAPit_KeepsToTheRoad()
	{
		Load("Level");
		Wait(3.5f);
		var canyon = Area<CanyonResources>("Canyon");
		// The pit fork is built at x = 500, apart from the road, and the player is put on it.
		var fork = Fork.BuildFork<PitFork>(canyon.Forks.OfType<PitFork>().First(), Road.Common, canyon);
		fork.transform.position = new Vector3(500, 0, 0);
		Hero.SetBlock(fork);
		var start = Hero.Place;
		// The player jumps the pit; an orc behind runs after it.
		Do("swipe up");
		Wait(1.2f);
		var orc = Enemy.BuildEnemy(canyon.Enemies.OfType<Orc>().First());
		// The orc starts at the origin of the fork's start place, which the player has already
		// left by jumping.
		orc.SetPlace(start, Vector3.zero);
		orc.Chase();
		RunUntil(() => orc.Place != start, 4, "the orc runs on from the fork's start");
		// The orc's new place is runnable ground and not the pit.
		Assert.Equal(Place.Type.Runnable, orc.Place.Kind);
		AssertNoErrors();
	}

	[Fact]
	public void ABouldersContact_KillsAPedestrian()
	{
		Load("Level");
		Wait(3.5f);
		var canyon = Area<CanyonResources>("Canyon");
		var boulder = Enemy.BuildEnemy(canyon.Enemies.OfType<Boulder>().First()).SetBlock(Hero.Block.Next.Next);
		var orc = Enemy.BuildEnemy(canyon.Enemies.OfType<Orc>().First());
		// The orc stands 5 m behind the boulder, in the block's local space.
		orc.SetPlace(boulder.Place, boulder.transform.localPosition + Vector3.back * 5);
		boulder.Idle();
		var died = new List<Enemy>();
		Action<Enemy> onDied = died.Add;
		Enemy.Died += onDied;
		try
		{
			RunUntil(() => died.Any(), 3, "the boulder rolls over the orc");
			Assert.Equal(new Enemy[] { orc }, died);
			// Killing the orc does not stop the boulder, which stays in Chase.
			Assert.Equal(Enemy.States.Chase, boulder.State);
			AssertNoErrors();
		}
		finally
		{
			Enemy.Died -= onDied;
		}
	}
}
