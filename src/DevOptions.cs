using UnityEngine;

/// <summary>
/// Base for the developer panels. Subclasses set dispName and updateGUIDelegate, and nothing draws
/// until both showing is true and the delegate is set.
/// </summary>
public class BaseDOController : MonoBehaviour
{
	protected delegate void UpdateGUIDelegate();
	
	protected bool showing = false;
	
	protected Rect screenRect;
	
	protected UpdateGUIDelegate updateGUIDelegate;
	
	protected string dispName = string.Empty;
	public string GetName()
	{
		return dispName;
	}
	
	/// <summary>
	/// OnShow runs only when the panel is being shown, not when it is hidden.
	/// </summary>
	public void SetShowing(bool val)
	{
		showing = val;
		if(showing)
		{
			OnShow();
		}
	}
	
	protected virtual void OnShow()
	{
		
	}
	
	/// <summary>
	/// The panel area is sized from the screen once, at Awake, and is not updated on a later
	/// resize.
	/// </summary>
	protected void Awake()
	{
		screenRect = new Rect();
		screenRect.width = Screen.width;
		screenRect.height = Screen.height;
	}
	
	/// <summary>
	/// Progression is reset before PlayerPrefs are wiped, so whatever that reset writes to
	/// PlayerPrefs is deleted as well; the save data is replaced with a fresh one and uploaded, and
	/// the running game takes it.
	/// </summary>
	protected void ResetEverything()
	{
		PlayerMetaData.ResetLevelProgression(true);
		PlayerPrefs.DeleteAll();
		SaveManager.instance.saveData = new SaveData();
		SaveManager.instance.SaveToCloud();
		ApplyToGame();
	}
	
	/// <summary>
	/// The running game takes the saved values: progress and coins, and the move set.
	/// </summary>
	protected void ApplyToGame()
	{
		if(PlayerMetaData.playerMetaData != null)
		{
			PlayerMetaData.playerMetaData.InitData();
		}
		SkillProgression.ResetActions();
	}
	
	private void OnGUI()
	{
		if(showing && updateGUIDelegate != null)
		{
			updateGUIDelegate();
		}
	}
	
}


public class DevOptions : BaseDOController {
	
	protected string messages = string.Empty;
	
	protected void Start()
	{
		dispName = "Reset Stuff";
		updateGUIDelegate = new UpdateGUIDelegate(UpdateGUIShow);
	}
	
	protected void Update()
	{
		
	}
	
	protected void UpdateGUIShow()
	{
		GUILayout.BeginArea(screenRect);
		GUILayout.BeginVertical();
		
		GUILayout.Label(messages);
		GUILayout.BeginHorizontal();
		if(GUILayout.Button("Reset Everything"))
		{
			ResetEverything();
		}
		GUILayout.EndHorizontal();
		
		
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
}
