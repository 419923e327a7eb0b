/*
 * A mana pool built on Health. It refills at regenRate per second up to maxHealth, and GetDamage
 * spends mana. Both paths update mpBar.
 */
using UnityEngine;

public class RegenMana : Health {
	public float regenRate;
	public BarUI mpBar;
	
	void Start () {
		Initialize();
	}
	
	public override void Initialize() {
		base.Initialize();
		mpBar.ResetBar(true);
	}
	
	void Update () {
		if (currentHealth < maxHealth) {
			currentHealth += regenRate * Time.deltaTime;
			if (currentHealth > maxHealth) {
				currentHealth = maxHealth;
			}
			mpBar.ReloadBar(-regenRate * Time.deltaTime);
		}
	}
	
	public override void GetDamage(float amount) {
		base.GetDamage(amount);
		// The clamp to maxHealth stops a negative amount from overfilling the pool; the base
		// method already clamps at zero.
		if (currentHealth > maxHealth) {
			currentHealth = maxHealth;
		}
		mpBar.ReloadBar(amount);
	}
}
