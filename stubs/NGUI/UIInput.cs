// Stand-in for NGUI's UIInput: typed text goes to its label, then its onChange delegates run.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public string value
	{
		get { return label != null ? label.text : string.Empty; }
		set
		{
			if (label != null) label.text = value;
			EventDelegate.Execute(onChange);
		}
	}
}
