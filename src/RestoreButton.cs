/*
 * Touch button that, unless timeScale is zero, passes the negated amount to targetValue's
 * GetDamage and spawns healParticle at target.
 */
using UnityEngine;

public class RestoreButton : Button
{
    public float amount;
    public Health targetValue;
    public GameObject healParticle;
    public Transform target;

    public override void Pressed(Vector2 touchPos)
    {
        if (Time.timeScale != 0)
        {
            targetValue.GetDamage(-amount);
            GameObject particle = Instantiate(healParticle, target.position, target.rotation) as GameObject;
        }
    }
}
