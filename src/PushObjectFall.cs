/*
 * Makes an object fall once the player is near: within 30 units along z, with the object's x
 * inside the lanes' span plus a margin of 3. The object detaches and plays its animator. Hitable
 * stops the animation after 1.5 s, and Fall reparents the object under empty and restores the item
 * and bag after 5 s. OnEnable clears stop so the object can fall again.
 */
using UnityEngine;
using System.Collections;

public class PushObjectFall : MonoBehaviour {

	private Animator anim;

	public Transform empty;

	public GameObject bag;
	public GameObject item;

	private Vector3 oriPosition;
	private Vector3 oriRotation;

	private bool rand = true;

	private bool stop;

	// Use this for initialization
	void Start () {
	
		oriPosition = bag.transform.localPosition;
		oriRotation = bag.transform.localEulerAngles;

		anim = GetComponent<Animator>();
		// Range(0,10) gives 0–9, so five of the ten values set the animator's rand to true.
		if (Random.Range(0,10) >= 5)
		{
			anim.SetBool("rand", true);
		}
		else
		{
			anim.SetBool("rand", false);
		}
	}
	
	// Update is called once per frame
	void Update () {

		if (GameController.instace.GetPlayerController() != null)
		{
			if (Mathf.Abs(GameController.instace.GetPlayerController().transform.position.z - transform.position.z) < 30.0f)
			{
				// For example, with left lane x -2 and lane width 2, the bound is -2 - 1 - 3 = -6,
				// so objects with x above -6 pass.
				if (transform.position.x > GameController.instace.GetLeftLaneX() - GameController.instace.GetSizeLaneX()/2 - 3)
				{
					if (transform.position.x < GameController.instace.GetRightLaneX() + GameController.instace.GetSizeLaneX()/2 + 3)
					{
						if (rand && !stop)
						{
							GetComponent<Animator>().enabled = true;
							StartCoroutine("Fall");
							StartCoroutine("Hitable");
							transform.SetParent(null);
						}
					}
				}
			}
		}
	}

	IEnumerator Fall()
	{
		yield return new WaitForSeconds(5);
		transform.SetParent(empty);

		stop = true;

		item.transform.localPosition = Vector3.zero;
		item.transform.localEulerAngles = Vector3.zero;

		bag.transform.localPosition = oriPosition;
		bag.transform.localEulerAngles = oriRotation;
	}


	IEnumerator Hitable()
	{
		yield return new WaitForSeconds(1.5f);
		GetComponent<Animator>().enabled = false;
		stop = true;		
	}

	void OnEnable()
	{
		if (stop)
		{
			stop = false;
		}
	}

}
