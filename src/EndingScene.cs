/*
 * Plays the ending movie on start, then after Timer seconds reports the ending achievement and
 * loads the Title scene.
 */
using UnityEngine;

public class EndingScene : MonoBehaviour {
	public string EndingVideo;
	public float Timer;
	// Use this for initialization
	void Start () {
		PlayVideo();
		// Invoke finds returnHome by its name string, so renaming the method breaks this delayed
		// call.
		Invoke("returnHome", Timer);
	}

	void Update () {

	}
	public void PlayVideo()
	{
		Handheld.PlayFullScreenMovie(EndingVideo, Color.black, FullScreenMovieControlMode.Hidden ,FullScreenMovieScalingMode.Fill);
	}

	public void returnHome()
	{
		Social.ReportProgress("ACHIEVEMENT_ID_ENDING", 100, (bool success) => {
				return;
			});
		Application.LoadLevel("Title");
	}
}
