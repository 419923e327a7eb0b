// Stand-in for Google Play Games' BasicApi: the client configuration (only the saved-games switch
// matters here) and the data source of saved-game requests.
namespace GooglePlayGames.BasicApi
{
	public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }

	public class PlayGamesClientConfiguration
	{
		public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

		public bool SavedGamesEnabled { get; private set; }
		public bool RequestsServerAuthCode { get; private set; }
		public bool RequestsIdToken { get; private set; }

		public class Builder
		{
			readonly PlayGamesClientConfiguration config = new PlayGamesClientConfiguration();
			public Builder EnableSavedGames() { config.SavedGamesEnabled = true; return this; }
			/// <summary>
			/// forceRefresh is ignored here, unlike in Google Play Games, whose builder keeps it in
			/// the configuration.
			/// </summary>
			public Builder RequestServerAuthCode(bool forceRefresh) { config.RequestsServerAuthCode = true; return this; }
			public Builder RequestIdToken() { config.RequestsIdToken = true; return this; }
			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration { SavedGamesEnabled = config.SavedGamesEnabled, RequestsServerAuthCode = config.RequestsServerAuthCode, RequestsIdToken = config.RequestsIdToken };
			}
		}
	}
}
