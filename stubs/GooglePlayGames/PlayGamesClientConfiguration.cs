// Stand-in for Google Play Games' BasicApi.PlayGamesClientConfiguration (the plug-in is not here): a configuration built by its Builder.
namespace GooglePlayGames.BasicApi
{
	public sealed class PlayGamesClientConfiguration
	{
		public sealed class Builder
		{
			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}
