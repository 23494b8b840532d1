/*
 * Runs an automated play test. TesterStart creates one persistent tester object, which loads the
 * prepared mission; during play it drops bombs, fires two special weapon slots in turn and samples
 * the frame rate. UpdateInternal is not a Unity message, so it runs only when other code calls it.
 * OnGameStarted resets the per-mission counters, and OnGameFinished records memory figures.
 * OnMainMenuStarted counts the finished mission, visits the menu pages, uploads the results and
 * loads the next mission, while the tester options live in static fields mirrored to PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prefs = UnityEngine.PlayerPrefs;
using VelvoNia.Wrappers;
using UnityEngine;

[Serializable]
public class PlayerControllerTester : MonoBehaviour
{
	[NonSerialized]
	public static PlayerControllerTester s_instance;

	[NonSerialized]
	public static int s_passed_missions_cnt = -1;

	[NonSerialized]
	public static bool s_use_special_weapons = true;

	[NonSerialized]
	public static bool s_use_bomb = true;

	[NonSerialized]
	public static float s_tester_speed = 1f;

	[NonSerialized]
	public static eGuiMenuPageType s_tester_page_open = eGuiMenuPageType.GMP_NONE;

	[NonSerialized]
	public static Dictionary<string, int> s_resources_counts = new Dictionary<string, int>();

	[NonSerialized]
	public static Dictionary<string, string> s_resources_infos = new Dictionary<string, string>();

	[NonSerialized]
	public Vector3 m_smooth_screen_pos = Vector3.zero;

	private float m_special_weapon_timer;

	private int m_special_weapon_ix = 1;

	private int m_mission_result_fps_cnt;

	/// <summary>
	/// Starts far above real frame rates, so the first slow sample becomes the lowest.
	/// </summary>
	private int m_mission_result_fps_lowest = 1000;

	private string m_mission_result_fps_text = string.Empty;

	private string m_last_played_mission_name = "<None>";

	private float m_frames_time;

	private int m_frames_cnt;

	/// <summary>
	/// Frame-rate samples below this value are logged as slow.
	/// </summary>
	private int m_min_fps = 60;

	private int m_fps_fail_start_time;

	private uint m_start_memory_unity;

	private uint m_start_memory_mono;

	[NonSerialized]
	public static bool s_one_mission;

	public static void TesterStart(bool _one_mission)
	{
		// TesterStop always leaves s_instance null, so a new object is always created; its Awake
		// then sets s_instance.
		TesterStop();
		if (s_instance == null)
		{
			GameObject gameObject = new GameObject("0_PlayerTester");
			gameObject.AddComponent(typeof(PlayerControllerTester));
			// Kept across scene loads so the tester survives the switches between mission and
			// menu.
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
		}
		s_one_mission = _one_mission;
	}

	public static void TesterStop()
	{
		// Unity's bool conversion is false both for null and for a destroyed object.
		if ((bool)s_instance)
		{
			// Destroy takes effect at the end of the frame; deactivating first stops the object's
			// coroutines at once.
			s_instance.gameObject.SetActive(false);
			UnityEngine.Object.Destroy(s_instance.gameObject);
			s_instance = null;
		}
		globals.s_game_time_scale = 1f;
	}

	public void Awake()
	{
		s_instance = this;
	}

	public IEnumerator Start()
	{
		s_passed_missions_cnt = 0;
		// The tester speed becomes the game's time scale until TesterStop puts it back to 1.
		globals.s_game_time_scale = s_tester_speed;
		Prefs.SetInt("debug_tester_passed_missions_cnt", s_passed_missions_cnt);
		m_min_fps = 60;
		yield return new WaitForSeconds(0.1f);
		if (GuiMenuPage.s_active_page_type != eGuiMenuPageType.GMP_MAIN_MENU)
		{
			GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_SPECIAL_BACK);
		}
		PlatformUtils.EnableScreenSaver(false);
		yield return new WaitForSeconds(0.5f);
		if ((bool)GuiMainMenu.s_instance)
		{
			GuiMainMenu.s_instance.LoadPreparedMission();
		}
	}

	public static int GetPassedMissionsCnt()
	{
		if (s_passed_missions_cnt == -1)
		{
			s_passed_missions_cnt = Prefs.GetInt("debug_tester_passed_missions_cnt");
		}
		return s_passed_missions_cnt;
	}

	public static void SetUseBomb(bool _use_bomb)
	{
		s_use_bomb = _use_bomb;
		Prefs.SetInt("debug_tester_s_use_bomb", (!s_use_bomb) ? 0 : 1);
	}

	public static void SetUseSpecialWeapons(bool _use_special_weapons)
	{
		s_use_special_weapons = _use_special_weapons;
		Prefs.SetInt("debug_tester_s_use_special_weapons", (!s_use_special_weapons) ? 0 : 1);
	}

	public static void ChangeTesterSpeed()
	{
		s_tester_speed += 1f;
		// Steps 1, 2, 3, 4, 5 and then back to 1; the small margin keeps 5 itself in range despite
		// float rounding.
		if (s_tester_speed > 5.00001f)
		{
			s_tester_speed = 1f;
		}
		Prefs.SetFloat("debug_tester_s_tester_speed", s_tester_speed);
	}

	public void OnMainMenuStarted()
	{
		StartCoroutine(OnMainMenuStartedCR());
	}

	public IEnumerator OnMainMenuStartedCR()
	{
		// Saved to PlayerPrefs at once, so the count outlives a restart.
		s_passed_missions_cnt++;
		Prefs.SetInt("debug_tester_passed_missions_cnt", s_passed_missions_cnt);
		yield return new WaitForSeconds(3f);
		if (GuiMenuPage.s_active_page_type == eGuiMenuPageType.GMP_ARCADE_VICTORY)
		{
			GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_SPECIAL_BACK);
		}
		yield return new WaitForSeconds(1f);
		eGuiMenuPageType last_opened = GuiMenuPage.s_active_page_type;
		// An optional page is shown for 5 seconds before the main menu returns.
		if (s_tester_page_open != eGuiMenuPageType.GMP_NONE)
		{
			last_opened = s_tester_page_open;
			GuiMainMenu.ActivateMenuPage(s_tester_page_open);
			yield return new WaitForSeconds(5f);
		}
		GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_MAIN_MENU);
		yield return new WaitForSeconds(1f);
		SaveTestResultsToDB();
		yield return new WaitForSeconds(5f);
		if ((bool)GuiMainMenu.s_instance)
		{
			GuiMainMenu.s_instance.LoadPreparedMission();
		}
	}

	public IEnumerator OnGameStarted()
	{
		// Mission id and part joined by a hyphen; this labels the uploaded result.
		m_last_played_mission_name = Missions.s_mission_id.ToString() + "-" + Missions.s_mission_part.ToString();
		m_mission_result_fps_cnt = 0;
		m_mission_result_fps_lowest = 1000;
		m_mission_result_fps_text = string.Empty;
		m_frames_cnt = 0;
		m_frames_time = 0f;
		m_fps_fail_start_time = 0;
		yield return new WaitForSeconds(2f);
		m_start_memory_unity = UnityEngine.Profiler.usedHeapSize;
		m_start_memory_mono = (uint)UnityEngine.Profiler.GetMonoHeapSize();
		m_special_weapon_timer = 0f;
		m_special_weapon_ix = 1;
		// The shop stays out of the way for the whole mission: hidden now and each time its marker
		// opens it, until the level is left.
		GuiShop shop = GuiShop.s_instance;
		while ((bool)shop)
		{
			if (shop.gameObject.activeSelf)
			{
				shop.OnHideShop();
			}
			yield return null;
		}
	}

	public void OnGameFinished()
	{
		GC.Collect();
		// Sizes are divided by 1048576 and shown in MB to one decimal: Mono start size, then
		// current used size over heap size, then Unity start and current heap.
		s_resources_infos["Memory"] = "M:" + (m_start_memory_mono / 1048576f).ToString("f1") + "=>" + (UnityEngine.Profiler.GetMonoUsedSize() / 1048576f).ToString("f1") + "/" + (UnityEngine.Profiler.GetMonoHeapSize() / 1048576f).ToString("f1") + " U:" + (m_start_memory_unity / 1048576f).ToString("f1") + "=>" + (UnityEngine.Profiler.usedHeapSize / 1048576f).ToString("f1");
	}

	public void UpdateInternal()
	{
		PlayerPlaneModel activePlaneModel = player_controller.s_instance.GetActivePlaneModel();
		if ((bool)activePlaneModel)
		{
			// A bomb is dropped whenever it isn't reloading and the time-warp flag is clear.
			if (s_use_bomb && (PlayerSpecialWeapon.s_special_weapons_flags & PlayerSpecialWeapon.SW_FLAG_TIMEWARP) == 0 && !activePlaneModel.IsBombReloading())
			{
				activePlaneModel.ActivateBomb();
			}
			// PingPong runs 0→1→0 every 8 s on x and about every 10.9 s on y; the different
			// periods make the point wander over the full width and the lower three quarters of
			// the height.
			m_smooth_screen_pos.x = Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.time * 0.25f, 1f)) * (float)Screen.width;
			m_smooth_screen_pos.y = Mathf.SmoothStep(0f, 0.75f, Mathf.PingPong(Time.time * 0.183f, 1f)) * (float)Screen.height;
			if (s_use_special_weapons)
			{
				m_special_weapon_timer += Time.deltaTime;
				// Every 30 s of frame time one slot fires, alternating between slot 1 and slot 2.
				if (!(m_special_weapon_timer <= 30f))
				{
					m_special_weapon_timer = 0f;
					activePlaneModel.ActivateOneSlotWeapon(m_special_weapon_ix, activePlaneModel.weapons_active);
					switch (m_special_weapon_ix)
					{
					case 1:
						m_special_weapon_ix = 2;
						break;
					case 2:
						m_special_weapon_ix = 1;
						break;
					}
				}
			}
			CheckFPS();
		}
	}

	public void CheckFPS()
	{
		m_frames_time += Time.deltaTime;
		m_frames_cnt++;
		// Each sample averages at least 2 s; for example, 100 frames in 2.04 s gives 49 FPS.
		if (!(m_frames_time < 2f))
		{
			int num = (int)((float)m_frames_cnt / m_frames_time);
			// Estimates elapsed mission seconds from the camera's travelled distance divided by
			// its speed; 0 when the camera is almost stopped.
			int num2 = (int)((camera_movement.s_speed <= 0.1f) ? 0f : ((camera_movement.s_camera_transform.position.z - player_controller.cam_start_position.z) / camera_movement.s_speed));
			m_frames_cnt = 0;
			m_frames_time = 0f;
			if (num < m_min_fps)
			{
				if (num < m_mission_result_fps_lowest)
				{
					m_mission_result_fps_lowest = num;
				}
				// num2 / 60 is integer division, so 65 s gives 1 and the entry reads "49 FPS 1:05;
				// ".
				m_mission_result_fps_text = m_mission_result_fps_text + num + " FPS " + Mathf.Ceil(num2 / 60) + ":" + (num2 % 60).ToString("d2") + ";  ";
				m_mission_result_fps_cnt++;
			}
		}
	}

	public virtual void SaveTestResultsToDB()
	{
		string platform = "PC_2";
		// The device model replaces the fixed label and names the platform in the upload.
		platform = SystemInfo.deviceModel;
		ParseDBAdapter.SaveTestResult(m_last_played_mission_name, platform, m_mission_result_fps_text, m_mission_result_fps_cnt, m_mission_result_fps_lowest, s_resources_infos, null, s_resources_counts);
	}

	public static void StaticInit()
	{
		// If a key is missing, these fall back to weapons on, bomb on and speed 1.
		s_use_special_weapons = Prefs.GetInt("debug_tester_s_use_special_weapons", 1) == 1;
		s_use_bomb = Prefs.GetInt("debug_tester_s_use_bomb", 1) == 1;
		s_tester_speed = Prefs.GetFloat("debug_tester_s_tester_speed", 1f);
	}

	public void Main()
	{
	}
}
