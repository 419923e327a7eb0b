/*
 * Reads every touch each frame and routes it. A touch can go to regular buttons, to skill buttons,
 * to the tower-stand menus through a raycast, or to a virtual stick on the left half of the
 * screen. GetValue turns the stick's drag into a vector of length at most 1. The static field
 * points to the most recently awakened instance and is cleared only if that instance is destroyed.
 */
using UnityEngine;

public class Joystick : MonoBehaviour {

    /// <summary>
    /// Set in Awake and cleared in OnDestroy only while it still refers to this instance.
    /// </summary>
    public static Joystick joystick;

    public float maxDistance;

    public SystemLogic systemLogic;
    public TowerButton[] towerButtonList;
    public SellButton sellButton;
    public UpgradeButton upgradeButton;

    public Button[] buttonList;
    public Button[] skillButtonList;

    Vector2 joypadPosition;
    Vector2 currentPosition;

    /// <summary>
    /// The onHold flag is true while a finger drives the stick. onMenu marks a stand menu as open,
    /// and onBuild marks that menu as the tower-building one rather than sell and upgrade.
    /// </summary>
    bool onHold;
    bool onBuild;
    bool onMenu;

    /// <summary>
    /// Finger that owns the stick; -1 until the first hold.
    /// </summary>
    int touchID;

    private Ray mouseRay;

    private void OnDestroy() {
        if( joystick == this) {
            joystick = null;
        }
    }

    void Awake () {
        onHold = false;
        onBuild = false;
        onMenu = false;
        touchID = -1;

        joystick = this;
	}

	// Use this for initialization
	void Start () {
        Input.multiTouchEnabled = true;
	}

