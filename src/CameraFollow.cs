using UnityEngine;

/// <summary>
/// During a race the camera keeps the gap along z to the player's car that it had when the race
/// started.
/// </summary>
public class CameraFollow : MonoBehaviour
{
	public static CameraFollow instace;

	private bool following;
	private float gapZ;

	void Awake() {
		instace = this;
	}

	void LateUpdate() {
		Controller player = GameController.instace.GetPlayerController();
		if (player == null || !GameAttribute.gameAttribute.isPlaying) {
			following = false;
			return;
		}
		if (!following) {
			gapZ = transform.position.z - player.transform.position.z;
			following = true;
		}
		Vector3 pos = transform.position;
		transform.position = new Vector3(pos.x, pos.y, player.transform.position.z + gapZ);
	}
}
