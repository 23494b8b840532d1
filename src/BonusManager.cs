/*
 * Spawns bonus pickups (coins, points, gems, health, weapon and life) through BonusParticler,
 * rationing them from per-level budgets. Init loads the budgets from the active mission part and
 * turns each budget into a spacing distance. SpawnBonus compares the camera's remaining distance
 * to the level end with spacing × remaining count to decide whether a rationed item is due, and it
 * lowers the budget when it spends one. The boss and multi-coin coroutines drop batches around a
 * point while forcing m_spawn_enabled on. Budgets and m_spawned_cnt are written to PlayerPrefs on
 * checkpoint save and read back on load, under keys suffixed with globals.GetGMSufix().
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class BonusManager : MonoBehaviour
{
	[System.NonSerialized]
	static public BonusManager s_instance = null;

	public BonusManagerInfo easy_difficulty;
	public BonusManagerInfo medium_difficulty;
	public BonusManagerInfo hard_difficulty;

	/// <summary>
	/// Remaining budgets, counted down as items spawn; coins_cnt and ground_coins_cnt count coin
	/// value, so a 200-coin drop subtracts 200.
	/// </summary>
	public int health_cnt = 0;
	public int life_cnt = 0;
	public int weapon_cnt = 0;
	public int coins_cnt = 0;
	public int sw_rockets_cnt = 0;
	public int sw_timewarp_cnt = 0;
	public int sw_lighting_cnt = 0;
	public int sw_shield_cnt = 0;
	/// <summary>
	/// Chance out of 100 that a boss drop's centre item is a gem: with 25, Random.RandomRange(0,
	/// 100) returns 0..99, and 25 of those values pass.
	/// </summary>
	public int gem_percent_propability = 25;
	public int ground_coins_cnt = 0;

	/// <summary>
	/// Spacing per remaining item, set by Init and zero when the matching count is zero.
	/// </summary>
	float m_health_spawn_dist = 0f;
	float m_life_spawn_dist = 0f;
	float m_weapon_spawn_dist = 0f;
	float m_coins_spawn_dist = 0f;
	float m_sw_rockets_spawn_dist = 0f;
	float m_sw_timewarp_spawn_dist = 0f;
	float m_sw_lighting_spawn_dist = 0f;
	float m_sw_shield_spawn_dist = 0f;
	float m_ground_coins_spawn_dist = 0f;
	/// <summary>
	/// Z of the level end; SpawnBonus measures cur_dist from the camera to this value.
	/// </summary>
	float m_end_pos_z = 0f;
	/// <summary>
	/// Gate checked first in SpawnBonus; while false every spawn request is dropped.
	/// </summary>
	bool m_spawn_enabled = true;
	/// <summary>
	/// Cooldown for health, weapon and life drops, which need it at 1 or less. A rare drop sets it
	/// to 2, and each coin or points drop lowers it by one, so two common drops must come between
	/// rare ones. The starting value of 2 also delays the first rare drop.
	/// </summary>
	int m_spawned_cnt = 2;
	float m_dist = 0f;

	virtual public void Awake()
	{
		s_instance = this;
		// Uses the manager's own z as the level end and its z distance from Camera.main as the
		// level length; Camera.main must exist when Awake runs.
		Init(transform.position.z, transform.position.z - Camera.main.transform.position.z);
	}

	virtual public void Init(float _end_pos_z, float _dist)
	{
		m_end_pos_z = _end_pos_z;
		m_dist = _dist;

		// When a mission part is active its budgets replace the inspector values; otherwise the
		// inspector values are kept.
		MissionPartData mpd = Missions.GetActiveMissionPartData();
		if (mpd)
			AssignFromBonusInfo(mpd.spawn_bonus);

		// Weapon and life budgets start at zero here, whatever the mission data or inspector held.
		weapon_cnt = 0;
		life_cnt = 0;

		// Example: m_dist 1000 with 3 health gives (1000 - 100) / 3 = 300. SpawnBonus treats
		// health as due while cur_dist < 300 × remaining, so the first is due within 900 of the
		// end, the next within 600, and the last within 300.
		m_health_spawn_dist = (health_cnt == 0) ? 0 : (m_dist - 100f) / health_cnt;
		m_life_spawn_dist = (life_cnt == 0) ? 0 : (m_dist - 750f) / life_cnt;
		m_weapon_spawn_dist = (weapon_cnt == 0) ? 0 : (m_dist - 100f) / weapon_cnt;
		m_sw_rockets_spawn_dist = (sw_rockets_cnt == 0) ? 0 : (m_dist * 0.9f) / sw_rockets_cnt;
		m_sw_lighting_spawn_dist = (sw_lighting_cnt == 0) ? 0 : (m_dist * 0.9f) / sw_lighting_cnt;
		m_sw_shield_spawn_dist = (sw_shield_cnt == 0) ? 0 : (m_dist * 0.9f) / sw_shield_cnt;
		m_sw_timewarp_spawn_dist = (sw_timewarp_cnt == 0) ? 0 : ((m_dist * 0.9f) / sw_timewarp_cnt);
		// Coins are spaced per coin of value: 1000 distance and 500 coins give 2, so spending 200
		// coins lowers the due threshold by 400.
		m_coins_spawn_dist = (coins_cnt == 0) ? 0 : m_dist / coins_cnt;
		m_ground_coins_spawn_dist = (ground_coins_cnt == 0) ? 0 : (m_dist / ground_coins_cnt);
	}

	/// <summary>
	/// Copies budgets from a BonusManagerInfo but sets life and weapon to zero instead of copying
	/// them. Spacing is not recomputed, so Init calls this before it derives the distances.
	/// </summary>
	virtual public void AssignFromBonusInfo(BonusManagerInfo _bonus_info)
	{
		health_cnt = _bonus_info.health_cnt;
		life_cnt = 0;
		weapon_cnt = 0;
		coins_cnt = _bonus_info.coins_cnt;
		sw_rockets_cnt = _bonus_info.sw_rockets_cnt;
		sw_timewarp_cnt = _bonus_info.sw_timewarp_cnt;
		sw_lighting_cnt = _bonus_info.sw_lighting_cnt;
		sw_shield_cnt = _bonus_info.sw_shield_cnt;
		ground_coins_cnt = _bonus_info.ground_coins_cnt;
		gem_percent_propability = _bonus_info.gem_percent_propability;
	}

	/// <summary>
	/// Resets the static reference; s_instance stays null until the next Awake.
	/// </summary>
	static public void ClearStaticData()
	{
        s_instance = null;
	}	

	/// <summary>
	/// Each read falls back to the field's current value when the key is absent. The spacing
	/// distances from Init are not recomputed.
	/// </summary>
	virtual public void OnLoadCheckPoint()
	{
		health_cnt = PlayerPrefs.GetInt("b_health_cnt" + globals.GetGMSufix(), health_cnt);
		PlayerPrefs.GetInt("b_life_cnt" + globals.GetGMSufix(), life_cnt);
		weapon_cnt = PlayerPrefs.GetInt("b_weapon_cnt" + globals.GetGMSufix(), weapon_cnt);
		coins_cnt = PlayerPrefs.GetInt("b_coins_cnt" + globals.GetGMSufix(), coins_cnt);
		sw_rockets_cnt = PlayerPrefs.GetInt("b_sw_rockets_cnt" + globals.GetGMSufix(), sw_rockets_cnt);
		sw_timewarp_cnt = PlayerPrefs.GetInt("b_sw_timewarp_cnt" + globals.GetGMSufix(), sw_timewarp_cnt);
		sw_lighting_cnt = PlayerPrefs.GetInt("b_sw_lighting_cnt" + globals.GetGMSufix(), sw_lighting_cnt);
		sw_shield_cnt = PlayerPrefs.GetInt("b_sw_shield_cnt" + globals.GetGMSufix(), sw_shield_cnt);
		ground_coins_cnt = PlayerPrefs.GetInt("b_ground_coins_cnt" + globals.GetGMSufix(), ground_coins_cnt);
		m_spawned_cnt = PlayerPrefs.GetInt("b_spawned_cnt" + globals.GetGMSufix(), m_spawned_cnt);
	}

	/// <summary>
	/// Writes the same keys that OnLoadCheckPoint reads; the two key lists must stay in step.
	/// </summary>
	virtual public void OnSaveCheckPoint()
	{
		PlayerPrefs.SetInt("b_health_cnt" + globals.GetGMSufix(), health_cnt);
		PlayerPrefs.SetInt("b_life_cnt" + globals.GetGMSufix(), life_cnt);
		PlayerPrefs.SetInt("b_weapon_cnt" + globals.GetGMSufix(), weapon_cnt);
		PlayerPrefs.SetInt("b_coins_cnt" + globals.GetGMSufix(), coins_cnt);
		PlayerPrefs.SetInt("b_sw_rockets_cnt" + globals.GetGMSufix(), sw_rockets_cnt);
		PlayerPrefs.SetInt("b_sw_timewarp_cnt" + globals.GetGMSufix(), sw_timewarp_cnt);
		PlayerPrefs.SetInt("b_sw_lighting_cnt" + globals.GetGMSufix(), sw_lighting_cnt);
		PlayerPrefs.SetInt("b_sw_shield_cnt" + globals.GetGMSufix(), sw_shield_cnt);
		PlayerPrefs.SetInt("b_ground_coins_cnt" + globals.GetGMSufix(), ground_coins_cnt);
		PlayerPrefs.SetInt("b_spawned_cnt" + globals.GetGMSufix(), m_spawned_cnt);
	}


	/// <summary>
	/// Re-enables spawning and drops a boss batch, either at the sender or 20 units past where the
	/// camera's forward ray meets the player plane, falling back to the world origin. It adds 200
	/// score, waits for the batch to finish and then disables spawning, so later SpawnBonus calls
	/// are ignored until something turns spawning back on.
	/// </summary>
	virtual public IEnumerator SpawnBossBonus(GameObject _sender)
	{
		m_spawn_enabled = true;
		Vector3 spawn_pos = new Vector3();
		if (_sender)
			spawn_pos = _sender.transform.position;
		else
		{
			Ray isect_ray = new Ray();
			isect_ray.origin = camera_movement.s_camera_pos;
			isect_ray.direction = camera_movement.s_camera_transform.forward;
			float isect_dist = new float();
			if (player_controller.s_player_plane.Raycast(isect_ray, out isect_dist))
			{
				spawn_pos = isect_ray.GetPoint(isect_dist);
				Vector3 dir_xz = camera_movement.s_camera_transform.forward;
				// Zeroing y before normalizing keeps the 20-unit push horizontal whatever the
				// camera's pitch.
				dir_xz.y = 0;

				spawn_pos += dir_xz.normalized * 20f;
			}
			else
				spawn_pos = Vector3.zero;
		}
        player_controller.s_instance.OnAddScore(200);
        yield return StartCoroutine(SpawnMultiBonus(eBonusType.BONUS_BOSS_10, spawn_pos));
		OnBonusSpawnDisable();
	}


	virtual public IEnumerator SpawnMultiBonus(eBonusType bonus_type, Vector3 spawn_pos)
	{
		// BONUS_BOSS_10 centres on a gem or a 200 coin and ignores the coin budget; any other type
		// asks for a 200 coin that is charged against coins_cnt.
		if ( bonus_type == eBonusType.BONUS_BOSS_10 )
		{
			if (UnityEngine.Random.RandomRange(0, 100) < gem_percent_propability)
				SpawnBonus(eBonusType.BONUS_GEM, spawn_pos, false, true);
			else
				SpawnBonus(eBonusType.BONUS_COIN_200, spawn_pos, false, true);
		}
		else
			SpawnBonus(eBonusType.BONUS_COIN_200, spawn_pos, false, false);

		// BONUS_BOSS_5 gives 4 extra drops in arcade and 2 otherwise; every other type gives 7.
		// Drops alternate COIN_10 on even i and POINTS on odd i, so 7 gives 4 coins and 3 points,
		// one per frame. Random.Range with int arguments excludes the maximum, so offsets run from
		// -15 to 14 on x and z.
		int bonus_cnt = (bonus_type == eBonusType.BONUS_BOSS_5) ? ((globals.IsArcade()) ? 4 : 2) : 7;
		for ( int i = 0; i < bonus_cnt; ++i )
		{
			SpawnBonus(((i % 2 == 0) ? eBonusType.BONUS_COIN_10 : eBonusType.BONUS_POINTS), new Vector3(spawn_pos.x + Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + Random.Range(-15, 15)), false, (bonus_type == eBonusType.BONUS_BOSS_10));
			yield return null;
		}
	}

	/// <summary>
	/// After 0.5 s, drops 15 coins worth 680 in total around the camera's aim point: one 200, two
	/// 100, four 50 and eight 10. They come three per frame, all with ignore_coins_cnt set, so
	/// coins_cnt is not charged.
	/// </summary>
	virtual public IEnumerator SpawnMultiCoinsBonus()
	{
		yield return new WaitForSeconds(0.5f);
		// Saves the flag so that a disable already in effect, such as after a boss batch, survives
		// this burst once it is restored at the end.
		bool was_spawn_enabled = m_spawn_enabled;
		m_spawn_enabled = true;
		Vector3 spawn_pos = new Vector3();
		Ray isect_ray = new Ray();
		isect_ray.origin = camera_movement.s_camera_pos;
		isect_ray.direction = camera_movement.s_camera_transform.forward;
		float isect_dist = new float();
		if (player_controller.s_player_plane.Raycast(isect_ray, out isect_dist))
		{
			spawn_pos = isect_ray.GetPoint(isect_dist);
			Vector3 dir_xz = camera_movement.s_camera_transform.forward;
			dir_xz.y = 0;

			spawn_pos += dir_xz.normalized * 20f;
		}
		else
			spawn_pos = Vector3.zero;

		SpawnBonus(eBonusType.BONUS_COIN_200, new Vector3(spawn_pos.x + Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + Random.Range(-15, 15)), false, true);
		SpawnBonus(eBonusType.BONUS_COIN_100, new Vector3(spawn_pos.x + Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + Random.Range(-15, 15)), false, true);
		SpawnBonus(eBonusType.BONUS_COIN_100, new Vector3(spawn_pos.x + Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + Random.Range(-15, 15)), false, true);
		yield return null;
		SpawnBonus(eBonusType.BONUS_COIN_50, new Vector3(spawn_pos.x + Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + Random.Range(-15, 15)), false, true);
		SpawnBonus(eBonusType.BONUS_COIN_50, new Vector3(spawn_pos.x + Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + Random.Range(-15, 15)), false, true);
		SpawnBonus(eBonusType.BONUS_COIN_50, new Vector3(spawn_pos.x + Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + Random.Range(-15, 15)), false, true);
		yield return null;
		SpawnBonus(eBonusType.BONUS_COIN_50, new Vector3(spawn_pos.x + Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + Random.Range(-15, 15)), false, true);
		SpawnBonus(eBonusType.BONUS_COIN_10, new Vector3(spawn_pos.x + Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + Random.Range(-15, 15)), false, true);
		SpawnBonus(eBonusType.BONUS_COIN_10, new Vector3(spawn_pos.x + Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + Random.Range(-15, 15)), false, true);
		yield return null;
		SpawnBonus(eBonusType.BONUS_COIN_10, new Vector3(spawn_pos.x + Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + Random.Range(-15, 15)), false, true);
		SpawnBonus(eBonusType.BONUS_COIN_10, new Vector3(spawn_pos.x + Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + Random.Range(-15, 15)), false, true);
		SpawnBonus(eBonusType.BONUS_COIN_10, new Vector3(spawn_pos.x + Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + Random.Range(-15, 15)), false, true);
		yield return null;
		SpawnBonus(eBonusType.BONUS_COIN_10, new Vector3(spawn_pos.x + Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + Random.Range(-15, 15)), false, true);
		SpawnBonus(eBonusType.BONUS_COIN_10, new Vector3(spawn_pos.x + Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + Random.Range(-15, 15)), false, true);
		SpawnBonus(eBonusType.BONUS_COIN_10, new Vector3(spawn_pos.x + Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + Random.Range(-15, 15)), false, true);

		m_spawn_enabled = was_spawn_enabled;
	}

	virtual public void OnBonusSpawnDisable()
	{
		m_spawn_enabled = false;
	}

	/// <summary>
	/// Resolves the requested type in three stages: a requested coin is sized against its budget,
	/// BONUS_RANDOM picks a rationed item or points, and the chosen item is moved into view and
	/// emitted through BonusParticler.
	/// </summary>
	virtual public void SpawnBonus(eBonusType bonus_type, Vector3 spawn_pos, bool ground_bonus, bool ignore_coins_cnt)
	{
		if (m_spawn_enabled == false)
			return;

		int spawn_coins = 10;
		// Ground coins are sized only while more than 10 value remains. The requested denomination
		// is capped by the budget, and the largest coin not above that cap is spent. Example: 120
		// left with a 200 request gives min 120, a COIN_100, and 20 left.
		if (ground_coins_cnt > 10 && bonus_type >= eBonusType.BONUS_GROUND_COIN_200 && bonus_type <= eBonusType.BONUS_GROUND_COIN_50)
		{
			ground_bonus = true;
			switch (bonus_type)
			{
				case eBonusType.BONUS_GROUND_COIN_200: spawn_coins = 200; break;
				case eBonusType.BONUS_GROUND_COIN_100: spawn_coins = 100; break;
				case eBonusType.BONUS_GROUND_COIN_50: spawn_coins = 50; break;
			}

			spawn_coins = Mathf.Min(ground_coins_cnt, spawn_coins);
			if (spawn_coins >= 200)
			{
				bonus_type = eBonusType.BONUS_COIN_200;
				ground_coins_cnt -= 200;
			}
			else if (spawn_coins >= 100)
			{
				bonus_type = eBonusType.BONUS_COIN_100;
				ground_coins_cnt -= 100;
			}
			else if (spawn_coins >= 50)
			{
				bonus_type = eBonusType.BONUS_COIN_50;
				ground_coins_cnt -= 50;
			}
			else
			{
				bonus_type = eBonusType.BONUS_COIN_10;
				ground_coins_cnt -= 10;
			}
		}	
		else
		{
			// With ignore_coins_cnt set, the budget check, the cap and the deduction are all
			// skipped, so the requested denomination is used as is. Example: coins_cnt 70 with a
			// 200 request gives COIN_50 and leaves 20.
			if ((coins_cnt > 10 || ignore_coins_cnt) && (bonus_type >= eBonusType.BONUS_COIN_10 && bonus_type <= eBonusType.BONUS_COIN_50))
			{
				switch (bonus_type)
				{
					case eBonusType.BONUS_COIN_200: spawn_coins = 200; break;
					case eBonusType.BONUS_COIN_100: spawn_coins = 100; break;
					case eBonusType.BONUS_COIN_50: spawn_coins = 50; break;
				}

				if (ignore_coins_cnt == false)
					spawn_coins = Mathf.Min(coins_cnt, spawn_coins);	
				if (spawn_coins >= 200)
				{
					bonus_type = eBonusType.BONUS_COIN_200;
					if (ignore_coins_cnt == false)
						coins_cnt -= 200;
				}
				else if (spawn_coins >= 100)
				{
					bonus_type = eBonusType.BONUS_COIN_100;
					if (ignore_coins_cnt == false)
						coins_cnt -= 100;
				}
				else if (spawn_coins >= 50)
				{
					bonus_type = eBonusType.BONUS_COIN_50;
					if (ignore_coins_cnt == false)
						coins_cnt -= 50;
				}
				else
				{
					bonus_type = eBonusType.BONUS_COIN_10;
					if (ignore_coins_cnt == false)
						coins_cnt -= 10;
				}
			   }
			else if (bonus_type != eBonusType.BONUS_GEM)
				bonus_type = eBonusType.BONUS_RANDOM;
		}
		// Remaining camera distance to the level end; an item is due once this drops below its
		// spacing × remaining count.
		float cur_dist = m_end_pos_z - camera_movement.s_camera_pos.z;

		{
			if (bonus_type == eBonusType.BONUS_RANDOM)
			{
				if (ground_bonus)
				{
					if (ground_coins_cnt > 10 && (cur_dist >= (m_ground_coins_spawn_dist * ground_coins_cnt)) == false)
					{
						// The random roll is bounded by the remaining ground budget. With 100 or
						// more left, k is 0..5: 5 gives 100, 3–4 give 50, and the rest give 10.
						// With 50–99 left, k is 0..4. Below 50, k is 0..2, so only a 10 coin.
						spawn_coins = Mathf.Min(201, ground_coins_cnt);
						int k = 2;
						if (spawn_coins >= 200)
							k = 5;
						else if (spawn_coins >= 100)
							k = 5;
						else if (spawn_coins >= 50)
							k = 4;
						k = Random.Range(0, k + 1);
						if (k >= 7)
						{
							bonus_type = eBonusType.BONUS_COIN_200;
							ground_coins_cnt -= 200;
						}
						else if (k >= 5)
						{
							bonus_type = eBonusType.BONUS_COIN_100;
							ground_coins_cnt -= 100;
						}
						else if (k >= 3)
						{
							bonus_type = eBonusType.BONUS_COIN_50;
							ground_coins_cnt -= 50;
						}
						else
						{
							bonus_type = eBonusType.BONUS_COIN_10;
							ground_coins_cnt -= 10;
						}
					}

					if (bonus_type == eBonusType.BONUS_RANDOM)
						bonus_type = eBonusType.BONUS_POINTS;
				}
				else
				{
					// Health, then weapon, then life. Each needs a budget left, the cooldown at 1
					// or less, a player need (health under 90, weapon below max, lives below max),
					// the item to be due by distance, and none of that type already active. The
					// chosen item resets the cooldown to 2.
					if (health_cnt != 0 && m_spawned_cnt <= 1 && player_controller.s_instance.health < 90 && (cur_dist >= (m_health_spawn_dist * health_cnt)) == false && BonusParticler.s_instance.IsBonusTypeSpawned(eBonusType.BONUS_HEALTH)==false)
					{
						bonus_type = eBonusType.BONUS_HEALTH;
						health_cnt -= 1;
						m_spawned_cnt = 2;
					}
					else if (weapon_cnt != 0 && m_spawned_cnt <= 1 && player_controller.s_instance.weapon_upgrade < player_controller.s_instance.GetMaxWeaponUpgrade() && (cur_dist >= (m_weapon_spawn_dist * weapon_cnt)) == false && BonusParticler.s_instance.IsBonusTypeSpawned(eBonusType.BONUS_WEAPON) == false)
					{
						bonus_type = eBonusType.BONUS_WEAPON;
						weapon_cnt -= 1;
						m_spawned_cnt = 2;
					}
					else if (life_cnt != 0 && m_spawned_cnt <= 1 && player_controller.s_instance.lifes_cnt.ToInt() < player_controller.s_max_lifes_cnt && (cur_dist >= (m_life_spawn_dist * life_cnt)) == false && BonusParticler.s_instance.IsBonusTypeSpawned(eBonusType.BONUS_LIFE) == false)
					{
						bonus_type = eBonusType.BONUS_LIFE;
						life_cnt -= 1;
						m_spawned_cnt = 2;
					}
					else if (coins_cnt > 10 && (cur_dist >= (m_coins_spawn_dist * coins_cnt)) == false)
					{
						// Example: coins_cnt 150 gives a k bound of 6, so k is 0..6; 5–6 spend a
						// 100, 3–4 a 50 and 0–2 a 10. Only with 200 or more left can k reach 7 for
						// a 200 coin.
						spawn_coins = Mathf.Min(201, coins_cnt);
						int k = 2;
						if (spawn_coins >= 200)
							k = 7;
						else if (spawn_coins >= 100)
							k = 6;
						else if (spawn_coins >= 50)
							k = 4;
						k = Random.Range(0, k + 1);
						if (k >= 7)
						{
							bonus_type = eBonusType.BONUS_COIN_200;
							coins_cnt -= 200;
						}
						else if (k >= 5)
						{
							bonus_type = eBonusType.BONUS_COIN_100;
							coins_cnt -= 100;
						}
						else if (k >= 3)
						{
							bonus_type = eBonusType.BONUS_COIN_50;
							coins_cnt -= 50;
						}
						else
						{
							bonus_type = eBonusType.BONUS_COIN_10;
							coins_cnt -= 10;
						}

						if (m_spawned_cnt != 0)
							--m_spawned_cnt;
					}

					// When nothing rationed was due the drop becomes points, which still counts
					// toward the cooldown.
					if (bonus_type == eBonusType.BONUS_RANDOM)
					{
						bonus_type = eBonusType.BONUS_POINTS;
						if (m_spawned_cnt != 0)
							--m_spawned_cnt;
					}
				}
			}
		}

		// Moves the item into view. The point is projected to the viewport, x is clamped to
		// 0.1–0.9, y is raised by 0.035 and clamped to 0.2–0.9, and the result is cast back onto
		// the player plane. Example: viewport (1.2, 0.1) becomes (0.9, 0.2).
		if (bonus_type != eBonusType.BONUS_NONE)
		{
			Ray isect_ray = new Ray();
			float isect_dist = new float();
			Vector3 screen_pos = camera_movement.s_camera.WorldToViewportPoint(spawn_pos);
			screen_pos.x = Mathf.Clamp(screen_pos.x, 0.1f, 0.9f);
            screen_pos.y += 0.035f;
			screen_pos.y = Mathf.Clamp(screen_pos.y, 0.2f, 0.9f);

			isect_ray = camera_movement.s_camera.ViewportPointToRay(screen_pos);
			if (player_controller.s_player_plane.Raycast(isect_ray, out isect_dist))
				spawn_pos = isect_ray.GetPoint(isect_dist);
			else
			{
				// If the ray misses the plane, the item is placed 20 units ahead of the player
				// along the camera's horizontal forward.
				Vector3 dir_xz = camera_movement.s_camera_transform.forward;
				dir_xz.y = 0;
				dir_xz.Normalize();

			    spawn_pos = player_controller.s_player_pos + dir_xz * 20f;
			}

			BonusParticler.s_instance.EmitBonusParticle(bonus_type, spawn_pos);
		}
	}	
}
