using UnityEngine;

/// <summary>
/// The state of the current run.
/// </summary>
public class GameAttribute : MonoBehaviour
{
	public static GameAttribute gameAttribute;

	public float starterSpeed = 10f;

	[HideInInspector]
	public bool isPlaying, pause, suspended;
	[HideInInspector]
	public int life;
	// The score: distance run times the score multiplier.
	[HideInInspector]
	public float distance;
	[HideInInspector]
	public int coin, bill, saveMeCount;

	void Awake() {
		gameAttribute = this;
	}

	public void NewRun() {
		isPlaying = true;
		pause = false;
		suspended = false;
		life = 1;
		distance = 0f;
		coin = 0;
		bill = 0;
		saveMeCount = 0;
	}

	public void Pause() {
		pause = true;
		MoveScene.stop();
		MoveFloor.stop();
	}

	public void Resume() {
		pause = false;
		MoveScene.move();
		MoveFloor.move();
	}
}
