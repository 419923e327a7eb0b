/*
 * Serializable data for character actions. MyAction holds the animation, skill id, the names of
 * the next chained action for light, heavy and dash input, sound timing and particle attachments.
 * The Attack and Move constructors set the action type. Both add input, and Attack also adds
 * damage, attack type, effects, hitbox timing, cooldown and hit sound. AtkEffects describes one
 * effect an attack carries.
 */
using UnityEngine;



[System.Serializable]
public class MyAction
{

	[System.Serializable]
	public class ParticleAttach {
		public GameObject particle;
		public string attachTo;

		/// <summary>
		/// timer and use are properties over non-public fields. Unity does not serialize them, so
		/// they keep runtime values instead of inspector data.
		/// </summary>
		float p_timer = 0f;
		public float timer { get {return p_timer;} 
			set {p_timer = value;} }

		public float atTime = 0f;

		bool p_use;
		public bool use{ get {return p_use;}
			set {p_use = value;} }

	}

	public enum TYPE{
		MOVE,ATTACK
	}

	public TYPE type;
	public string actionId;
	public string skillId = string.Empty;
	public string animation;
	public bool mustChained = false;
	public bool hold = false;   //moveList special used only

	public string legacySoundId = string.Empty;
	public float legacySoundStart = 0f;
	
	public ParticleAttach[] particleAttach;

	public string nextLight = string.Empty;
	public string nextHeavy = string.Empty;
	public string nextDash = string.Empty;

}

[System.Serializable]
public class Attack : MyAction
{
	public enum ATKTYPE{
		PHYSICAL, MAGIC, UNTYPED
	}

	/// <summary>
	/// Tags every new Attack as ATTACK without the caller setting type.
	/// </summary>
	public Attack(){
		this.type = TYPE.ATTACK;
	}

	public int[] input;
	public float damage;
	public ATKTYPE atkType;
	public AtkEffects[] effects;

	public GameObject projectile;

    //used for time based hitbox activation
	public float legacyHitStart = 0f;
	public float legacyHitEnd = 0f;

	public float cooldown = 0f;

	public string hitSound = "default";

    public bool crunchyTime = true;

}

[System.Serializable]
public class Move : MyAction
{
	/// <summary>
	/// Tags every new Move as MOVE.
	/// </summary>
	public Move(){
		this.type = TYPE.MOVE;
	}
	
	public int[] input;
}

[System.Serializable]
public class AtkEffects {
	public enum EFFECT {
		KNOCKBACK, HITSTUN, ATKDOWN, BLEED, BURN, FREEZE, POISON, 
			SLOW, STUN, VULNERABLE, WEAKENLIFE, ATKUP, HEAL,
			REGEN, SPEEDUP, VANISH
		    
    }
	
    //"effects":[{"effect": "hitstun", "duration": 0.2, "value": 0},{"effect": "knockback", "duration": 0, "value": 0.5}]
    public EFFECT effect;
	
    public float duration;
	
    public float value;
    public GameObject vfx;
    public GameObject tickVfx;
    
    public Color textColor;
    public bool showText = true;

    /// <summary>
    /// Not serialized because it is protected. It is set only at runtime through SetName.
    /// </summary>
    protected string dispName = string.Empty;

    public string GetName() { return dispName; }
    public void SetName(string val) { dispName = val; }

    /// <summary>
    /// Private, so other classes cannot construct effects directly and must use GenerateKBHitstun.
    /// </summary>
    private AtkEffects(EFFECT eft, float duration, float value = 0f)
    {
        this.effect = eft;
        this.duration = duration;
        this.value = value;

    }

    /// <summary>
    /// Example: GenerateKBHitstun(0.2, 0.5) returns HITSTUN with duration 0.2 and value 0, then
    /// KNOCKBACK with duration 0.2 and value 0.5. The knockback reuses the hitstun time as its
    /// duration.
    /// </summary>
    public static AtkEffects[] GenerateKBHitstun(float hitstun, float kb)
    {
        AtkEffects[] toReturn = new AtkEffects[2];

        toReturn[0] = new AtkEffects(EFFECT.HITSTUN, hitstun, 0f);
        toReturn[1] = new AtkEffects(EFFECT.KNOCKBACK, hitstun, kb);

        return toReturn;
    }
}
