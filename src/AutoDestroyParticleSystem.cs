/*
 * Destroys its GameObject once the attached ParticleSystem has finished; without one, the object
 * stays.
 */
using UnityEngine;

public class AutoDestroyParticleSystem : MonoBehaviour {
    public void Update() {
        if (gameObject.GetComponent<ParticleSystem>() && !gameObject.GetComponent<ParticleSystem>().IsAlive()) {
            Destroy(gameObject);
        }
    }

}
