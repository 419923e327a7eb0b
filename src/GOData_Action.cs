using UnityEngine;

//Class to stash moves temporarily
//to be added to character controller

public class GOData_Action : MonoBehaviour{
    /// <summary>
    /// Inspector-side copy of action data; fields mirror Attack and MyAction.
    /// </summary>
    public string actionId;
    public string skillId;
    public bool availableByDefault;
    public string animation;
    public float damage;
    public Attack.ATKTYPE atkType;
    public AtkEffects[] effects;
    public MyAction.TYPE actionType = MyAction.TYPE.ATTACK;
    public string hitSound = "default";
    public string nextLight = string.Empty;
    public string nextHeavy = string.Empty;
    public string nextDash = string.Empty;
}
