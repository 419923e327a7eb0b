using UnityEngine;
using System.Collections.Generic;

/*############
 
 Skills are for 
 - Unlocking actions that can be used in combat
 - Stat increase over time
 
 #############*/
public class SkillProgression
{
	public static string playerPrefPrepend = "pskill_";
	
	//Open up the skillDictionary
	//See the skill with the said id (if it's an action, return the action, etc)
	//See what level the skill is 
	//Get the correct variable (string, float, etc) according to level
	
	public class Skill { 
		public enum TYPE { STAT, ACTION }
		
		public TYPE type = TYPE.ACTION;
		public string id = string.Empty;
		public string prerequisiteSkill = string.Empty;
		public int preReqTown = 0;
		public int preReqLevel = 0; //The level the character has to be to be able to use the skill, NOT the skill's level
		public string[] skillValues;
		
		public int level = 0;
		
	}
	
	public static Dictionary<string, Skill> skillDict;
	protected static Dictionary<string, MyAction> actionDict;
	protected static List<MyAction> defaultActions;
	
	protected static List<MyAction> calculatedAction;
	
	public static Dictionary<string, int> GetSkillLevels()
	{
		LoadSkills();
		Dictionary<string, int> dic = new Dictionary<string, int>();
		foreach(KeyValuePair<string, Skill> sklKV in skillDict)
		{
			dic.Add(sklKV.Key, sklKV.Value.level);
		}
		return dic;
	}
	
	public static int GetSkillLvl(string sklId)
	{
		if(SaveManager.instance)
		{
			return SaveManager.instance.saveData.skillProgressionSave.playerPrefPrepend.Get(playerPrefPrepend+sklId, 0);
		}
		else
		{
			return PlayerPrefs.GetInt(playerPrefPrepend+sklId, 0);
		}
	}
	
	public static int GetMaxSkillLvl(string sklId)
	{
		if(skillDict == null)
		{
			InitSkillDict();
		}
		
		Skill sklDef = null;
		if(!skillDict.TryGetValue(sklId, out sklDef))
		{
			return 0;
		}
		
		return sklDef.skillValues.Length-1;
	}
	
	public static bool IsSkillUnlocked(string sklId)
	{
		if(skillDict == null)
		{
			InitSkillDict();
		}
		
		Skill sklDef = null;
		if(!skillDict.TryGetValue(sklId, out sklDef))
		{
			return true;
		}
		
		if(sklDef.prerequisiteSkill != string.Empty && GetSkillLvl(sklDef.prerequisiteSkill) <= 0)
		{
			return false;
		}
		
		if(sklDef.preReqTown < PlayerMetaData.GetTownIdx())
		{
			return true;
		}
		else if(sklDef.preReqTown > PlayerMetaData.GetTownIdx())
		{
			return false;
		}
		
		if(sklDef.preReqLevel <= PlayerMetaData.GetCurrLevelIdx())
		{
			return true;
		}
		
		return false;
	}
	
	/*
		Return the skill value (what a skill does)
	*/
	public static float GetSkillVal(string sklId, float def = 0.0f)
	{
		float val = def;
		InitSkillDict();
		int skillLvl = PlayerPrefs.GetInt(playerPrefPrepend+sklId, 0);
		if(SaveManager.instance != null) {
			skillLvl = SaveManager.instance.saveData.skillProgressionSave.playerPrefPrepend.Get(playerPrefPrepend+sklId, 0);
		}
		
		Skill sklDef;
		if(!skillDict.TryGetValue(sklId, out sklDef))
		{
			Debug.LogError("Invalid Skill "+sklId);
			return val;
		}
		
		if(skillLvl >= sklDef.skillValues.Length)
		{
			Debug.LogError("Skill level more than max "+sklId+"curr/max"+skillLvl+" / "+sklDef.skillValues.Length);
			skillLvl = sklDef.skillValues.Length-1;
		}
		
		if(float.TryParse(sklDef.skillValues[skillLvl], out val))
		{
			Debug.Log(sklId+" "+skillLvl+" "+val);
			return val;
		}
		
		Debug.LogError("Request for invalid skill format for "+sklId);
		return def;
	}
	
	public static void SetSkillLevel(string skillId, int lvl)
	{
		PlayerPrefs.SetInt(playerPrefPrepend+skillId, lvl);
		SaveManager.instance.saveData.skillProgressionSave.playerPrefPrepend.Set(playerPrefPrepend+skillId, lvl);
		PlayerMetaData.SavePlayerData();
		
		ResetActions();
	}
	
	public static void ResetActions()
	{
		if(calculatedAction != null)
		{
			calculatedAction.Clear();
		}
	}
	
	public static MyAction[] GetActions()
	{
		if(calculatedAction == null || calculatedAction.Count == 0)
		{
			LoadSkills();
		}
		
		return calculatedAction.ToArray();
	}
	
