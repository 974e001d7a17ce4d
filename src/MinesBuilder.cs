/*
 * Generates mine road blocks for one zone. Entered blocks drive an endless block factory. The
 * builder hands over to canyon builders at crossroads and, past a distance threshold, through a
 * passage into the next zone. A builder that starts from a pit fork waits for the player to reach
 * the pit before building anything.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Построитель шахт
/// </summary>
public class MinesBuilder : RoadBuilder<MinesResources>
{
    private Place _pitPlace;
    bool _isFallToPit;
    int _caveRubiesCount;
    Passage _passageBlock;

    /// <summary>
    /// Создаёт построитель по идущего вслед переходу
    /// </summary>
    /// <param name="transition"></param>
    /// <param name="controller"></param>
    /// <param name="zone"></param>
    public MinesBuilder(RoadController controller, int zone, BlockBase.Transition transition = null)
        : base(controller, zone, transition, 110)
    {
        // The cast throws unless the "Mines" entry holds MinesResources.
        Area = (MinesResources)Areas["Mines"];

        // With no transition, no block events are subscribed here.
        if (transition != null)
        {
            var pit = transition.Current as PitFork;

            // Coming from a pit fork, construction waits for the player to reach the pit Place.
            // Until then, BlockBaseOnEnterCheckDispose watches for the builder becoming unneeded.
            if (pit != null)
            {
                _pitPlace = pit.PitPlace;
                BlockBase.PlaceChanged += BlockBaseOnPlaceChanged;
                BlockBase.Enter += BlockBaseOnEnterCheckDispose;
                _isFallToPit = true;
            }
            else
            {
                BlockBase.Enter += BlockBaseOnEnter;
            }
        }
    }

    void BlockBaseOnPlaceChanged(BlockBase blockBase, Place place, Mobility mob)
    {
        if (_disposed)
            throw new System.InvalidOperationException("Builder " + this + "disposed but used");

        // Fires once. After the first Construct it swaps to the ordinary enter handler, so later
        // blocks are built as the player enters them.
        if (_pitPlace == place && mob == Player)
        {
            Construct();
            BlockBase.PlaceChanged -= BlockBaseOnPlaceChanged;
            BlockBase.Enter -= BlockBaseOnEnterCheckDispose;
            BlockBase.Enter += BlockBaseOnEnter;
        }
    }

    public override void Dispose(bool keepThePath = false)
    {
        // Unsubscribing a handler that was never added does nothing, so every possible handler can
        // be removed whatever path the constructor took.
        base.Dispose(keepThePath);

        BlockBase.Enter -= BlockBaseOnEnter;
        BlockBase.Enter -= BlockBaseOnEnterCheckDispose;
        BlockBase.PlaceChanged -= BlockBaseOnPlaceChanged;
        BlockBase.Enter -= OnPassageBlockEnter;
        _pitPlace = null;
    }

    void BlockBaseOnEnterCheckDispose(BlockBase blockBase, Mobility mobility)
    {
        // If the block of the last transition has been disabled, the pit branch is gone before the
        // player fell in. The builder disposes itself but keeps the path.
        if (_last.Current.Enabled == false)
        {
            Dispose(true);
        }
    }

    void BlockBaseOnEnter(BlockBase blockBase, Mobility mobility)
    {
        if (_disposed)
            throw new System.InvalidOperationException("Builder " + this + "disposed but used");

        if (mobility is Player)
            Construct();
    }

    protected override IEnumerable<BlockBase> BlockFactory()
    {
        while (true)
        {
            // The bound is re-evaluated on every iteration. In a normal run, a new value from 4 to
            // 7 is drawn at each check, so the run length is not fixed up front. Post-tutorial
            // runs always build 2 caves.
            for (var i = 0; i < (Game.IsPostTutorialRun ? 2 : UnityEngine.Random.Range(4, 8)); i++)
            {
                var cave = Cave.BuildCave(Common, Area);
                BuildPickup(cave);
                // The first cave gets no enemies. After a pit fall, the second cave gets a halved
                // enemy count.
                if (i > 0) BuildEnemyPack(cave, _isFallToPit && i < 2);

                // For each of the first two caves: 50% centre rails, else 50% periphery rails.
                // That gives 50% centre, 25% periphery and 25% none. Later caves get only the
                // periphery chance.
                if (i < 2 && UnityEngine.Random.value < 0.5f)
                    cave.BuildRails(Area, Cave.TrolleyPlacement.Center);
                else if (UnityEngine.Random.value < 0.5f)
                    cave.BuildRails(Area, Cave.TrolleyPlacement.Periphery);

                yield return cave;
            }

            //  Check that the player is enough far for move to next zone,
            //  this distance specified in options, use it if exist
            //  also the zone should be changed not so often 
            if (Player.Distance > Controller.NextZoneChangeDistance && Player.Distance > Controller.LastZoneChangeDistance + 100)
            {
                Debug.Log("Build passage to next zone, current zone " + Zone);
                Controller.LastZoneChangeDistance = Player.Distance;
                // then construct passage
                var passage = Passage.BuildPassage(Common, Area);
                BlockBase.Enter += OnPassageBlockEnter;
                _passageBlock = passage;
                var toNextZone = passage.Transfer;
                // After the passage is yielded, a canyon builder takes over from its transfer.
                // Zone 4 wraps to 0. Yield break then ends this builder's block stream.
                yield return passage;

                new CanyonBuilder(Controller, Zone == 4 ? 0 : Zone + 1, toNextZone);
                yield break;
            }

            var crossRoad = Fork.BuildFork<CrossroadFork>(Area.Forks.GetRandomItem(), Common, Area);

            // select canyon and mine transfer
            BlockBase.Transition toCanyon;
            BlockBase.Transition toMines;

            // On a LeftFork the left branch leads to the canyon and the right continues the mines.
            // Any other crossroad is mirrored.
            if (crossRoad is LeftFork)
            {
                toCanyon = crossRoad.LeftTransition;
                toMines = crossRoad.RightTransition;
            }
            else
            {
                toCanyon = crossRoad.RightTransition;
                toMines = crossRoad.LeftTransition;
            }

            // The canyon builder is created before the crossroad is yielded, so it is attached to
            // its branch already.
            new CanyonBuilder(Controller, Zone, toCanyon);
            yield return crossRoad;
            // Set after the crossroad is handed out, so the next yielded cave extends the mines
            // branch rather than the fork's default exit.
            _last = toMines;

            var exitRoad = Cave.BuildCave(Common, Area);
            exitRoad.BuildRails(Area, Cave.TrolleyPlacement.Center);
            BuildPickup(exitRoad);
            yield return exitRoad;
        }
    }

    void OnPassageBlockEnter(BlockBase block, Mobility mobility)
    {
        // Only the passage this builder produced counts. The handler removes itself, so the next
        // zone-change distance is set once per passage.
        if (block == _passageBlock)
        {
            BlockBase.Enter -= OnPassageBlockEnter;
            Controller.NextZoneChangeDistance = Player.Distance + OptionsStorage.ZoneChangeDistance;
            Debug.Log("Change zone, current index " + Zone + ", next change distance " + Controller.LastZoneChangeDistance);
        }
    }

    void BuildRubies(BlockBase block)
    {
        // Uses 80% of the block's pickup slots, truncated. For example, 14 slots give 11 rubies.
        // Positions are at height 0.5 with one random x offset from -1 to 1 for the whole row.
        var pickups = PickUp.BuildPickUp<Ruby>(Common, (int)(block.GetPickUpCount() * 0.8f));
        var pickupPositions = block.GetPickUpPositions(0.5f, UnityEngine.Random.Range(-1f, 1f));
        ModifyPickupPositions(pickupPositions);
        PickUp.SetBlockForSequence(block, pickups, pickupPositions);
    }

    void BuildPickup(BlockBase block)
    {
        // Half of all blocks get rubies straight away. The rest pick a reward group from the range
        // below.
        if (UnityEngine.Random.value < 0.5f)
        {
            BuildRubies(block);
            return;
        }

        // Group 1 (aid kit) is only possible at 40 health or less. Otherwise the range starts at
        // rubies.
        var lowGroup = Player.Instance.Health <= 40 ? 1 : 2;
        int highGroup;
        // Outside post-tutorial runs, the upper group rises to 5 or 4 once a grenade-launcher or
        // shotgun distance is passed or that weapon is held. For example, at 30 health with
        // neither weapon, the range is 1 to 3.
        if (!Game.IsPostTutorialRun && (Player.Instance.Distance > OptionsStorage.GrenadeDistanceAvailability || Player.Instance.Weapons.OfType<GrenadeLauncherRGP40>().Any()))
            highGroup = 5;
        else if (!Game.IsPostTutorialRun && (Player.Instance.Distance > OptionsStorage.ShotgunDistanceAvailability || Player.Instance.Weapons.OfType<Shotgun>().Any()))
            highGroup = 4;
        else
            highGroup = 3;
        var randValue = NGUITools.RandomRange(lowGroup, highGroup);

        switch (randValue)
        {
            case 1:
                var aidKit = PickUp.BuildPickUp<AidKit>(Common, 1).Single();
                aidKit.SetBlock(block);
                break;
            case 2:
                BuildRubies(block);
                break;
            case 3:
                var pickups = PickUp.BuildPickUp<HandgunPickup>(Common, block.GetPickUpCount());
                var pickupPositions = block.GetPickUpPositions(0.5f, UnityEngine.Random.Range(-1f, 1f));
                PickUp.SetBlockForSequence(block, pickups, pickupPositions);
                break;
            case 4:
                // Shotguns are offered only if the handgun is recorded as picked. Otherwise this
                // falls back to handguns.
                if (OptionsStorage.GetPickedWeapon(Common.PickUps.Handgun))
                {
                    var shotguns = PickUp.BuildPickUp<ShotgunPickup>(Common, block.GetPickUpCount());
                    var shotgunPositions = block.GetPickUpPositions(0.5f, UnityEngine.Random.Range(-1f, 1f));
                    PickUp.SetBlockForSequence(block, shotguns, shotgunPositions);
                }
                else
                    goto case 3;
                break;
            case 5:
                // Grenade launchers need the shotgun picked first. Otherwise this falls back to
                // case 4, which can itself fall back to case 3.
                if (OptionsStorage.GetPickedWeapon(Common.PickUps.Shotgun))
                {
                    var grenadeLaunchers = PickUp.BuildPickUp<GrenadeLauncherRGP40Pickup>(Common, block.GetPickUpCount());
                    var grenadeLauncherPositions = block.GetPickUpPositions(0.5f, UnityEngine.Random.Range(-1f, 1f));
                    PickUp.SetBlockForSequence(block, grenadeLaunchers, grenadeLauncherPositions);
                }
                else
                    goto case 4;
                break;
        }
    }

    /// <summary>
    /// Модификация позиций для пикапов 
    /// </summary>
    public static void ModifyPickupPositions(IList<Vector3> coordinates)
    {
        var random = UnityEngine.Random.value;

        // Applies to 20% of sequences. Each point's x is shifted by one full sine period spread
        // over the list. With 14 points, the step is about 0.449 rad, and points 3 and 4 lie near
        // +1. An empty list is left unchanged because the loop does not run.
        if (random < 0.2f)
        {
            var stepRad = 6.28318548f / coordinates.Count;
            for (var i = 0; i < coordinates.Count; i++)
                coordinates[i] += new Vector3(Mathf.Sin(stepRad * i), 0, 0);
        }
    }

    IEnumerable<Enemy> BuildEnemyPack(BlockBase block, bool reducedCount = false)
    {
        // Spawns nothing in post-tutorial runs. Both paths return null; enemies are placed by
        // BuildEnemy as a side effect.
        if (Game.IsPostTutorialRun)
        {
            return null;
        }

        // The range scales with distance in kilometres times the enemy multiplier. For example,
        // 100000 units with a multiplier of 1 gives 100, so min = 2 and max = 4.
        float dist = Game.Distance / 1000f * OptionsStorage.EnemyMultiplier;
        var min = Mathf.RoundToInt(1 + .01f * dist);
        var max = Mathf.RoundToInt(2 + .02f * dist);

        if (max > OptionsStorage.MaxEnemiesMines)
            max = OptionsStorage.MaxEnemiesMines;

        // Without a grenade launcher, max is capped at 4. If that cap does not apply and the
        // player has no shotgun, it is capped at 2.
        if (!Player.Instance.Weapons.Has<GrenadeLauncherRGP40>() && max > 4)
            max = 4;
        else if (!Player.Instance.Weapons.Has<Shotgun>() && max > 2)
            max = 2;

        if (reducedCount)
            max /= 2;

        var count = NGUITools.RandomRange(min, max);

        for (var i = 0; i < count; i++)
            BuildEnemy(block, true);

        return null;
    }
}
