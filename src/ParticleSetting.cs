/*
 * Counts particleDuration down by frame time and destroys its game object once it reaches zero.
 */
using UnityEngine;

public class ParticleSetting : MonoBehaviour {

    public float particleDuration;
    private void Update()
    {
        particleDuration -= Time.deltaTime;
        if( particleDuration <= 0f)
        {
            Destroy(this.gameObject);
        }
        
    }
}
