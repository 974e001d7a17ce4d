/*
 * Holds the game's fixed values in one place: flags, tuning numbers, a default ads configuration,
 * and nested groups of scene names, saved-preference keys, tags, leaderboard and achievement ids,
 * and analytics event names with their parameter enums. Its few methods do two jobs. One picks a
 * death message for a ReasonOfDeath. The others build layer masks lazily from layer names, caching
 * each in a static field and using int.MinValue to mean not yet computed.
 */
using UnityEngine;

public class Constants
{
    /// <summary>
    /// Because this is const, any branch that tests it is settled at compile time.
    /// </summary>
    public const bool IsAmazon = true;
    public const string ConfirmationCommand = "YES";
    public const string ResolutionBlackBerryQ10 = "720*720";
    /// <summary>
    /// A composite format that takes width and then height, giving text in the same "W*H" form as
    /// the resolution constant above. For example, 1280 and 720 give "1280*720".
    /// </summary>
    public const string ResolutionFormat = "{0}*{1}";
    public const int LeaveCreateBlockWithoutAnimals = 2;
    /// <summary>
    /// Standard and Middle shifting indexes are both 1, so choosing between them makes no numeric
    /// difference.
    /// </summary>
    public const float ShiftingIndexStandard = 1f;
    public const float ShiftingIndexMiddle = 1f;
    /// <summary>
    /// Hit overhang values per tier; the Standard, Middle and High variants are meant to be picked
    /// together with the matching shifting index.
    /// </summary>
    public const int HitOverhangStandard = 2;
    public const int HitOverhangMiddle = 3;
    public const int HitOverhangHigh = 6;
    /// <summary>
    /// Rubies the first save-me costs (the price doubles up to MaxRubiesForSave); kept as an int,
    /// so MaxRubiesForSave must stay within int range.
    /// </summary>
    public const int SaveAmountRubies = 3000;
    /// <summary>
    /// 98304000 is 3000 doubled fifteen times (3000 × 32768), so doubling from SaveAmountRubies
    /// reaches this cap exactly after fifteen steps.
    /// </summary>
    public const int MaxRubiesForSave = 98304000;
    public const string SolverAdsConfigId = "com.velnobex.canyon.hunter(googleplay-v2.0)";

    /// <summary>
    /// A verbatim string holding an XML services document. Each service entry carries a code, a
    /// location list of comma-separated "name: number" pairs, a weight and an init value, and some
    /// init values start with a "top-" prefix. Its text must stay valid XML for whatever parses it.
    /// </summary>
    public const string DefaultAdsConfig =
        @"<services>
<ip>203.0.113.15</ip>
<service><code>unityads-full</code><location>mainmenu: 1, pause: 1, restart: 1, startfrom: 0</location><weight>100</weight><init>UNITYADS_GAME_ID</init></service>
<service><code>appodeal-full</code><location>mainmenu: 1, pause: 1, restart: 1, startfrom: 0</location><weight>100</weight><init>APPODEAL_APP_KEY</init></service>
<service><code>millenial-full</code><location>mainmenu: 1, pause: 1, restart: 1, startfrom: 0</location><weight>100</weight><init>MILLENNIAL_INTERSTITIAL_ID</init></service>
<service><code>millenial-banner</code><location>startfrom: 0</location><weight>100</weight><init>top-MILLENNIAL_BANNER_ID</init></service>
<service><code>appodeal-banner</code><location>startfrom: 0</location><weight>100</weight><init>top-APPODEAL_APP_KEY</init></service>
</services>";

    public class Scenes
    {
        public const string Level = "Level";
        public const string MainMenu = "MainMenu";
        public const string Options = "Options";
        public const string Shop = "Shop";
    }

    /// <summary>
    /// Keys under which values are saved. Changing any string here makes values saved under the old
    /// name unreachable, because the key text itself is the lookup.
    /// </summary>
    public class Prefs
    {
        public const string ShotgunDistanceAvailabilityPref = "ShotgunDistanceAvailability";
        public const string GrenadeDistanceAvailabilityPref = "GrenadeDistanceAvailability";
        public const string BulletsCountPref = "BulletsCount";
        public const string MaxEnemiesMinesPref = "MaxEnemiesMines";
        public const string MaxEnemiesCanyonPref = "MaxEnemiesCanyon";
        public const string BulletsDistancePref = "BulletsDistance";
        public const string BulletsSizePref = "BulletsSize";
        public const string EnemyMultiplierPref = "EnemyMultiplier";
        public const string CrosshairPref = "Crosshair";
        public const string IsCustomCrosshair = "IsCustomCrosshair";
        public const string MusicValuePref = "MusicValue";
        /// <summary>
        /// PickedWeapon and RoundCount contain a {0} slot, so they must go through string.Format
        /// with one argument to form a real key. For example, RoundCount with 3 gives
        /// "RoundCount_3".
        /// </summary>
        public const string PickedWeapon = "Picked_{0}";
        public const string RoundCount = "RoundCount_{0}";
        public const string RubyPref = "Ruby";
        public const string SoundValuePref = "SoundValue";
        public const string TiltPref = "Tilt";
        public const string TutorialPref = "Tutorial";

