using UnityEngine;

/// <summary>
/// Keeps the cloud save data across scenes. The data travels as JsonUtility text in
/// GoogleCloudSystem.saveString, which holds the single Play Games saved-game slot.
/// </summary>
public class SaveManager : MonoBehaviour
{
	public static SaveManager instance;

	public SaveData saveData = new SaveData();

	public delegate void LoadCompleted();
	/// <summary>
	/// Raised after a cloud load has replaced saveData.
	/// </summary>
	public static LoadCompleted OnLoadCompleted;

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		// Until a cloud load brings data, the save data holds the local progress.
		saveData.playerMetaSave.currLevelldx = PlayerPrefs.GetInt("currLevelIdx", 0);
		saveData.playerMetaSave.currTownIdx = PlayerPrefs.GetInt("currTownIdx", 0);
		saveData.playerMetaSave.playerCoins = PlayerPrefs.GetInt("playerCoins", 0);
		GoogleCloudSystem.MergeCompleted += MergeCompleted;
	}

	void OnDestroy()
	{
		if (instance != this) return;
		GoogleCloudSystem.MergeCompleted -= MergeCompleted;
		instance = null;
	}

	public void SaveToCloud()
	{
		saveData.timeSave = System.DateTime.Now.ToString("s");
		GoogleCloudSystem.Instance.saveString = JsonUtility.ToJson(saveData);
		GoogleCloudSystem.Instance.SaveToCloud();
	}

	public void LoadFromCloud()
	{
		GoogleCloudSystem.Instance.LoadFromCloud();
	}

	void MergeCompleted()
	{
		saveData = JsonUtility.FromJson<SaveData>(GoogleCloudSystem.Instance.saveString);
		if (OnLoadCompleted != null) OnLoadCompleted();
	}
}
