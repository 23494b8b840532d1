// The levels of the build, as the host knows them (globals.cs: 0 boot, 1 main menu, 2 game over, 3 victory,
// 4+2k the loading screen of mission k, 5+2k mission k): each builder makes the level's root objects with the project's components.
using UnityEngine;

public static class Levels
{
	public static void Register()
	{
		Engine.s_level_builders.Clear();
		Engine.s_level_names.Clear();
		Engine.s_level_builders[0] = BuildBoot;
	}

	static void BuildBoot()
	{
		new GameObject("Boot");
	}
}
