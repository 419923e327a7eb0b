// Stand-in for the GUI-quad library's GUITextMgr: hands out screen texts (GUITextObj) by layer and
// keeps them in Texts, so the host can read what is shown.
using System.Collections.Generic;
using UnityEngine;

public class GUITextMgr : MonoBehaviour
{
	/// <summary>Every text handed out, oldest first (stand-in record for the host).</summary>
	public readonly List<GUITextObj> Texts = new List<GUITextObj>();

	public GUITextObj GetGUIText(int layer)
	{
		GUITextObj text = new GUITextObj(layer);
		Texts.Add(text);
		return text;
	}
}
