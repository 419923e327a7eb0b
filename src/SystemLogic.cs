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
        if (player)
        {
            weapon = player.animate.weapon;
            weapon1 = player.animate.weapon1;
        }
    }

    protected void FixedUpdate()
    {
        Weapon[] weapons = { weapon, weapon1 };
        // Dead enemies leave the list once their death clip is over; the living are pushed off the
        // crystal and given to idle towers that have them in range.
        for (int i = enemyList.Count - 1; i >= 0; --i)
        {
            if (enemyList[i].IsDeath()) { Destroy(enemyList[i].gameObject); enemyList.RemoveAt(i); continue; }
            if (enemyList[i].animate.OnDeath()) { continue; }
            enemyList[i].collision.CheckCollision(crystalCollider);
            foreach (Tower tower in towerList)
                if (tower && !tower.GotTarget() && tower.InRange(enemyList[i].transform.position)) { tower.SetTarget(enemyList[i]); }
            // A weapon overlapping a body while its swing deals damage hits it; the hit's invisible
            // window keeps one swing from landing every step.
            Enemy enemy = enemyList[i];
            foreach (Weapon w in weapons)
            {
                if (w && player.animate.OnAttackDamage() && !enemy.animate.OnInvisible() && w.GetComponent<Collider>().bounds.Intersects(enemy.collision.GetCollider().bounds))
                {
                    enemy.hp.GetDamage(w.strength);
                    enemy.animate.Hit(player.transform.position);
                    Instantiate(hitParticle, enemy.transform.position, enemy.transform.rotation);
                }
            }
            Weapon enemyWeapon = enemy.animate.weapon;
            if (enemy.animate.OnAttackDamage() && !player.animate.OnInvisible() && enemyWeapon.GetComponent<Collider>().bounds.Intersects(player.collision.GetCollider().bounds))
            {
                player.hp.GetDamage(enemyWeapon.strength);
                player.animate.Hit(enemy.transform.position);
            }
        }
        // A pressed sell button sells its stand's tower for the tower's value; the tower's slot in
        // towerList stays, so IDs keep matching their indexes.
        if (towerSeller && towerSeller.OnSale())
        {
            Tower sold = towerList[towerSeller.GetTowerID()];
            gold += sold.GetValue();
            sold.towerstand.Unused();
            Destroy(sold.gameObject);
            towerSeller.EndSale();
        }
        // A dead player comes back after respawnDuration.
        onDeath = player && player.IsDeath();
        if (onDeath)
        {
            respawnTimer += Time.deltaTime;
            if (respawnTimer >= respawnDuration)
            {
                player.Revive();
                respawnTimer = 0f;
            }
        }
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
