/*
 * Static store for player options, progress, statistics and achievement flags, all backed by
 * PlayerPrefs. The static constructor runs Init once before any member is used, loading the cached
 * fields with defaults for missing keys. Cached properties update their field and write through to
 * PlayerPrefs on every set. Statistics and achievement properties have no field and read or write
 * PlayerPrefs directly. The Max* setters keep only higher values, and several members are
 * constants computed in their getters. Reset, ResetStatistic and ResetProgress each clear a
 * different subset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class OptionsStorage
{
    /// <summary>
    /// Multiplier applied when Tilt is read; Init sets it to 1.2 and it is never saved.
    /// </summary>
    static float _tiltModificator;
    static int _ruby;
    static float _tilt;
    static bool _tutorial;
    
    static int _bulletsCount;
    static float _bulletsDistance;
    static float _bulletsSize;
    static HUD.CrosshairType _crosshairType;
    static float _musicVolume;
    static float _soundVolume;
    static bool _isCustomCrosshair;
    static bool _godmode;
    static bool _deathmode;
    
    static int _bonusFreqLow;
    static int _bonusFreqHigh;
    
    static float _enemyMultiplier;
    static float _enemySpeedModifier;
    static float _zoneChangeDistance;
    static int _fullscreenAdsCallsCount;
    static int _bannerAdsCallsCount;

    /// <summary>
    /// Guarantees every cached field is loaded before the first getter or setter runs.
    /// </summary>
    static OptionsStorage()
    {
        Init();
    }

    /// <summary>
    /// Reads each cached key with its default, so a first launch gives music 0.8, sound 1.0,
    /// tutorial on, tilt 0.5 and 10 bullets. IsShowIntroMovie and IsCanShoot are not saved and
    /// reset every launch.
    /// </summary>
    static void Init()
    {
		_musicVolume = PlayerPrefs.GetFloat("MusicValue", 0.8f);
        _soundVolume = PlayerPrefs.GetFloat("SoundValue", 1.0f);
        // Stored as an int, and only 1 counts as true.
        _tutorial = PlayerPrefs.GetInt("Tutorial", 1) == 1;
        _tilt = PlayerPrefs.GetFloat("Tilt", 0.5f);
        _tiltModificator = 1.2f;
        _ruby = PlayerPrefs.GetInt("Ruby", 0);

        _bulletsCount = PlayerPrefs.GetInt("BulletsCount", 10);
        _bulletsDistance = PlayerPrefs.GetFloat("BulletsDistance", 2f);
        _bulletsSize = PlayerPrefs.GetFloat("BulletsSize", 1);
		_crosshairType = (HUD.CrosshairType)PlayerPrefs.GetInt("Crosshair", 0);
        // Convert.ToBoolean on an int treats any nonzero value as true.
        _isCustomCrosshair = Convert.ToBoolean(PlayerPrefs.GetInt("IsCustomCrosshair", 0));
        // No default is given, so a missing key reads as 0 and godmode starts off.
        _godmode = Convert.ToBoolean(PlayerPrefs.GetInt("Godmode"));
        
        _fullscreenAdsCallsCount = PlayerPrefs.GetInt("FullscreenAdsCallsCount", 0);
        _bannerAdsCallsCount = PlayerPrefs.GetInt("BannerAdsCallsCount", 0);

        IsShowIntroMovie = false;
        
        _zoneChangeDistance = PlayerPrefs.GetFloat("ZoneChangeDistance", 2000);

        IsCanShoot = true;
    }
	
	/// <summary>
	/// Callback that logs the achievement id and the success flag of a social-platform unlock
	/// report.
	/// </summary>
	static void ReportAchievementUnlock(UnityEngine.SocialPlatforms.IAchievement achievement, bool result)
    {
        Debug.Log(string.Format("{0} achievement unlockment: {1}", achievement.id, result));
    }
    
    /// <summary>
    /// Callback that logs the leaderboard id and the success flag of a score report.
    /// </summary>
    static void ReportLeaderboardScore(UnityEngine.SocialPlatforms.IScore score, bool result)
    {
        Debug.Log(string.Format("{0} scored: {1}", score.leaderboardID, result));
    }
    
    /// <summary>
    /// Restores only the five values the options menu shows, and only in memory. Saved PlayerPrefs
    /// values stay as they were until those setters write again. Tilt, rubies and statistics are
    /// untouched.
    /// </summary>
    public static void Reset()
    {
        _musicVolume = 0.8f;
        _soundVolume = 1.0f;
        _tutorial = true;
		_crosshairType = HUD.CrosshairType.Crosshair;
        _isCustomCrosshair = false;
    }

    /// <summary>
    /// Derived from the volume, so a music volume of 0 means music is disabled.
    /// </summary>
    public static bool IsMusicEnabled
    {
        get { return MusicVolume > 0.0f; }
    }

    /// <summary>
    /// Started and IsCanShoot are in-memory flags only; Init sets IsCanShoot to true.
    /// </summary>
    public static bool Started
    {
        get; set;
    }
    
    public static bool IsCanShoot
    {
        get; set;
    }

    public static float MusicVolume
    {
        get { return _musicVolume; }
        set
        {
            // Clamps before saving, so 1.3 is stored as 1 and -0.2 is stored as 0.
            _musicVolume = Mathf.Clamp01(value);
			PlayerPrefs.SetFloat("MusicValue", _musicVolume);
        }
    }
    
    /// <summary>
    /// Current ruby balance, saved on every set with no clamping.
    /// </summary>
    public static int Ruby
    {
        get { return _ruby; }
        set
        {
            _ruby = value;
            PlayerPrefs.SetInt("Ruby", value);
        }
    }

    public static bool IsSoundEnabled
    {
        get { return SoundVolume > 0.0f; }
    }

    public static float SoundVolume
    {
        get { return _soundVolume; }
        set
        {
            _soundVolume = Mathf.Clamp01(value);
			PlayerPrefs.SetFloat("SoundValue", _soundVolume);
        }
    }

    public static float Tilt
    {
        // Returns the stored value scaled by 1.2, so a stored 0.5 reads as 0.6. The setter stores
        // its argument unscaled, so writing back a value that was read scales it again.
        get { return _tilt * _tiltModificator; }
        set
        {
            _tilt = value;
            PlayerPrefs.SetFloat("Tilt", value);
        }
    }

    public static bool Tutorial
    {
        get { return _tutorial; }
        set
        {
            _tutorial = value;
            PlayerPrefs.SetInt("Tutorial", value ? 1 : 0);
        }
    }
    
    public static bool IsShowIntroMovie { get; set; }
    
    /// <summary>
    /// Constant target frame rate; there is nothing to store.
    /// </summary>
    public static int FPS
    {
        get { return 60; }
    }
    
    /// <summary>
    /// Marks a weapon as picked under a key built from the pickup's object name, such as "Picked_"
    /// plus that name.
    /// </summary>
    public static void SetPickedWeapon(WeaponPickup weapon)
    {
        PlayerPrefs.SetInt(string.Format("Picked_{0}",weapon.name), 1);
    }

    public static bool GetPickedWeapon(WeaponPickup weapon)
    {
        // A missing key reads as 0, so a weapon that was never picked returns false.
        return PlayerPrefs.GetInt(string.Format("Picked_{0}", weapon.name)) == 1;
    }

    public static bool GetPickedWeapon(string name)
    {
        // Same check by name, for callers that have no pickup instance.
        return PlayerPrefs.GetInt(string.Format("Picked_{0}", name)) == 1;
    }
    
    /// <summary>
    /// Filters CommonResources.Instance.AllWeapons in its own order, keeping only picked weapons.
    /// The result may be empty, and its capacity is sized to the full weapon count.
    /// </summary>
    public static IEnumerable<WeaponPickup> GetPickedWeapons()
    {
        var uiWeapons = new List<WeaponPickup>(CommonResources.Instance.AllWeapons.Count());
        
        foreach (var weapon in CommonResources.Instance.AllWeapons)
        {
            if (GetPickedWeapon(weapon))
            {
                uiWeapons.Add(weapon);
            }
        }
        
        return uiWeapons;
    }

    /// <summary>
    /// Round count for each weapon, keyed by the given string; GetRounds returns def when nothing
    /// has been saved.
    /// </summary>
    public static void SetRounds(string weapon, int count)
    {
        PlayerPrefs.SetInt(string.Format("RoundCount_{0}", weapon), count);
    }

    public static int GetRounds(string weapon, int def = 0)
    {
        return PlayerPrefs.GetInt(string.Format("RoundCount_{0}", weapon), def);
    }
    
    
        #region Achievements

    /// <summary>
    /// Each achievement flag is stored as 0 or 1 under its own key and is read fresh on every
    /// access.
    /// </summary>
    public static bool Run10000Unlocked
    {
        get { return Convert.ToBoolean(PlayerPrefs.GetInt("10000m_Run", 0)); }
        set { PlayerPrefs.SetInt("10000m_Run", Convert.ToInt32(value)); }
    }
    
    public static bool Run25000Unlocked
    {
        get { return Convert.ToBoolean(PlayerPrefs.GetInt("25000m_Distance_Run", 0)); }
        set { PlayerPrefs.SetInt("25000m_Distance_Run", Convert.ToInt32(value)); }
    }

    public static bool Run50000Unlocked
    {
        get { return Convert.ToBoolean(PlayerPrefs.GetInt("50000m_Distance_Run", 0)); }
        set { PlayerPrefs.SetInt("50000m_Distance_Run", Convert.ToInt32(value)); }
    }
    
    public static bool Run100000Unlocked
    {
        get { return Convert.ToBoolean(PlayerPrefs.GetInt("100000m_Distance_Run", 0)); }
        set { PlayerPrefs.SetInt("100000m_Distance_Run", Convert.ToInt32(value)); }
    }
    
    public static bool Kill100EnemyUnlocked
    {
        get { return Convert.ToBoolean(PlayerPrefs.GetInt("100_Monsters_Killed", 0)); }
        set { PlayerPrefs.SetInt("100_Monsters_Killed", Convert.ToInt32(value)); }
    }
    
    public static bool Kill10EnemyMacheteUnlocked
    {
        get { return Convert.ToBoolean(PlayerPrefs.GetInt("10_Monsters_Killed_with_Machete", 0)); }
        set { PlayerPrefs.SetInt("10_Monsters_Killed_with_Machete", Convert.ToInt32(value)); }
    }
    
    public static bool Kill50EnemyMacheteUnlocked
    {
        get { return Convert.ToBoolean(PlayerPrefs.GetInt("50_Monsters_Killed_with_Machete", 0)); }
        set { PlayerPrefs.SetInt("50_Monsters_Killed_with_Machete", Convert.ToInt32(value)); }
    }
    
    public static bool Kill100EnemyMacheteUnlocked
    {
        get { return Convert.ToBoolean(PlayerPrefs.GetInt("100_Monsters_Killed_with_Machete", 0)); }
        set { PlayerPrefs.SetInt("100_Monsters_Killed_with_Machete", Convert.ToInt32(value)); }
    }

    public static bool ShotgunFoundUnlocked
    {
        get { return Convert.ToBoolean(PlayerPrefs.GetInt("Shotgun_Found", 0)); }
        set { PlayerPrefs.SetInt("Shotgun_Found", Convert.ToInt32(value)); }
    }
    
    public static bool GrenadeLauncherFoundUnlocked
    {
        get { return Convert.ToBoolean(PlayerPrefs.GetInt("Grenade_Launcher_Found", 0)); }
        set { PlayerPrefs.SetInt("Grenade_Launcher_Found", Convert.ToInt32(value)); }
    }
    
    #endregion
    
    /// <summary>
    /// Constant distance thresholds: 2000 for the shotgun and 4000 for the grenade launcher.
    /// </summary>
    public static int ShotgunDistanceAvailability
    {
        get { return 2000; }
    }
    
    public static int GrenadeDistanceAvailability
    {
        get { return 4000; }
    }

    /// <summary>
    /// Enemy caps are not cached; a missing key gives 4 for mines and 5 for canyon.
    /// </summary>
    public static int MaxEnemiesMines
    { 
        get
        {
            return PlayerPrefs.GetInt("MaxEnemiesMines", 4);
        }
        set
        { 
            PlayerPrefs.SetInt("MaxEnemiesMines", value);
        }
    }
    public static int MaxEnemiesCanyon
    { 
        get
        {
            return PlayerPrefs.GetInt("MaxEnemiesCanyon", 5);
        }
        set
        { 
            PlayerPrefs.SetInt("MaxEnemiesCanyon", value);
        }
    }

    /// <summary>
    /// The bullet settings are cached and persisted like the volumes, but with no clamping.
    /// </summary>
    public static int BulletsCount
    {
        get { return _bulletsCount; }
        set
        {
            _bulletsCount = value;
            PlayerPrefs.SetInt("BulletsCount", value);
        }
    }

    public static float BulletsDistance
    {
        get { return _bulletsDistance; }
        set
        {
            _bulletsDistance = value;
			PlayerPrefs.SetFloat("BulletsDistance", value);
        }
    }

    public static float BulletsSize
    {
        get { return _bulletsSize; }
        set
        {
            _bulletsSize = value;
			PlayerPrefs.SetFloat("BulletsSize", value);
        }
    }

    public static HUD.CrosshairType CrosshairType
    {
        get { return _crosshairType; }
        set
        {
            _crosshairType = value;
            // Saved as the enum's int value; Init casts it back to the enum.
            PlayerPrefs.SetInt("Crosshair", (int)_crosshairType);
        }
    }

    /// <summary>
    /// The options menu sets this to true whenever a crosshair is chosen; Reset clears it.
    /// </summary>
    public static bool IsCustomCrosshair
    {
        get { return _isCustomCrosshair; }
        set
        {
            _isCustomCrosshair = value;
            PlayerPrefs.SetInt("IsCustomCrosshair", Convert.ToInt32(value));
        }
    }

    public static bool Godmode
    {
        get { return _godmode; }
        set
        {
            _godmode = value;
            PlayerPrefs.SetInt("Godmode", Convert.ToInt32(value));
        }
    }

    public static bool Deathmode
    {
        get { return _deathmode; }
        set
        {
            _deathmode = value;
            PlayerPrefs.SetInt("Deathmode", Convert.ToInt32(value));
        }
    }

    /// <summary>
    /// Returns a new {low, high} pair on each call; PickUp.GetBonusProbability draws its gap
    /// between bonuses from it.
    /// </summary>
    public static int[] BonusFreq
    {
        get { return new [] {1, 3}; }
    }
    
    public static float EnemyMultiplier
    {
        // Constant multiplier with no backing storage.
        get { return 10; }
    }

    public static float EnemySpeedModifier
    {
        // Grows by 0.05 per 1000 of Game.Distance, clamped to the range 0.5 to 0.8. A distance of
        // 4000 gives 0.7, and 6000 or more gives 0.8.
        get { return Mathf.Clamp(0.5f + Game.Distance / 1000 * 0.05f, 0.5f, 0.8f); }
    }
    
    public static float MaxDistance
    {
        get { return PlayerPrefs.GetFloat("Distance_Run", 0.0f); }
        set
        {
            // Keeps a high-water mark: with 1500 stored, setting 1200 is ignored and setting 1800
            // is saved. The next three properties follow the same rule.
            if (value > MaxDistance)
            {
                PlayerPrefs.SetFloat("Distance_Run", value);
            }
        }
    }
    
    public static int MaxEnemiesKilled
    {
        get { return PlayerPrefs.GetInt("Monsters_Killed", 0); }
        set
        {
            if (value > MaxEnemiesKilled)
            {
                PlayerPrefs.SetInt("Monsters_Killed", value);
            }
        }
    }

    public static int MaxEnemiesKilledMachete
    {
        get { return PlayerPrefs.GetInt("Monsters_Killed_with_Machete", 0); }
        set
        {
            if (value > MaxEnemiesKilledMachete)
            {
                PlayerPrefs.SetInt("Monsters_Killed_with_Machete", value);
            }
        }
    }

    public static int RubiesCollected
    {
        get { return PlayerPrefs.GetInt("Rubies_Collected ", 0); }
        set
        {
            if (value > RubiesCollected)
            {
                PlayerPrefs.SetInt("Rubies_Collected ", value);
            }
        }
    }
    
    /// <summary>
    /// Totals overwrite the stored value without comparing, so callers must add to the old value
    /// themselves.
    /// </summary>
    public static float TotalDistance
    {
      get { return PlayerPrefs.GetFloat("TotalDistance", 0.0f); }
      set
      {
          PlayerPrefs.SetFloat("TotalDistance", value);
      }
    }
    
    public static int TotalKills
    {
        get { return PlayerPrefs.GetInt("TotalKills", 0); }
        set
        {
            PlayerPrefs.SetInt("TotalKills", value);
        }
    }
    
    public static int TotalRuns
    {
        get { return PlayerPrefs.GetInt("TotalRuns", 0); }
        set
        {
            PlayerPrefs.SetInt("TotalRuns", value);
        }
    }

    public static int SaveAmountRubies
    {
        // Until this value is set, reads return Constants.SaveAmountRubies.
        get { return PlayerPrefs.GetInt("SaveAmountRubies", Constants.SaveAmountRubies); }
        set
        {
            PlayerPrefs.SetInt("SaveAmountRubies", value);
        }
    }
    
    public static int TotalRubiesCollected
    {
        get { return PlayerPrefs.GetInt("TotalRubiesCollected", 0); }
        set
        {
            PlayerPrefs.SetInt("TotalRubiesCollected", value);
        }
    }

    /// <summary>
    /// Ads default to shown. Only this setter calls PlayerPrefs.Save, so the choice is written to
    /// disk immediately.
    /// </summary>
    public static bool ShowAds
    {
        get { return PlayerPrefs.GetInt("AdsShow", 1) == 1; }
        set { PlayerPrefs.SetInt("AdsShow", value ? 1 : 0);
			PlayerPrefs.Save();}
    }

    public static float ZoneChangeDistance
    {
        get { return _zoneChangeDistance; }
        set
        {
            _zoneChangeDistance = value;
            PlayerPrefs.SetFloat("ZoneChangeDistance", value);
        }
    }
    
    /// <summary>
    /// The ad call counters are cached and saved on every change.
    /// </summary>
    public static int FullscreenAdsCallsCount
    {
        get { return _fullscreenAdsCallsCount; }
        set
        {
            _fullscreenAdsCallsCount = value;
            PlayerPrefs.SetInt("FullscreenAdsCallsCount", _fullscreenAdsCallsCount);
        }
    }
    
    public static int BannerAdsCallsCount
    {
        get { return _bannerAdsCallsCount; }
        set
        {
            _bannerAdsCallsCount = value;
            PlayerPrefs.SetInt("BannerAdsCallsCount", _bannerAdsCallsCount);
        }
    }

    /// <summary>
    /// Writes PlayerPrefs directly because the Max* setters can only raise values. Ruby is cleared
    /// through its property so the cached field clears too. Achievement flags and options are left
    /// unchanged.
    /// </summary>
    public static void ResetStatistic()
    {
        PlayerPrefs.SetFloat("Distance_Run", 0.0f);
        PlayerPrefs.SetInt("Monsters_Killed", 0);
        PlayerPrefs.SetInt("Monsters_Killed_with_Machete", 0);
        PlayerPrefs.SetInt("Rubies_Collected ", 0);
        PlayerPrefs.SetFloat("TotalDistance", 0.0f);
        PlayerPrefs.SetInt("TotalKills", 0);
        PlayerPrefs.SetInt("TotalRuns", 0);
        PlayerPrefs.SetInt("TotalRubiesCollected", 0);
        PlayerPrefs.SetInt("SaveAmountRubies", Constants.SaveAmountRubies);
        Ruby = 0;
    }

    public static void ResetProgress()
    {
        // Delegates to Reset, so only the five options are restored.
        Reset();
    }
}
