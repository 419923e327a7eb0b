/*
 * Holds game-wide constants, mutable mode flags, the Environment layer index resolved when the
 * class initialises, an input enum and a parameterless delegate type.
 */
using UnityEngine;

public class GlobalConst 
{
	public const float gravity = -9.81f;

	public const string savePrepend = "Data";

	/// <summary>
	/// A tower bought for 100 gold gets a sell value of 50.
	/// </summary>
	public const float sellTowerRatio = 0.5f;
	public const float winCrystalMod = 20f;
	public const float winCrystalExitMod = 20f;
	public const float loseCrystalMod = .2f;
	public const float loseCrystalExitMod = .2f;

	public static bool endlessMode = false;
	public static bool useAutoTarget = true;

	public static int environmentLayer = LayerMask.NameToLayer("Environment");

	public enum INPUT
	{
		FORWARD,
		BACK,
		LEFT,
		RIGHT,
		ATKLIGHT,
		ATKHEAVY
	}
	public delegate void DelegateVoid();
};
