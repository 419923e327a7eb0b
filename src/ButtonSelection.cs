using UnityEngine;

/// <summary>
/// PlayBtnSound needs the AudioSource this attribute puts on the object.
/// </summary>
[RequireComponent (typeof (AudioSource))]
public class ButtonSelection : MonoBehaviour {

	int skillChoice;
	public AudioClip buttonSound;
	public GameObject typeA;
	public GameObject typeB;
	bool isTypeA = true;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Reads the saved choice every frame, so a change made elsewhere shows up on the next
		// frame.
		skillChoice = PlayerPrefs.GetInt ("skill", 0);
		
		if (skillChoice == 0) //0은 스킬타입 A
		{
			typeA.SetActive(true);
			typeB.SetActive(false);
		} 
		else if (skillChoice == 1) //1은 스킬타입 B
		{
			typeA.SetActive(false);
			typeB.SetActive(true);
		}
	}
	
	private void PlayBtnSound() { //사운드 재생함수
		AudioSource audio = GetComponent<AudioSource>();
		audio.clip = buttonSound;
		audio.Play();
	}
	
	public void SkillButton() { //버튼을 누르면 skillChoice의 숫자 바꿈.
		// Any value other than 0 switches back to 0.
		if (PlayerPrefs.GetInt ("skill", 0) == 0)
		{
			PlayerPrefs.SetInt ("skill", 1);
		} 
		else 
		{
			PlayerPrefs.SetInt ("skill", 0);
		}

		HiddenCheatCode();
		PlayBtnSound ();

	}

	private void HiddenCheatCode()
	{
	}
}
