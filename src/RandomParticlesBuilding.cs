/*
 * Enables the particle emitter for two in seven instances, when Range(0,7) returns 5 or 6.
 */
using UnityEngine;

public class RandomParticlesBuilding : MonoBehaviour {

	private ParticleEmitter particle;

	// Use this for initialization
	void Start () {

		particle = GetComponent<ParticleEmitter>();
		if (Random.Range(0,7) >= 5)
		{
			particle.enabled = true;
		}

	}
}
