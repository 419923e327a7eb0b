/*
 * Debug panel for viewing and editing player progress: town and level index, coins and skill
 * levels. Reload fills the fields from PlayerPrefs, then overrides the three player values from
 * SaveManager's save data when a SaveManager exists. SaveData writes the values back to both
 * stores, applies them to the game and starts a cloud upload. UpdateGUIShow is handed to the base
 * class as updateGUIDelegate and draws an IMGUI form whose text fields write straight into the
 * fields each time it runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class PlayerAndSkills : BaseDOController
{
    protected Dictionary<string, int> skillLevels;
    /// <summary>
    /// Collects the edited skill values during drawing and is copied into skillLevels only after
    /// that loop ends.
    /// </summary>
    protected Dictionary<string, int> skillLevelsTemp;
    protected int currTownIdx;
    protected int currLevelIdx;
    protected int coins;
    protected string messages = string.Empty;

    protected void Start()
    {
        dispName = "Player data";
        skillLevelsTemp = new Dictionary<string, int>();
        Reload();
        updateGUIDelegate = UpdateGUIShow;
    }

    protected void Reload()
    {
        skillLevels = SkillProgression.GetSkillLevels();
        // The current field value is the fallback when a key is missing, so a second Reload keeps
        // whatever is already held.
        currTownIdx = PlayerPrefs.GetInt("currTownIdx", currTownIdx);
        currLevelIdx = PlayerPrefs.GetInt("currLevelIdx", currLevelIdx);
        coins = PlayerPrefs.GetInt("playerCoins", coins);
        // For these three values, SaveManager data takes priority over PlayerPrefs; skill levels
        // still come only from SkillProgression.
        if (SaveManager.instance)
        {
            currLevelIdx = SaveManager.instance.saveData.playerMetaSave.currLevelldx;
            currTownIdx = SaveManager.instance.saveData.playerMetaSave.currTownIdx;
            coins = SaveManager.instance.saveData.playerMetaSave.playerCoins;
        }
    }

    protected void SaveData()
    {
        PlayerPrefs.SetInt("currTownIdx", currTownIdx);
        PlayerPrefs.SetInt("currLevelIdx", currLevelIdx);
        PlayerPrefs.SetInt("playerCoins", coins);

        if (SaveManager.instance)
        {
            SaveManager.instance.saveData.playerMetaSave.currLevelldx = currLevelIdx;
            SaveManager.instance.saveData.playerMetaSave.currTownIdx = currTownIdx;
            SaveManager.instance.saveData.playerMetaSave.playerCoins = coins;
        }

        // ========== Save skill levels ========
        foreach (KeyValuePair<string, int> levelData in skillLevels)
        {
            PlayerPrefs.SetInt(SkillProgression.playerPrefPrepend + levelData.Key, levelData.Value);
            if (SaveManager.instance)
            {
                // Each skill is stored under the same prefixed key in both PlayerPrefs and the
                // save data.
                SaveManager.instance.saveData.skillProgressionSave.playerPrefPrepend.Set(SkillProgression.playerPrefPrepend + levelData.Key, levelData.Value);
            }
        }

        ApplyToGame();

        // Upload to the cloud
        if (SaveManager.instance)
        {
            SaveManager.instance.SaveToCloud();
        }
    }

    protected void Update()
    {

    }

    protected void UpdateGUIShow()
    {
        GUILayout.BeginArea(screenRect);
        GUILayout.BeginVertical();
        GUILayout.Label(messages);
        // curr town and level
        GUILayout.BeginHorizontal();
        GUILayout.Label("currTownIdx");
        // TryParse writes 0 on bad input, so clearing the box or typing a letter sets currTownIdx
        // to 0 immediately.
        int.TryParse(
            GUILayout.TextField(currTownIdx.ToString(), 5, GUILayout.Width(100f)),
            out currTownIdx
            );
        GUILayout.FlexibleSpace();
        GUILayout.Label("currLevelIdx");
        // Text is capped at 5 characters, so this box can hold values from -9999 to 99999.
        int.TryParse(
            GUILayout.TextField(currLevelIdx.ToString(), 5, GUILayout.Width(100f)),
            out currLevelIdx
            );
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        // coins
        GUILayout.BeginHorizontal();
        GUILayout.Label("playerCoins");
        int.TryParse(
            GUILayout.TextField(coins.ToString(), 5, GUILayout.Width(100f)),
            out coins
            );
        GUILayout.EndHorizontal();

        // Skills
        int ctr = 0;
        int iTemp;
        foreach (KeyValuePair<string, int> skillLevel in skillLevels)
        {
            // Skills are laid out three per row: ctr 0 opens a row, ctr 2 closes it, and ctr then
            // wraps back to 0.
            if (ctr == 0)
            {
                GUILayout.BeginHorizontal();
            }

            GUILayout.Label(skillLevel.Key);
            iTemp = skillLevel.Value;
            int.TryParse(
                GUILayout.TextField(skillLevel.Value.ToString(), 5, GUILayout.Width(100f)),
                out iTemp
                );
            skillLevelsTemp[skillLevel.Key] = iTemp;
            GUILayout.FlexibleSpace();

            if (ctr == 2)
            {
                GUILayout.EndHorizontal();
            }
            ctr++;
            if (ctr > 2)
            {
                ctr = 0;
            }
        }
        // apply temp to skill levels
        foreach (KeyValuePair<string, int> skillLevelTemp in skillLevelsTemp)
        {
            // This runs after the enumeration because writing to skillLevels inside its own
            // foreach would throw InvalidOperationException.
            skillLevels[skillLevelTemp.Key] = skillLevelTemp.Value;
        }

        // Closes a row left open when the skill count is not a multiple of three; with 4 skills,
        // for example, ctr ends at 1.
        if (ctr != 0)
        {
            GUILayout.EndHorizontal();
        }
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Reset Everything"))
        {
            ResetEverything();
        }
        if (GUILayout.Button("Reload"))
        {
            Reload();
        }
        if (GUILayout.Button("Save"))
        {
            // Saves whatever the fields hold at that moment, including any zeros produced by
            // unparsable text.
            SaveData();
        }
        GUILayout.EndHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();
        GUILayout.EndArea();
    }
}
