using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Класс-монстр
/// </summary>
public class Enemy : MonoBehaviour
{

    #region Переменные
    #region Переменные.Экономика
    /// <summary>
    /// Вероятность выпадения кристалла
    /// </summary>
    public float goldRate;
    #endregion

    #region Переменные.Модули
    public Health hp;

    public AnimationManager animate;

    public CollisionDetector collision;

    public EnemyMovement movement;
    #endregion
    #region Переменные.Для выстрела
    /// <summary>
    /// Projectile particle to launch at the player
    /// </summary>
    public GameObject projectileParticle;

    /// <summary>
    /// Speed of projectile
    /// </summary>
    public float projectileSpeed;
    #endregion
    /// <summary>
    /// Летящие снаряды
    /// </summary>
    private List<GameObject> projectiles;

    /// <summary>
    /// Словарь целей летящих снарядов
    /// </summary>
    private Dictionary<GameObject, Vector3> projDict;

    /// <summary>
    /// Hit particles to destroy
    /// </summary>
    private List<ParticleSystem> toDestroy;

    #endregion

    #region Методы
    #region Методы.Встроенные в Unity
    /// <summary>
    /// Метод для инициализации enemy
    /// </summary>
    protected void Awake()
    {
        projDict = new Dictionary<GameObject, Vector3>();
        projectiles = new List<GameObject>();
        toDestroy = new List<ParticleSystem>();
    }

    protected void Update()
    {
        // Destroy finished hit particles
        int i = 0;
        // Entries are removed in place, so the index advances only when nothing was removed.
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

        // Move the projectiles of this enemy towards their targets
        i = 0;
        while (i < projectiles.Count)
        {
            GameObject hitFx = null;
            GameObject obj = projectiles[i];
            // Null projectiles are skipped rather than removed, so they stay in the list.
            if (MyPlayer.player == null || obj == null) // mess-up-proofing
            {
                i++;
                continue;
            }
            obj.transform.position = Vector3.MoveTowards(obj.transform.position, projDict[obj], projectileSpeed * Time.deltaTime);
            // MoveTowards lands exactly on the target, so exact equality is a valid arrival test.
            if (obj.transform.position == projDict[obj])
            {
                // Projectile landed

                if (animate.hitParticle != null)
                    hitFx = Instantiate(
                        animate.hitParticle,
                        obj.transform.position,
                        transform.rotation
                    ) as GameObject;

                // Add hit particle to destroy check list
                if (hitFx != null)
                {
                    var particleComponent = hitFx.GetComponent(typeof(ParticleSystem));
                    if (particleComponent != null)
                        toDestroy.Add((ParticleSystem)particleComponent);
                }

                // Free memory
                projectiles.Remove(obj);
                // The dictionary entry must be removed together with the list entry, because later
                // lookups with projDict[obj] would throw for a missing key.
                projDict.Remove(obj);
                Destroy(obj);
            }
            else
                i++;
        }
    }
    #endregion

    #region Методы.Мои
    #region Метод для обработки смерти Enemy
    /// <summary>
    /// Обработка смерти Enemy
    /// </summary>
    /// <returns>true - Enemy умер; false - Enemy живой</returns>
    public bool IsDeath()
    {
        // Death() is only called once health is at or below 0, and it returns true only after the
        // death clip has finished.
        if (hp.GetCurrentHealth() <= 0.0f && animate.Death())
        {
            return true;
        }

        return false;
    }
    #endregion
    #region Метод для инициации выстрела
    /// <summary>
    /// Спавнит прожектайл и бросает его в сторону игрока.
    /// </summary>
    /// <returns>Был ли бросок удачным</returns>
    public bool ShootPlayer(Vector3 targetPos)
    {
        if (projectileParticle == null)
            return false; // no projectile to shoot

        // The projectile is raised 0.2 units above the enemy's position.
        Vector3 spawnPosition = transform.position + new Vector3(0, 0.2f, 0);

        // Instantiate new one
        GameObject obj = Instantiate(
            projectileParticle,
            spawnPosition,
            transform.rotation
        ) as GameObject;

        projectiles.Add(obj);
        // Each projectile flies toward the target position captured at launch; it does not follow
        // the player afterwards.
        projDict.Add(obj, targetPos);
        return true;
    }
    #endregion
    #endregion
    #endregion
}
