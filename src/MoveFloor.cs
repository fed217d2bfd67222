/*
 * Scrolls a floor texture by writing a steadily decreasing offset into its material each frame, or
 * a zero offset while the shared flag is set.
 */
using UnityEngine;

public class MoveFloor : MonoBehaviour {

	private MeshRenderer render;
	private Vector4 texOffset;
	/// <summary>
	/// Static, so stop() and move() affect every floor at once.
	/// </summary>
	public static bool stopped;

	private string textureName = "_TexOffset";

	void Start () {

		texOffset = Vector4.zero;
		render = GetComponent<MeshRenderer>();
	}

	void Update () {

		if(!stopped) {
			texOffset -= new Vector4(0, 0.01f, 0, 0);
			render.material.SetVector(textureName, texOffset); 
		} else {
			// texOffset keeps its value here, so move() resumes scrolling from the last offset.
			render.material.SetVector(textureName, new Vector4(0, 0, 0, 0));
		}

		if(GameAttribute.gameAttribute.isPlaying) {
		}
	}

	public static void stop() {
		stopped = true;
	}

	public static void move() {
		stopped = false;
	}
}
