/*
 * A town button for one skill id. A click passes the id to the skill window. On Start, and
 * whenever the window rechecks after a purchase, it asks SkillProgression whether the skill is
 * unlocked, then enables or disables the button and colours it white or grey.
 */
using UnityEngine;

public class TownSkillButton : MonoBehaviour {

    public string skillId = string.Empty;
    bool unlocked = true;

    public string GetSkillId() { return skillId; }

    public void ClickMe()
    {
        SkillWindowController.OnSkillButtonClick(skillId);
    }

    public void SetButtonEnabled(bool val)
    {
        GetComponent<UIButton>().isEnabled = val;
        // The colour follows the stored unlocked field, not val.
        if (unlocked)
        {
            GetComponent<UIButton>().defaultColor = Color.white;
        }
        else
        {
            GetComponent<UIButton>().defaultColor = Color.grey;
        }
    }

    public void CheckSkillUnlocked() {
        unlocked = SkillProgression.IsSkillUnlocked(skillId);
        SetButtonEnabled(unlocked);
    }

	// Use this for initialization
	void Start () {
        CheckSkillUnlocked();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
