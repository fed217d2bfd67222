using System;
using UnityEngine;

/// <summary>
/// The missions, played in groups: a mission is done when a race reaches its goal or when it is
/// bought in the shop. Finishing a group raises the score multiplier and moves on to the next one.
/// </summary>
public class Missions : MonoBehaviour
{
	public enum MissionType { Distance, Coins, Bills }

	[Serializable]
	public class Mission
	{
		public string key;
		public MissionType type;
		public int goal;
	}

	public static Missions instance;

	// The key is the mission's term in the languages file, whose text names the goal.
	public Mission[] missions = {
		new Mission { key = "MISSIONS/MISSION_1", type = MissionType.Distance, goal = 500 },
		new Mission { key = "MISSIONS/MISSION_2", type = MissionType.Coins, goal = 5 },
		new Mission { key = "MISSIONS/MISSION_3", type = MissionType.Bills, goal = 1 },
		new Mission { key = "MISSIONS/MISSION_4", type = MissionType.Distance, goal = 1500 },
		new Mission { key = "MISSIONS/MISSION_5", type = MissionType.Coins, goal = 50 },
		new Mission { key = "MISSIONS/MISSION_6", type = MissionType.Bills, goal = 3 },
		new Mission { key = "MISSIONS/MISSION_7", type = MissionType.Distance, goal = 4000 },
		new Mission { key = "MISSIONS/MISSION_8", type = MissionType.Coins, goal = 150 },
		new Mission { key = "MISSIONS/MISSION_9", type = MissionType.Bills, goal = 6 }
	};
	public int missionsInGroup = 3;

	private int firstMissionInGroup;
	private int scoreMultiplyReward;
	private bool allMissionsDone;

	void Awake() {
		instance = this;
		firstMissionInGroup = GameData.LoadFirstMissionInGroup();
		scoreMultiplyReward = GameData.LoadScoreMultiplyReward();
		allMissionsDone = IsLastGroupDone();
	}

	void Update() {
		if (!GameController.instace.IsPlaying() || !GameAttribute.gameAttribute.isPlaying) {
			return;
		}
		// The group's first mission is read again each time, since finishing the group moves it.
		for (int n = 0; n < missionsInGroup && !allMissionsDone; n++) {
			int id = firstMissionInGroup + n;
			if (!GameData.LoadMissionDone(id) && GetRunValue(missions[id].type) >= missions[id].goal) {
				SetMissionDone(id);
			}
		}
	}

	public I2.Loc.LanguageSource GetLanguageSource() {
		return I2.Loc.LocalizationManager.Sources[0];
	}

	// After the last group it stays past the end: GUIControllerGP shows first - count onwards.
	public int GetFirstMissionInGroup() {
		return firstMissionInGroup;
	}

	public int GetNumMissionsInGroup() {
		return missionsInGroup;
	}

	public string GetKey(int id) {
		return missions[id].key;
	}

	public int GetScoreMultiplyReward() {
		return scoreMultiplyReward;
	}

	/// <summary>
	/// True from a group's completion until the next race starts, and for good after the last group.
	/// </summary>
	public bool AllMissionsDone() {
		return allMissionsDone;
	}

	/// <summary>
	/// A mission of the current group not done yet, done in a race or bought in the shop; the last
	/// one of the group raises the reward and moves to the next group.
	/// </summary>
	public void SetMissionDone(int id) {
		GameData.SaveMissionDone(id, true);
		bool inRace = GameController.instace.IsPlaying() && GameAttribute.gameAttribute.isPlaying;
		if (inRace) {
			GUIControllerGP.instance.ScoreAdd(GetLanguageSource().GetTermTranslation(missions[id].key));
		}

		if (IsGroupDone()) {
			scoreMultiplyReward++;
			firstMissionInGroup += missionsInGroup;
			allMissionsDone = true;
			if (inRace) {
				GUIControllerGP.instance.ShowRewardHud(false, true);
				GUIControllerGP.instance.ShowScoreReward();
			}
		}
		// The done flags and the group are saved together, so the disk never holds one without the
		// other.
		GameData.SaveMissionsAttributes();
		GameData.SaveToDisk();
	}

	public void StartRace() {
		allMissionsDone = IsLastGroupDone();
	}

	private bool IsGroupDone() {
		for (int n = 0; n < missionsInGroup; n++) {
			if (!GameData.LoadMissionDone(firstMissionInGroup + n)) {
				return false;
			}
		}
		return true;
	}

	private bool IsLastGroupDone() {
		return firstMissionInGroup + missionsInGroup > missions.Length;
	}

	private float GetRunValue(MissionType type) {
		switch (type) {
			case MissionType.Coins:
				return GameAttribute.gameAttribute.coin;
			case MissionType.Bills:
				return GameAttribute.gameAttribute.bill;
			default:
				return GameAttribute.gameAttribute.distance;
		}
	}
}
