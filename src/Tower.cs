/*
 * Tower that fires at one Enemy at a time, assigned from outside through SetTarget. Each shot
 * deals its damage at once and launches a cosmetic projectile toward the spot where the target
 * stood. The target is dropped when its health reaches zero or it leaves attackArea's radius.
 * Projectiles are tracked in a list and a dictionary; on arrival they spawn a hit effect, which is
 * destroyed once its particle system stops. Upgrade swaps the mesh and scales stats, and the sell
 * value is kept separately.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tower : MonoBehaviour
{
    public float reloadSpeed;
    public float attackDamage;
    public SphereCollider attackArea;
    public TowerStand towerstand;
    public Mesh[] upgradeMesh;
    
    private float reloadTimer;
    private Enemy target;
    private int towerID;
    private int level;
    private int maxLevel;
    private float sellValue;

    public GameObject projectileParticle;
    public GameObject projectileHitParticle;
    public float projectileSpeed;
    private Dictionary<GameObject, Vector3> projectileTarget;
    private List<GameObject> projectileList;
    private List<ParticleSystem> toDestroy;

    protected void Start()
    {
        reloadTimer = 0f;
        level = 1;
        // Levels run from 1 to upgradeMesh.Length+1. For example, 2 meshes give maxLevel 3.
        // Upgrade reads upgradeMesh[level-1], so callers must stop at GetMaxLevel.
        maxLevel = upgradeMesh.Length + 1;

        projectileTarget = new Dictionary<GameObject, Vector3>();
        projectileList = new List<GameObject>();
        toDestroy = new List<ParticleSystem>();
    }

    protected void Update()
    {
        if (target)
        {
            // The timer is zero on a new target, so the first shot is immediate and later ones
            // come every reloadSpeed seconds.
            if (reloadTimer <= 0f)
            {
                Vector3 adjust = transform.position;
                adjust.y += 0.2f;
                GameObject shot = (GameObject)Instantiate(projectileParticle, adjust, Quaternion.LookRotation(target.transform.position - transform.position));
                // The projectile flies to the target's position at firing time and does not follow
                // it.
                projectileTarget.Add(shot, target.transform.position);
                projectileList.Add(shot);

                target.hp.GetDamage(attackDamage);
                if (target.hp.GetCurrentHealth() <= 0f)
                {
                    target = null;
                }

                reloadTimer = reloadSpeed;
            }
            else
            {
                reloadTimer -= Time.deltaTime;
            }

            if (target && !InRange(target.transform.position))
            {
                target = null;
            }
        }
        else if (reloadTimer > 0f)
        {
            // Clearing the timer lets the next target be shot on the first frame.
            reloadTimer = 0f;
        }

        //To destroy particle. (using particle.IsAlive())
        int i = 0;
        // The index advances only when nothing was removed, since removal shifts the next entry
        // into slot i.
        while (i < toDestroy.Count)
        {
            if (toDestroy[i] == null)
            {
                toDestroy.RemoveAt(i);
            }
            else if (!toDestroy[i].IsAlive())
            {
                Destroy(toDestroy[i].gameObject);
                toDestroy.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }

        //Control projectile
        GameObject bullet;
        GameObject particle = null;
        Component hitParticleSystem;
        Vector3 targetPos;
        i = 0;
        while (i < projectileList.Count)
        {
            particle = null;
            bullet = projectileList[i];
            // Entries whose object was already destroyed, or that have no stored target, are
            // stepped over and stay in the list.
            if (bullet == null || !projectileTarget.TryGetValue(bullet, out targetPos))
            {
                i++;
                continue;
            }
            bullet.transform.position = Vector3.MoveTowards(bullet.transform.position, targetPos, projectileSpeed * Time.deltaTime);
            // Exact equality works because MoveTowards returns the target point once it is within
            // one step.
            if (bullet.transform.position == targetPos)
            {
                if (projectileHitParticle != null)
                {
                    particle = Instantiate(projectileHitParticle, bullet.transform.position, bullet.transform.rotation) as GameObject;
                }
                if (particle != null)
                {
                    hitParticleSystem = particle.GetComponent(typeof(ParticleSystem));
                    if (hitParticleSystem != null)
                    {
                        toDestroy.Add(hitParticleSystem as ParticleSystem);
                    }
                }
                // The bullet is dropped from both collections; i stays put because the next entry
                // shifts into its slot.
                projectileList.Remove(bullet);
                projectileTarget.Remove(bullet);
                Destroy(bullet);
            }
            else
            {
                i++;
            }
        }
    }

    public void Upgrade()
    {
        GetComponent<MeshFilter>().mesh = upgradeMesh[level - 1];
        // Each level multiplies damage by 1.5 and the reload delay by 1.25. For example, 10 damage
        // every 1 s becomes 15 every 1.25 s.
        attackDamage *= 1.5f;
        reloadSpeed *= 1.25f;
        level++;
    }

    public bool GotTarget()
    {
        if (target)
        {
            return true;
        }
        return false;
    }

    public bool InRange(Vector3 position)
    {
        // Compares world distance with the collider's radius as stored, which Unity keeps in local
        // units without the transform's scale.
        if (Vector3.Distance(transform.position, position) <= attackArea.radius)
        {
            return true;
        }

        return false;
    }

    public void SetTarget(Enemy enemy)
    {
        target = enemy;
    }

    public Enemy GetTarget()
    {
        return target;
    }

    public void SetID(int id)
    {
        towerID = id;
    }

    public int GetID()
    {
        return towerID;
    }

    public int GetLevel()
    {
        return level;
    }

    public int GetMaxLevel()
    {
        return maxLevel;
    }

    public void SetValue(float amount)
    {
        // SystemLogic adds this value to gold when the tower is sold.
        sellValue = amount;
    }

    public void IncreaseValue(float amount)
    {
        sellValue += amount;
    }

    public void DecreaseValue(float amount)
    {
        sellValue -= amount;
    }

    public float GetValue()
    {
        return sellValue;
    }

}
