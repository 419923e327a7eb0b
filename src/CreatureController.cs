/*
 * Base class for creature controllers: a type tag plus virtual hooks that do nothing or return
 * zero.
 */
using UnityEngine;

public class CreatureController : MonoBehaviour {
    public enum TYPE {
        MOB,
        PLAYER
    }

    protected TYPE creatureType;

    public virtual void DoEventCast() {
    }

    public virtual void SetActMoveSpeed(float val) {
    }

    public virtual float GetActMoveSpeed() {
        return 0f;
    }

    public virtual void CCOnWeaponHit() {
    }
}
