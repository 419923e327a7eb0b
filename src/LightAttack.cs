using UnityEngine;

/// <summary>
/// A light attack skill: StunCheck reports stun, and Trigger logs, notifies PlayerController and
/// starts the light attack through Attack(true).
/// </summary>
public class LightAttack : Skill {
    public override bool StunCheck(MyPlayer player) {
        if (player.animate.OnStun()) {
            return true;
        }
        return false;
    }

    public override void Trigger(MyPlayer player) {
        Debug.Log("LIGHT ATTACK");
        PlayerController.TriggerAtkLight();
        player.animate.Attack(true);
    }
}
