using System.Collections;
using UnityEngine;

/// <summary>
/// Starts, runs and ends a race: the crash and save-me count-down, the game over and the tutorial
/// of the first play.
/// </summary>
public class GameController : MonoBehaviour
{
	public static GameController instace;

	[HideInInspector]
	public bool firstPlay, coinsx2, noAds;

	public float sizeLaneX = 2.5f;

	// Seconds since the race was started from the menu, pauses included.
	[HideInInspector]
	public float raceTime;

	public float saveMeTime = 5f;
	public int saveMeCost = 1;
	[HideInInspector]
	public bool saveMeUsed;

	public int fullMultiplyValue = 2;

	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Tutorial", order=1)]
	public string[] tutorialSteps = { "coins", "shield" };
	public GameObject[] tutorialHints;
	public float tutorialStepDistance = 50f;
	[HideInInspector]
	public int tutorialStep;

	private bool playing, intro;
	private bool saveMeCounting, saveMePaused;
	private float saveMeLeft;

	void Awake() {
		instace = this;
	}

	void Start() {
		firstPlay = GameData.LoadFirstPlay();
		coinsx2 = GameData.LoadCoinsx2();
		noAds = GameData.LoadNoAds();
		TutorialHide();
	}

	void Update() {
		if (!playing) {
			return;
		}
		GameAttribute ga = GameAttribute.gameAttribute;
		if (ga.isPlaying && ga.life <= 0 && !saveMeCounting) {
			MoveScene.stop();
			MoveFloor.stop();
			saveMeCounting = true;
			saveMeLeft = saveMeTime;
			GUIControllerGP.instance.SaveMeOn(saveMeTime);
		}
		if (saveMeCounting) {
			if (!saveMePaused && !ga.pause) {
				saveMeLeft -= Time.deltaTime;
				GUIControllerGP.instance.SaveMeUpdate(Mathf.Max(saveMeLeft, 0f));
				if (saveMeLeft <= 0f) {
					GameOver();
				}
			}
		} else if (IsDoingTutorial() && ga.isPlaying) {
			UpdateTutorial();
		}
	}

	private void GameOver() {
		GameAttribute ga = GameAttribute.gameAttribute;
		saveMeCounting = false;
		ga.isPlaying = false;
		// End compares the score with the saved high score, so everything is saved first.
		GameData.SaveCoin(GameData.LoadCoin() + ga.coin);
		GameData.SaveBill(GameData.LoadBill() + ga.bill);
		if ((int)ga.distance > GameData.LoadHighScore()) {
			GameData.SaveHighScore((int)ga.distance);
		}
		GameData.SaveMissionsAttributes();
		GameData.SaveToDisk();
		SoundManager.instance.StopSaveMe();
		GUIControllerGP.instance.StartCoroutine(GUIControllerGP.instance.End());
	}

	public Controller GetPlayerController() {
		if (!IsPlaying()) {
			return null;
		}
		return ShopCharacter.instance.players[ShopCharacter.instance.GetSelectedPlayer()].player.GetComponent<Controller>();
	}

	public float GetLeftLaneX() {
		return -sizeLaneX;
	}

	public float GetRightLaneX() {
		return sizeLaneX;
	}

	public float GetSizeLaneX() {
		return sizeLaneX;
	}

	/// <summary>
	/// raceTime is 0 from the intro on and counts from the start of the race until it ends.
	/// </summary>
	public IEnumerator StartRecording() {
		raceTime = 0f;
		intro = true;
		while (!GameAttribute.gameAttribute.isPlaying) {
			yield return null;
		}
		intro = false;
		while (IsPlaying()) {
			yield return null;
			raceTime += Time.deltaTime;
		}
	}

	public void StartPlaying() {
		playing = true;
		GameAttribute.gameAttribute.NewRun();
		saveMeUsed = false;
		saveMeCounting = false;
		saveMePaused = false;
		GetPlayerController().ResetItems();
		MoveScene.move();
		MoveFloor.move();
		Missions.instance.StartRace();
		GUIControllerGP.instance.EnableGo();
		if (firstPlay) {
			TutorialInit();
			tutorialHints[0].SetActive(true);
		}
	}

	// True until EndPlaying, the score screen included.
	public bool IsPlaying() {
		return playing;
	}

	/// <summary>
	/// The first save-me of a run is free; then saveMeCost doubles with each paid one.
	/// </summary>
	public int GetSaveMeCost() {
		if (!saveMeUsed) {
			return 0;
		}
		return saveMeCost << GameAttribute.gameAttribute.saveMeCount;
	}

	public void SaveMe() {
		saveMeCounting = false;
		saveMePaused = false;
		if (saveMeUsed) {
			GameAttribute.gameAttribute.saveMeCount++;
		} else {
			saveMeUsed = true;
		}
		GameAttribute.gameAttribute.life = 1;
		MoveScene.move();
		MoveFloor.move();
	}

	public void PauseSaveMeCountDown() {
		saveMePaused = true;
	}

	public void ResetSaveMe() {
		saveMePaused = false;
	}

	/// <summary>
	/// Nothing collected in the run is kept here; a finished run was saved at its game over.
	/// </summary>
	public void EndPlaying() {
		playing = false;
		GameAttribute.gameAttribute.isPlaying = false;
		saveMeCounting = false;
		saveMePaused = false;
		foreach (ShopCharacter.CharacterData player in ShopCharacter.instance.players) {
			player.player.GetComponent<Controller>().ResetItems();
		}
		PatternSystem.instance.ResetPattern();
		MoveScene.move();
		MoveFloor.move();
		GUIControllerGP.instance.StopPlaying();
	}

	// The first play's race, its intro included.
	public bool IsDoingTutorial() {
		return firstPlay && (playing || intro);
	}

	public int GetTutorialStepInd(string step) {
		return System.Array.IndexOf(tutorialSteps, step);
	}

	/// <summary>
	/// A step every tutorialStepDistance of score. The shield step gives a shield to use; at the
	/// last step the tutorial ends.
	/// </summary>
	private void UpdateTutorial() {
		if (tutorialStep >= tutorialSteps.Length || GameAttribute.gameAttribute.distance < tutorialStepDistance * (tutorialStep + 1)) {
			return;
		}
		tutorialStep++;
		if (tutorialStep == tutorialSteps.Length) {
			// Over for the rules at once; the last hint stays 2 s more.
			firstPlay = false;
			StartCoroutine("EndTutorial");
			return;
		}
		TutorialHide();
		tutorialHints[tutorialStep].SetActive(true);
		if (tutorialStep == GetTutorialStepInd("shield")) {
			ShopCharacter.instance.GiveItem(ShopCharacter.BoxItem.Shield, 1);
			GUIControllerGP.instance.singleUseItemNumber2.text = "" + ShopCharacter.instance.GetShieldsOwned();
			GUIControllerGP.instance.singleUseItem2.gameObject.SetActive(true);
		}
	}

	IEnumerator EndTutorial() {
		yield return new WaitForSeconds(2f);
		TutorialHide();
		GameData.SaveFirstPlay(false);
		GameData.SaveToDisk();
	}

	public void TutorialInit() {
		tutorialStep = 0;
		TutorialHide();
	}

	public void TutorialHide() {
		foreach (GameObject hint in tutorialHints) {
			hint.SetActive(false);
		}
	}
}
