/*
 * A special attack that costs mana. It fires only once the attack delay timer has run out: it
 * records the current state, switches to Attack, crossfades the named clip, starts the attack,
 * spawns a particle at the target and spends mana.
 */
using UnityEngine;

public class AttackSkill : Skill {
    public string clipName;
    public GameObject tclapParticle;
    public Transform target;
    private float nextFire;


    public override bool StunCheck(MyPlayer player) {
        if (player.animate.OnStun()) {
            return true;
        }
        return false;
    }

	public override void Trigger(MyPlayer player) {
        // PlayerController is notified before the delay check, so it is told even when the attack
        // is blocked; mana is spent only when the attack fires.
        PlayerController.TriggerSpecial();
        if (player.animate.GetAttackDelayTimer() <= 0.0f) {
            player.animate.SetState(true, player.animate.GetState(false));
            player.animate.SetState(false, CharacterState.Attack);
            player.animate.SetSkillInUse(clipName);
            player.GetComponent<Animation>().CrossFade(clipName);
            player.animate.InitializeAttack();
            GameObject particle = Instantiate(tclapParticle, target.position, target.rotation) as GameObject;
            player.mp.GetDamage(manaConsume);
        }
    }
}
