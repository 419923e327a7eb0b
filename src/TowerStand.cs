/*
 * Records whether a stand holds a tower. Used stores the tower and marks the stand occupied, and
 * Unused clears both. Menus read OnUse.
 */
using UnityEngine;

public class TowerStand : MonoBehaviour
{
    private bool onUse;
    private Tower tower;

    private void Start()
    {
        onUse = false;
        tower = null;
    }

    public bool OnUse()
    {
        return onUse;
    }

    public void Used(Tower usedTower)
    {
        onUse = true;
        tower = usedTower;
    }

    public void Unused()
    {
        onUse = false;
        tower = null;
    }

    public Tower GetTower()
    {
        return tower;
    }
}
