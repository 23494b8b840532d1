/*
 * Counts kills, spawns, weapon kills and dropped bombs per enemy type in two lazily created
 * MonoBehaviour singletons that survive scene loads: one for the mission and one global instance
 * that is loaded from and saved to CloudPrefsWrapper under keys with the suffix "g". Static entry
 * points such as StatsEnemyKilled and StatsEnemySpawned update both instances and then forward the
 * event to Achievements. Each kill or spawn of a type tagged as enemy or miniboss also bumps the
 * aggregate AIR_ENEMY or MINIBOSS slot and the ENEMY total. After a load, StatsRecalcEnemies
 * rebuilds those aggregates. Achievement checks and progress read these counters either as raw
 * counts or as kill percentages.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class Stats : MonoBehaviour 
{
    /// <summary>
    /// Category tags stored per enemy type in stats_enemy_type: SE_ENEMY and SE_MINIBOSS types feed
    /// the aggregate slots, while SE_NORMAL types are counted only in their own slot.
    /// </summary>
    private const int SE_ENEMY = 0;
    private const int SE_MINIBOSS = 1;
    private const int SE_NORMAL = 2;

    /// <summary>
    /// Number of trailing enemy-type slots that SaveStats, LoadStats and StatsRecalcEnemies skip;
    /// with 0 for weapons, every weapon slot is persisted.
    /// </summary>
    private const int MAX_NOT_SAVED_ENEMIES = 4;
    private const int MAX_NOT_SAVED_WEAPONS = 0;

    [System.NonSerialized]
    public static Stats s_level_stats_instance;
    [System.NonSerialized]
    public static Stats s_global_stats_instance;
    [System.NonSerialized]
    public static int[] s_stats_bomb_cnt = new int[(int)eEnemyType.COUNT];

    /// <summary>
    /// Indexed by eEnemyType; for SCORE, DISTANCE and COINS the slot holds the latest value copied
    /// in, not a count.
    /// </summary>
    public ObscuredInt[] stats_killed;
    public ObscuredInt[] stats_spawned;
    /// <summary>
    /// Indexed by eSpecialWeaponType; counts kills credited to each weapon.
    /// </summary>
    public ObscuredInt[] stats_killing_weapon;
    /// <summary>
    /// Category tag per enemy type, filled by ClearStats and never saved or loaded.
    /// </summary>
    public int[] stats_enemy_type;
    public int bombs_count;

    [System.NonSerialized]
    public static eSpecialWeaponType s_weapon_type = eSpecialWeaponType.SW_NONE;

    /// <summary>
    /// Inserted between the key prefix and the slot index, so global kills of type 3 are stored
    /// under "stats_killedg3"; it stays empty for the mission instance.
    /// </summary>
    private string m_save_state_sufix = string.Empty;
    public Stats()
    {
    }

    /// <summary>
    /// Creates the mission instance on first use, on a new GameObject kept across scene loads, with
    /// its arrays sized and cleared.
    /// </summary>
    public static Stats GetLevelStats()
    {
        if (Stats.s_level_stats_instance == null)
        {
            var stats_go = new GameObject("0_Stats_Mission");
            Stats.s_level_stats_instance = (Stats)stats_go.AddComponent(typeof(Stats));
            Stats.s_level_stats_instance.InitStatsArrays();
            DontDestroyOnLoad(stats_go);
        }

        return Stats.s_level_stats_instance;
    }

    /// <summary>
    /// Same lazy creation for the global instance, which also sets the "g" suffix and loads saved
    /// values; the suffix must be set before LoadStats because it forms the keys that are read.
    /// </summary>
    public static Stats GetGlobalStats()
    {
        if (Stats.s_global_stats_instance == null)
        {
            var stats_go = new GameObject("0_Stats_Global");
            Stats.s_global_stats_instance = (Stats)stats_go.AddComponent(typeof(Stats));
            Stats.s_global_stats_instance.InitStatsArrays();
            Stats.s_global_stats_instance.SetSaveStateSufix("g");
            Stats.s_global_stats_instance.LoadStats();
            DontDestroyOnLoad(stats_go);
        }

        return Stats.s_global_stats_instance;
    }

    /// <summary>
    /// Persists the global stats, then the achievement stats, then asks CloudPrefsWrapper to write
    /// to the device; does nothing while globals.s_tutorial is set.
    /// </summary>
    public static void SaveGlobalStats()
    {
        if (globals.s_tutorial)
            return;

        Stats.GetGlobalStats().SaveStats();
        Achievements.SaveStats();
        VelvoNia.Wrappers.CloudPrefsWrapper.SaveItemsOnDevice();
    }

    /// <summary>
    /// Sizes every array from the enum counts and clears them; GetLevelStats and GetGlobalStats
    /// call it right after AddComponent, before any counter is used.
    /// </summary>
    public virtual void InitStatsArrays()
    {
        this.stats_killed = new ObscuredInt[(int)eEnemyType.COUNT];
        this.stats_spawned = new ObscuredInt[(int)eEnemyType.COUNT];
        this.stats_killing_weapon = new ObscuredInt[(int)eSpecialWeaponType.SW_COUNT];
        this.stats_enemy_type = new int[(int)eEnemyType.COUNT];

        this.ClearStats();
    }

    /// <summary>
    /// Zeroes the counters and rebuilds the category table: every type starts as SE_NORMAL and the
    /// listed types are then retagged; the bomb count and the shared weapon type are reset as well.
    /// </summary>
    public virtual void ClearStats()
    {
        for (int i = 0; i < (int)eEnemyType.COUNT; i++)
        {
            this.stats_killed[i] = 0;
            this.stats_spawned[i] = 0;
            this.stats_enemy_type[i] = Stats.SE_NORMAL;
        }

        // ENEMY itself is tagged SE_ENEMY, the boss and boss-item types count as minibosses, and
        // the aircraft and bomber types count as ordinary enemies.
        this.stats_enemy_type[(int)eEnemyType.ENEMY] = Stats.SE_ENEMY;

        this.stats_enemy_type[(int)eEnemyType.BOSS] = Stats.SE_MINIBOSS;
        this.stats_enemy_type[(int)eEnemyType.BOSS_ITEM_1] = Stats.SE_MINIBOSS;
        this.stats_enemy_type[(int)eEnemyType.BOSS_ITEM_2] = Stats.SE_MINIBOSS;
        this.stats_enemy_type[(int)eEnemyType.BOSS_ITEM_3] = Stats.SE_MINIBOSS;
        this.stats_enemy_type[(int)eEnemyType.BOSS_ITEM_4] = Stats.SE_MINIBOSS;
        this.stats_enemy_type[(int)eEnemyType.BOSS_ITEM_5] = Stats.SE_MINIBOSS;

        this.stats_enemy_type[(int)eEnemyType.AIRPLANE] = Stats.SE_ENEMY;
        this.stats_enemy_type[(int)eEnemyType.AIRSHIP] = Stats.SE_ENEMY;
        this.stats_enemy_type[(int)eEnemyType.UFO] = Stats.SE_ENEMY;
        this.stats_enemy_type[(int)eEnemyType.MISSION_AIRPLANE_1] = Stats.SE_ENEMY;

        this.stats_enemy_type[(int)eEnemyType.BOMBER] = Stats.SE_ENEMY;

        for (int i = 0; i < (int)eSpecialWeaponType.SW_COUNT; i++)
            this.stats_killing_weapon[i] = 0;

        this.bombs_count = 0;
        Stats.s_weapon_type = eSpecialWeaponType.SW_NONE;
    }

    public virtual void SetSaveStateSufix(string _sufix)
    {
        this.m_save_state_sufix = _sufix;
    }

    /// <summary>
    /// Alias for StatsEnemyKilled.
    /// </summary>
    public static void AddStats(eEnemyType _enemy_type)
    {
        Stats.StatsEnemyKilled(_enemy_type);
    }

    /// <summary>
    /// Records a kill, or a new score, distance or coin value, in both instances and then notifies
    /// Achievements.
    /// </summary>
    public static void StatsEnemyKilled(eEnemyType _enemy_type)
    {

        // Requests a score refresh for every type except SCORE, DISTANCE and COINS, and also for
        // DISTANCE while the playing event achievement tracks distance.
        if ((_enemy_type != eEnemyType.SCORE && _enemy_type != eEnemyType.DISTANCE && _enemy_type != eEnemyType.COINS) || (_enemy_type == eEnemyType.DISTANCE && Achievements.s_event_playing && Achievements.s_event_playing.enemy_type == eEnemyType.DISTANCE))
            player_controller.s_score_need_update = true;

        Stats.GetLevelStats().StatsEnemyKilledInternal(_enemy_type);
        Stats.GetGlobalStats().StatsEnemyKilledInternal(_enemy_type);
        Achievements.StatsEnemyKilled(_enemy_type);
    }

    public virtual void StatsEnemyKilledInternal(eEnemyType _enemy_type)
    {
        // SCORE, DISTANCE and COINS overwrite their slot with the current global value, while all
        // other types count one kill.
        if (_enemy_type == eEnemyType.SCORE)
            this.stats_killed[(int)_enemy_type] = globals.s_player_score;
        else if (_enemy_type == eEnemyType.DISTANCE)
            this.stats_killed[(int)_enemy_type] = globals.s_traveled_distance;
        else if (_enemy_type == eEnemyType.COINS)
            this.stats_killed[(int)_enemy_type] = PlayerInventory.s_game_collected_coins;
        else
            this.stats_killed[(int)_enemy_type]++;

        // For enemy or miniboss types, the kill is also added to MINIBOSS or AIR_ENEMY and to the
        // ENEMY total. It is credited to time warp when that flag is set in
        // PlayerSpecialWeapon.s_special_weapons_flags, and to s_weapon_type when one is set.
        if (this.stats_enemy_type[(int)_enemy_type] == Stats.SE_MINIBOSS || this.stats_enemy_type[(int)_enemy_type] == Stats.SE_ENEMY)
        {
            if (this.stats_enemy_type[(int)_enemy_type] == Stats.SE_MINIBOSS)
                this.stats_killed[(int)eEnemyType.MINIBOSS]++;
            else
                this.stats_killed[(int)eEnemyType.AIR_ENEMY]++;

            if ((PlayerSpecialWeapon.s_special_weapons_flags & PlayerSpecialWeapon.SW_FLAG_TIMEWARP) != 0)
                this.stats_killing_weapon[(int)eSpecialWeaponType.SW_TIMEWARP]++;

            this.stats_killed[(int)eEnemyType.ENEMY]++;

            if (Stats.s_weapon_type != eSpecialWeaponType.SW_NONE)
                this.stats_killing_weapon[(int)Stats.s_weapon_type]++;
        }
    }

    /// <summary>
    /// Records a spawn in both instances, then notifies Achievements.
    /// </summary>
    public static void StatsEnemySpawned(eEnemyType _enemy_type)
    {
        Stats.GetLevelStats().StatsEnemySpawnedInternal(_enemy_type);
        Stats.GetGlobalStats().StatsEnemySpawnedInternal(_enemy_type);
        Achievements.StatsEnemySpawned(_enemy_type);
    }

    public virtual void StatsEnemySpawnedInternal(eEnemyType _enemy_type)
    {
        // Mirrors the kill bookkeeping: the type's own slot always counts, and tagged types also
        // count in MINIBOSS or AIR_ENEMY and in ENEMY, so kill percentages divide matching totals.
        this.stats_spawned[(int)_enemy_type]++;
        if (this.stats_enemy_type[(int)_enemy_type] == Stats.SE_MINIBOSS || this.stats_enemy_type[(int)_enemy_type] == Stats.SE_ENEMY)
        {
            if (this.stats_enemy_type[(int)_enemy_type] == Stats.SE_MINIBOSS)
                this.stats_spawned[(int)eEnemyType.MINIBOSS]++;
            else
                this.stats_spawned[(int)eEnemyType.AIR_ENEMY]++;

            this.stats_spawned[(int)eEnemyType.ENEMY]++;
        }
    }

    /// <summary>
    /// Bomb drops are counted in both instances without going through Achievements.
    /// </summary>
    public static void StatsBombDropped()
    {
        Stats.GetLevelStats().bombs_count++;
        Stats.GetGlobalStats().bombs_count++;
    }

    public virtual int GetKillPercentage()
    {
        return this.GetKillPercentage(eEnemyType.ENEMY);
    }

    /// <summary>
    /// Integer percentage of spawned enemies that were killed, clamped to 0..100, or 0 when nothing
    /// spawned; for example, 7 killed of 9 spawned gives 700 / 9 = 77.
    /// </summary>
    public virtual int GetKillPercentage(eEnemyType _enemy_type)
    {
        return this.stats_spawned[(int)_enemy_type] == 0 ? 0 : Mathf.Clamp(((100 * this.stats_killed[(int)_enemy_type]) / (int)this.stats_spawned[(int)_enemy_type]), 0, 100);
    }

    /// <summary>
    /// Returns the kill slot, which for SCORE, DISTANCE and COINS is the stored value rather than a
    /// count.
    /// </summary>
    public virtual int GetValue(eEnemyType _enemy_type)
    {
        return this.stats_killed[(int)_enemy_type];
    }

    /// <summary>
    /// Writes kills and spawns for slots 0 to COUNT-5, every weapon slot and the bomb count, each
    /// under prefix + suffix + index.
    /// </summary>
    public virtual void SaveStats()
    {
        for (int i = 0; i < (int)eEnemyType.COUNT - Stats.MAX_NOT_SAVED_ENEMIES; i++)
        {
            VelvoNia.Wrappers.CloudPrefsWrapper.SetInt("stats_killed" + this.m_save_state_sufix + i.ToString(), (int)this.stats_killed[i]);
            VelvoNia.Wrappers.CloudPrefsWrapper.SetInt("stats_spawned" + this.m_save_state_sufix + i.ToString(), (int)this.stats_spawned[i]);
        }

        for (int i = 0; i < (int)eSpecialWeaponType.SW_COUNT - Stats.MAX_NOT_SAVED_WEAPONS; i++)
            VelvoNia.Wrappers.CloudPrefsWrapper.SetInt("stats_weapon" + this.m_save_state_sufix + i.ToString(), (int)this.stats_killing_weapon[i]);

        VelvoNia.Wrappers.CloudPrefsWrapper.SetInt("stats_bombs" + this.m_save_state_sufix, this.bombs_count);
    }

    /// <summary>
    /// Reads the same keys as SaveStats, defaulting to 0, then rebuilds the aggregate slots from
    /// the loaded per-type values.
    /// </summary>
    public virtual void LoadStats()
    {
        for (int i = 0; i < (int)eEnemyType.COUNT - Stats.MAX_NOT_SAVED_ENEMIES; i++)
        {
            this.stats_killed[i] = VelvoNia.Wrappers.CloudPrefsWrapper.GetInt("stats_killed" + this.m_save_state_sufix + i.ToString(), 0);
            this.stats_spawned[i] = VelvoNia.Wrappers.CloudPrefsWrapper.GetInt("stats_spawned" + this.m_save_state_sufix + i.ToString(), 0);
        }

        for (int i = 0; i < (int)eSpecialWeaponType.SW_COUNT - Stats.MAX_NOT_SAVED_WEAPONS; i++)
            this.stats_killing_weapon[i] = VelvoNia.Wrappers.CloudPrefsWrapper.GetInt("stats_weapon" + this.m_save_state_sufix + i.ToString(), 0);

        this.bombs_count = VelvoNia.Wrappers.CloudPrefsWrapper.GetInt("stats_bombs" + this.m_save_state_sufix, 0);

        this.StatsRecalcEnemies();
    }

    // call AFTER rading from file
    public virtual void StatsRecalcEnemies()
    {
        // Resets the aggregates and re-sums them over the persisted slots by category, then sets
        // ENEMY to MINIBOSS + AIR_ENEMY; for example, two enemy types with 3 and 4 kills and one
        // miniboss with 1 kill give AIR_ENEMY 7, MINIBOSS 1 and ENEMY 8.
        this.stats_killed[(int)eEnemyType.MINIBOSS] = 0;
        this.stats_killed[(int)eEnemyType.AIR_ENEMY] = 0;

        this.stats_spawned[(int)eEnemyType.MINIBOSS] = 0;
        this.stats_spawned[(int)eEnemyType.AIR_ENEMY] = 0;
        for (int i = 0; i < (int)eEnemyType.COUNT - Stats.MAX_NOT_SAVED_ENEMIES; i++)
        {
            if (this.stats_enemy_type[i] == Stats.SE_ENEMY)
            {
                this.stats_killed[(int)eEnemyType.AIR_ENEMY] += (int)this.stats_killed[i];
                this.stats_spawned[(int)eEnemyType.AIR_ENEMY] += (int)this.stats_spawned[i];
            }
            else if (this.stats_enemy_type[i] == Stats.SE_MINIBOSS)
            {
                this.stats_killed[(int)eEnemyType.MINIBOSS] += (int)this.stats_killed[i];
                this.stats_spawned[(int)eEnemyType.MINIBOSS] += (int)this.stats_spawned[i];
            }
        }

        this.stats_killed[(int)eEnemyType.ENEMY] = this.stats_killed[(int)eEnemyType.MINIBOSS] + this.stats_killed[(int)eEnemyType.AIR_ENEMY];
        this.stats_spawned[(int)eEnemyType.ENEMY] = this.stats_spawned[(int)eEnemyType.MINIBOSS] + this.stats_spawned[(int)eEnemyType.AIR_ENEMY];
    }

    /// <summary>
    /// Weapon achievements compare the weapon's kill count with all enemies spawned, while other
    /// achievements compare kills and spawns of their own enemy type.
    /// </summary>
    public virtual void CheckAchievement(Achievement ach, bool _calc_percentage)
    {
       if (ach.weapon_type != eSpecialWeaponType.SW_NONE)
            ach.CheckAchievement(this.stats_killing_weapon[(int)ach.weapon_type], this.stats_spawned[(int)eEnemyType.ENEMY]);
       else
            ach.CheckAchievement(this.stats_killed[(int)ach.enemy_type], this.stats_spawned[(int)ach.enemy_type]);
    }

    /// <summary>
    /// True only for AC_NORMAL achievements on the given type whose kills plus the s_stats_bomb_cnt
    /// entry reach the condition count; for example, 18 kills plus 2 meets a count of 20.
    /// </summary>
    public virtual bool CheckAchievementForBomb(Achievement ach, eEnemyType _enemy_type)
    {
        if (ach.calc_type == eAchievementCalcType.AC_NORMAL && ach.enemy_type == _enemy_type && this.stats_killed[(int)ach.enemy_type] + Stats.s_stats_bomb_cnt[(int)ach.enemy_type] >= ach.GetConditionCount())
            return true;

        return false;
    }

    public virtual int GetAchievementProgress(Achievement ach)
    {
        int progress = 0;

        // Weapon-based achievements that are not events measure weapon kills, while event
        // achievements and all others measure kills of their enemy type.
        if (ach.weapon_type != eSpecialWeaponType.SW_NONE && ach.achievement_type != eAchievementType.AT_EVENT)
        {
            // AC_NORMAL and AC_MAX report the raw count, and AC_PERCENTAGE reports weapon kills as
            // a clamped percentage of all enemies spawned; progress stays 0 when none have spawned
            // or for any other calc type.
            if (ach.calc_type == eAchievementCalcType.AC_NORMAL || ach.calc_type == eAchievementCalcType.AC_MAX)
                progress = (int)this.stats_killing_weapon[(int)ach.weapon_type];
            else if (ach.calc_type == eAchievementCalcType.AC_PERCENTAGE && this.stats_spawned[(int)eEnemyType.ENEMY] != 0)
                progress = Mathf.Clamp(((100 * this.stats_killing_weapon[(int)ach.weapon_type]) / (int)this.stats_spawned[(int)eEnemyType.ENEMY]), 0, 100);
        }
        else
        {
            // Same rules applied to the achievement's enemy type; for example, 5 killed of 20
            // spawned gives 25.
            if (ach.calc_type == eAchievementCalcType.AC_NORMAL || ach.calc_type == eAchievementCalcType.AC_MAX)
                progress = (int)this.stats_killed[(int)ach.enemy_type];
            else if (ach.calc_type == eAchievementCalcType.AC_PERCENTAGE && this.stats_spawned[(int)ach.enemy_type] != 0)
                progress = Mathf.Clamp(((100 * this.stats_killed[(int)ach.enemy_type]) / (int)this.stats_spawned[(int)ach.enemy_type]), 0, 100);
        }

        return progress;
    }

    /// <summary>
    /// Fetching the global instance first creates and loads it if needed, because its suffix forms
    /// the key names.
    /// </summary>
    public static void ClearSavedData()
    {
        // Deletes the keys the global stats save under (SaveStats, with their "g" suffix).
        string sufix = Stats.GetGlobalStats().m_save_state_sufix;
        for (int i = 1; i < (int)eEnemyType.COUNT - Stats.MAX_NOT_SAVED_ENEMIES; i++)
        {
            VelvoNia.Wrappers.CloudPrefsWrapper.DeleteKey("stats_killed" + sufix + i.ToString());
            VelvoNia.Wrappers.CloudPrefsWrapper.DeleteKey("stats_spawned" + sufix + i.ToString());
        }

        for (int i = 0; i < (int)eSpecialWeaponType.SW_COUNT - Stats.MAX_NOT_SAVED_WEAPONS; i++)
            VelvoNia.Wrappers.CloudPrefsWrapper.DeleteKey("stats_weapon" + sufix + i.ToString());

        VelvoNia.Wrappers.CloudPrefsWrapper.DeleteKey("stats_bombs" + sufix);
    }
}
