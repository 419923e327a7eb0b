/*
 * On trigger, spends the skill's mana cost and spawns its particle at the target's position and
 * rotation.
 */
using UnityEngine;

public class BufferSkill : Skill {
    public float amount;
    public GameObject atkParticle;
    public Transform target;

    public override void Trigger(MyPlayer player) {
        player.mp.GetDamage(manaConsume);
        GameObject particle = Instantiate(atkParticle, target.position, target.rotation) as GameObject;
    }
}