        public const string GodmodePref = "Godmode";
        public const string DeathmodePref = "Deathmode";
        public const string BonusFreqLow = "BonusFreqLow";
        public const string BonusFreqHigh = "BonusFreqHigh";

        /// <summary>
        /// Unlike most keys here, this one keeps the "Pref" suffix inside the stored string, so the
        /// saved name is exactly "EnemySpeedModifierPref".
        /// </summary>
        public const string EnemySpeedModifierPref = "EnemySpeedModifierPref";
        public const string ZoneChangeDistancePref = "ZoneChangeDistance";

        public const string TotalDistancePref = "TotalDistance";
        public const string TotalKillsPref = "TotalKills";
        public const string TotalRunsPref = "TotalRuns";

        public const string SaveAmountRubiesPref = "SaveAmountRubies";
        public const string TotalRubiesCollectedPref = "TotalRubiesCollected";

        public const string FPSPref = "FPS";
        public const string AdsShowPref = "AdsShow";
        public const string FullscreenAdsCallsCountPref = "FullscreenAdsCallsCount";
        public const string BannerAdsCallsCountPref = "BannerAdsCallsCount";
    }

    /// <summary>
    /// Tag names compared through CompareTag in Enemy.IsTargetTrigger and
    /// Enemy.IsHeadTargetTrigger. They have to match tags defined in the Unity project.
    /// </summary>
    public class Tags
    {
        public const string Enemy = "Enemy";
        public const string TargetTrigger = "TargetTrigger";
        public const string HeadTargetTrigger = "HeadTargetTrigger";
    }

    public class GameCenter
    {
        /// <summary>
        /// Leaderboard and achievement identifiers kept verbatim. Spacing and case are part of each
        /// string and must not be tidied.
        /// </summary>
        public class Leaderboards
        {
            public const string DistanceRun = "Distance_Run";
            public const string MonstersKilled = "Monsters_Killed";
            public const string MonstersKilledMachete = "Monsters_Killed_with_Machete";
            public const string RubiesCollected = "Rubies_Collected ";
        }

        public class Achievements
        {
            public const string Run10000 = "10000m_Run";
            public const string Run25000 = "25000m_Distance_Run";
            public const string Run50000 = "50000m_Distance_Run";
            public const string Run100000 = "100000m_Distance_Run";
            public const string MonstersKilled100 = "100_Monsters_Killed";
            public const string MonstersKilled1000 = "1000_Monsters_Killed";
            public const string MonstersKilledMachete10 = "10_Monsters_Killed_with_Machete";
            public const string MonstersKilledMachete50 = "50_Monsters_Killed_with_Machete";
            public const string MonstersKilledMachete100 = "100_Monsters_Killed_with_Machete";
            public const string ShotgunFound = "Shotgun_Found";
            public const string GrenadeLauncherFound = "Grenade_Launcher_Found";
        }
    }

    /// <summary>
    /// Analytics event names written as readable sentences. The nested enums list the choices tied
    /// to several of these events, and each is named after its event, such as StoreBuyParam for
    /// StoreBuy.
    /// </summary>
    public class Flurry
    {
        public const string PlayClick = "Play button in main menu clicked";
        public const string StoreClick = "Shop button in main menu clicked";
        public const string OptionsClick = "Options button in main menu clicked";
        public const string StatsClick = "Stats button in main menu clicked";
        public const string GameCenterClick = "GameCenter button in main menu clicked";
        public const string InAppClick = "InApp clicked";
        public const string Tutorial = "Tutorial";
        public const string WeaponFound = "Weapon Found";
        public const string DistanceRun = "Distance Run";
        public const string DeathStatistics = "Death Statistics";
        public const string StoreBuy = "Shop Buy";
        public const string StorePurchase = "Shop Purchase";

        /// <summary>
        /// This enum has nine members ordered differently from ReasonOfDeath's ten, so casting one
        /// to the other by number mismatches: 0 is Orc here but FallPit there.
        /// </summary>
        public enum DeathStatisticsCause
        {
            Orc,
            Werewolf,
            Zombie,
            Bat,
            Pit,
            Waterfall,
            Boulder,
            Threshold,
            Overhang
        }

        public enum DistanceRunParam
        {
            Replay,
            MainMenu,
            Appbackground
        }

        public enum InAppClickSourceParam
        {
            HUD,
            RubiesPlus,
            GetMoreRubies,
            Dialog
        }

        public enum StoreBuyParam
        {
            HealthPack,
            Handgun,
            Shotgun,
            Grenade
        }

        public enum StorePurchaseParam
        {
            RubiesN,
            Rubies5N,
            Rubies25N,
            RemoveAds
        }

        public enum TutorialParam
        {
            Started,
            Completed
        }

