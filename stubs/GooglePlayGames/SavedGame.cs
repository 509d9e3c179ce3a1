// Stand-in for the Google Play Games plug-in's saved games (GooglePlayGames.BasicApi.SavedGame):
// each saved game is a file "<name>.bin" (with "<name>.png" for its cover image) in the folder
// "savedgames" under Application.persistentDataPath. The select screen picks the newest save (or
// a new one when creating is allowed and none exists); there is one device, so opening never
// meets a conflict. Callbacks run at once. Written from the callers, not the vendor's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus
	{
		Success = 1,
		InternalError = -2,
		AuthenticationError = -3,
		BadInputError = -4,
	}

	public enum SelectUIStatus
	{
		SavedGameSelected = 1,
		UserClosedUI = 2,
		InternalError = -1,
		AuthenticationError = -3,
	}

	public enum ConflictResolutionStrategy
	{
		UseLongestPlaytime = 1,
		UseOriginal = 2,
	}

	public interface ISavedGameMetadata
	{
		/// <summary>
		/// Only the name and description are offered here, whereas the plug-in's interface also
		/// tells whether the save is open, its playtime, its cover image and its last-modified
		/// time.
		/// </summary>
		string Filename { get; }
		string Description { get; }
	}

	public class SavedGameMetadataUpdate
	{
		private SavedGameMetadataUpdate(Builder builder)
		{
			UpdatedPngCoverImage = builder.PngCoverImage;
		}

		internal byte[] UpdatedPngCoverImage { get; private set; }

		public class Builder
		{
			internal byte[] PngCoverImage { get; private set; }

			public Builder WithUpdatedPngCoverImage(byte[] newPngCoverImage)
			{
				PngCoverImage = newPngCoverImage;
				return this;
			}

			public SavedGameMetadataUpdate Build()
			{
				return new SavedGameMetadataUpdate(this);
			}
		}
	}

	public interface ISavedGameClient
	{
		void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback);
	}

	/// <summary>
	/// A saved game's metadata. Only one given by an open request can be read or committed.
	/// </summary>
	internal class SavedGameFile : ISavedGameMetadata
	{
		internal SavedGameFile(string filename, bool isOpen, DateTime lastModified)
		{
			Filename = filename;
			IsOpen = isOpen;
			LastModifiedTimestamp = lastModified;
		}

		public string Filename { get; private set; }

		// Nothing here sets a description, so it stays empty.
		public string Description
		{
			get { return string.Empty; }
		}

		internal bool IsOpen { get; set; }

		internal DateTime LastModifiedTimestamp { get; private set; }

		public override string ToString()
		{
			return string.Format("[SavedGame {0}, {1}, modified {2:u}]", string.IsNullOrEmpty(Filename) ? "(new)" : Filename, IsOpen ? "open" : "closed", LastModifiedTimestamp);
		}
	}

	internal class FileSavedGameClient : ISavedGameClient
	{
		// Names as the service allows them: 1 to 100 of letters, digits and - . _ ~
		private static readonly Regex validName = new Regex("^[A-Za-z0-9._~-]{1,100}$");

		private readonly PlayGamesPlatform platform;

		internal FileSavedGameClient(PlayGamesPlatform platform)
		{
			this.platform = platform;
		}

		private static string Folder
		{
			get { return Path.Combine(Application.persistentDataPath, "savedgames"); }
		}

		private static string DataPath(string filename)
		{
			return Path.Combine(Folder, filename + ".bin");
		}

		private static string CoverPath(string filename)
		{
			return Path.Combine(Folder, filename + ".png");
		}

		private static void Log(string message)
		{
			Debug.Log("PlayGames SavedGame: " + message);
		}

		/// <summary>
		/// Null when requests may go ahead, else what is wrong.
		/// </summary>
		private string Refusal()
		{
			if (platform.Configuration.EnableSavedGames == false)
			{
				return "saved games are not enabled in the configuration";
			}
			if (platform.IsAuthenticated == false)
			{
				return "not signed in";
			}
			return null;
		}

		private static List<SavedGameFile> ListSaves()
		{
			List<SavedGameFile> saves = new List<SavedGameFile>();
			if (Directory.Exists(Folder))
			{
				foreach (string path in Directory.GetFiles(Folder, "*.bin"))
				{
					saves.Add(new SavedGameFile(Path.GetFileNameWithoutExtension(path), false, File.GetLastWriteTimeUtc(path)));
				}
			}
			return saves;
		}

		public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
		{
			string refusal = Refusal();
			if (refusal != null)
			{
				Log("\"" + uiTitle + "\" not shown: " + refusal);
				callback(platform.IsAuthenticated ? SelectUIStatus.InternalError : SelectUIStatus.AuthenticationError, null);
				return;
			}
			// showDeleteSaveUI is ignored and no save is ever deleted here, whereas the plug-in's
			// screen then lets the player delete saves; uiTitle only reaches the log.
			SavedGameFile newest = null;
			foreach (SavedGameFile one in ListSaves())
			{
				if (newest == null || one.LastModifiedTimestamp > newest.LastModifiedTimestamp)
				{
					newest = one;
				}
			}
			if (newest != null && maxDisplayedSavedGames > 0)
			{
				Log("\"" + uiTitle + "\": picked the newest save " + newest);
				callback(SelectUIStatus.SavedGameSelected, newest);
			}
			else if (showCreateSaveUI)
			{
				Log("\"" + uiTitle + "\": no save yet, picked a new save");
				callback(SelectUIStatus.SavedGameSelected, new SavedGameFile(string.Empty, false, DateTime.UtcNow));
			}
			else
			{
				Log("\"" + uiTitle + "\": no save to pick, closed");
				callback(SelectUIStatus.UserClosedUI, null);
			}
		}

		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			string refusal = Refusal();
			if (refusal != null)
			{
				Log("open " + filename + " refused: " + refusal);
				callback(platform.IsAuthenticated ? SavedGameRequestStatus.InternalError : SavedGameRequestStatus.AuthenticationError, null);
				return;
			}
			if (filename == null || validName.IsMatch(filename) == false)
			{
				Log("open refused: bad name \"" + filename + "\"");
				callback(SavedGameRequestStatus.BadInputError, null);
				return;
			}
			string path = DataPath(filename);
			bool exists = File.Exists(path);
			SavedGameFile game = new SavedGameFile(filename, true, exists ? File.GetLastWriteTimeUtc(path) : DateTime.UtcNow);
			// The data source and the strategy only reach the log, and every open checks the file
			// itself, whereas the plug-in may answer ReadCacheOrNetwork from its cache.
			Log("opened " + game + (exists ? "" : " (new)") + " from " + source + ", conflicts by " + resolutionStrategy);
			if (PlayGamesPlatform.DebugLogEnabled)
			{
				Log("file " + path);
			}
			callback(SavedGameRequestStatus.Success, game);
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			SavedGameFile game = metadata as SavedGameFile;
			if (platform.IsAuthenticated == false)
			{
				Log("commit refused: not signed in");
				callback(SavedGameRequestStatus.AuthenticationError, null);
				return;
			}
			if (game == null || game.IsOpen == false || updatedBinaryData == null || updateForMetadata == null)
			{
				Log("commit refused: the save is not open or there is no data");
				callback(SavedGameRequestStatus.BadInputError, null);
				return;
			}
			try
			{
				Directory.CreateDirectory(Folder);
				File.WriteAllBytes(DataPath(game.Filename), updatedBinaryData);
				if (updateForMetadata.UpdatedPngCoverImage != null)
				{
					File.WriteAllBytes(CoverPath(game.Filename), updateForMetadata.UpdatedPngCoverImage);
				}
			}
			catch (Exception e)
			{
				Log("commit of " + game.Filename + " failed: " + e.Message);
				callback(SavedGameRequestStatus.InternalError, null);
				return;
			}
			game.IsOpen = false;
			SavedGameFile written = new SavedGameFile(game.Filename, false, File.GetLastWriteTimeUtc(DataPath(game.Filename)));
			Log("committed " + updatedBinaryData.Length + " bytes to " + written);
			if (PlayGamesPlatform.DebugLogEnabled)
			{
				Log("file " + DataPath(game.Filename));
			}
			callback(SavedGameRequestStatus.Success, written);
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			SavedGameFile game = metadata as SavedGameFile;
			if (platform.IsAuthenticated == false)
			{
				Log("read refused: not signed in");
				completedCallback(SavedGameRequestStatus.AuthenticationError, null);
				return;
			}
			if (game == null || game.IsOpen == false)
			{
				Log("read refused: the save is not open");
				completedCallback(SavedGameRequestStatus.BadInputError, null);
				return;
			}
			byte[] data;
			try
			{
				string path = DataPath(game.Filename);
				// A save opened but never committed has no content yet.
				data = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
			}
			catch (Exception e)
			{
				Log("read of " + game.Filename + " failed: " + e.Message);
				completedCallback(SavedGameRequestStatus.InternalError, null);
				return;
			}
			Log("read " + data.Length + " bytes from " + game);
			completedCallback(SavedGameRequestStatus.Success, data);
		}

		public void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback)
		{
			string refusal = Refusal();
			if (refusal != null)
			{
				Log("fetch refused: " + refusal);
				callback(platform.IsAuthenticated ? SavedGameRequestStatus.InternalError : SavedGameRequestStatus.AuthenticationError, new List<ISavedGameMetadata>());
				return;
			}
			List<ISavedGameMetadata> saves = new List<ISavedGameMetadata>(ListSaves());
			Log("fetched " + saves.Count + " saves from " + source);
			callback(SavedGameRequestStatus.Success, saves);
		}
	}
}
