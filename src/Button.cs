/*
 * Base class for touch buttons drawn by a GUIQuadObj on the same object. Awake caches the quad and
 * its original UV, and the first Update builds the touch rectangle. An input driver such as
 * Joystick calls CheckPress with positions in a space 640 units high, then calls Pressed, Moved or
 * Released, which subclasses override. ChangeUV swaps the quad between its pressed look and its
 * original look.
 */
using UnityEngine;

public class Button : MonoBehaviour {

    public Vector2 altUV;

    
    protected GUIQuadObj thisObj;
    protected Rect area;
    protected int touchID;
    protected bool start;
    protected Vector2 oriUV;

    protected void Awake()
    {

        thisObj = (GUIQuadObj)gameObject.GetComponent(typeof(GUIQuadObj));
        start = false;
        oriUV = thisObj.UV;
    }


    protected virtual void Update()
    {
        // The area is built once, on the first Update, which reads the quad's values later than
        // Awake does. Subclasses that override Update must call base.Update, or they never get a
        // touch area.
        if (!start)
        {
            ResetArea(false);
            start = true;
        }
    }

    /// <summary>
    /// Builds the touch rectangle in a space where the screen is 640 high and
    /// Screen.width*640/Screen.height wide. It uses the quad size when the collider size is zero,
    /// and uses mColliderSize otherwise or when toEmpty is set. For Left alignment, x is measured
    /// from the left edge. For Right alignment, it is mirrored from the right edge. Otherwise, it
    /// is offset from the centre. On a 1136x640 screen, a Right quad at x 100 and 80 wide starts at
    /// 1136-100-40=996.
    /// </summary>
    protected void ResetArea(bool toEmpty = false)
    {
        if(thisObj.mColliderSize == Vector2.zero && !toEmpty)
        {
            if (thisObj.alignment == GUIQuadObj.AlignmentType.Left)
            {
                area = new Rect(thisObj.Location.x - thisObj.Width * 0.5f, thisObj.Location.y - thisObj.Height * 0.5f, thisObj.Width, thisObj.Height);
            }
            else if (thisObj.alignment == GUIQuadObj.AlignmentType.Right)
            {
                area = new Rect(Screen.width * (640f / Screen.height) - thisObj.Location.x - thisObj.Width * 0.5f, thisObj.Location.y - thisObj.Height * 0.5f, thisObj.Width, thisObj.Height);
            }
            else
            {
                area = new Rect(Screen.width * 0.5f * (640f / Screen.height) + thisObj.Location.x - thisObj.Width * 0.5f, thisObj.Location.y - thisObj.Height * 0.5f, thisObj.Width, thisObj.Height);
            }
        }
        else
        {
            if (thisObj.alignment == GUIQuadObj.AlignmentType.Left)
            {
                area = new Rect(thisObj.Location.x - thisObj.mColliderSize.x * 0.5f, thisObj.Location.y - thisObj.mColliderSize.y * 0.5f, thisObj.mColliderSize.x, thisObj.mColliderSize.y);
            }
            else if (thisObj.alignment == GUIQuadObj.AlignmentType.Right)
            {
                area = new Rect(Screen.width * (640f / Screen.height) - thisObj.Location.x - thisObj.mColliderSize.x * 0.5f, thisObj.Location.y - thisObj.mColliderSize.y * 0.5f, thisObj.mColliderSize.x, thisObj.mColliderSize.y);
            }
            else
            {
                area = new Rect(Screen.width * 0.5f * (640f / Screen.height) + thisObj.Location.x - thisObj.mColliderSize.x * 0.5f, thisObj.Location.y - thisObj.mColliderSize.y * 0.5f, thisObj.mColliderSize.x, thisObj.mColliderSize.y);
            }
        }
        
    }

    public virtual void Pressed(Vector2 touchPos)
    {

    }

    public virtual void Moved(Vector2 newPosition)
    {

    }

    public virtual void Released()
    {

    }

    public virtual bool OnHold()
    {
        return false;
    }

    /// <summary>
    /// The finger id is stored only on a hit, so touchID keeps the last finger that hit this
    /// button.
    /// </summary>
    public bool CheckPress(int fingerID, Vector2 touchPos)
    {        
        if( area.Contains(touchPos))
        {
            touchID = fingerID;
            return true;
        }
        return false;
    }

    /// <summary>
    /// With no argument it shows altUV, the pressed look; passing true restores the UV cached in
    /// Awake.
    /// </summary>
    public void ChangeUV(bool toOri = false)
    {
        if( toOri)
        {
            thisObj.UV = oriUV;
        }
        else
        {
            thisObj.UV = altUV;
        }
    }

    public int GetTouchID()
    {
        return touchID;
    }

    public virtual void Display()
    {
    }

    public virtual void Hide()
    {
    }

    public virtual void Show()
    {
    }

    public void SetVisible(bool visible)
    {
        thisObj.Visible = visible;
    }
}
