using UnityEngine;

/// <summary>
/// A police car on the track that drives forward while the race runs.
/// </summary>
public class ControllerEnemyRandom : MonoBehaviour
{
	public float speed = 5f;

	public bool IsRunning() {
		GameAttribute ga = GameAttribute.gameAttribute;
		return enabled && ga.isPlaying && !ga.pause && ga.life > 0;
	}

	void Update() {
		if (IsRunning()) {
			transform.position += new Vector3(0f, 0f, speed * Time.deltaTime);
		}
	}
}
