// Stand-in for the GUI-quad library's GUIQuadObj: a screen quad (button face, bar, panel) laid out
// in a space 640 units high, aligned to the left, the centre or the right of the screen. It only
// keeps its layout and look (position, size, scale, UV, depth, visibility); nothing is drawn.
using UnityEngine;

public class GUIQuadObj : MonoBehaviour
{
	public enum AlignmentType { Left, Center, Right }

	public AlignmentType alignment;
	/// <summary>The touch area; zero means the quad's own size.</summary>
	public Vector2 mColliderSize;

	[SerializeField]
	Vector2 mLocation;
	[SerializeField]
	int mWidth;
	[SerializeField]
	int mHeight;
	[SerializeField]
	Vector2 mScale = Vector2.one;
	[SerializeField]
	Vector2 mUV;
	[SerializeField]
	float mDepth;
	[SerializeField]
	bool mVisible = true;

	/// <summary>The quad's centre, measured from its alignment edge.</summary>
	public Vector2 Location { get { return mLocation; } set { mLocation = value; } }
	public int Width { get { return mWidth; } set { mWidth = value; } }
	public int Height { get { return mHeight; } set { mHeight = value; } }
	public Vector2 Scale { get { return mScale; } set { mScale = value; } }
	/// <summary>The offset of the quad's picture in its texture sheet.</summary>
	public Vector2 UV { get { return mUV; } set { mUV = value; } }
	/// <summary>Drawing order: a lower depth is drawn in front.</summary>
	public float Depth { get { return mDepth; } set { mDepth = value; } }
	public bool Visible { get { return mVisible; } set { mVisible = value; } }
}
