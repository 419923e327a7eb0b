using UnityEngine;

/// <summary>
/// Base skill with a name and a mana cost. By default StunCheck reports no stun and Trigger does
/// nothing.
/// </summary>
public class Skill : MonoBehaviour {
    public string skName;
    public float manaConsume;


	public virtual bool StunCheck(MyPlayer player) {
		return false;
	}

	public virtual void Trigger(MyPlayer player) {
    }
}
