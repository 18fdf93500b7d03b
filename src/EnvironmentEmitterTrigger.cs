/*
 * Emits a fixed burst of particles whenever any collider enters this trigger.
 */
using UnityEngine;

public class EnvironmentEmitterTrigger : MonoBehaviour {
	public int particlesToEmit;

	void OnTriggerEnter(Collider c) {		
		gameObject.GetComponent<ParticleSystem>().Emit(particlesToEmit);
	}
}
