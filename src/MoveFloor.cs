using UnityEngine;

public class MoveFloor : MonoBehaviour {

	private MeshRenderer render;
	private Vector4 aux;
	/// <summary>
	/// True means paused. It is static, so stop() and move() affect every floor at once.
	/// </summary>
	public static bool moving;

	private string textureName = "_TexOffset";

	void Start () {

		aux = Vector4.zero;
		render = GetComponent<MeshRenderer>();
	}

	void Update () {

		if(!moving) {
			// The offset changes by a fixed amount per frame, so scroll speed follows frame rate.
			aux -= new Vector4(0, 0.01f, 0, 0);
			render.material.SetVector(textureName, aux); 
		} else {
			render.material.SetVector(textureName, new Vector4(0, 0, 0, 0));
		}

		if(GameAttribute.gameAttribute.isPlaying) {
		}
	}

	public static void stop() {
		moving = true;
	}

	public static void move() {
		moving = false;
	}
}
