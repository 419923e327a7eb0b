/*
 * Runs the skill upgrade window. skillGroups holds per-level data for each skill id. A
 * TownSkillButton click goes through the static OnSkillButtonClick to DisplayGroup, which shows
 * the display objects and texts for the level SkillProgression reports. TryBuySkill spends coins
 * through PlayerMetaData, raises the level, redraws the group and rechecks every child button. The
 * coin label is refreshed on Awake and after each save load.
 */
using UnityEngine;

public class SkillWindowController : MonoBehaviour {

    public static SkillWindowController skillWindowController;
    public UILabel levelText;
    public UILabel costText;
    public UILabel descText;
    public UILabel descNextLvlText;
    public UILabel currCoin;


    /// <summary>
    /// skillInfo[i] describes level i, including the price of going from level i to i + 1.
    /// </summary>
    [System.Serializable]
    public class SkillGroup
    {
        [System.Serializable]
        public class SkillInfo
        {
            public int priceToNextLevel = 0;
            public GameObject[] displayGOByLevel;
            public string description = string.Empty;
            public string nextLevel = string.Empty;
        }

        public string skillId = string.Empty;
        public SkillInfo[] skillInfo;
    }

    public SkillGroup[] skillGroups;
    /// <summary>
    /// Objects shown for the selected skill, kept so the next DisplayGroup can hide them.
    /// </summary>
    protected GameObject[] currDisplays = null;
    /// <summary>
    /// Empty means no skill is selected, and TryBuySkill then does nothing.
    /// </summary>
    protected string currSelectedSkill = string.Empty;


    public static void OnSkillButtonClick(string skill)
    {
        // Does nothing when no window is alive.
        if (skillWindowController == null) return;

        skillWindowController.DisplayGroup(skill);
    }

    public void DisplayGroup(string skillId)
    {
        if (skillGroups == null) return;

        if (currDisplays != null)
        {
            foreach (GameObject displayGO in currDisplays)
            {
                displayGO.SetActive(false);
            }
        }

        // Selection is cleared after the old displays are hidden. An unknown id or a level with no
        // entry therefore leaves nothing shown and nothing selected.
        currSelectedSkill = string.Empty;

        SkillGroup chosen = null;
        foreach (SkillGroup skill in skillGroups)
        {
            if (skill.skillId == skillId)
            {
                chosen = skill;
                break;
            }
        }

        if (chosen == null) return;

        // The current level is used directly as the index into skillInfo.
        int idx = SkillProgression.GetSkillLvl(skillId);

        if (chosen.skillInfo == null || chosen.skillInfo.Length <= idx) return;

        currDisplays = chosen.skillInfo[idx].displayGOByLevel;

        foreach (GameObject displayGO in currDisplays)
        {
            displayGO.SetActive(true);
        }

        // current skill is likely for highlit button display

        currSelectedSkill = skillId;

        // update the cost text

        if (levelText != null) levelText.text = string.Empty + idx + "/" + (chosen.skillInfo.Length - 1);
        // Example: level 2 in a group with 4 entries gives the level text "2/3". A price of 0 is
        // shown as "-".
        if (costText != null)
        {
            if(chosen.skillInfo[idx].priceToNextLevel == 0)
            {
                costText.text = "-";
            }
            else
            {
                costText.text = chosen.skillInfo[idx].priceToNextLevel.ToString();
            }
        }

        if (descText != null)
        {
            // Example: skill "fire" at level 1 looks up the term "Skill/fire_d1". If the term is
            // missing or empty, the inspector description is used instead.
            string translatedDesc = I2.Loc.LocalizationManager.GetTermTranslation("Skill/" + chosen.skillId + "_d" + idx);

            if (string.IsNullOrEmpty(translatedDesc))
            {
                descText.text = chosen.skillInfo[idx].description;
            }
            else
            {
                if (descText.GetComponent<MyCustomObjectToI2>()) Destroy(descText.GetComponent<MyCustomObjectToI2>());
                descText.text = translatedDesc.Replace("{Current Level}", I2.Loc.LocalizationManager.GetTermTranslation("Skill/Current Level"));
            }
        }

        if (descNextLvlText != null)
        {
            string translatedNextDesc = I2.Loc.LocalizationManager.GetTermTranslation("Skill/" + chosen.skillId + "_nl" + idx);

            if (string.IsNullOrEmpty(translatedNextDesc))
            {
                descNextLvlText.text = chosen.skillInfo[idx].nextLevel;
            }
            else
            {
                // Replaces the placeholders with translated terms. The next-level text uses the
                // key suffix "_nl" plus the level.
                descNextLvlText.text = translatedNextDesc.Replace("{Next Level}", I2.Loc.LocalizationManager.GetTermTranslation("Skill/Next Level")).
                    Replace("{Max Level}", I2.Loc.LocalizationManager.GetTermTranslation("Skill/Max Level"));
            }
        }
    }

    public void TryBuySkill()
    {
        if (currSelectedSkill == string.Empty) return;

        SkillGroup chosen = null;
        foreach (SkillGroup skill in skillGroups)
        {
            if (skill.skillId == currSelectedSkill)
            {
                chosen = skill;
                break;
            }
        }

        Debug.Log("chosen " + chosen);
        if (chosen == null) return;

        //max lvl?
        int currLvl = SkillProgression.GetSkillLvl(currSelectedSkill);
        int maxLvl = SkillProgression.GetMaxSkillLvl(currSelectedSkill);

        // No purchase at max level. Otherwise the price is read from the current level's entry,
        // and the level changes only if TryRemoveCoins succeeds.
        if (maxLvl == currLvl) return;

        //enough money to upgrade?
        if(!PlayerMetaData.TryRemoveCoins(chosen.skillInfo[currLvl].priceToNextLevel))
            return;

        //upgrade
        SkillProgression.SetSkillLevel(currSelectedSkill, currLvl + 1);

        //does not really matter, but let's update it anyway
        if (currCoin != null) currCoin.text = PlayerMetaData.GetCoins().ToString();

        //display upgraded skill
        DisplayGroup(currSelectedSkill);

        //check for locked skill button?
        CheckSkillBtnUnlocked();
    }

	// Use this for initialization
	void Awake () {
        skillWindowController = this;

        // Fills the coin label right away, then again after each save load.
        SaveLoadFinishEvent();
        SaveManager.OnLoadCompleted += SaveLoadFinishEvent;
	}

    void SaveLoadFinishEvent()
    {
        currCoin.text = PlayerMetaData.GetCoins().ToString();
    }

    protected void OnDestroy()
    {
        if (skillWindowController == this) skillWindowController = null;
        // Unsubscribes so the static event stops calling this destroyed window.
        SaveManager.OnLoadCompleted -= SaveLoadFinishEvent;
    }

    protected void CheckSkillBtnUnlocked()
    {
        // Rechecks every skill button under this window, since an upgrade may change which skills
        // are unlocked.
        TownSkillButton[] skillBtns = this.GetComponentsInChildren<TownSkillButton>();
        foreach (TownSkillButton skillBtn in skillBtns)
        {
            skillBtn.CheckSkillUnlocked();
        }
    }

}
