using UnityEngine;

public class DisplayGold : MonoBehaviour
{		
	public SystemLogic systemLogic;
	public Vector2 textOffset;

	private GUIQuadObj	thisObj;
	private GUITextObj	fpsText;
	private GUITextMgr	textMgr; 


	protected void Start ()
	{
		// Requires a scene object named "GUITextMgr".
		thisObj = (GUIQuadObj)gameObject.GetComponent(typeof(GUIQuadObj));
		textMgr = (GUITextMgr)GameObject.Find("GUITextMgr").GetComponent(typeof(GUITextMgr));

		fpsText = textMgr.GetGUIText( gameObject.layer );	
		fpsText.Text = systemLogic.gold.ToString();
		// Reverses the buttons' mapping, turning GUI units that are 640 tall back into screen
		// pixels.
		fpsText.Location = 
			new Vector2( (thisObj.Location.x+textOffset.x) / (Screen.width * (640.0f/Screen.height)) * Screen.width,
			            (thisObj.Location.y+textOffset.y) / 640.0f * Screen.height );
		fpsText.GUIDepth = 1.0f;
		fpsText.SetFormat(null, TextAlignment.Center, TextAnchor.MiddleCenter, 1.34f, 4.0f);
		fpsText.TextMaterial = null;
		fpsText.Enabled = true;
		fpsText.TextMaterial.color = Color.white;

	}

	protected void Update ()
	{
		// The cast truncates, so 12.9 gold shows as 12.
		fpsText.Text = ((int)systemLogic.gold).ToString();
	}
}
