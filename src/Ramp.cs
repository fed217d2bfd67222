/*
 * Links a ramp piece to its sibling ground pieces and answers geometry queries about them. Start
 * scans every child of the parent, itself included, keeping the last sibling flagged as ramp,
 * platform or multiple platform. The getters need Start to have run and the matching sibling to
 * exist.
 */
using UnityEngine;

public class Ramp : MonoBehaviour {

	public bool ini;

	public bool fin;

	public bool groundRamp;

	public bool groundPlatform;

	public bool groundMultiplePlatform;

	private Transform ramp;

	private Transform platform;

	private Transform multiplePlatform;

	// Use this for initialization
	void Start () {
	
		foreach (Transform ground in transform.parent)
		{
			Ramp rampTemp = ground.GetComponent<Ramp>();
			if (rampTemp != null)
			{	
				if (rampTemp.groundRamp)
				{
					ramp = ground;
				}
				if (rampTemp.groundPlatform)
				{
					platform = ground;
				}
				if (rampTemp.groundMultiplePlatform)
				{
					multiplePlatform = ground;
				}
			}
		}

	}


	public Quaternion GetRampRot()
	{
		return Quaternion.LookRotation(ramp.forward, ramp.up);
	}

	public Quaternion GetRampInvRot()
	{
		// Reflecting about up negates the y of forward, so (0,0.6,0.8) becomes (0,-0.6,0.8) and
		// the rotation pitches by the same angle the other way.
		return Quaternion.LookRotation(Vector3.Reflect(ramp.forward, Vector3.up));
	}

	public bool PlatformAfterRamp()
	{
		return platform != null;
	}

	public bool MultiplePlatformAfterRamp()
	{
		return multiplePlatform != null;
	}

	/// <summary>
	/// Scales center component-wise by the collider's own local scale only; rotation and parent
	/// scale are ignored.
	/// </summary>
	Vector3 GetBoxCenter(BoxCollider box = null)
	{
		if (box == null)
		{
			box = GetComponent<BoxCollider>();
		}
		return new Vector3(box.center.x * box.transform.localScale.x, box.center.y * box.transform.localScale.y, box.center.z * box.transform.localScale.z);
	}

	Vector3 GetBoxSize(BoxCollider box = null)
	{
		if (box == null)
		{
			box = GetComponent<BoxCollider>();
		}
		return new Vector3(box.size.x * box.transform.localScale.x, box.size.y * box.transform.localScale.y, box.size.z * box.transform.localScale.z);
	}

	public Vector3 GetBoxMax(BoxCollider box = null)
	{
		if (box == null)
		{
			box = GetComponent<BoxCollider>();
		}
		// bounds is the world-space axis-aligned box, unlike the scaled local values above.
		return box.bounds.max;
	}
	
	public Vector3 GetBoxMin(BoxCollider box = null)
	{
		if (box == null)
		{
			box = GetComponent<BoxCollider>();
		}
		return box.bounds.min;
	}
	
	public Vector3 GetGroundRampMax()
	{
		BoxCollider box;
		box = ramp.GetComponent<BoxCollider>();
		return GetBoxMax(box);
	}
	
	public Vector3 GetGroundRampMin()
	{
		BoxCollider box;
		box = ramp.GetComponent<BoxCollider>();
		return GetBoxMin(box);
	}
	
	public float GetPlatformHeight()
	{
		BoxCollider box = platform.GetComponent<BoxCollider>();
		// Gives the top of the platform box: with y 3, center y 0.5, size y 1 and scale y 2, the
		// result is 3 + 1 + 1 = 5.
		return platform.position.y + GetBoxCenter(box).y + GetBoxSize(box).y/2;
	}

	public Transform GetRamp()
	{
		return ramp;
	}

	public Transform GetPlatform()
	{
		return platform;
	}

}
