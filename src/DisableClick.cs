/*
 * On any object whose isNotMain is false, a left click released within one second of its press
 * calls PlayerMetaData.ReturnToTown and clears SceneLoaderController.isLoading. RemoveButton and
 * ShowButton hide or show skillButtonCanvas.
 */
using UnityEngine;

public class DisableClick : MonoBehaviour 
{
	float timer;
	public bool isNotMain;
	public GameObject skillButtonCanvas;
	void Update () 
	{
		if(!isNotMain)
		{
			if(Input.GetMouseButtonDown(0))
			{
				timer = Time.time;
			}
			if(Input.GetMouseButtonUp(0))
			{
				if(Time.time - timer < 1f)
				{
					Debug.Log(timer);
					PlayerMetaData.ReturnToTown();
					SceneLoaderController.isLoading=false;
				}
			}
		}
	}

	public void RemoveButton()
	{
		skillButtonCanvas.SetActive(false);
	}

	public void ShowButton()
	{
		skillButtonCanvas.SetActive(true);
	}
}
