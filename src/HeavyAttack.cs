using UnityEngine;

/// <summary>
/// A heavy attack skill: StunCheck reports stun, and Trigger notifies PlayerController and starts
/// the heavy attack through Attack(false).
/// </summary>
public class HeavyAttack : Skill {
    public override bool StunCheck(MyPlayer player) {
        if (player.animate.OnStun()) {
            return true;
        }
        return false;
    }

    public override void Trigger(MyPlayer player) {
        PlayerController.TriggerAtkHeavy();
        player.animate.Attack(false);
    }
}
