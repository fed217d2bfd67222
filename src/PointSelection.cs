/*
 * Marks this object's position in the editor with a small gizmo sphere in the chosen colour.
 */
using UnityEngine;

public class PointSelection : MonoBehaviour {
	
	public Color color;

	public void OnDrawGizmos()
	{
		Gizmos.color = color;
		Gizmos.DrawSphere(transform.position, 0.1f);
	}

}
