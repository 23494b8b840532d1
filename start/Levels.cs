// The levels of the build, as the host knows them (globals.cs: 0 boot, 1 main menu, 2 game over, 3 victory,
// 4+2k the loading screen of mission k, 5+2k mission k): each builder makes the level's root objects with the project's
// components, and only the children and inspector references their code looks up.
using UnityEngine;
using VelvoNia;
using VelvoNia.Helpers;
using VelvoNia.Objects;
using VelvoNia.Wrappers;

public static partial class Levels
{
	public static void Register()
	{
		Engine.s_level_builders.Clear();
		Engine.s_level_names.Clear();
		Engine.s_level_builders[1] = BuildMainMenu;
		RegisterScreens();
		RegisterMainMenu();
		RegisterMissions();
	}

	// Each registers its levels' builders (boot, loading and result screens; the main menu; the missions).
	static partial void RegisterScreens();
	static partial void RegisterMainMenu();
	static partial void RegisterMissions();

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static void BuildMainMenu()
	{
		BuildSocial();
	}

	// The social layer's objects of the main menu: SocialEx and what its Start waits for.
	public static SocialEx BuildSocial()
	{
		GameObject social = new GameObject("Social");
		SocialEx ex = social.AddComponent<SocialEx>();
		ex.waitingPanel = Child(social, "WaitingPanel").AddComponent<UIPanel>();
		social.AddComponent<ConnectionChecker>();
		social.AddComponent<ParseWrapper>();
		social.AddComponent<CountryDetection>();
		social.AddComponent<NotificationsWrapper>();
		return ex;
	}
}
