/*
 * Draws one button per entry in options, labelled with GetName. Pressing a button shows that
 * controller, which then draws its own panel in its own OnGUI.
 */
using UnityEngine;

public class MainDevOptions : MonoBehaviour {
	public BaseDOController[] options = null;
	
	protected BaseDOController curr = null;
	
	protected Rect screenRect;
	
	private void Awake()
	{
		screenRect = new Rect();
		screenRect.width = Screen.width;
		screenRect.height = Screen.height;
	}
	
	private void Start()
	{
		
	}
	
	private void OnGUI()
	{
		GUILayout.BeginArea(screenRect);
		GUILayout.BeginVertical();
		
		GUILayout.BeginHorizontal();
		if(options != null)
		{
			foreach(BaseDOController opt in options)
			{
				if(GUILayout.Button(opt.GetName()))
				{
					ShowOption(opt);
				}
			}
		}
		GUILayout.EndHorizontal();
		
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
	}
	
	/// <summary>
	/// Hides the previous choice first, so only one controller is shown through this menu. Choosing
	/// the same one again re-runs its OnShow.
	/// </summary>
	private void ShowOption(BaseDOController opt)
	{
		if(curr != null)
		{
			curr.SetShowing(false);
		}
		
		opt.SetShowing(true);
		curr = opt;
	}
}