    // Update is called once per frame
    void Update() {

        for (int i = 0; i < Input.touchCount; ++i)
        {
            // Converts pixels to the 640-high GUI space; x reduces to pixels*640/Screen.height. On
            // a 1920x1080 screen, the touch (960,540) becomes about (568.9,320).
            Vector2 touchPos = new Vector2(Input.GetTouch(i).position.x / Screen.width * ((float)Screen.width * (640.0f / Screen.height)), Input.GetTouch(i).position.y / Screen.height * 640.0f);

            if (Input.GetTouch(i).phase == TouchPhase.Began)
            {
                bool onAct = false;
                // Only the first regular button containing the touch is pressed. Skill buttons are
                // checked only when no regular button took the touch, and every skill button under
                // the touch fires, with no break.
                for (int j = 0; j < buttonList.Length; j++)
                {
                    if (buttonList[j].CheckPress(Input.GetTouch(i).fingerId, touchPos))
                    {
                        buttonList[j].Pressed(touchPos);
                        buttonList[j].ChangeUV();
                        onAct = true;
                        break;
                    }
                }

                if (!onAct) //only skill button
                {
                    for (int j = 0; j < skillButtonList.Length; j++)
                    {
                        if (skillButtonList[j].CheckPress(Input.GetTouch(i).fingerId, touchPos))
                        {
                            skillButtonList[j].Pressed(touchPos);
                            skillButtonList[j].ChangeUV();
                            onAct = true;
                        }
                    }
                }

                // exit on menu
                if (!onAct)
                {
                    // A touch on no button closes any open menu by returning the sell, upgrade and
                    // tower buttons to their defaults. It then tests the stands.
                    onMenu = false;
                    onBuild = false;
                    sellButton.ResetPosition();
                    upgradeButton.ResetPosition();
                    for (int j = 0; j < towerButtonList.Length; j++)
                    {
                        towerButtonList[j].ResetPosition();
                    }

                    // show on menu
                    RaycastHit hitInfo;
                    // The first stand whose collider the ray hits within 10 units opens a menu. An
                    // occupied stand targets the sell and upgrade buttons, and an empty one
                    // targets every tower button and sets onBuild.
                    for (int j = 0; j < systemLogic.standList.Length; j++)
                    {
                        mouseRay = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);
                        if (systemLogic.standList[j].GetComponent<Collider>().Raycast(mouseRay, out hitInfo, 10f))
                        {
                            if (systemLogic.standList[j].OnUse())
                            {
                                sellButton.SetTarget(systemLogic.standList[j]);
                                upgradeButton.SetTarget(systemLogic.standList[j]);
                            }
                            else
                            {
                                onBuild = true;
                                for (int k = 0; k < towerButtonList.Length; k++)
                                {
                                    towerButtonList[k].SetTarget(systemLogic.standList[j]);
                                }
                            }
                            onMenu = true;
                            break;
                        }
                    }
                }

                // hold Joypad
                if (Input.GetTouch(i).position.x < Screen.width * 0.5f)
                {
                    if (!onHold)
                    {
                        joypadPosition = touchPos;
                        currentPosition = touchPos;
                        onHold = true;
                        touchID = Input.GetTouch(i).fingerId;
                    }
                }
            }
            else if (Input.GetTouch(i).phase == TouchPhase.Moved)
            {
                // Any moving finger restyles each regular button by whether it is over it. Because
                // CheckPress runs here, a hit also overwrites that button's stored finger id.
                for (int j = 0; j < buttonList.Length; j++)
                {
                    if (buttonList[j].CheckPress(Input.GetTouch(i).fingerId, touchPos))
                    {
                        buttonList[j].ChangeUV();
                    }
                    else
                    {
                        buttonList[j].ChangeUV(true);
                    }
                }

                for (int j = 0; j < skillButtonList.Length; j++)
                {
                    // Skill buttons get Moved only for the finger CheckPress stored when it last
                    // hit them.
                    if (Input.GetTouch(i).fingerId == skillButtonList[j].GetTouchID())
                    {
                        skillButtonList[j].Moved(touchPos);
                    }
                }

                if (onHold)
                {
                    if (Input.GetTouch(i).fingerId == touchID)
                    {
                        // Dragging the stick finger while a menu is open closes it: for an
                        // occupied stand the sell and upgrade buttons reset, and for a build menu
                        // the tower buttons reset.
                        if (onMenu)
                        {
                            if (!onBuild)
                            {
                                sellButton.ResetPosition();
                                upgradeButton.ResetPosition();
                            }
                            else
                            {
                                for (int j = 0; j < towerButtonList.Length; j++)
                                {
                                    towerButtonList[j].ResetPosition();
                                }
                            }
                        }
                        currentPosition = touchPos;
                    }
                }
            } else if (Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled)
            {
                for (int j = 0; j < buttonList.Length; j++)
                {
                    // Release fires on the first button under the lifting finger's final position.
                    // A finger that slides off a button before lifting does not trigger it.
                    if (buttonList[j].CheckPress(Input.GetTouch(i).fingerId, touchPos))
                    {
                        buttonList[j].Released();
                        buttonList[j].ChangeUV(true);
                        break;
                    }
                }

                for (int j = 0; j < skillButtonList.Length; j++)
                {
                    if (Input.GetTouch(i).fingerId == skillButtonList[j].GetTouchID())
                    {
                        skillButtonList[j].Released();
                        skillButtonList[j].ChangeUV(true);
                    }
                }

                if (onHold)
                {
                    if (Input.GetTouch(i).fingerId == touchID)
                    {
                        // Ending the owning finger releases the stick, so GetValue returns zero
                        // from then on.
                        onHold = false;
                    }
                }
            }
        }

	}

	/// <summary>
	/// Returns the drag offset divided by maxDistance, with length capped at 1. With maxDistance
	/// 100, an offset of (30,40) gives (0.3,0.4), and an offset of (300,0) is clamped to (100,0),
	/// giving (1,0).
	/// </summary>
	public Vector2 GetValue() {
        if( onHold)
        {
            if( (currentPosition - joypadPosition).magnitude > maxDistance)
            {
                return ((joypadPosition + (currentPosition - joypadPosition).normalized * maxDistance) - joypadPosition) / maxDistance;
            }
            return (currentPosition - joypadPosition) / maxDistance;
        }

        return Vector2.zero;
	}
}
