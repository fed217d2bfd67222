using System.Collections;
using UnityEngine;

/// <summary>
/// The car's particles: the start drift emits for derrapeTime seconds.
/// </summary>
public class ParticlesSystem : MonoBehaviour
{
	public ParticleSystem derrapeInicial;
	public float derrapeTime = 1.5f;

	public void EnableDerrapeInicial() {
		StopCoroutine("DisableDerrapeInicial");
		derrapeInicial.enableEmission = true;
		StartCoroutine("DisableDerrapeInicial");
	}

	IEnumerator DisableDerrapeInicial() {
		yield return new WaitForSeconds(derrapeTime);
		derrapeInicial.enableEmission = false;
	}
}
