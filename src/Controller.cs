/*
 * Each frame, while this is the selected car and the race runs unpaused with lives left, it moves
 * along z at the starting speed, doubled under sprint or impulse. It adds that step times the
 * score multiplier to the shared distance and counts down the power-up timers. Collect is reached
 * by trigger contact or by the magnet sweep. It adds coins and bills, sets timers from the
 * player's saved upgrade levels, passes symbols to DailyMission and costs a life on an unprotected
 * barricade. Impulse, Shield, FullMultiply and ResetItems are called from outside to start or
 * clear effects.
 */
using UnityEngine;

/// <summary>
/// The player's car: drives the race, counts the score and the power-up timers, and picks up what
/// it touches on the track.
/// </summary>
public class Controller : MonoBehaviour
{
	// Seconds left of each power-up.
	[HideInInspector]
	public float timeSprint, timeMagnet, timeMultiply, timeImpulse, timeShield;

	/// <summary>
	/// With ItemTime, upgrade level 3 gives 5 + 3·2 = 11 seconds.
	/// </summary>
	public float timeItemBase = 5f;
	public float timeItemLevel = 2f;
	/// <summary>
	/// Impulse and shield have fixed durations that do not scale with level.
	/// </summary>
	public float timeImpulseItem = 3f;
	public float timeShieldItem = 10f;
	/// <summary>
	/// Straight-line distance from the car to a coin.
	/// </summary>
	public float magnetDistance = 10f;

	/// <summary>
	/// Has no timer; it lasts until ResetItems.
	/// </summary>
	private bool fullMultiply;

	public bool IsSprintActive() { return timeSprint > 0f; }
	public bool IsMagnetActive() { return timeMagnet > 0f; }
	public bool IsMultiplyActive() { return timeMultiply > 0f; }
	public bool IsImpulseActive() { return timeImpulse > 0f; }
	public bool IsShieldActive() { return timeShield > 0f; }
	public bool IsFullMultiplyActive() { return fullMultiply; }

	/// <summary>
	/// Counts only the five timed power-ups; full multiply is not included.
	/// </summary>
	public int NumItemsWithTimeBarActive() {
		int num = 0;
		foreach (float time in new float[] { timeSprint, timeMagnet, timeMultiply, timeImpulse, timeShield }) {
			if (time > 0f) {
				num++;
			}
		}
		return num;
	}

	private bool IsRacing() {
		GameAttribute ga = GameAttribute.gameAttribute;
		return GameController.instace.GetPlayerController() == this && ga.isPlaying && !ga.pause && ga.life > 0;
	}

	public int GetScoreMultiply() {
		// For example, a mission multiplier of 2 with x2 active and fullMultiplyValue 3 gives
		// 2·2·3 = 12.
		int mult = Missions.instance.GetScoreMultiplyReward();
		if (IsMultiplyActive()) {
			mult *= 2;
		}
		if (fullMultiply) {
			mult *= GameController.instace.fullMultiplyValue;
		}
		return mult;
	}

	void Update() {
		if (!IsRacing()) {
			return;
		}
		float speed = GameAttribute.gameAttribute.starterSpeed;
		if (IsSprintActive() || IsImpulseActive()) {
			speed *= 2f;
		}
		float step = speed * Time.deltaTime;
		transform.position += new Vector3(0f, 0f, step);
		// The car moves by the unscaled step; only the distance score is multiplied.
		GameAttribute.gameAttribute.distance += step * GetScoreMultiply();

		// Sprint and multiply run their end actions once, in the frame their timer crosses zero.
		// The other timers just clamp at zero.
		if (IsSprintActive() && (timeSprint -= Time.deltaTime) <= 0f) {
			timeSprint = 0f;
			SoundManager.instance.musicNitro.Stop();
		}
		if (IsMultiplyActive() && (timeMultiply -= Time.deltaTime) <= 0f) {
			timeMultiply = 0f;
			GUIControllerGP.instance.EndScoreX2();
		}
		timeMagnet = Mathf.Max(timeMagnet - Time.deltaTime, 0f);
		timeImpulse = Mathf.Max(timeImpulse - Time.deltaTime, 0f);
		timeShield = Mathf.Max(timeShield - Time.deltaTime, 0f);

		if (IsMagnetActive()) {
			// Inactive children are skipped by default, so coins already collected, which are
			// deactivated, are not picked up again.
			foreach (Item item in PatternSystem.instance.GetComponentsInChildren<Item>()) {
				if (item.typeItem == Item.TypeItem.Coin
				    && (item.transform.position - transform.position).magnitude <= magnetDistance) {
					Collect(item);
				}
			}
		}
	}

	void OnTriggerEnter(Collider other) {
		Item item = other.GetComponent<Item>();
		if (item != null && IsRacing()) {
			Collect(item);
		}
	}

	private float ItemTime(int level) {
		return timeItemBase + level * timeItemLevel;
	}

	private void Collect(Item item) {
		GameAttribute ga = GameAttribute.gameAttribute;
		int player = ShopCharacter.instance.GetSelectedPlayer();
		switch (item.typeItem) {
			case Item.TypeItem.Coin:
				// Two per coin when GameController's coinsx2 is on.
				ga.coin += GameController.instace.coinsx2 ? 2 : 1;
				break;
			case Item.TypeItem.Bill:
				ga.bill++;
				break;
			case Item.TypeItem.Sprint:
				// Collecting again restarts the timer at the full duration instead of adding to
				// it.
				timeSprint = ItemTime(GameData.LoadNitroLevel(player));
				SoundManager.instance.musicNitro.Play();
				break;
			case Item.TypeItem.Magnet:
				timeMagnet = ItemTime(GameData.LoadMagnetLevel(player));
				break;
			case Item.TypeItem.Multiply:
				timeMultiply = ItemTime(GameData.LoadMultScoreLevel(player));
				GUIControllerGP.instance.StartScoreX2();
				break;
			case Item.TypeItem.Symbol1:
			case Item.TypeItem.Symbol2:
			case Item.TypeItem.Symbol3:
			case Item.TypeItem.Symbol4:
				// Maps Symbol1 to 4 onto 1 to 4, which relies on those enum members being
				// consecutive.
				DailyMission.instance.CollectSymbol(item.typeItem - Item.TypeItem.Symbol1 + 1);
				break;
			case Item.TypeItem.Obstacle_Barricade:
				// Sprint, impulse and shield smash the barricade.
				if (!IsSprintActive() && !IsImpulseActive() && !IsShieldActive()) {
					ga.life--;
				}
				break;
		}
		// Every collected item is deactivated, barricades included, so each one counts once.
		item.gameObject.SetActive(false);
	}

	public void Impulse() {
		timeImpulse = timeImpulseItem;
	}

	public void Shield() {
		timeShield = timeShieldItem;
	}

	public void FullMultiply() {
		fullMultiply = true;
		GUIControllerGP.instance.ShowScoreReward();
	}

	public void ResetItems() {
		timeSprint = timeMagnet = timeMultiply = timeImpulse = timeShield = 0f;
		fullMultiply = false;
	}

	public void EnableAudioSourceComponent() {
		GetComponent<AudioSource>().enabled = true;
	}

	public void DisableAudioSourceComponent() {
		GetComponent<AudioSource>().enabled = false;
	}
}
