using System;
using UnityEngine;

public class Missions : MonoBehaviour
{
	public static Missions instance;

	void Awake() {
		instance = this;
	}

	public I2.Loc.LanguageSource GetLanguageSource() { return I2.Loc.LocalizationManager.Sources[0]; }
	public int GetFirstMissionInGroup() { return 0; }
	public int GetNumMissionsInGroup() { return 3; }
	public string GetKey(int id) { return ""; }
	public int GetScoreMultiplyReward() { return 1; }
	public bool AllMissionsDone() { return false; }
	public void SetMissionDone(int id) { }
	public void StartRace() { }
}
