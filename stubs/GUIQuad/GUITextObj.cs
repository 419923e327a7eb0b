// Stand-in for the GUI-quad library's GUITextObj: a text on the screen at a pixel position, with
// its format and material. It only keeps what it would show (Text while Enabled); nothing is drawn.
using System;
using UnityEngine;

public class GUITextObj
{
	Material material = new Material((Shader)null);

	public GUITextObj(int layer) { Layer = layer; }

	public int Layer { get; private set; }
	public string Text { get; set; } = string.Empty;
	/// <summary>The anchor point in screen pixels.</summary>
	public Vector2 Location { get; set; }
	public float GUIDepth { get; set; }
	public bool Enabled { get; set; }
	/// <summary>The material the text is drawn with; null sets a plain default one.</summary>
	public Material TextMaterial { get { return material; } set { material = value ?? new Material((Shader)null); } }

	public Font Font { get; private set; }
	public TextAlignment Alignment { get; private set; }
	public TextAnchor Anchor { get; private set; }
	public float LineSpacing { get; private set; }
	public float CharacterSize { get; private set; }

	/// <summary>Font (null for the default), alignment, anchor, line spacing, character size.</summary>
	public void SetFormat(Font font, TextAlignment alignment, TextAnchor anchor, float lineSpacing, float characterSize)
	{
		Font = font; Alignment = alignment; Anchor = anchor; LineSpacing = lineSpacing; CharacterSize = characterSize;
	}
}
