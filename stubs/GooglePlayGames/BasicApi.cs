// Stand-in for the Google Play Games plug-in's GooglePlayGames.BasicApi types: the client
// configuration with its builder, an achievement as GetAchievement returns it, and the data
// source of a saved-game request. Written from the callers, not the vendor's code.
namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

		private readonly bool enableSavedGames;

		private PlayGamesClientConfiguration(Builder builder)
		{
			enableSavedGames = builder.SavedGamesEnabled;
		}

		public bool EnableSavedGames
		{
			get { return enableSavedGames; }
		}

		public class Builder
		{
			internal bool SavedGamesEnabled { get; private set; }

			public Builder EnableSavedGames()
			{
				SavedGamesEnabled = true;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration(this);
			}
		}
	}

	public class Achievement
	{
		public Achievement(bool isRevealed)
		{
			IsRevealed = isRevealed;
		}

		public bool IsRevealed { get; private set; }
	}

	public enum DataSource
	{
		ReadCacheOrNetwork = 1,
		ReadNetworkOnly = 2,
	}
}
