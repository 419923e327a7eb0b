/*
 * A dash skill. StunCheck reports whether the player is stunned; Trigger notifies
 * PlayerController, logs, starts the dash, spends mana and spawns a particle at the target.
 */
using UnityEngine;

public class DashBtn : Skill {
    public float amount;
    public GameObject atkParticle;
    public Transform target;

    public override bool StunCheck(MyPlayer player) {
        if (player.animate.OnStun()) {
            return true;
        }
        return false;
    }

    public override void Trigger(MyPlayer player) {
        PlayerController.TriggerDash();
        Debug.Log("DASH!");
        player.animate.DoDash();
        player.mp.GetDamage(manaConsume);
        GameObject particle = Instantiate(atkParticle, target.position, target.rotation) as GameObject;
    }
}
