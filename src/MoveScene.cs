using UnityEngine;

public class MoveScene : MonoBehaviour {

	/// <summary>
	/// True means paused; Start resets it.
	/// </summary>
	public static bool moving;

	void Start () {
		moving = false;
	}

	void Update () {

		if(!moving) {
			transform.position += new Vector3(0, 0, 0.1f);
			if(transform.localPosition.z >= 40f) {
				// Jumps back 56 units so the scenery loops.
				transform.localPosition += new Vector3(0, 0, -56f);
			}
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
