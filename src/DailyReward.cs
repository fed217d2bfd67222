using System;
using UnityEngine;

public class DailyReward : MonoBehaviour
{
	[Serializable]
	public class Reward
	{
		public int amount;
	}

	public static DailyReward instance;

	public Reward[] rewards = new Reward[7];

	void Awake() {
		instance = this;
	}

	public bool ValidTimeDailyReward(long time) { return false; }
	public bool ExeededTimeDailyReward(long time) { return false; }
	public int GetNumReward() { return 0; }
	public void GiveReward() { }
	public void Reset() { }
}
