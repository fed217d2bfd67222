using UnityEngine;

/// <summary>
/// The police car chasing the player: during a race it stays followDistance behind the car.
/// </summary>
public class ControllerEnemyFollow : MonoBehaviour
{
	public float followDistance = 8f;

	void LateUpdate() {
		Controller player = GameController.instace.GetPlayerController();
		if (player != null && GameAttribute.gameAttribute.isPlaying) {
			Vector3 pos = transform.position;
			transform.position = new Vector3(pos.x, pos.y, player.transform.position.z - followDistance);
		}
	}
}
