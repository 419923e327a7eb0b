/*
 * Counts combo hits and displays them. Static S_IncrementCombo and S_ResetCombo reach the instance
 * set in Awake. Update compares the count with the last processed value to refresh the label,
 * restart the decay timer and unlock tiered combo texts. comboTexts must be in ascending threshold
 * order, because the scan stops at the first tier not yet reached. A combo falls back to zero
 * after comboDecayTime seconds without a hit.
 */
using UnityEngine;
using I2.Loc;
using System;

public class UIComboController:MonoBehaviour
{
	[Serializable]
	public class ComboLevel
	{
		public GameObject unlock;
		/// <summary>
		/// The minimum combo count at which this tier's object is shown.
		/// </summary>
		public int threshold;
	}
	//Settings
	public float comboTextFloatTime=1.0f;
	public float comboDecayTime=5.0f;
	public ComboLevel[] comboTexts;

	public GameObject comboGOGroup;
	public UILabel comboLabel;
	public UILabel comboText;

	protected static UIComboController uiComboController;

	protected ComboLevel currText;
	protected ComboLevel nextText;
	protected int currTextIdx;
	protected float currTextTimer;

	protected int currentCombo;
	/// <summary>
	/// The count processed last, used to detect increments made by the static calls.
	/// </summary>
	protected int prevCombo;

	public GoogleService googleService;

	protected float comboDecayTimer;

	public static void S_IncrementCombo()
	{
		if(uiComboController==null)
			return;
		uiComboController.currentCombo++;
	}

	public static void S_ResetCombo()
	{
		if(uiComboController==null)
			return;
		uiComboController.Reset();
	}
	
	protected void OnDestroy()
	{
		if(uiComboController==this)
		{
			uiComboController=null;
		}
	}
	protected void Awake()
	{
		uiComboController=this;
	}

	// Use this for initialization
	protected void Start () {
		Reset();
	}
	
	// Update is called once per frame
	protected void Update () {
		if(currentCombo==0)
		{
			// Labels are cleared every frame while the count is zero.
			comboText.text=string.Empty;
			comboLabel.text=string.Empty;
		}
		UpdateCombo();
		UpdateComboDecay();
	}
	
	protected void UpdateCombo()
	{
		if(comboGOGroup==null)
		{
			return;
		}

		if(currentCombo==prevCombo)
		{
			return;
		}
		//process combo update
		prevCombo=currentCombo;

		if(currentCombo==0)
		{
			Reset();
			return;
		}

		//activate combo
		if(!comboGOGroup.activeSelf)
		{
			comboGOGroup.SetActive(true);
		}
		// Each new hit restarts the decay window.
		comboDecayTimer=comboDecayTime;

		//update UI components
		//display number
		if(comboLabel!=null)
		{
			comboText.text=LocalizationManager.GetTermTranslation ("Combo");
			comboLabel.text=""+currentCombo;
		}
		if(nextText!=null && currentCombo>=nextText.threshold)
		{
			//turnoff object
			if(currText!=null && currText.unlock!=null)
			{
				currText.unlock.SetActive(false);
			}
			//process the new text to be displayed
			for(int i=currTextIdx; i<comboTexts.Length; i++)
			{
				if(currentCombo>=comboTexts[i].threshold)
				{
					currText=comboTexts[i];
					currTextIdx=i;
					// At the last tier nextText keeps pointing at it, so later changes of the
					// count re-enter this block. Achievements are reported only while a further
					// tier exists.
					if(i+1<comboTexts.Length)
					{
						nextText=comboTexts[i+1];
						ComboAchievement();
					}
				}
				else
				{
					break;
				}
			}
			//turn on object
			if(currText!=null && currText.unlock!=null)
			{
				currText.unlock.SetActive(true);
			}
			// The unlocked tier's object hides again after comboTextFloatTime seconds.
			currTextTimer=comboTextFloatTime;
		}
	}
	
	protected void UpdateComboDecay()
	{
		if(comboGOGroup==null)
		{
			return;
		}
		if(comboDecayTimer>0.0f)
		{
			comboDecayTimer-=Time.deltaTime;
			if(comboDecayTimer<=0.0f)
			{
				//out decay
				Reset();
			}
		}
		if(currText!=null&&currTextTimer>0.0f)
		{
			currTextTimer-=Time.deltaTime;
			if(currTextTimer<=0.0f && currText.unlock != null)
			{
				currText.unlock.SetActive(false);
			}
		}
	}
	
	protected void Reset()
	{
		comboDecayTimer=0.0f;
		// Zeroing prevCombo as well keeps UpdateCombo from seeing a change.
		currentCombo=prevCombo=0;
		//firstText
		if(comboTexts!=null && comboTexts.Length>0)
		{
			nextText=comboTexts[0];
		}

		//off combo object
		currTextIdx=0;
		if(currText!=null && currText.unlock!=null)
		{
			currText.unlock.SetActive(false);
		}
		currText=null;
		// Returns early when the group is already hidden, so the label update and deactivation are
		// skipped.
		if(comboGOGroup==null || !comboGOGroup.activeSelf)
			return;
		if(comboLabel!=null)
		{
			comboLabel.text=""+currentCombo;
		}
		comboGOGroup.SetActive(false);
	}

	public void ComboAchievement()
	{
		// Thresholds are tested from highest to lowest, so only the top matching tier is reported
		// per call.
		if (currentCombo >= 150) {
			googleService.AchivementId="ACHIEVEMENT_ID_COMBO_150_A";
			googleService.AchivementId="ACHIEVEMENT_ID_COMBO_150_B";
			googleService.Achievement01();
						} else if (currentCombo >= 100) {
			googleService.AchivementId="ACHIEVEMENT_ID_COMBO_100_A";
			googleService.AchivementId="ACHIEVEMENT_ID_COMBO_100_B";
			googleService.Achievement01();
				} else if (currentCombo >= 50) {
			googleService.AchivementId="ACHIEVEMENT_ID_COMBO_50_A";
			googleService.AchivementId="ACHIEVEMENT_ID_COMBO_50_B";
			googleService.Achievement01();
				} else if (currentCombo >= 20) {
			googleService.AchivementId="ACHIEVEMENT_ID_COMBO_20_A";
			googleService.AchivementId="ACHIEVEMENT_ID_COMBO_20_B";
			googleService.Achievement01();
				}
	}
}
