/*
 * Provides an in-game editor for the level progression data. It loads the data from XML, copies
 * each town into an editable TownClass, draws fields and buttons for those towns through the base
 * class GUI delegate, and writes the edited towns back to XML on Save. It loads on Start and again
 * each time the option is shown. The lp, townList and townNum fields are shared by every method.
 * SetupLP must run before TownNumUpdate so that the town count field starts at the number of towns
 * loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelArranger : BaseDOController {
	
	protected string messages = string.Empty;
	
	/// <summary>
	/// lp only holds data as loaded or as saved. Edits are made in townList and reach lp only when
	/// SaveData rebuilds it.
	/// </summary>
	private LevelProgression lp = null;
	/// <summary>
	/// SetupLP and TownNumUpdate keep townList.Count equal to townNum. Both the GUI and CheckScenes
	/// index townList from 0 to townNum-1 and depend on this.
	/// </summary>
	protected List<TownClass> townList = null;
	protected string townNumStr = "3";
	protected int townNum = 3;
	
	public class TownClass
	{
		public List<LevelProgression.Level> levelList;
		
		public string scene = string.Empty;
		public string sceneIntro = string.Empty;
		public int levelNum = 5;
		
		/// <summary>
		/// Only decides whether this town's level rows are drawn. It has no effect on the saved
		/// data.
		/// </summary>
		public bool toggleShow = true;
		
		public TownClass()
		{
			levelList = new List<LevelProgression.Level>();
		}
	}
	
	protected void Start()
	{
		dispName = "Level Arranger";
		lp = (LevelProgression) XmlManager.LoadInstanceAsXml("LevelProgression", typeof(LevelProgression));
		// If loading fails, an empty progression with zero towns is used instead, so SetupLP still
		// runs and produces an empty town list.
		if(lp == null)
		{
			Debug.LogWarning("Level Progression fail to load, generating empty");
			lp = new LevelProgression();
			lp.towns = new LevelProgression.Town[0];
		}
		
		SetupLP();
		
		// Runs after SetupLP, when townNumStr already holds the loaded count. For example, 4
		// loaded towns give townNum 4, and no towns are added or removed.
		TownNumUpdate();
		updateGUIDelegate = new UpdateGUIDelegate(UpdateGUIShow);
	}
	
	/// <summary>
	/// Called by SetShowing(true). Reloading from XML here discards any unsaved edits in townList.
	/// </summary>
	protected override void OnShow()
	{
		lp = (LevelProgression) XmlManager.LoadInstanceAsXml("LevelProgression", typeof(LevelProgression));
		if(lp == null)
		{
			Debug.LogWarning("Level Progression fail to load, generating empty");
			lp = new LevelProgression();
			lp.towns = new LevelProgression.Town[0];
		}
		
		SetupLP();
		
		TownNumUpdate();
	}
	
	protected void UpdateGUIShow()
	{
		GUILayout.BeginArea(screenRect);
		
		GUILayout.BeginVertical();
		
		GUILayout.Label(messages);
		
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Town Num");
		// The typed count only takes effect when Update is pressed. Until then, townNum and the
		// towns drawn stay the same.
		townNumStr = GUILayout.TextField(townNumStr);
		if(GUILayout.Button("Update"))
		{
			TownNumUpdate();
		}
		
		if(GUILayout.Button("CheckScenes"))
		{
			CheckScenes();
		}
		
		if(GUILayout.Button("Save"))
		{
			SaveData();
		}
		GUILayout.EndHorizontal();
		
		for(int i = 0; i < townNum; i++)
		{
			TownClass tc = townList[i];
			
			GUILayout.BeginHorizontal();
			
			GUILayout.BeginVertical();
			
			GUILayout.BeginHorizontal();
			GUILayout.Label("Town Scene");
			tc.scene = GUILayout.TextField(tc.scene);
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal();
			GUILayout.Label("Intro Scene");
			tc.sceneIntro = GUILayout.TextField(tc.sceneIntro); 
			GUILayout.EndHorizontal();
			
			
			GUILayout.BeginHorizontal();
			if(GUILayout.Button("+ Lvl"))
			{
				IncrementLevelNum(tc);
			}
			if(GUILayout.Button("- Lvl"))
			{
				DecreaseLevelNum(tc);
			}
			GUILayout.EndHorizontal();
			
			if(GUILayout.Button("Toggle Show Level"))
			{
				tc.toggleShow = !tc.toggleShow;
			}
			
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			
			GUILayout.BeginVertical();
			
			if(tc.toggleShow)
			{
				for(int j = 0; j < tc.levelList.Count; j++)
				{
					LevelProgression.Level levelToShow = tc.levelList[j];
					
					
					GUILayout.BeginHorizontal();
					
					GUILayout.BeginHorizontal();
					GUILayout.Label("Level Scene");
					levelToShow.levelScene = GUILayout.TextField(levelToShow.levelScene);
					GUILayout.EndHorizontal();
					
					GUILayout.BeginHorizontal();
					GUILayout.Label("Level Post-Scene");
					levelToShow.postLevelScene = GUILayout.TextField(levelToShow.postLevelScene);
					GUILayout.EndHorizontal();
					
					GUILayout.BeginHorizontal();
					levelToShow.continueNextLevel = GUILayout.Toggle(levelToShow.continueNextLevel, "Cont Next Level");
					GUILayout.EndHorizontal();
					
					GUILayout.EndHorizontal();
					
				}
			}
			else
			{
				GUILayout.FlexibleSpace();
			}
			
			
			GUILayout.EndVertical();
			
			GUILayout.EndHorizontal();
			
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		
		GUILayout.EndArea();
	}
	
	private void TownNumUpdate()
	{
		int parsedNum;
		// Text that is not a whole number, or is negative, keeps the previous townNum, and the
		// field is reset to show it. For example, "abc" with townNum 3 leaves townNum at 3 and
		// shows "3" again.
		if(int.TryParse(townNumStr, out parsedNum) && parsedNum >= 0)
		{
			townNum = parsedNum;
		}
		townNumStr = townNum.ToString();
		
		
		// On a first call the list is built at full size, so the grow and shrink checks below have
		// nothing to do.
		if(townList == null)
		{
			townList = new List<TownClass>();
			//Update all 
			for(int i = 0; i < townNum; i++)
			{
				townList.Add(new TownClass());
				LevelNumUpdate(townList[i], 1);
			}
		}
		
		// Each new town gets one empty level. Shrinking drops towns from the end; for example,
		// cutting 5 towns to 2 removes indices 2 to 4.
		if(townNum > townList.Count)
		{
			//Increment
			for(int i = townList.Count; i < townNum; i++)
			{
				townList.Add(new TownClass());
				LevelNumUpdate(townList[i], 1);
			}
		}
		else if(townNum < townList.Count)
		{
			//Decrease
			townList.RemoveRange(townNum, townList.Count - townNum );
		}
	}
	
	private void IncrementLevelNum(TownClass tc)
	{
		LevelNumUpdate(tc, tc.levelList.Count+1);
	}
	
	private void DecreaseLevelNum(TownClass tc)
	{
		LevelNumUpdate(tc, tc.levelList.Count-1);
	}
	
	private void LevelNumUpdate(TownClass tc, int newNum)
	{
		// A negative target is ignored. So "- Lvl" on a town with no levels does nothing, because
		// Count-1 gives -1.
		if(newNum < 0)
		{
			return;
		}
		
		if(newNum > tc.levelList.Count)
		{
			for(int i = tc.levelList.Count; i < newNum; i++)
			{
				tc.levelList.Add(new LevelProgression.Level());
			}
		}
		else if(newNum < tc.levelList.Count)
		{
			Debug.Log(newNum + " " + tc.levelList.Count);
			// For example, 3 levels with newNum 1 removes the 2 entries starting at index 1.
			tc.levelList.RemoveRange(newNum, tc.levelList.Count - newNum);
		}
	}
	
	protected void CheckScenes()
	{
		// messages ends up as "Checking Scenes: All OK" or as a list of every name that cannot be
		// loaded, separated by spaces.
		messages = "Checking Scenes: ";
		string scenesNotFound = string.Empty;
		
		for(int i = 0; i < townNum; i++)
		{
			TownClass tc = townList[i];
			// An empty intro or post-level scene is allowed and skipped, but the town and level
			// scene names are always checked.
			if(!Application.CanStreamedLevelBeLoaded(tc.scene))
			{
				scenesNotFound = scenesNotFound + tc.scene + " ";
			}
			if(tc.sceneIntro != string.Empty && !Application.CanStreamedLevelBeLoaded(tc.sceneIntro))
			{
				scenesNotFound = scenesNotFound + tc.sceneIntro + " ";
			}
			
			for(int j = 0; j < tc.levelList.Count; j++)
			{
				LevelProgression.Level lv = tc.levelList[j];
				if(!Application.CanStreamedLevelBeLoaded(lv.levelScene))
				{
					scenesNotFound = scenesNotFound + lv.levelScene + " ";
				}
				if(lv.postLevelScene != string.Empty && !Application.CanStreamedLevelBeLoaded(lv.postLevelScene))
				{
					scenesNotFound = scenesNotFound + lv.postLevelScene + " ";
				}
			}
		}
		
		if(scenesNotFound == string.Empty)
		{
			messages += "All OK";
		}
		else
		{
			messages += "\nScenes not found: " + scenesNotFound;
		}
	}
	
	protected void SetupLP()
	{
		if(lp == null)
		{
			return;
		}
		if(townList == null)
		{
			townList = new List<TownClass>();
		}
		
		// Clearing first makes a reload replace the towns rather than add to them.
		townList.Clear();
		
		TownClass tc;
		for(int i = 0; i < lp.towns.Length; i++)
		{
			tc = new TownClass();
			// Copies the town's levels into the editable list and takes the scene names from
			// townScene and townIntro.
			tc.levelList.AddRange(lp.towns[i].levels);
			tc.scene = lp.towns[i].townScene;
			tc.sceneIntro = lp.towns[i].townIntro;
			townList.Add(tc);
		}
		
		townNum = townList.Count;
		townNumStr = string.Empty+townNum;
	}
	
	protected void SaveData()
	{
		messages = "Saving. ";
		
		//Clean up lp
		lp = new LevelProgression();
		// lp is rebuilt from townList, so the file holds the towns and levels on screen, including
		// edited text field values.
		lp.towns = new LevelProgression.Town[townList.Count];
		for(int i = 0; i < townList.Count; i++)
		{
			lp.towns[i] = new LevelProgression.Town();
			lp.towns[i].townScene = townList[i].scene;
			lp.towns[i].townIntro = townList[i].sceneIntro;
			lp.towns[i].levels = townList[i].levelList.ToArray();
		}
		
		XmlManager.SaveInstanceAsXml("LevelProgression.xml", typeof(LevelProgression), lp);
	}
	
}
