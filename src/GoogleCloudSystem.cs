/*
 * Keeps one game-progress string and moves it to and from a single Google Play Games saved game
 * named by m_saveName. LoadFromCloud and SaveToCloud both open that save, resolving conflicts by
 * longest playtime. The open callback sets m_saving and hands off to SavedGameOpened, which either
 * commits saveString as UTF-8 bytes or reads the bytes back. A successful, non-empty read replaces
 * saveString and raises MergeCompleted. The class is a lazily created singleton reached through
 * Instance.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GoogleCloudSystem
{
	private static GoogleCloudSystem _instance;
	/// <summary>
	/// Decides whether SavedGameOpened writes or reads; each open request sets it when its own
	/// callback runs, so a load started while a save is still opening does not turn that save
	/// into a read.
	/// </summary>
	private bool m_saving = false;

	/// <summary>
	/// Holds the whole progress payload: it is what SaveToCloud uploads and what a successful load
	/// overwrites.
	/// </summary>
	public string saveString = string.Empty;

	private static string m_saveName = "GameSave";

	public delegate void OnLoadSave();
	/// <summary>
	/// Raised from MergeWith once a loaded string has replaced saveString, so subscribers can read
	/// the new value.
	/// </summary>
	public static event OnLoadSave MergeCompleted;

	public static GoogleCloudSystem Instance {
		get {
			if (_instance == null) {
				// Created on first access as a plain object, not a MonoBehaviour, so it is tied to
				// no scene.
				_instance = new GoogleCloudSystem ();
			}
			return _instance;
		}
	}

	private bool Authenticated {
		get {
			// Reads the status from whatever platform is active in Social; SaveToCloud checks it,
			// and LoadFromCloud does not.
			return Social.Active.localUser.authenticated;
		}
	}

	private void ProcessCloudData (byte[] cloudData) {
		// A null payload means no save exists yet and leaves saveString untouched.
		if (cloudData == null) {
			Debug.Log ("No data saved to the cloud yet...");
			return;
		}
		Debug.Log ("Decoding cloud data from bytes.");
		string parsedSaveData = FromBytes (cloudData);
		Debug.Log ("Merging with existing game progress.");

		MergeWith (parsedSaveData);
	}

	public void LoadFromCloud () {
		// The cast assumes PlayGamesPlatform is the active Social platform, as
		// PlayGamesPlatform.Activate sets it; any other platform makes the cast throw
		// InvalidCastException.
		Debug.Log ("Loading game progress from the cloud.");
		((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution (m_saveName, DataSource.ReadCacheOrNetwork,
		                                                                                  ConflictResolutionStrategy.UseLongestPlaytime, (status, game) => { m_saving = false; SavedGameOpened (status, game); });
	}

	public void SaveToCloud () {
		if (Authenticated) {
			// Only an authenticated user reaches the open call; otherwise nothing is written, and
			// only a log line is left.
			Debug.Log ("Saving progress to the cloud... filename: " + m_saveName);
			((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution (m_saveName, DataSource.ReadCacheOrNetwork,
			                                                                                  ConflictResolutionStrategy.UseLongestPlaytime, (status, game) => { m_saving = true; SavedGameOpened (status, game); });
		} else {
			Debug.Log ("Not authenticated!");
		}
	}

	private void SavedGameOpened (SavedGameRequestStatus status, ISavedGameMetadata game) {
		// Any non-success status stops here with a warning, and neither a write nor a read
		// happens.
		if (status == SavedGameRequestStatus.Success) {
			if (m_saving) {
				byte[] data = ToBytes ();
				SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder ();
				// The builder is built with no fields set, so the commit sends the data bytes
				// without any metadata change.
				SavedGameMetadataUpdate updatedMetadata = builder.Build ();
				((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate (game, updatedMetadata, data, SavedGameWritten);
			} else {
				((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData (game, SavedGameLoaded);
			}
		} else {
			Debug.LogWarning("Error opening game: " + status);
		}
	}

	private void SavedGameLoaded (SavedGameRequestStatus status, byte[] data) {
		if (status == SavedGameRequestStatus.Success) {
			Debug.Log ("SaveGameLoaded, success=" + status);
			ProcessCloudData (data);
		} else {
			Debug.LogWarning("Error reading game: " + status);
		}
	}

	private void SavedGameWritten (SavedGameRequestStatus status, ISavedGameMetadata game) {
		if (status == SavedGameRequestStatus.Success) {
			Debug.Log ("Game " + game.Description + " written");
		} else {
			Debug.LogWarning("Error saving game: " + status);
		}
	}

	private void MergeWith (string other) {
		// An empty decoded string, as from a zero-length payload, keeps the current saveString and
		// raises no event.
		if (other != string.Empty) {
			saveString = other;
			MergeCompleted ();
		} else {
			Debug.Log ("Loaded save string doesn't have any content");
		}
	}

	private byte[] ToBytes () {
		// UTF-8 here matches FromBytes, so any string saved by ToBytes decodes back unchanged.
		return System.Text.Encoding.UTF8.GetBytes (saveString);
	}

	private string FromBytes (byte[] bytes) {
		return System.Text.Encoding.UTF8.GetString (bytes);
	}

	public void showUI () {
		// The selection callback has an empty body, so choosing a save in this dialog changes
		// nothing here.
		ShowSaveSystemUI (Social.localUser, (status, game) => {
		});
	}

	private void ShowSaveSystemUI (ILocalUser user, Action<SelectUIStatus, ISavedGameMetadata> callback) {
		// Lists up to 3 saves, and the dialog lets the user both create new saves and delete
		// existing ones.
		uint maxNumToDisplay = 3;
		bool allowCreateNew = true;
		bool allowDelete = true;

		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

		if (savedGameClient != null) {
			savedGameClient.ShowSelectSavedGameUI (user.userName + "'s saves", maxNumToDisplay, allowCreateNew, allowDelete,
			                                       (SelectUIStatus status, ISavedGameMetadata saveGame) => {
				// Cancelling or an error closes the dialog; only a chosen save reaches the callback.
				if (status != SelectUIStatus.SavedGameSelected) {
					return;
				} else {
					if (callback != null) {
						callback (status, saveGame);
					}
				}
			});
		} else {
			Debug.LogError ("Save Game client is null...");
		}
	}
}
