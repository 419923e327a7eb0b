/*
 * Holds a float pool that Start fills to maxHealth and GetDamage lowers, clamped at zero. The
 * regenerating health and mana classes reuse it and override its virtual methods.
 */
using UnityEngine;

public class Health : MonoBehaviour {
	
	public float maxHealth;
	public float currentHealth;
	
	void Start () {
		Initialize();
	}
	
	virtual public void Initialize() {
		currentHealth = maxHealth;
	}
	
	virtual public void GetDamage(float damage) {
		currentHealth -= damage;
		
		if (currentHealth < 0.0f) {
			currentHealth = 0.0f;
		}
	}

    virtual public float GetMaxRegen() {
        return maxHealth;
    }

	public float GetCurrentHealth() {
		return currentHealth;
	}

	// BarUI reads the value under these names.
	public float GetCurrentHp() { return currentHealth; }
	public float GetMaxHp() { return maxHealth; }
}
