using UnityEngine;


[System.Serializable]
public class GenericStats
{

    //hp determines total hp of the character
    public float hp = 100f;

    //atk acts as base attack, multiplied to attack skill mods

    //magic attack MP cost
	public float mp;


	public float atk = 1f;
	
    //defence should be reduced formula, so can reset if KD


    public float defP;
    public float defM;


    public float hitstun;

    public Resistance[] resistances;
	
}

[System.Serializable]
public class Resistance {

    public AtkEffects.EFFECT effect;
    public float value = 1f;

    /// <summary>
    /// Private, so instances come only from serialization.
    /// </summary>
    private Resistance(AtkEffects.EFFECT eft, float value = 1f)
    {
        this.effect = eft;
        this.value = value;

    }
}
