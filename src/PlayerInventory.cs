/*
 * Keeps the player's currencies, XP rank, energy, weapons, ammo, revives and daily-reward streak,
 * mostly as static state behind a single scene instance. Balances live in static anti-cheat
 * ObscuredInt and ObscuredFloat fields; most are written to CloudPrefsWrapper as they change,
 * while weapons, ammo and coins are also saved in bulk by SaveState. Tuning values come from
 * GameDataWrapper in UpdateFromGameData, and UploadGameData writes them back under the same keys.
 * A coroutine refills energy from wall-clock time. When cloud data reloads, CloudPrefsReloaded
 * reloads this state and the related stats, achievements and menus.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using VelvoNia;
using VelvoNia.Objects;
using VelvoNia.Wrappers;
using UnityEngine.Advertisements;
using System;
using System.Collections;

[System.Serializable]
public class PlayerInventory : MonoBehaviour
{
	[System.NonSerialized]
	public static PlayerInventory s_instance;
	public PlayerSpecialWeapon[] m_weapons_all;
	public AmmoInfo[] ammo_info_list;
	public Texture coin_texture;
	public Texture gem_texture;
	public Texture video_ad_texture;
	
	/// <summary>
	/// Static initializers run in textual order, so these defaults must stay above the s_ fields
	/// that copy them.
	/// </summary>
	[System.NonSerialized]
	private static ObscuredInt default_coins = 2000;
	[System.NonSerialized]
	private static ObscuredInt default_gems = 5;
	[System.NonSerialized]
	private static ObscuredFloat default_xp = 1.0f;
	[System.NonSerialized]
	private static ObscuredFloat default_score_mp = 1.0f;
	[System.NonSerialized]
	private static ObscuredInt default_event_points;
	[System.NonSerialized]
	private static ObscuredInt s_coins = default_coins;
	[System.NonSerialized]
	private static ObscuredInt s_gems = default_gems;
	[System.NonSerialized]
	private static ObscuredFloat s_xp = default_xp;
	[System.NonSerialized]
	private static ObscuredFloat s_score_mp = default_score_mp;
	[System.NonSerialized]
	private static ObscuredInt s_max_energy = 20;
	/// <summary>
	/// Starts full: it copies s_max_energy (20) because that field is declared just above.
	/// </summary>
	[System.NonSerialized]
	private static ObscuredInt s_energy = s_max_energy;
	[System.NonSerialized]
	private static ObscuredInt s_event_points = default_event_points;
	
	/// <summary>
	/// XP needed to pass through rank r is offset + mp·r: with these defaults, rank 1 costs 80 and
	/// rank 2 costs 200.
	/// </summary>
	[System.NonSerialized]
	public static float s_xp_progress_calc_offset = -40.0f;
	[System.NonSerialized]
	public static float s_xp_progress_calc_mp = 120;
	[System.NonSerialized]
	public static int s_daily_reward_day;
	/// <summary>
	/// Used by CalcScoreMPFromRank as offset + rank·mp, clamped to [1, s_score_mp_max]: rank 7
	/// gives 7 with these defaults.
	/// </summary>
	[System.NonSerialized]
	public static float s_score_mp_calc_offset;
	[System.NonSerialized]
	public static float s_score_mp_calc_mp = 1.0f;
	[System.NonSerialized]
	public static float s_score_mp_max = 100.0f;
	/// <summary>
	/// Every Nth rank adds the paired amount to max energy. The special pair wins when both divide
	/// the rank. Repeat values are divisors, so they must not be zero.
	/// </summary>
	[System.NonSerialized]
	public static int s_rank_reward_max_energy_repeat = 3;
	[System.NonSerialized]
	public static int s_rank_reward_max_energy_amount = 1;
	[System.NonSerialized]
	public static int s_rank_reward_max_energy_special_repeat = 30;
	[System.NonSerialized]
	public static int s_rank_reward_max_energy_special_amount = 5;
	[System.NonSerialized]
	public static int s_rank_reward_gem_repeat = 1;
	[System.NonSerialized]
	public static int s_rank_reward_gem_inc_after = 10;
	[System.NonSerialized]
	private static float s_energy_step_minutes = 10;
	[System.NonSerialized]
	public static int s_game_start_coins;
	[System.NonSerialized]
	public static int s_game_start_gems;
	[System.NonSerialized]
	public static int s_game_collected_coins;
	[System.NonSerialized]
	public static int s_game_collected_gems;
	[System.NonSerialized]
	public static int s_revive_ix;
	[System.NonSerialized]
	public static ObscuredFloat max_rank_number = 20;
	/// <summary>
	/// Seconds until the next energy unit, 600 at start, recomputed each second by
	/// UpdateEnergyByTimeCR.
	/// </summary>
	[System.NonSerialized]
	public static float s_energy_wait_seconds = s_energy_step_minutes * 60;
	[System.NonSerialized]
	public static DateTime s_energy_last_save_date_time;
	
	/// <summary>
	/// Registers the singleton used by the static helpers. It collects every PlayerSpecialWeapon
	/// under the root object. GetComponentsInChildren without includeInactive returns only active
	/// components.
	/// </summary>
	public virtual void Awake() {
		s_instance = this;
		Reward.LoadPersistentRewardsState();
		m_weapons_all = transform.root.gameObject.GetComponentsInChildren<PlayerSpecialWeapon>();
	}
	public virtual void Start() {
		CloudPrefsWrapper.CloudDataReloaded += CloudPrefsReloaded;
	}
	public virtual void OnDestroy() {
		CloudPrefsWrapper.CloudDataReloaded -= CloudPrefsReloaded;
	}
	/// <summary>
	/// Each weapon is matched to a game-data item by its weapon_type name, and every tuning key is
	/// read with its current value as the fallback. LoadState runs only after the main menu is
	/// initialized and outside the tutorial. The max-upgrade override runs last, so it replaces
	/// whatever LoadState restored.
	/// </summary>
	public virtual void UpdateFromGameData() {
		for (int ix = 0; ix < m_weapons_all.Length; ix++)
			if (m_weapons_all[ix])
			{
				GameDataItem item = GameDataWrapper.GetItem(m_weapons_all[ix].weapon_type.ToString());
				if (item != null) m_weapons_all[ix].Deserialize(item);
			}		
		s_xp_progress_calc_offset = GameDataWrapper.DeserializeKey("s_xp_progress_calc_offset", s_xp_progress_calc_offset);
		s_xp_progress_calc_mp = GameDataWrapper.DeserializeKey("s_xp_progress_calc_mp", s_xp_progress_calc_mp);
		s_score_mp_calc_offset = GameDataWrapper.DeserializeKey("s_score_mp_calc_offset", s_score_mp_calc_offset);
		s_score_mp_calc_mp = GameDataWrapper.DeserializeKey("s_score_mp_calc_mp", s_score_mp_calc_mp);
		s_score_mp_max = GameDataWrapper.DeserializeKey("s_score_mp_max", s_score_mp_max);
		s_rank_reward_max_energy_repeat = GameDataWrapper.DeserializeKey("s_rank_reward_max_energy_repeat", s_rank_reward_max_energy_repeat);
		s_rank_reward_max_energy_amount = GameDataWrapper.DeserializeKey("s_rank_reward_max_energy_amount", s_rank_reward_max_energy_amount);
		s_rank_reward_max_energy_special_repeat = GameDataWrapper.DeserializeKey("s_rank_reward_max_energy_special_repeat", s_rank_reward_max_energy_special_repeat);
		s_rank_reward_max_energy_special_amount = GameDataWrapper.DeserializeKey("s_rank_reward_max_energy_special_amount", s_rank_reward_max_energy_special_amount);
		s_rank_reward_gem_repeat = GameDataWrapper.DeserializeKey("s_rank_reward_gem_repeat", s_rank_reward_gem_repeat);
		s_rank_reward_gem_inc_after = GameDataWrapper.DeserializeKey("s_rank_reward_gem_inc_after", s_rank_reward_gem_inc_after);
		s_energy_step_minutes = GameDataWrapper.DeserializeKey("s_energy_step_minutes", s_energy_step_minutes);
		
		UpdateScoreMP();
		
		if (gui_main_menu.s_initialized && !globals.s_tutorial) LoadState();
		if (globals.s_max_weapons_upgrade)
		{
	    	SetMaxWeaponsUpgrade();
	    	SetMaxWeaponsAmmo();
		}		
	}
	/// <summary>
	/// Mirrors UpdateFromGameData. The key strings here must match the ones read there, or uploaded
	/// values will not be found.
	/// </summary>
	public virtual void UploadGameData() {
		for (int ix = 0; ix < m_weapons_all.Length; ix++) if (m_weapons_all[ix]) GameDataWrapper.SaveItem("PlayerInventory_Android", m_weapons_all[ix].Serialize());		
		GameDataWrapper.SaveItem("PlayerInventory_Android", GameDataWrapper.CreateGameDataItem("s_xp_progress_calc_offset", s_xp_progress_calc_offset));
		GameDataWrapper.SaveItem("PlayerInventory_Android", GameDataWrapper.CreateGameDataItem("s_xp_progress_calc_mp", s_xp_progress_calc_mp));
		GameDataWrapper.SaveItem("PlayerInventory_Android", GameDataWrapper.CreateGameDataItem("s_score_mp_calc_offset", s_score_mp_calc_offset));
		GameDataWrapper.SaveItem("PlayerInventory_Android", GameDataWrapper.CreateGameDataItem("s_score_mp_calc_mp", s_score_mp_calc_mp));
		GameDataWrapper.SaveItem("PlayerInventory_Android", GameDataWrapper.CreateGameDataItem("s_score_mp_max", s_score_mp_max));
		GameDataWrapper.SaveItem("PlayerInventory_Android", GameDataWrapper.CreateGameDataItem("s_rank_reward_max_energy_repeat", s_rank_reward_max_energy_repeat));
		GameDataWrapper.SaveItem("PlayerInventory_Android", GameDataWrapper.CreateGameDataItem("s_rank_reward_max_energy_amount", s_rank_reward_max_energy_amount));
		GameDataWrapper.SaveItem("PlayerInventory_Android", GameDataWrapper.CreateGameDataItem("s_rank_reward_max_energy_special_repeat", s_rank_reward_max_energy_special_repeat));
		GameDataWrapper.SaveItem("PlayerInventory_Android", GameDataWrapper.CreateGameDataItem("s_rank_reward_max_energy_special_amount", s_rank_reward_max_energy_special_amount));
		GameDataWrapper.SaveItem("PlayerInventory_Android", GameDataWrapper.CreateGameDataItem("s_rank_reward_gem_repeat", s_rank_reward_gem_repeat));
		GameDataWrapper.SaveItem("PlayerInventory_Android", GameDataWrapper.CreateGameDataItem("s_rank_reward_gem_inc_after", s_rank_reward_gem_inc_after));
		GameDataWrapper.SaveItem("PlayerInventory_Android", GameDataWrapper.CreateGameDataItem("s_energy_step_minutes", s_energy_step_minutes));		
	}
	public virtual void SetMaxWeaponsUpgrade() {
		for (int ix = 0; ix < m_weapons_all.Length; ix++) m_weapons_all[ix].upgrade = m_weapons_all[ix].max_upgrade;
	}
	public virtual void SetMaxWeaponsAmmo() {
		if (ammo_info_list != null)
		{
			for (int ix = 0; ix < ammo_info_list.Length; ix++) ammo_info_list[ix].ammo = ammo_info_list[ix].max_ammo;
		}
	}
	/// <summary>
	/// Persists only weapons, ammo and coins. Gems, energy, max energy and event points are written
	/// as they change, and XP by SaveXP.
	/// </summary>
	public virtual void SaveState() {
		for (int ix = 0; ix < m_weapons_all.Length; ix++) m_weapons_all[ix].SaveState();
		
		if (ammo_info_list != null)
		{
			for (int ix = 0; ix < ammo_info_list.Length; ix++) ammo_info_list[ix].SaveState();
		}	
		SaveCoins();
	}
	/// <summary>
	/// LoadEnergy runs before LoadMaxEnergy, so a missing energy key falls back to the max energy
	/// already held in memory.
	/// </summary>
	public virtual void LoadState() {
		for (int ix = 0; ix < m_weapons_all.Length; ix++) m_weapons_all[ix].LoadState();
		
		if (ammo_info_list != null)
		{
			for (int ix = 0; ix < ammo_info_list.Length; ix++) ammo_info_list[ix].LoadState();
		}	
		LoadCoins();
		LoadEnergy();
		LoadMaxEnergy();
		LoadXP();
		LoadGems();
		LoadEventPoints();
		UpdateScoreMP();
	}
	/// <summary>
	/// Removes only the coin and gem keys before flushing to the device. The in-memory balances
	/// stay as they are until the next load.
	/// </summary>
	public virtual void ClearSavedState() {
		for (int ix = 0; ix < m_weapons_all.Length; ix++) m_weapons_all[ix].ClearSavedState();
		
		if (ammo_info_list != null)
		{
			for (int ix = 0; ix < ammo_info_list.Length; ix++) ammo_info_list[ix].ClearSavedState();
		}
		CloudPrefsWrapper.DeleteKey("player_coins");
		CloudPrefsWrapper.DeleteKey("player_gems");
		
		CloudPrefsWrapper.SaveItemsOnDevice();
	}	
	/// <summary>
	/// Returns the first entry in m_weapons_all order that matches both type and slot, or null if
	/// none does.
	/// </summary>
	public virtual PlayerSpecialWeapon GetWeapon(eSpecialWeaponType _weapon_type, eWeaponSlotType _slot_type) {
		if (m_weapons_all == null) return null;
		
		for (int ix = 0; ix < m_weapons_all.Length; ix++)
		{
			PlayerSpecialWeapon weapon = m_weapons_all[ix];
			if (weapon && weapon.slot_type == _slot_type && weapon.weapon_type == _weapon_type) return weapon;
		}
		return null;
	}
	/// <summary>
	/// Matches on type alone, so with several slots of one type the earliest entry wins.
	/// </summary>
	public virtual PlayerSpecialWeapon GetWeapon(eSpecialWeaponType _weapon_type) {
		if (m_weapons_all == null) return null;
		
		for (int ix = 0; ix < m_weapons_all.Length; ix++)
		{
			PlayerSpecialWeapon weapon = m_weapons_all[ix];
			if (weapon && weapon.weapon_type == _weapon_type) return weapon;
		}
		return null;
	}	
	public virtual void DeactivateAllWeapons() {
		if (m_weapons_all == null) return;
		
		for (int ix = 0; ix < m_weapons_all.Length; ix++) if (m_weapons_all[ix]) m_weapons_all[ix].DeactivateWeapon();
	}	
	/// <summary>
	/// Leaves every weapon of the excepted type active and deactivates all others.
	/// </summary>
	public virtual void DeactivateAllWeaponsExcept(eSpecialWeaponType _weapon_type_except) {
		if (m_weapons_all == null) return;
		
		for (int ix = 0; ix < m_weapons_all.Length; ix++) if (m_weapons_all[ix] && m_weapons_all[ix].weapon_type != _weapon_type_except) m_weapons_all[ix].DeactivateWeapon();
	}	

	public static void SaveCoins() {
		CloudPrefsWrapper.SetInt("player_coins", s_coins);
	}
	/// <summary>
	/// A stored negative balance is raised to 0. A missing key gives default_coins (2000).
	/// </summary>
	public static void LoadCoins() {
		s_coins = Mathf.Max(0, CloudPrefsWrapper.GetInt("player_coins", default_coins));
	}	
	/// <summary>
	/// Changes memory only, flooring the balance at 0: 50 coins plus −80 gives 0. Call AddCoins or
	/// SaveCoins to persist.
	/// </summary>
	public static void AddCoinsInGame(int _add_coins) {
		s_coins = Mathf.Max(GetCoins() + _add_coins, 0);
	}		
	public static void AddCoins(int _add_coins) {
		AddCoinsInGame(_add_coins);
		SaveCoins();
	}
	public static int GetCoins() {
		return s_coins;
	}
	/// <summary>
	/// Unlike LoadCoins, the stored value is taken without a floor at 0.
	/// </summary>
	public static void LoadGems() {
		s_gems = CloudPrefsWrapper.GetInt("player_gems", default_gems);
	}	
	/// <summary>
	/// Floors the balance at 0 and persists it at once.
	/// </summary>
	public static void AddGems(int _add_gems) {
		s_gems = Mathf.Max(GetGems() + _add_gems, 0);
		CloudPrefsWrapper.SetInt("player_gems", s_gems);
	}
	public static int GetGems() {
		return s_gems;
	}
	public static void LoadEventPoints() {
		s_event_points = CloudPrefsWrapper.GetInt("player_event_points", default_event_points);
	}
	public static void AddEventPoints(int _add_event_points) {
		s_event_points = Mathf.Max(GetEventPoints() + _add_event_points, 0);
		CloudPrefsWrapper.SetInt("player_event_points", s_event_points);
	}
	public static int GetEventPoints() {
		return s_event_points;
	}
	/// <summary>
	/// With a GlobalEx.player, XP goes into that object and it is flagged as not uploaded and not
	/// saved, but only when the value differs. Without one, it goes to the local ObscuredPrefs key.
	/// </summary>
	public static void SaveXP() { //save xp remotely
		if (GlobalEx.player != null)
		{
			if (!GlobalEx.player.XP.Equals(s_xp))
			{
				GlobalEx.player.XP = s_xp;
				GlobalEx.player.Uploaded = false;
				GlobalEx.player.Saved = false;
			}
		}
		else ObscuredPrefs.SetFloat("player_xp", s_xp);
	}
	public static void LoadXP() { //load xp remotely
		if (GlobalEx.player != null) s_xp = GlobalEx.player.XP;
		else s_xp = ObscuredPrefs.GetFloat("player_xp", default_xp);
	}		
	/// <summary>
	/// Adds raw rank units, not points: 2.5 plus 1 gives 3.5, clamped to [1, max_rank_number].
	/// </summary>
	public static void AddXPDirectly(float _add_xp) {
		s_xp = Mathf.Clamp(GetXP() + _add_xp, 1.0f, max_rank_number);
	}	
	/// <summary>
	/// Converts points to fractional rank, carrying overflow across rank boundaries by recursion.
	/// From 3.5 with 200 points: rank 3 costs 320, so 160 remain. 200 &gt; 160, so s_xp becomes 4
	/// and 40 points recurse. Rank 4 costs 440, and 40/440 gives about 4.09. At or above
	/// max_rank_number, nothing is added.
	/// </summary>
	public static void AddXP(float _add_xp) {
		if (s_xp >= max_rank_number) return;
		
		float single_rank_total_xp = s_xp_progress_calc_offset + s_xp_progress_calc_mp * GetRank();
		float remaining_until_next_rank = (GetRank() + 1 - GetXP()) * single_rank_total_xp;
		if (_add_xp > remaining_until_next_rank)
		{
			_add_xp -= remaining_until_next_rank;
			s_xp = GetRank() + 1;
			AddXP(_add_xp); //add extra xp recursively
		}
		else 
		{
			// Max(1, …) keeps the division away from zero or negative costs if tuning makes offset
			// + mp·rank ≤ 0.
			_add_xp /= Mathf.Max(1, single_rank_total_xp);
			s_xp = Mathf.Clamp(GetXP() + _add_xp, 1.0f, max_rank_number);
		}
	}
	/// <summary>
	/// The integer part of the clamped XP is the rank; the fraction is progress toward the next
	/// rank.
	/// </summary>
	public static int GetRank() {
		return Mathf.FloorToInt(GetXP());
	}	
	public static float GetXP() {
		return Mathf.Clamp(s_xp, 1.0f, max_rank_number);
	}
	/// <summary>
	/// The stars counted in the current level's stats are granted as XP points and saved only when
	/// positive.
	/// </summary>
	public static void AddMissionXP() {
		int rank_xp_received = Stats.GetLevelStats().GetValue(eEnemyType.STARS);
		if (rank_xp_received > 0)
		{
			AddXP(rank_xp_received);
			SaveXP();
		}
	}
	
	//xp progress stuff
	public static int GetMaxRankTotalPoints() {
		// Uses rank − 1, so it reports the cost of the previous rank: at rank 3 with defaults that
		// is 200.
		float single_rank_total_xp = s_xp_progress_calc_offset + s_xp_progress_calc_mp * (GetRank() - 1);
		return Mathf.RoundToInt(single_rank_total_xp);
	}
	/// <summary>
	/// Fraction times the current rank's cost: XP 3.25 at rank 3 gives 0.25·320 = 80.
	/// </summary>
	public static int GetCurrentRankPoints() { //gets current xp
		float single_rank_total_xp = s_xp_progress_calc_offset + s_xp_progress_calc_mp * GetRank();
		return Mathf.RoundToInt(((GetXP() % 1.0f) * single_rank_total_xp));
	}
	public static float GetCurrentRankSliderValue() {
		return GetXP() % 1.0f;
	}
	public static int GetNextRankTotalPoints() {
		float single_rank_total_xp = s_xp_progress_calc_offset + s_xp_progress_calc_mp * GetRank();
		return Mathf.RoundToInt(single_rank_total_xp);
	}
	
	public static void SaveEnergy() {
		CloudPrefsWrapper.SetInt("player_energy", s_energy);
	}
	public static void LoadEnergy() {
		s_energy = CloudPrefsWrapper.GetInt("player_energy", s_max_energy);
	}
	public static void LoadMaxEnergy() {
		s_max_energy = CloudPrefsWrapper.GetInt("player_max_energy", s_max_energy);
	}
	public static int GetEnergy() {
		return s_energy;
	}
	/// <summary>
	/// When a spend first takes energy below max, the time is stored so regeneration counts from
	/// that moment. The result is clamped to [0, max] and persisted.
	/// </summary>
	public static void AddEnergy(int _energy_to_add) { 
		if (GetEnergy() == GetMaxEnergy() && _energy_to_add < 0) SaveEnergyDateTime(DateTime.Now); //save the time the user has used max energy
		s_energy = Mathf.Clamp(GetEnergy() + _energy_to_add, 0, GetMaxEnergy());
		SaveEnergy();
	}
	public static int GetMaxEnergy() {
		return s_max_energy;
	}
	/// <summary>
	/// Not clamped: a negative argument lowers the cap and current energy is left as is.
	/// </summary>
	public static void AddMaxEnergy(int _max_energy_to_add) {
		int resulting_energy = GetMaxEnergy() + _max_energy_to_add;
		s_max_energy = resulting_energy;
		CloudPrefsWrapper.SetInt("player_max_energy", s_max_energy);
	}
	/// <summary>
	/// Stored as DateTime.ToString and read back with TryParse, so the string must round-trip under
	/// the same culture settings.
	/// </summary>
	public static void SaveEnergyDateTime(System.DateTime _date_time) { //local
		CloudPrefsWrapper.SetString("player_energy_date_time", _date_time.ToString());
		s_energy_last_save_date_time = _date_time;
	}
	
	/// <summary>
	/// Wakes once per second. With a step of 10 minutes and 25 minutes since the last save, it adds
	/// floor(25/10) = 2 units, stamps now, and sets the wait to (10 − 5)·60 = 300 seconds. A
	/// missing or unparsable timestamp counts as now, so nothing is granted at first. A clock
	/// behind the stored time grants nothing.
	/// </summary>
	public virtual IEnumerator UpdateEnergyByTimeCR() {
		System.DateTime date_time_now = System.DateTime.Now;
		string last_save_string = CloudPrefsWrapper.GetString("player_energy_date_time", date_time_now.ToString());
		// Rebuilt here because UpdateFromGameData may have changed s_energy_step_minutes after the
		// field initializer ran.
		s_energy_wait_seconds = s_energy_step_minutes * 60;

		if (!System.DateTime.TryParse(last_save_string, out s_energy_last_save_date_time)) s_energy_last_save_date_time = date_time_now;
		
		for (;;)
		{
			date_time_now = System.DateTime.Now;
			
			if (GetEnergy() < GetMaxEnergy()) //energy isnt max yet, test for energy each second
			{
				if (date_time_now > s_energy_last_save_date_time)
				{
					System.TimeSpan time_span = date_time_now.Subtract(s_energy_last_save_date_time);
					float total_minutes = (float)time_span.TotalMinutes;
					if (total_minutes >= s_energy_step_minutes)
					{
						AddEnergy(Mathf.FloorToInt(total_minutes / s_energy_step_minutes)); //we have some energy, save it
						SaveEnergyDateTime(date_time_now);
					}
					s_energy_wait_seconds = (s_energy_step_minutes - (total_minutes % s_energy_step_minutes)) * 60;
				}
			}
			else s_energy_wait_seconds = 0; //energy is max, don't test each second
			
			GuiMainMenu.UpdateGuiPlayerInfoStatic();
			
			yield return new WaitForSeconds(1);			
		}
	}	
	
	/// <summary>
	/// Types not listed here, such as CT_VIDEO_AD, report 0.
	/// </summary>
	public static int GetCurrency(CurrencyType _currency_type) {
		switch (_currency_type)
		{
			case CurrencyType.CT_COINS 		: return GetCoins();
			case CurrencyType.CT_GEMS 		: return GetGems();
			case CurrencyType.CT_EVENT_POINTS 	: return GetEventPoints();
			case CurrencyType.CT_ENERGY 		: return GetEnergy();
			case CurrencyType.CT_MISSION_GOAL 	: return Stats.GetGlobalStats().GetValue(eEnemyType.MISSION_GOAL);
		}
		return 0;
	}
	
	/// <summary>
	/// CT_MISSION_GOAL and any other type not listed are ignored. Negative amounts spend, with each
	/// Add method applying its own floor or clamp.
	/// </summary>
	public static void AddCurrency(CurrencyType _currency_type, int _add_currency) {
		switch (_currency_type)
		{
			case CurrencyType.CT_COINS		: AddCoins(_add_currency); break;
			case CurrencyType.CT_GEMS		: AddGems(_add_currency); break;
			case CurrencyType.CT_EVENT_POINTS 	: AddEventPoints(_add_currency); break;
			case CurrencyType.CT_ENERGY		: AddEnergy(_add_currency); break;
		}
	}
	
	/// <summary>
	/// Returns null when no instance exists yet or for types without a texture.
	/// </summary>
	public static Texture GetCurrencyTexture(CurrencyType _currency_type) {
		if (s_instance)
		{
			switch (_currency_type)
			{
				case CurrencyType.CT_COINS 	: return s_instance.coin_texture;
				case CurrencyType.CT_GEMS 	: return s_instance.gem_texture;
				case CurrencyType.CT_VIDEO_AD: return s_instance.video_ad_texture;
			}
		}
		return null;
	}	
	
	/// <summary>
	/// Grants rewards for every rank after _last_rank up to the current one. From 5 to 7, ranks 6
	/// and 7 give one gem each, and rank 6 adds 1 max energy. Energy is then refilled to the new
	/// cap, because the clamp in AddEnergy stops at max.
	/// </summary>
	public static void AddRankRewards(int _last_rank) {
		for (int ix = _last_rank + 1; ix <= GetRank(); ix++) { //rank left off, rank reward now
			int max_energy_gift = GetRankRewardMaxEnergy(ix);
			if (max_energy_gift != 0) AddMaxEnergy(max_energy_gift);
			int gem_gift = GetRankRewardGem(ix);
			if (gem_gift != 0) AddGems(gem_gift);			
		}
		AddEnergy(GetMaxEnergy());		
		UpdateScoreMP();
	}
	/// <summary>
	/// A gem every s_rank_reward_gem_repeat ranks, growing by one each s_rank_reward_gem_inc_after
	/// ranks: rank 10 gives 1 + 9/10 = 1, and rank 11 gives 1 + 10/10 = 2. An inc_after of 0 keeps
	/// it at 1.
	/// </summary>
	public static int GetRankRewardGem(int _rank) {
		return ((_rank % s_rank_reward_gem_repeat) == 0) ? 1 + Mathf.Max(0, ((s_rank_reward_gem_inc_after == 0) ? 0 : (_rank - 1) / s_rank_reward_gem_inc_after)) : 0;
	}
	/// <summary>
	/// Rank 30 gives 5 from the special rule; rank 6 gives 1; rank 7 gives 0.
	/// </summary>
	public static int GetRankRewardMaxEnergy(int _rank) {
		return ((_rank % s_rank_reward_max_energy_special_repeat) == 0) ? s_rank_reward_max_energy_special_amount : (((_rank % s_rank_reward_max_energy_repeat) == 0) ? s_rank_reward_max_energy_amount : 0);
	}
	public static float CalcScoreMPFromRank(int _rank) {
		return Mathf.Clamp(s_score_mp_calc_offset + _rank * s_score_mp_calc_mp, 1.0f, s_score_mp_max);
	}
	/// <summary>
	/// Sets the multiplier to a fixed 1.0 regardless of rank.
	/// </summary>
	public static void UpdateScoreMP() {
		s_score_mp = 1.0f;
	}
	public static float GetScoreMP() {
		return s_score_mp;
	}			
	
	/// <summary>
	/// Each ammo lookup uses the first list entry whose weapon_type matches, and returns 0 when
	/// there is no list or no match.
	/// </summary>
	public virtual int GetAmmo(eSpecialWeaponType _weapon_type) {
		if (ammo_info_list != null)
		{
			for (int ix = 0; ix < ammo_info_list.Length; ix++)
				if (ammo_info_list[ix].weapon_type == _weapon_type) return ammo_info_list[ix].ammo;
		}		
		return 0;
	}
	
	public virtual int GetMaxAmmo(eSpecialWeaponType _weapon_type) {
		if (ammo_info_list != null)
		{
			for (int ix = 0; ix < ammo_info_list.Length; ix++)
				if (ammo_info_list[ix].weapon_type == _weapon_type) return ammo_info_list[ix].max_ammo;
		}		
		return 0;
	}	
	
	/// <summary>
	/// Adds a signed amount and clamps to [0, max_ammo]: 8 of 10 plus 5 gives 10.
	/// </summary>
	public virtual void AddAmmo(eSpecialWeaponType _weapon_type, int _add_ammo) {
		if (ammo_info_list != null)
		{
			for (int ix = 0; ix < ammo_info_list.Length; ix++)
				if (ammo_info_list[ix].weapon_type == _weapon_type)
				{
				    ammo_info_list[ix].ammo = Mathf.Clamp(ammo_info_list[ix].ammo + _add_ammo, 0, ammo_info_list[ix].max_ammo);
				    break;
				}
		}
	}
	public virtual void SetAmmo(eSpecialWeaponType _weapon_type, int _ammo) {
		if (ammo_info_list != null)
		{
			for (int ix = 0; ix < ammo_info_list.Length; ix++)
				if (ammo_info_list[ix].weapon_type == _weapon_type)
				{
				    ammo_info_list[ix].ammo = Mathf.Clamp(_ammo, 0, ammo_info_list[ix].max_ammo);
				    break;
				}
		}
	}		
	/// <summary>
	/// s_revive_ix indexes the active mission part's revive_list, so each revive used moves on to
	/// the next entry's price. Past the end of the list, the price is 0.
	/// </summary>
	public static int GetRevivePrice() {
		MissionPartData mission_part_data = Missions.GetActiveMissionPartData();		
		if (mission_part_data && mission_part_data.revive_list != null && s_revive_ix < mission_part_data.revive_list.Length && mission_part_data.revive_list[s_revive_ix] != null) return mission_part_data.revive_list[s_revive_ix].price;
		return 0;
	}
	/// <summary>
	/// True only when the current entry exists and costs more than 0.
	/// </summary>
	public static bool HasRevive() {
		MissionPartData mission_part_data = Missions.GetActiveMissionPartData();		
		return (mission_part_data && mission_part_data.revive_list != null && s_revive_ix < mission_part_data.revive_list.Length && mission_part_data.revive_list[s_revive_ix] != null && mission_part_data.revive_list[s_revive_ix].price > 0);
	}
	public static CurrencyType GetReviveCurrency() {
		MissionPartData mission_part_data = Missions.GetActiveMissionPartData();		
		if (mission_part_data && mission_part_data.revive_list != null && s_revive_ix < mission_part_data.revive_list.Length &&  mission_part_data.revive_list[s_revive_ix] != null) return mission_part_data.revive_list[s_revive_ix].currency;
		return CurrencyType.CT_NONE;
	}		
	/// <summary>
	/// Returns the entry's video_ad value only when globals.HasHalfCoins() is true and the ad
	/// service is initialized and ready; otherwise 0.
	/// </summary>
	public static int GetReviveVideo() {
		if (!globals.HasHalfCoins()) return 0;
		
		MissionPartData mission_part_data = Missions.GetActiveMissionPartData();		
		if (mission_part_data && mission_part_data.revive_list != null && s_revive_ix < mission_part_data.revive_list.Length &&  mission_part_data.revive_list[s_revive_ix] != null && Advertisement.isInitialized && Advertisement.IsReady()) return mission_part_data.revive_list[s_revive_ix].video_ad;
		return 0;
	}			
	/// <summary>
	/// Charges the entry's price in its currency and moves to the next entry. A zero price charges
	/// nothing and keeps the index.
	/// </summary>
	public static void UseRevive() {
		int revive_deduction = GetRevivePrice();
		if (revive_deduction != 0)
		{
			AddCurrency(GetReviveCurrency(), -revive_deduction);
			s_revive_ix++;
		}
	}		
	public static void UseVideoRevive() {
		s_revive_ix++;
	}			
	/// <summary>
	/// Writes the current s_daily_reward_day, so callers set the sequence before calling.
	/// </summary>
	public static void SaveDailyRewardDay(int _day_of_year) {
		CloudPrefsWrapper.SetInt("daily_reward_day_sequence", s_daily_reward_day);
		CloudPrefsWrapper.SetInt("daily_reward_last_played_day_of_year", _day_of_year);
	}
	/// <summary>
	/// Returns true when a new day's reward is due. Playing the next day advances the 7-day cycle:
	/// day 6 wraps to 0. The year-end case also counts day 365 or 366 followed by day 1. A gap over
	/// one day resets to 0, and the same day returns false. A first run starts at 0.
	/// </summary>
	public static bool CheckDailyReward() {
		s_daily_reward_day = CloudPrefsWrapper.GetInt("daily_reward_day_sequence", 0);
		int day_of_year = DateTime.Now.DayOfYear;		
		if (CloudPrefsWrapper.HasKey("daily_reward_last_played_day_of_year"))
		{
			int last_played_day_of_the_year = CloudPrefsWrapper.GetInt("daily_reward_last_played_day_of_year", 0);
			int delta = Mathf.Abs(day_of_year - last_played_day_of_the_year);		
			if (last_played_day_of_the_year + 1 == day_of_year ||
			   	(last_played_day_of_the_year >= 365 && day_of_year == 1)) //if it has been played the last consecutive day, advance one
			{
				s_daily_reward_day = (s_daily_reward_day + 1) % 7;
				SaveDailyRewardDay(day_of_year);				
				return true;
			}
			if (delta > 1) //we missed at least on day, start over
			{
				s_daily_reward_day = 0;
				SaveDailyRewardDay(day_of_year);
				return true;
			}
		}
		else //never received, this is the first time
		{
			s_daily_reward_day = 0;
			SaveDailyRewardDay(day_of_year);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Resets per-game counters and the revive index, and records the coin and gem balances at the
	/// start of the game. An active event adds one event point per game.
	/// </summary>
	public static void OnGameStarted() {
		StoreGameStartCurrencies();
		s_revive_ix = 0;
		s_game_collected_coins = 0;
		s_game_collected_gems = 0;
		
		if (Achievements.s_event_playing) AddCurrency(CurrencyType.CT_EVENT_POINTS, 1);
	}
	public static void StoreGameStartCurrencies() {
		s_game_start_coins = GetCoins();
		s_game_start_gems = GetGems();
	}
	/// <summary>
	/// Gives 2 gems when globals.HasHalfCoins() is false, otherwise 1.
	/// </summary>
	public static int GetGemReward() {
		return (!globals.HasHalfCoins()) ? 2 : 1;
	}
	
	/// <summary>
	/// Bound in Start and removed in OnDestroy, it relies on s_instance being set by Awake. The
	/// daily reward page is closed first, then state is reloaded. s_last_rank is set from the
	/// reloaded XP before the menu redraws.
	/// </summary>
	public static void CloudPrefsReloaded() {
		if (GuiMenuPage.s_active_page_type == eGuiMenuPageType.GMP_SHOP_DAILY_REWARD) GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_MAIN_MENU);
		
		s_instance.LoadState();
		Stats.GetGlobalStats().LoadStats();
		Achievements.LoadAchievements();
		Achievements.UpdateAchNotifNumber();
		Missions.LoadLastPlayedMissionPart();
		Reward.LoadPersistentRewardsState();
		globals.LoadSurvivalDistance();
		GuiMainMenu.s_last_rank = PlayerInventory.GetRank();
		GuiMainMenu.UpdateGuiStatic();
	}
}
