/*
 * Holds a weapon's name, strength, defense and melee flag as plain data.
 */
using UnityEngine;

public class Weapon : MonoBehaviour 
{
	public string wpName;
	public float strength;
	public float defense;
	public bool isMelee;
}