	//Load the skills from PlayerPrefs, create proper actions and set the level of skills to current settings
	public static void LoadSkills()
	{
		InitSkillDict();
		InitActionDict();
		
		if(calculatedAction == null)
		{
			calculatedAction = new List<MyAction>();
		}
		
		calculatedAction.Clear();
		
		int lvl = 0;
		string skID = string.Empty;
		MyAction temp;
		foreach(KeyValuePair<string, Skill> sklDef in skillDict)
		{
			lvl = 0;
			skID =sklDef.Value.id;
			lvl = PlayerPrefs.GetInt(playerPrefPrepend+skID, lvl);
			if(SaveManager.instance)
			{
				lvl = SaveManager.instance.saveData.skillProgressionSave.playerPrefPrepend.Get(playerPrefPrepend+skID, lvl);
			}
			
			//Exceeding max: clamp to the highest level
			if(lvl >= sklDef.Value.skillValues.Length)
			{
				Debug.LogError("Skill level more than max "+skID+"curr/max"+lvl+" / "+sklDef.Value.skillValues.Length);
				lvl = sklDef.Value.skillValues.Length-1;
			}
			
			sklDef.Value.level = lvl;
			
			if(sklDef.Value.type == Skill.TYPE.ACTION && sklDef.Value.skillValues[lvl] != string.Empty)
			{
				temp = null;
				if(actionDict.TryGetValue(sklDef.Value.skillValues[lvl], out temp))
				{
					calculatedAction.Add(temp);
				}
				else
				{
					Debug.LogError("Action with skillId "+sklDef.Value.skillValues[lvl]+" not found");
				}
			}
		}
		
		if(defaultActions != null)
		{
			bool alreadyAdded = false;
			foreach(MyAction defA in defaultActions)
			{
				alreadyAdded = false;
				foreach(MyAction calA in calculatedAction)
				{
					if(calA.actionId == defA.actionId)
					{
						alreadyAdded = true;
						break;
					}
				}
				
				if(!alreadyAdded)
				{
					calculatedAction.Add(defA);
				}
			}
		}
	}
	
	protected static void InitSkillDict()
	{
		if(skillDict != null)
		{
			return;
		}
		
		skillDict = new Dictionary<string, Skill>();
		
		//STAT
		Skill skill = new Skill();
		skill.type = Skill.TYPE.STAT;
		skill.id = "hp";
		skill.preReqTown = 0;		skill.preReqLevel = 1;
		skill.skillValues = new string[]{"120", "145", "175", "210", "250"};
		skillDict.Add(skill.id, skill);
		
		skill = new Skill();
		skill.type = Skill.TYPE.STAT;
		skill.id = "defP";
		skill.skillValues = new string[]{"0", "110"};
		skillDict.Add(skill.id, skill);
		
		skill = new Skill();
		skill.type = Skill.TYPE.STAT;
		skill.id = "defM";
		skill.skillValues = new string[]{"0", "110"};
		skillDict.Add(skill.id, skill);
		
		skill = new Skill();
		skill.type = Skill.TYPE.STAT;
		skill.id = "atk";
		skill.prerequisiteSkill = "hp";
		skill.preReqTown = 0;		skill.preReqLevel = 5;
		skill.skillValues = new string[]{"10", "12", "16", "24", "40", "80"};
		skillDict.Add(skill.id, skill);
		
		skill = new Skill();
		skill.type = Skill.TYPE.STAT;
		skill.id = "speed";
		skill.prerequisiteSkill = "hp";
		skill.preReqTown = 0;		skill.preReqLevel = 2;
		skill.skillValues = new string[]{"1", "1.1", "1.3"};
		skillDict.Add(skill.id, skill);
		
		skill = new Skill();
		skill.type = Skill.TYPE.STAT;
		skill.id = "crystal_hp";
		skill.preReqTown = 0;		skill.preReqLevel = 3;
		skill.skillValues = new string[]{"1", "1.15", "1.30", "1.80"};
		skillDict.Add(skill.id, skill);
		
		skill = new Skill();
		skill.type = Skill.TYPE.STAT;
		skill.id = "tower_light";
		skill.preReqTown = 1;		skill.preReqLevel = 1;
		skill.skillValues = new string[]{"1.1", "1.2", "1.35", "1.55", "1.8"};
		skillDict.Add(skill.id, skill);
		
		skill = new Skill();
		skill.type = Skill.TYPE.STAT;
		skill.id = "tower_nature";
		skill.preReqTown = 1;		skill.preReqLevel = 1;
		skill.skillValues = new string[]{"1.1", "1.2", "1.3", "1.4", "1.5"};
		skillDict.Add(skill.id, skill);
		
		skill = new Skill();
		skill.type = Skill.TYPE.STAT;
		skill.id = "tower_water";
		skill.preReqTown = 1;		skill.preReqLevel = 1;
		skill.skillValues = new string[]{"1.02", "1.04", "1.08", "1.14", "1.22"};
		skillDict.Add(skill.id, skill);
		
		
		
		//ACTIONS
		skill = new Skill();
		skill.id = "attack1";
		skill.skillValues = new string[]{"attack1_1"};
		skillDict.Add(skill.id, skill);
		
		skill = new Skill();
		skill.id = "attack2";
		skill.skillValues = new string[]{"attack2_1"};
		skillDict.Add(skill.id, skill);
		
		skill = new Skill();
		skill.id = "attack3";
		skill.skillValues = new string[]{"attack3_1"};
		skillDict.Add(skill.id, skill);
		
		skill = new Skill();
		skill.id = "Hattack1";
		skill.skillValues = new string[]{"Hattack1_1"};
		skillDict.Add(skill.id, skill);
		
		skill = new Skill();
		skill.id = "Hattack2";
		skill.skillValues = new string[]{"Hattack2_1"};
		skillDict.Add(skill.id, skill);
		
		skill = new Skill();
		skill.id = "special01";
		skill.skillValues = new string[]{string.Empty, "special01_1", "special01_2", "special01_3", "special01_4", "special01_5"};
		if(GlobalConst.endlessMode)
		{
			skill.skillValues[0] = "special01_1";
		}
		skillDict.Add(skill.id, skill);
		
		skill = new Skill();
		skill.id = "special02";
		skill.prerequisiteSkill = "special01";
		skill.preReqTown = 0;		skill.preReqLevel = 3;
		skill.skillValues = new string[]{string.Empty, "special02_1", "special02_2", "special02_3", "special02_4", "special02_5"};
		if(GlobalConst.endlessMode)
		{
			skill.skillValues[0] = "special02_1";
		}
		skillDict.Add(skill.id, skill);
		
		skill = new Skill();
		skill.id = "special03";
		skill.prerequisiteSkill = "special06";
		skill.preReqTown = 2;		skill.preReqLevel = 1;
		skill.skillValues = new string[]{string.Empty, "special03_1", "special03_2", "special03_3", "special03_4", "special03_5"};
		if(GlobalConst.endlessMode)
		{
			skill.skillValues[0] = "special03_1";
		}
		skillDict.Add(skill.id, skill);
		
		skill = new Skill();
		skill.id = "special04";
		skill.prerequisiteSkill = "special01";
		skill.preReqTown = 0;		skill.preReqLevel = 3;
		skill.skillValues = new string[]{string.Empty, "special04_1", "special04_2", "special04_3", "special04_4", "special04_5"};
		if(GlobalConst.endlessMode)
		{
			skill.skillValues[0] = "special04_1";
		}
		skillDict.Add(skill.id, skill);
		
		skill = new Skill();
		skill.id = "special05";
		skill.prerequisiteSkill = "special07";
		skill.preReqTown = 1;		skill.preReqLevel = 5;
		skill.skillValues = new string[]{string.Empty, "special05_1", "special05_2", "special05_3", "special05_4", "special05_5"};
		skillDict.Add(skill.id, skill);
		
		skill = new Skill();
		skill.id = "special06";
		skill.prerequisiteSkill = "special04";
		skill.preReqTown = 1;		skill.preReqLevel = 1;
		skill.skillValues = new string[]{string.Empty, "special06_1", "special06_2", "special06_3"};
		skillDict.Add(skill.id, skill);
		
		skill = new Skill();
		skill.id = "special07";
		skill.prerequisiteSkill = "special02";
		skill.preReqTown = 1;		skill.preReqLevel = 3;
		skill.skillValues = new string[]{string.Empty, "special07_1", "special07_2", "special07_3"};
		skillDict.Add(skill.id, skill);	
	}
	
