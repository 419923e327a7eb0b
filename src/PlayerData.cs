/*
 * Holds the player's combat stats and list of combat actions behind one static instance, which is
 * created with defaults the first time a static accessor finds none. The constructor registers
 * itself as that instance and fills the stats. GetPlayerStats reloads the stats from
 * SkillProgression on every call, so skill changes show up without rebuilding the instance. The
 * action list is built on the first request only, and each request then gets a new array copied
 * from it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerData {

    /// <summary>
    /// The constructor assigns this, so the most recently constructed PlayerData is the one every
    /// static accessor returns.
    /// </summary>
    public static PlayerData playerData;
    /// <summary>
    /// Stays null until GetPlayerActions first fills it with the defaults; a list assigned before
    /// that point is used as it is, and no defaults are generated.
    /// </summary>
    public List<MyAction> actionList;
    public GenericStats playerStats;

    public PlayerData(){
        // Registration comes before the stats are built, so the static accessors see this instance
        // even while it is still being set up.
        playerData = this;
        playerStats = new GenericStats();
        InitStats();
    }

    #region Static Interface
    public static MyAction[] GetActions(){
        return GetPlayerData().GetPlayerActions();
    }

    public static PlayerData GetPlayerData(){
        if(playerData == null){
            GenerateDefaultPlayerData();
        }
        return playerData;
    }

    public static GenericStats GetPlayerStats(){
        if(playerData == null){
            GenerateDefaultPlayerData();
        }
        // Runs on every call, so direct edits to playerStats such as a lowered hp are overwritten
        // with the skill-based values, and mp goes back to 100.
        playerData.InitStats();
        return playerData.playerStats;
    }
    #endregion

    static void GenerateDefaultPlayerData(){
        Debug.LogWarning("Generating player data");
        // Nothing more is needed here, because the constructor stores the new instance in
        // playerData.
        PlayerData pd = new PlayerData();
    }

    protected void InitStats(){
        playerStats.hp = SkillProgression.GetSkillVal("hp", 10000);
        // mp is the only stat not read through SkillProgression, so it is always 100 after
        // InitStats.
        playerStats.mp = 100;
        playerStats.defP = SkillProgression.GetSkillVal("defP", 100);
        playerStats.defM = SkillProgression.GetSkillVal("defM", 100);
        playerStats.atk = SkillProgression.GetSkillVal("atk", 50);
    }

    #region Actions
    public MyAction[] GetPlayerActions(){
        if(actionList == null){
            GenerateDefaultActionList();
        }
        // A new array is returned each time, so callers can reorder or replace its entries without
        // touching actionList, but the Attack objects inside it are shared.
        return actionList.ToArray();
    }

    /// <summary>
    /// Builds twelve attacks: three normal ones, two "H" ones and seven specials. Each uses its id
    /// as its animation name and gets its own GenerateKBHitstun(0.1f, 1f) result, so entries differ
    /// only in damage and hitSound.
    /// </summary>
    private void GenerateDefaultActionList()
    {
        List<MyAction> actions = new List<MyAction>();

        Attack testAtk = new Attack();
        testAtk.actionId = "attack1";
        testAtk.damage = 1f;
        testAtk.animation = "attack1";
        testAtk.hitSound = "tap";
        testAtk.effects = AtkEffects.GenerateKBHitstun(0.1f, 1f);
        actions.Add(testAtk);
        // A fresh Attack is created before each entry; if the same object were edited again, every
        // list slot would point at the last settings.
        testAtk = new Attack();
        testAtk.actionId = "attack2";
        testAtk.damage = 1.1f;
        testAtk.animation = "attack2";
        testAtk.hitSound = "rumble";
        testAtk.effects = AtkEffects.GenerateKBHitstun(0.1f, 1f);
        actions.Add(testAtk);
        testAtk = new Attack();
        testAtk.actionId = "attack3";
        testAtk.damage = 1.2f;
        testAtk.animation = "attack3";
        testAtk.hitSound = "tap";
        testAtk.effects = AtkEffects.GenerateKBHitstun(0.1f, 1f);
        actions.Add(testAtk);
        testAtk = new Attack();
        testAtk.actionId = "Hattack1";
        testAtk.damage = 1.4f;
        testAtk.animation = "Hattack1";
        testAtk.hitSound = "rumble";
        testAtk.effects = AtkEffects.GenerateKBHitstun(0.1f, 1f);
        actions.Add(testAtk);
        testAtk = new Attack();
        testAtk.actionId = "Hattack2";
        testAtk.damage = 1.5f;
        testAtk.animation = "Hattack2";
        testAtk.hitSound = "rumble";
        testAtk.effects = AtkEffects.GenerateKBHitstun(0.1f, 1f);
        actions.Add(testAtk);
        testAtk = new Attack();
        testAtk.actionId = "special01";
        testAtk.damage = 3f;
        testAtk.animation = "special01";
        testAtk.hitSound = "rumble";
        testAtk.effects = AtkEffects.GenerateKBHitstun(0.1f, 1f);
        actions.Add(testAtk);
        testAtk = new Attack();
        testAtk.actionId = "special02";
        testAtk.damage = 5f;
        testAtk.animation = "special02";
        testAtk.hitSound = "rumble";
        testAtk.effects = AtkEffects.GenerateKBHitstun(0.1f, 1f);
        actions.Add(testAtk);
        testAtk = new Attack();
        testAtk.actionId = "special03";
        testAtk.damage = 3f;
        testAtk.animation = "special03";
        testAtk.hitSound = "tap";
        testAtk.effects = AtkEffects.GenerateKBHitstun(0.1f, 1f);
        actions.Add(testAtk);
        testAtk = new Attack();
        testAtk.actionId = "special04";
        testAtk.damage = 7f;
        testAtk.animation = "special04";
        testAtk.hitSound = "tap";
        testAtk.effects = AtkEffects.GenerateKBHitstun(0.1f, 1f);
        actions.Add(testAtk);
        testAtk = new Attack();
        testAtk.actionId = "special05";
        testAtk.damage = 10f;
        testAtk.animation = "special05";
        testAtk.hitSound = "rumble";
        testAtk.effects = AtkEffects.GenerateKBHitstun(0.1f, 1f);
        actions.Add(testAtk);
        testAtk = new Attack();
        testAtk.actionId = "special06";
        testAtk.damage = 1.5f;
        testAtk.animation = "special06";
        testAtk.hitSound = "tap";
        testAtk.effects = AtkEffects.GenerateKBHitstun(0.1f, 1f);
        actions.Add(testAtk);
        testAtk = new Attack();
        testAtk.actionId = "special07";
        testAtk.damage = 1.5f;
        testAtk.animation = "special07";
        testAtk.hitSound = "rumble";
        testAtk.effects = AtkEffects.GenerateKBHitstun(0.1f, 1f);
        actions.Add(testAtk);

        // Assigned only after every entry has been added, so actionList never holds a partly built
        // list.
        actionList = actions;
    }
    #endregion
}
