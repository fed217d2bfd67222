/*
 * Enables emission for one in seven instances, when Range(0,7) returns 6.
 */
using UnityEngine;

public class RandomParticleSystemBuilding : MonoBehaviour {

	private ParticleSystem particle;

	// Use this for initialization
	void Start () {
		
		particle = GetComponent<ParticleSystem>();
		if (Random.Range(0,7) >= 6)
		{
			particle.enableEmission = true;
		}
	}
}
