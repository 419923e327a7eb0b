/*
 * Button that floats beside a chosen tower stand and raises a sale flag when pressed. SetTarget
 * places it next to the stand. Update then follows the stand's screen position each frame while it
 * is occupied, and otherwise returns the button to its default spot. SystemLogic polls OnSale,
 * reads GetTowerID and calls EndSale, which clears the flag and the target.
 */
using UnityEngine;

public class SellButton : Button
{
    public Vector2 positionOffset;

    private TowerStand targetStand;
    private Vector2 defaultPosition;
    private Vector2 onScreenPosition;

    private bool onSale;

    private void Start()
    {
        defaultPosition = thisObj.Location;
        onScreenPosition = defaultPosition;
        onSale = false;
        // The inspector offset is given for a 960x640 reference and is replaced by pixels for the
        // current screen. For example, x 48 on a 1920-wide screen becomes 96.
        positionOffset = new Vector2(Screen.width * positionOffset.x / 960f, Screen.height * positionOffset.y / 640f);
    }

    protected override void Update()
    {
        base.Update();
        if (targetStand  && targetStand.OnUse())
        {
            onScreenPosition = Camera.main.WorldToScreenPoint(targetStand.transform.position);
            // Stand's screen pixels plus offset are converted to the 640-high GUI space, as
            // Joystick does for touches.
            thisObj.Location = new Vector2((onScreenPosition.x + positionOffset.x) / Screen.width * ((float)Screen.width * (640.0f / Screen.height)), (onScreenPosition.y + positionOffset.y) / Screen.height * 640.0f);

            ResetArea();
        }
        else if (thisObj.Location != defaultPosition)
        {
            thisObj.Location = defaultPosition;
            ResetArea();
        }
    }

    public void SetTarget(TowerStand target)
    {
        targetStand = target;
        onScreenPosition = Camera.main.WorldToScreenPoint(targetStand.transform.position);
        thisObj.Location = new Vector2((onScreenPosition.x + positionOffset.x) / Screen.width * ((float)Screen.width * (640.0f / Screen.height)), (onScreenPosition.y + positionOffset.y) / Screen.height * 640.0f);

        ResetArea();
    }

    public void SetPosition(Vector2 position)
    {
        thisObj.Location = new Vector2(position.x / Screen.width * ((float)Screen.width * (640.0f / Screen.height)), position.y / Screen.height * 640.0f);
        ResetArea();
    }

    public void ResetPosition()
    {
        if (targetStand)
        {
            targetStand = null;
            thisObj.Location = defaultPosition;
            ResetArea();
        }
    }

    public bool OnSale()
    {
        return onSale;
    }

    public int GetTowerID()
    {
        // Requires a target stand that holds a tower; the id is the tower's index in
        // SystemLogic.towerList.
        return targetStand.GetTower().GetID();
    }

    public void EndSale()
    {
        onSale = false;
        ResetPosition();
    }

    public override void Pressed(Vector2 touchPos)
    {
        // Pressing while timeScale is zero does nothing.
        if( Time.timeScale  != 0)
        {
            onSale = true;
        }
    }
}
