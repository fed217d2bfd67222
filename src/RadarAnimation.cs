using UnityEngine;

public class RadarAnimation : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
		Animator anim = GetComponent<Animator>();
		// About half spin forwards at 0.1–0.2 speed and half backwards at the same rate.
		if (Random.Range(0,10) >= 5)
		{
			anim.speed = Random.Range(0.1f,0.2f);
		}
		else
		{
			anim.speed = Random.Range(-0.2f,-0.1f);
		}
	}
	
	// Update is called once per frame
	void Update () {
		

	}
}
