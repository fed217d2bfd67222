/*
 * Moves this object 0.1 along z each frame unless the shared flag is set, wrapping it back once
 * local z reaches 40.
 */
using UnityEngine;

public class MoveScene : MonoBehaviour {

	/// <summary>
	/// Start resets it.
	/// </summary>
	public static bool stopped;

	void Start () {
		stopped = false;
	}

	void Update () {

		if(!stopped) {
			transform.position += new Vector3(0, 0, 0.1f);
			if(transform.localPosition.z >= 40f) {
				// For example, local z of 40.0 wraps to -16.
				transform.localPosition += new Vector3(0, 0, -56f);
			}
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
