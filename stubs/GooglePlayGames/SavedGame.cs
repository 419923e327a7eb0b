// Stand-in for Google Play Games' saved games (GooglePlayGames.BasicApi.SavedGame): each slot is a
// file under <persistent data folder>/SavedGames (the folder of UNITY_DATA_DIR, as PlayerPrefs),
// really written and read by name. The signed-in user opens a slot, then reads it or commits new
// data, which closes it. The select UI only logs: no player is there to choose.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus { Success, TimeoutError, InternalError, AuthenticationError, BadInputError }
	public enum SelectUIStatus { SavedGameSelected, UserClosedUI, InternalError, TimeoutError, AuthenticationError, BadInputError }
	public enum ConflictResolutionStrategy { UseLongestPlaytime, UseOriginal, UseUnmerged }

	public interface ISavedGameMetadata
	{
		bool IsOpen { get; }
		string Filename { get; }
		string Description { get; }
		TimeSpan TotalTimePlayed { get; }
		DateTime LastModifiedTimestamp { get; }
	}

	/// <summary>Changes to a slot's metadata made with a commit; an empty one changes nothing.</summary>
	public struct SavedGameMetadataUpdate
	{
		public class Builder
		{
			public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate(); }
		}
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);
	}

	class SavedGameMetadata : ISavedGameMetadata
	{
		public bool IsOpen { get; set; }
		public string Filename { get; set; }
		public string Description { get; set; } = string.Empty;
		public TimeSpan TotalTimePlayed { get; set; }
		public DateTime LastModifiedTimestamp { get; set; }
	}

	class SavedGameClient : ISavedGameClient
	{
		readonly PlayGamesPlatform platform;
		readonly bool enabled;
		internal bool Enabled => enabled;

		public SavedGameClient(PlayGamesPlatform platform, bool enabled) { this.platform = platform; this.enabled = enabled; }

		/// <summary>Host side: the folder the slots are kept in.</summary>
		internal static string Folder
		{
			get
			{
				string dir = Path.Combine(Application.persistentDataPath, "SavedGames");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		static string DataPath(string name) => Path.Combine(Folder, name + ".bin");
		static string MetaPath(string name) => Path.Combine(Folder, name + ".meta");

		static bool ValidName(string name) => !string.IsNullOrEmpty(name) && name.Length <= 100 && name.All(c => char.IsAsciiLetterOrDigit(c) || c == '-' || c == '.' || c == '_' || c == '~');

		SavedGameRequestStatus Check(string what)
		{
			if (!enabled) { PlayGamesPlatform.Log(what + " failed: saved games are not enabled in the configuration"); return SavedGameRequestStatus.InternalError; }
			if (!platform.Authenticated) { PlayGamesPlatform.Log(what + " failed: not signed in"); return SavedGameRequestStatus.AuthenticationError; }
			return SavedGameRequestStatus.Success;
		}

		/// <summary>
		/// Here source and resolutionStrategy are ignored, because a local file never has a second
		/// version to choose between; the real client uses them to settle conflicts between the
		/// cloud and local copies of a slot.
		/// </summary>
		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			SavedGameRequestStatus status = Check("open " + filename);
			if (status == SavedGameRequestStatus.Success && !ValidName(filename)) { PlayGamesPlatform.Log("bad saved game name '" + filename + "'"); status = SavedGameRequestStatus.BadInputError; }
			if (status != SavedGameRequestStatus.Success) { callback(status, null); return; }
			SavedGameMetadata game = new SavedGameMetadata { Filename = filename, IsOpen = true };
			if (File.Exists(MetaPath(filename)))
			{
				string[] lines = File.ReadAllLines(MetaPath(filename));
				if (lines.Length > 0) game.Description = Uri.UnescapeDataString(lines[0]);
				if (lines.Length > 1 && long.TryParse(lines[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out long ticks)) game.TotalTimePlayed = TimeSpan.FromTicks(ticks);
			}
			if (File.Exists(DataPath(filename))) game.LastModifiedTimestamp = File.GetLastWriteTimeUtc(DataPath(filename));
			PlayGamesPlatform.Log("opened saved game " + filename);
			callback(SavedGameRequestStatus.Success, game);
		}

		/// <summary>
		/// updateForMetadata is ignored here, so the description and play time are written back
		/// unchanged, whereas the real client applies the update's changes to the slot's metadata.
		/// </summary>
		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			SavedGameRequestStatus status = Check("commit");
			SavedGameMetadata game = metadata as SavedGameMetadata;
			if (status == SavedGameRequestStatus.Success && (game == null || !game.IsOpen || updatedBinaryData == null)) { PlayGamesPlatform.Log("commit failed: the saved game is not open"); status = SavedGameRequestStatus.BadInputError; }
			if (status != SavedGameRequestStatus.Success) { callback(status, null); return; }
			File.WriteAllBytes(DataPath(game.Filename), updatedBinaryData);
			File.WriteAllLines(MetaPath(game.Filename), new[] { Uri.EscapeDataString(game.Description), game.TotalTimePlayed.Ticks.ToString(CultureInfo.InvariantCulture) });
			game.IsOpen = false;
			SavedGameMetadata written = new SavedGameMetadata { Filename = game.Filename, Description = game.Description, TotalTimePlayed = game.TotalTimePlayed, LastModifiedTimestamp = File.GetLastWriteTimeUtc(DataPath(game.Filename)) };
			PlayGamesPlatform.Log("wrote saved game " + game.Filename + " (" + updatedBinaryData.Length + " bytes)");
			callback(SavedGameRequestStatus.Success, written);
		}

		/// <summary>A slot that was never written reads as null.</summary>
		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			SavedGameRequestStatus status = Check("read");
			SavedGameMetadata game = metadata as SavedGameMetadata;
			if (status == SavedGameRequestStatus.Success && (game == null || !game.IsOpen)) { PlayGamesPlatform.Log("read failed: the saved game is not open"); status = SavedGameRequestStatus.BadInputError; }
			if (status != SavedGameRequestStatus.Success) { completedCallback(status, null); return; }
			byte[] data = File.Exists(DataPath(game.Filename)) ? File.ReadAllBytes(DataPath(game.Filename)) : null;
			PlayGamesPlatform.Log("read saved game " + game.Filename + (data == null ? " (never written)" : " (" + data.Length + " bytes)"));
			completedCallback(SavedGameRequestStatus.Success, data);
		}

		/// <summary>
		/// The callback is never called in this stub, so a caller waiting for a chosen slot never
		/// goes on; the real client calls it once the player picks a slot or closes the UI.
		/// </summary>
		public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
		{
			Debug.Log("Play Games: saved game select UI \"" + uiTitle + "\" (up to " + maxDisplayedSavedGames + ", create " + showCreateSaveUI + ", delete " + showDeleteSaveUI + ")");
		}
	}
}
