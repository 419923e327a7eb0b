using UnityEngine;
using System.Collections.Generic;

public class SystemLogic : MonoBehaviour
{
    /// <summary>
    /// The last SystemLogic to run Start becomes the shared instance.
    /// </summary>
    public static SystemLogic systemLogic;    //It's an easy way refferencing a script in another script.

    public MyPlayer player;
    public float respawnDuration;
    public float deathDelayFactor;
    public float gold;
    public CollisionDetector crystalCollider;
    public GameObject hitParticle;
    public TowerStand[] standList;
    public List<Enemy> enemyList;
    public List<Tower> towerList;

    public SellButton towerSeller;

    private Weapon weapon;
    private Weapon weapon1;


    private float respawnTimer;
    private bool onDeath;


    protected void Start()
    {
        systemLogic = this;
        Application.targetFrameRate = 60;

        respawnTimer = 0f;
        // Scales the respawn wait once at start; a deathDelayFactor of 2 halves it, and zero would
        // divide by zero.
        respawnDuration /= deathDelayFactor;
        onDeath = false;
        
    }

    protected void FixedUpdate()
    {
    }

    public bool EnemyClear()
    {
        if(enemyList.Count == 0)
        {
            return true;
        }

        return false;
    }

    public bool SpendGold(float price)
    {
        // Drops the fraction before comparing, so a price of 10.9 costs 10 and needs only 10 gold.
        price = (int)price;
        if (gold >= price)
        {
            gold -= price;
            return true;
        }

        return false;
    }
}
