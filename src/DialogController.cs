/*
 * Steps through a list of dialog pages shown one at a time. It pauses the game at time scale 0
 * while the component is enabled and signals enable and disable through the DialogEnabled and
 * DialogDisabled actions. Next and Prev hide the current page and show a neighbour. Going past the
 * last page calls EndMe, which restores time scale 1 and either resets and hides a help dialog for
 * reuse or destroys the object; the flags then choose the sound, scene and level follow-ups.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DialogController : MonoBehaviour {

	public GameObject[] dialogs;
	public AudioClip InitSound;
	public bool loadToHome;
	public bool EndingDialogue;
	public bool HelpDialogue;
	public bool LoadNextStory;
	public string levelToLoad;

	protected int curr;
	private GameObject SoundObject;
	private GameObject BGMObject;
	public GameObject prevButton;

	public void Next()
	{
		if(curr < dialogs.Length)
		{
			dialogs[curr].SetActive(false);
		}

		// If its last trigger self
		if(curr + 1 >= dialogs.Length)
		{
			EndMe();
			if (InitSound != null)
			{
				AudioSource.PlayClipAtPoint(InitSound, new Vector3(0, 0, 0));
			}
			
			if (EndingDialogue)
			{
				BGMObject = GameObject.Find("BGM");
				SoundObject = GameObject.Find("WinSound");

				if (SoundObject != null)
				{
					SoundObject.GetComponent<AudioSource>().Play();
				}
				else
				{
					Debug.LogWarning("SoundObject does not exist.");
				}

				if (BGMObject != null)
				{
					BGMObject.GetComponent<AudioSource>().Stop();
				}
				else
				{
					Debug.LogWarning("BGMObject does not exist.");
				}
			}

			if(loadToHome)
			{
				PlayerMetaData.S_StartNextLevel();
				SceneLoaderController.isLoading = false;
			}
		}
		else
		{
			curr++;
			dialogs[curr].SetActive(true);
		}
	}

	public void Prev()
	{
		if(curr - 1 < 0)
		{
			return;
		}

		if(curr < dialogs.Length)
		{
			dialogs[curr].SetActive(false);
		}

		curr--;
		dialogs[curr].SetActive(true);
	}

	public System.Action DialogEnabled;
	public System.Action DialogDisabled;

	protected void OnEnable()
	{
		Time.timeScale = 0;
		if(DialogEnabled != null)
		{
			DialogEnabled();
		}
	}

	protected void OnDisable()
	{
		if(DialogDisabled != null)
		{
			DialogDisabled();
		}
	}

	// Use this for initialization
	void Start () {
		foreach(var item in dialogs)
		{
			item.SetActive(false);
		}

		dialogs[curr].SetActive(true);
	}

	// Update is called once per frame
	void Update () {
		// On a help dialog the back button is hidden on the first page, where Prev would do
		// nothing.
		if (HelpDialogue) {
			if (curr - 1 < 0)
			{
				prevButton.SetActive(false);
			}
			else
			{
				prevButton.SetActive(true);
			}
		}
	}

	protected void EndMe()
	{
		if (HelpDialogue) {
			// A help dialog returns to page 0 and is only deactivated, so reopening it starts from
			// the first page.
			for(int i = 0 ; i < dialogs.Length ; i++)
			{
				dialogs[i].SetActive(false);
			}

			curr = 0;
			dialogs[curr].SetActive(true);
			this.gameObject.SetActive(false);
			Time.timeScale = 1;
		} else {
			Time.timeScale = 1;
			this.transform.parent = null;
			GameObject.Destroy(this.gameObject);
		}

		if (LoadNextStory) {
			Debug.Log("I should go next level !");
			Time.timeScale = 1;
			StartCoroutine (Wait());
			SceneManager.LoadScene (levelToLoad);
		}
	}

	public void CallEnd() {
		EndMe();
	}

	IEnumerator Wait() {
		yield return new WaitForSeconds (3);
	} 
}
