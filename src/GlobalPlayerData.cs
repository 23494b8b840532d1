using UnityEngine;
using System;

/// <summary>
/// Holder of the player's data objects that live through every level: the player (its plane,
/// inventory and achievements under static_player) and the shared weapons object with the bullet,
/// explosion and weapon sets. Loaded once by the first globals; later levels reuse it.
/// </summary>
[Serializable]
public class GlobalPlayerData : MonoBehaviour
{
	[NonSerialized]
	public static GlobalPlayerData s_instance = null;

	public GameObject static_player;
	public GameObject safe_weapons;

	public virtual void Awake()
	{
		// A level built with its own copy keeps the one already loaded.
		if (s_instance && s_instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Init();
	}

	/// <summary>
	/// Once the player's objects are awake, the inventory reads the game data and the saved state
	/// (outside the tutorial), and the energy refill runs from then on. A session that starts with
	/// the tutorial mission asks for the shop tutorial next time; the next session reads that request.
	/// </summary>
	public virtual void Start()
	{
		PlayerInventory inventory = PlayerInventory.s_instance;
		if (!inventory)
			return;
		inventory.UpdateFromGameData();
		if (!globals.s_tutorial)
		{
			inventory.LoadState();
			// The planes' equipped slots, as player_controller.SaveInventoryState saves them with the inventory.
			for (int i = 0; player_controller.s_instance && i < player_controller.s_instance.plane_models_list.Length; i++)
				player_controller.s_instance.plane_models_list[i].LoadState();
			GuiTutorial.LoadState();
		}
		else
			GuiTutorial.SaveShowNextTime();
		// Run here, on the object kept through the levels: the player's object is put away at each level change, which
		// would stop it.
		StartCoroutine(inventory.UpdateEnergyByTimeCR());
	}

	void Init()
	{
		if (s_instance == this)
			return;
		s_instance = this;
		DontDestroyOnLoad(gameObject);
		Missions.LoadLastPlayedMissionPart();
		// The app starts on the last played mission; a later reload of the data leaves the player's pick.
		Missions.s_mission_id = Missions.s_last_played_arcade.mission_id;
		Missions.s_mission_part = Missions.s_last_played_arcade.mission_part;
	}

	/// <summary>
	/// Takes the GlobalPlayerData of the level, or makes an empty one when the level has none.
	/// </summary>
	public static void LoadGlobalPlayerData()
	{
		if (s_instance)
			return;
		GlobalPlayerData data = (GlobalPlayerData)FindObjectOfType(typeof(GlobalPlayerData));
		if (!data)
			data = (GlobalPlayerData)new GameObject("GlobalPlayerData").AddComponent(typeof(GlobalPlayerData));
		data.Init();
	}

	/// <summary>
	/// A mission level entered with the data already loaded: the player, put away when the last
	/// level was left, is active again.
	/// </summary>
	public virtual void InitAlreadyLoaded()
	{
		if (static_player)
			static_player.SetActive(true);
	}

	/// <summary>
	/// Puts the player away while levels change.
	/// </summary>
	public virtual void DeactivateStaticPlayer()
	{
		if (static_player)
			static_player.SetActive(false);
	}

	public static GameObject GetSafeWeaponsInstance()
	{
		return s_instance ? s_instance.safe_weapons : null;
	}
}
