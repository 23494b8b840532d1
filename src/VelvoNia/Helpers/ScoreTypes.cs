namespace VelvoNia.Helpers
{
	/// <summary>
	/// Score kinds; the names are stored as "score_type" and as score keys.
	/// </summary>
	public enum ScoreTypes
	{
		Campaign,
		Survival,
		Events,
		Enemy,
		Score,
		TYPE_TOTAL
	}

	public enum LeaderboardTypes
	{
		Friends,
		Global,
		Local
	}

	/// <summary>
	/// Which service's name and photo win when they differ from the player's.
	/// </summary>
	public enum SocialDataPriority
	{
		LastLogged,
		GameCenter,
		Facebook
	}
}

// Imported by the shooter's GuiScore; ScoreTypes lives in VelvoNia.Helpers.
namespace VelvoNia.ScoreSystem
{
}