        public enum WeaponFoundParam
        {
            Shotgun,
            GrenadeLauncher
        }
    }

    /// <summary>
    /// Input to GetReasonOfDeath; each of the ten members has a case there.
    /// </summary>
    public enum ReasonOfDeath
    {
        FallPit,
        HitRock,
        HitTrolley,
        HitRockShed,
        HitWoodShed,
        HitGroundBarricades,
        HitWerewolf,
        HitBat,
        HitZombie,
        HitOrc
    }

    /// <summary>
    /// Static, so one god-mode flag is shared by the whole game; it starts as false.
    /// </summary>
    public static bool IsGodMode { get; set; }

    /// <summary>
    /// Returns false on every call.
    /// </summary>
    public static bool HighQuality
    {
        get
        {
            return false;
        }
    }

    public static string GetReasonOfDeath(ReasonOfDeath reason)
    {
        // The roll is drawn for every reason, though only the first five cases read it. A roll of
        // 1 or 2 picks the first or second message, and any other value, including 0, picks the
        // default one.
        int rnd = NGUITools.RandomRange(0, 2);

        switch (reason)
        {
            case ReasonOfDeath.FallPit:
                switch (rnd)
                {
                    case 1:
                        return "Avoid pits and ground holes!";
                    case 2:
                        return "You couldn't jump across\n the pit in time!";
                    default:
                        return "Oh... This pit is too deep!";
                }
            case ReasonOfDeath.HitRock:
                switch (rnd)
                {
                    case 1:
                        return "Avoid rocks and stones\n on your way!";
                    case 2:
                        return "Look sharp!";
                    default:
                        return "The rock is too hard!";
                }
            case ReasonOfDeath.HitTrolley:
                switch (rnd)
                {
                    case 1:
                        return "Avoid trolleys and carriages!";
                    case 2:
                        return "This trolley doesn't like you!";
                    default:
                        return "You couldn't run around\n the trolley!";
                }
            case ReasonOfDeath.HitRockShed:
                switch (rnd)
                {
                    case 1:
                        return "Avoid stones above your head!";
                    case 2:
                        return "Watch your head!";
                    default:
                        return "Be careful of the stone\n head barriers!";
                }
            case ReasonOfDeath.HitWoodShed:
                switch (rnd)
                {
                    case 1:
                        return "Avoid trees above your head!";
                    case 2:
                        return "Watch your head!";
                    default:
                        return "The tree is too narrow!";
                }
            // The remaining five causes each have a single fixed message.
            case ReasonOfDeath.HitGroundBarricades:
                return "Avoid ground barricades!";
            case ReasonOfDeath.HitWerewolf:
                return "Eaten by the Werewolf!";
            case ReasonOfDeath.HitBat:
                return "Bitten by the Bat!";
            case ReasonOfDeath.HitZombie:
                return "Infected by the Zombie!";
            case ReasonOfDeath.HitOrc:
                return "Slammed by the Orc!";
        }

        // Reached only for a value outside the ten named members, such as (ReasonOfDeath)42.
        return "Game Over";
    }

    /// <summary>
    /// int.MinValue marks the mask as not yet computed. Both this initializer and the comparison in
    /// the getter rely on LayerMask converting implicitly to and from int.
    /// </summary>
    private static LayerMask _solidLayerMask = int.MinValue;
    public static LayerMask SolidLayerMask
    {
        get
        {
            // NameToLayer returns -1 for an unknown name. In C# 1 << -1 equals 1 << 31, which is
            // int.MinValue itself, so a missing layer leaves the marker in place and the lookup
            // repeats on each access with the same result.
            if (_solidLayerMask == int.MinValue)
                _solidLayerMask = 1 << LayerMask.NameToLayer("Solid");
            return _solidLayerMask;
        }
    }

    /// <summary>
    /// Same lazy pattern as SolidLayerMask, for the "EnemyTarget" layer.
    /// </summary>
    private static LayerMask _enemyTargetLayerMask = int.MinValue;
    public static LayerMask EnemyTargetLayerMask
    {
        get
        {
            if (_enemyTargetLayerMask == int.MinValue)
                _enemyTargetLayerMask = 1 << LayerMask.NameToLayer("EnemyTarget");
            return _enemyTargetLayerMask;
        }
    }

    public static LayerMask SolidEnemyTargetLayerMask
    {
        // Bitwise OR of the two masks, matching either layer. For example, layers 8 and 9 give 256
        // | 512 = 768. Each read goes through both cached getters.
        get { return SolidLayerMask | EnemyTargetLayerMask; }
    }

    /// <summary>
    /// Same lazy pattern, for the "PlayerMob" layer.
    /// </summary>
    private static LayerMask _playerLayerMask = int.MinValue;
    public static LayerMask PlayerLayerMask
    {
        get
        {
            if (_playerLayerMask == int.MinValue)
                _playerLayerMask = 1 << LayerMask.NameToLayer("PlayerMob");
            return _playerLayerMask;
        }
    }
}
