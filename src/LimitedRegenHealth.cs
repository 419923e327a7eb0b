/*
 * Health that regenerates only up to a ceiling, regenMaxHealth. Damage lowers that ceiling by
 * regenDamageRate per point taken, so part of each hit cannot be regenerated until Initialize runs
 * again. hpBar follows current health and regenBar follows the ceiling.
 */
using UnityEngine;

public class LimitedRegenHealth : Health {
	public float regenRate;
	public float regenDamageRate;
	public BarUI hpBar;
	public BarUI regenBar;
	private float regenMaxHealth;
	
	void Start () {
		Initialize();
	}

	public override void Initialize() {
		base.Initialize();
		regenMaxHealth = maxHealth;
		hpBar.ResetBar(true);
		regenBar.ResetBar(true);
	}
	
	void Update () {
		// Regeneration stops at zero health, so a dead player stays at zero.
		if (currentHealth > 0.0f && currentHealth <= regenMaxHealth) {
			currentHealth += regenRate * Time.deltaTime;
			if (currentHealth > regenMaxHealth) {
				currentHealth = regenMaxHealth;
			}
			hpBar.ReloadBar(-regenRate * Time.deltaTime);
		}
	}

	public override void GetDamage(float damage) {
		base.GetDamage(damage);
		if (currentHealth > maxHealth) {
			currentHealth = maxHealth;
		}
		hpBar.ReloadBar(damage);
		if (currentHealth > 0.0f) {
			// Damage 20 at rate 0.5 lowers the ceiling by 10. It is then kept between current
			// health and maxHealth.
			regenMaxHealth -= damage * regenDamageRate;
			if (regenMaxHealth < currentHealth) {
				regenMaxHealth = currentHealth;
			} else if (regenMaxHealth > maxHealth) {
				regenMaxHealth = maxHealth;
			}
		}
		// At zero health the ceiling drops to zero, so no regeneration remains.
		if (currentHealth <= 0.0f) {
			regenMaxHealth = 0.0f;
			regenBar.ResetBar(false);
		} else {
			regenBar.ReloadBar(damage * regenDamageRate);
		}
	}

	public override float GetMaxRegen() {
		return regenMaxHealth;
	}
}
