/*
 * Shows systemLogic.gold as a centred white label placed beside this quad. The label comes from
 * the scene's GUITextMgr at Start, and its text is rewritten every frame as the gold truncated to
 * an integer.
 */
using UnityEngine;

public class DisplayGold : MonoBehaviour
{		
	public SystemLogic systemLogic;
	public Vector2 textOffset;

	private GUIQuadObj	thisObj;
	private GUITextObj	goldText;
	private GUITextMgr	textMgr; 


	protected void Start ()
	{
		thisObj = (GUIQuadObj)gameObject.GetComponent(typeof(GUIQuadObj));
		textMgr = (GUITextMgr)GameObject.Find("GUITextMgr").GetComponent(typeof(GUITextMgr));

		goldText = textMgr.GetGUIText( gameObject.layer );	
		goldText.Text = systemLogic.gold.ToString();
		// Both axes reduce to (location + offset) * Screen.height / 640, which turns 640-high
		// layout units into pixels. At 720 pixels high, a sum of 100 lands at 112.5.
		goldText.Location = 
			new Vector2( (thisObj.Location.x+textOffset.x) / (Screen.width * (640.0f/Screen.height)) * Screen.width,
			            (thisObj.Location.y+textOffset.y) / 640.0f * Screen.height );
		goldText.GUIDepth = 1.0f;
		goldText.SetFormat(null, TextAlignment.Center, TextAnchor.MiddleCenter, 1.34f, 4.0f);
		goldText.TextMaterial = null;
		goldText.Enabled = true;
		goldText.TextMaterial.color = Color.white;

	}

	protected void Update ()
	{
		goldText.Text = ((int)systemLogic.gold).ToString();
	}
}