	protected static void InitActionDict()
	{
		if(actionDict != null)
		{
			return;
		}
		
		defaultActions = new List<MyAction>();
		actionDict = new Dictionary<string, MyAction>();
		
		GameObject[] prefActions = Resources.LoadAll<GameObject>("Prefabs/PlayerActions");
		GOData_Action[] goActions = null;
		
		Attack temp = null;
		Move tMove = null;
		foreach(GameObject go in prefActions)
		{
			goActions = null;
			goActions = go.GetComponents<GOData_Action>();
			
			foreach(GOData_Action act in goActions)
			{
				if(actionDict.ContainsKey(act.skillId))
				{
					Debug.LogError("Action dictionary already contains "+act.skillId);
					continue;
				}
				if(act.actionType == MyAction.TYPE.ATTACK)
				{
					temp = new Attack();
					temp.actionId = act.actionId;
					temp.skillId = act.skillId;
					temp.animation = act.animation;
					temp.hitSound = act.hitSound;
					temp.damage = act.damage;
					temp.atkType = act.atkType;
					temp.effects = act.effects;
					temp.nextLight = act.nextLight;
					temp.nextHeavy = act.nextHeavy;
					temp.nextDash = act.nextDash;
					
					actionDict.Add(temp.skillId, temp);
					
					if(act.availableByDefault)
					{
						defaultActions.Add(temp);
					}
				}
				else if(act.actionType == MyAction.TYPE.MOVE)
				{
					tMove = new Move();
					tMove.actionId = act.actionId;
					tMove.skillId = act.skillId;
					tMove.animation = act.animation;
					tMove.nextLight = act.nextLight;
					tMove.nextHeavy = act.nextHeavy;
					tMove.nextDash = act.nextDash;
					
					actionDict.Add(tMove.skillId, tMove);
					
					if(act.availableByDefault)
					{
						defaultActions.Add(tMove);
					}
				}
			}
		}
	}
}
