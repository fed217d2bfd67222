using System;
using UnityEngine;

/// <summary>
/// Coins once a day for coming back: a reward every 24 to 48 hours raises the streak's day, a
/// longer absence starts the streak over.
/// </summary>
public class DailyReward : MonoBehaviour
{
	[Serializable]
	public class Reward
	{
		public int amount;
	}

	public static DailyReward instance;

	// One a day; from the last day on, the last one again.
	public Reward[] rewards = {
		new Reward { amount = 100 },
		new Reward { amount = 200 },
		new Reward { amount = 300 },
		new Reward { amount = 500 },
		new Reward { amount = 750 },
		new Reward { amount = 1000 },
		new Reward { amount = 1500 }
	};

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// time is the last reward's UTC ticks, 0 when never rewarded.
	/// </summary>
	public bool ValidTimeDailyReward(long time) {
		if (time == 0) {
			return true;
		}
		double hours = HoursSince(time);
		return hours >= 24.0 && hours <= 48.0;
	}

	public bool ExceededTimeDailyReward(long time) {
		return time != 0 && HoursSince(time) > 48.0;
	}

	// The number of rewards given in this streak, which is also the index of the next one.
	public int GetNumReward() {
		return GameData.LoadNumDailyReward();
	}

	/// <summary>
	/// Gives the day's coins, only when a reward is due.
	/// </summary>
	public void GiveReward() {
		if (!ValidTimeDailyReward(GameData.LoadTimeDailyReward())) {
			return;
		}
		int num = GetNumReward();
		int coin = GameData.LoadCoin() + rewards[Math.Min(num, rewards.Length - 1)].amount;
		GameData.SaveCoin(coin);
		GameData.SaveNumDailyReward(num + 1);
		GameData.SaveTimeDailyReward(DateTime.UtcNow.Ticks);
		GameData.SaveToDisk();
		GUIControllerGP.instance.SetTotalCoins(coin);
	}

	public void Reset() {
		GameData.SaveNumDailyReward(0);
		GameData.SaveTimeDailyReward(0);
		GameData.SaveToDisk();
	}

	private double HoursSince(long time) {
		return new TimeSpan(DateTime.UtcNow.Ticks - time).TotalHours;
	}
}
