/*
 * Animates two in ten instances, those drawing 8 or 9 from 0–9, at speed 1.0–1.2; the rest turn
 * off the animator and hide the mesh.
 */
using UnityEngine;

[RequireComponent (typeof (Animator))]
public class RandomJumpingBuilding : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
		if (Random.Range(0,10) >= 8)
		{
			GetComponent<Animator>().speed = Random.Range(1.0f,1.2f);
			GetComponent<Animator>().enabled = true;
		}
		else
		{
			GetComponent<Animator>().enabled = false;
			GetComponent<MeshRenderer>().enabled = false;
		}

	}
}
