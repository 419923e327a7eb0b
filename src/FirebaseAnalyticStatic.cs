/*
 * Static hooks for game events that only write to the debug log; PassTutorial also stores a
 * PlayerPrefs flag set to 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FirebaseAnalyticStatic
{
	public static void StartGame()
	{
		Debug.Log("Player Just Start Game");
	}

	public static void PassTutorial()
	{
		Debug.Log("Player Pass Tutorial");
		PlayerPrefs.SetInt("PassTutorialFirebase", 1);
	}

	public static void EnterScene(string firebaseString)
	{
		Debug.Log(firebaseString);
	}

	public static void FinishLevel(string currLevel)
	{
		Debug.Log(currLevel);
	}
}
