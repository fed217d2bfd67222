using System;
using UnityEngine;

/// <summary>
/// Each UTC day, four symbols to collect in races, symbolGoal times each; when all are collected
/// the day's reward can be taken once.
/// </summary>
public class DailyMission : MonoBehaviour
{
	[Serializable]
	public class Reward
	{
		public ShopCharacter.BoxItem item;
		public int amount;
		public string icon;
		public UIAtlas atlas;
		// Where the amount label stands by the icon.
		public float anchorX, anchorY;
	}

	public static DailyMission instance;

	public int symbolGoal = 2;
	// One a day, in turn.
	public Reward[] rewards = {
		new Reward { item = ShopCharacter.BoxItem.Coin, amount = 500, icon = "coin", anchorX = 0.12f, anchorY = -0.05f },
		new Reward { item = ShopCharacter.BoxItem.Impulse, amount = 2, icon = "impulse", anchorX = 0.1f, anchorY = -0.05f },
		new Reward { item = ShopCharacter.BoxItem.Bill, amount = 3, icon = "bill", anchorX = 0.1f, anchorY = -0.05f },
		new Reward { item = ShopCharacter.BoxItem.Shield, amount = 2, icon = "shield", anchorX = 0.1f, anchorY = -0.05f },
		new Reward { item = ShopCharacter.BoxItem.Coin, amount = 1000, icon = "coin", anchorX = 0.12f, anchorY = -0.05f },
		new Reward { item = ShopCharacter.BoxItem.FullMultiply, amount = 1, icon = "fullMultiply", anchorX = 0.1f, anchorY = -0.05f },
		new Reward { item = ShopCharacter.BoxItem.Bill, amount = 5, icon = "bill", anchorX = 0.1f, anchorY = -0.05f }
	};

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// A new UTC day starts a new mission: no symbol collected and the reward not taken.
	/// </summary>
	public void CheckTimeDailyMission() {
		long today = DateTime.UtcNow.Date.Ticks;
		if (GameData.LoadDayDailyMission() != today) {
			GameData.SaveDayDailyMission(today);
			for (int symbol = 1; symbol <= 4; symbol++) {
				GameData.SaveSymbolDailyMission(symbol, 0);
			}
			GameData.SaveRewardDailyMission(false);
			GameData.SaveToDisk();
		}
	}

	/// <summary>
	/// symbol is 1 to 4. The symbols hud shows what is still missing, then the reward hud once
	/// the last one is in.
	/// </summary>
	public void CollectSymbol(int symbol) {
		CheckTimeDailyMission();
		if (IsDailyMissionDone()) {
			return;
		}
		if (!IsSymbolDone(symbol)) {
			GameData.SaveSymbolDailyMission(symbol, GameData.LoadSymbolDailyMission(symbol) + 1);
			GameData.SaveToDisk();
		}
		GUIControllerGP.instance.ShowSymbolsHud();
		if (IsDailyMissionDone()) {
			GUIControllerGP.instance.ShowRewardHud(true, false);
		}
	}

	public string GetSymbol1() { return "" + GetMissing(1); }
	public string GetSymbol2() { return "" + GetMissing(2); }
	public string GetSymbol3() { return "" + GetMissing(3); }
	public string GetSymbol4() { return "" + GetMissing(4); }
	public bool GetSymbolDone1() { return IsSymbolDone(1); }
	public bool GetSymbolDone2() { return IsSymbolDone(2); }
	public bool GetSymbolDone3() { return IsSymbolDone(3); }
	public bool GetSymbolDone4() { return IsSymbolDone(4); }

	public bool IsDailyMissionDone() {
		return IsSymbolDone(1) && IsSymbolDone(2) && IsSymbolDone(3) && IsSymbolDone(4);
	}

	public bool IsDailyMissionRewardDone() {
		return GameData.LoadRewardDailyMission();
	}

	/// <summary>
	/// Today's reward, once, when today's mission is done.
	/// </summary>
	public void GiveReward() {
		CheckTimeDailyMission();
		if (!IsDailyMissionDone() || IsDailyMissionRewardDone()) {
			return;
		}
		Reward reward = GetReward();
		ShopCharacter.instance.GiveItem(reward.item, reward.amount);
		GameData.SaveRewardDailyMission(true);
		GameData.SaveToDisk();
		if (GUIControllerGP.instance.IsDailyMissionOpen()) {
			GUIControllerGP.instance.UpdateDailyMission();
		}
	}

	public string GetRewardIcon() { return GetReward().icon; }
	public UIAtlas GetRewardAtlas() { return GetReward().atlas; }
	public int GetRewardAmount() { return GetReward().amount; }
	public float GetRewardAmountAnchorX() { return GetReward().anchorX; }
	public float GetRewardAmountAnchorY() { return GetReward().anchorY; }

	/// <summary>
	/// Until the next UTC day, for example "07:05:09".
	/// </summary>
	public string GetTimeLeftStr() {
		DateTime now = DateTime.UtcNow;
		TimeSpan left = now.Date.AddDays(1) - now;
		return string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
	}

	private int GetMissing(int symbol) {
		return Math.Max(symbolGoal - GameData.LoadSymbolDailyMission(symbol), 0);
	}

	private bool IsSymbolDone(int symbol) {
		return GetMissing(symbol) == 0;
	}

	private Reward GetReward() {
		long day = DateTime.UtcNow.Date.Ticks / TimeSpan.TicksPerDay;
		return rewards[(int)(day % rewards.Length)];
	}
}
