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
		RegisterScreens();
		RegisterMainMenu();
		RegisterMissions();
		RegisterLegacyMenu();
	}

	// Each registers its levels' builders (boot, loading and result screens; the main menu; the missions).
	static partial void RegisterScreens();
	static partial void RegisterMainMenu();
	static partial void RegisterMissions();
	// Last: may replace level 1's builder (the start's --legacy-menu).
	static partial void RegisterLegacyMenu();

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}
}
