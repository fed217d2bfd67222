using System;
using UnityEngine;

public class DailyMission : MonoBehaviour
{
	public static DailyMission instance;

	void Awake() {
		instance = this;
	}

	public void CheckTimeDailyMission() { }
	public void CollectSymbol(int symbol) { }
	public string GetSymbol1() { return ""; }
	public string GetSymbol2() { return ""; }
	public string GetSymbol3() { return ""; }
	public string GetSymbol4() { return ""; }
	public bool GetSymbolDone1() { return false; }
	public bool GetSymbolDone2() { return false; }
	public bool GetSymbolDone3() { return false; }
	public bool GetSymbolDone4() { return false; }
	public bool IsDailyMissionDone() { return false; }
	public bool IsDailyMissionRewardDone() { return false; }
	public void GiveReward() { }
	public string GetRewardIcon() { return ""; }
	public UIAtlas GetRewardAtlas() { return null; }
	public int GetRewardAmount() { return 0; }
	public float GetRewardAmountAnchorX() { return 0f; }
	public float GetRewardAmountAnchorY() { return 0f; }
	public string GetTimeLeftStr() { return ""; }
}
