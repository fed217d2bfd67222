/*
 * Keeps every persistent value of the game in Unity's PlayerPrefs, each under a fixed key with a
 * Load and Save pair, and returns a default when the key is missing. Values kept per car or per
 * mission append the index to the key, as "nitroLevel2". Bools are stored as 0 or 1 ints and longs
 * as decimal text. Callers such as the game over, the shop and the missions call several setters
 * and then SaveToDisk once.
 */
using System;
using UnityEngine;

/// <summary>
/// The saved game, kept in PlayerPrefs. Values change in memory until SaveToDisk writes them.
/// </summary>
public static class GameData
{

	/// <summary>
	/// Flushes everything set since the last call at once, so a batch of setters reaches the disk
	/// together.
	/// </summary>
	public static void SaveToDisk() {
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The default goes in as 1 or 0 so a missing key returns it unchanged; any stored int other
	/// than 1, such as 2, reads as false.
	/// </summary>
	static bool LoadBool(string key, bool def) {
		return PlayerPrefs.GetInt(key, def ? 1 : 0) == 1;
	}

	static void SaveBool(string key, bool value) {
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	// Ticks don't fit an int, so they are kept as text.
	static long LoadLong(string key) {
		long value;
		// A missing key yields "0" and text that does not parse also yields 0, so callers see 0
		// both for "never saved" and for an unreadable value.
		return long.TryParse(PlayerPrefs.GetString(key, "0"), out value) ? value : 0;
	}

	static void SaveLong(string key, long value) {
		PlayerPrefs.SetString(key, value.ToString());
	}

	/// <summary>
	/// The total across runs; GameOver adds a run's coins to it, and the shop subtracts prices only
	/// after checking the total covers them.
	/// </summary>
	public static int LoadCoin() { return PlayerPrefs.GetInt("coin", 0); }
	public static void SaveCoin(int coin) { PlayerPrefs.SetInt("coin", coin); }

	public static int LoadBill() { return PlayerPrefs.GetInt("bill", 0); }
	public static void SaveBill(int bill) { PlayerPrefs.SetInt("bill", bill); }

	/// <summary>
	/// Compared against the run's distance cut to an int, which is what is stored when it is
	/// beaten.
	/// </summary>
	public static int LoadHighScore() { return PlayerPrefs.GetInt("highScore", 0); }
	public static void SaveHighScore(int score) { PlayerPrefs.SetInt("highScore", score); }

	public static bool LoadSound() { return LoadBool("sound", true); }
	public static void SaveSound(bool sound) { SaveBool("sound", sound); }

	public static bool LoadCoinsx2() { return LoadBool("coinsx2", false); }
	public static void SaveCoinsx2(bool coinsx2) { SaveBool("coinsx2", coinsx2); }

	public static bool LoadNoAds() { return LoadBool("noAds", false); }
	public static void SaveNoAds(bool noAds) { SaveBool("noAds", noAds); }

	public static bool LoadFirstPlay() { return LoadBool("firstPlay", true); }
	public static void SaveFirstPlay(bool firstPlay) { SaveBool("firstPlay", firstPlay); }

	/// <summary>
	/// The default is true only for car 0, so on a fresh save the first car is owned and every
	/// other car is not.
	/// </summary>
	public static bool LoadPlayerOwned(int player) { return LoadBool("playerOwned" + player, player == 0); }
	public static void SavePlayerOwned(int player, bool owned) { SaveBool("playerOwned" + player, owned); }

	/// <summary>
	/// The number of levels bought, used as an index into the shop's price arrays; a level equal to
	/// an array's length means it has no next level.
	/// </summary>
	public static int LoadNitroLevel(int player) { return PlayerPrefs.GetInt("nitroLevel" + player, 0); }
	public static void SaveNitroLevel(int player, int level) { PlayerPrefs.SetInt("nitroLevel" + player, level); }

	public static int LoadMagnetLevel(int player) { return PlayerPrefs.GetInt("magnetLevel" + player, 0); }
	public static void SaveMagnetLevel(int player, int level) { PlayerPrefs.SetInt("magnetLevel" + player, level); }

	public static int LoadMultScoreLevel(int player) { return PlayerPrefs.GetInt("multScoreLevel" + player, 0); }
	public static void SaveMultScoreLevel(int player, int level) { PlayerPrefs.SetInt("multScoreLevel" + player, level); }

	public static int LoadSelectedPlayer() { return PlayerPrefs.GetInt("selectedPlayer", 0); }
	public static void SaveSelectedPlayer(int player) { PlayerPrefs.SetInt("selectedPlayer", player); }

	public static int LoadImpulses() { return PlayerPrefs.GetInt("impulses", 0); }
	public static void SaveImpulses(int amount) { PlayerPrefs.SetInt("impulses", amount); }

	public static int LoadShields() { return PlayerPrefs.GetInt("shields", 0); }
	public static void SaveShields(int amount) { PlayerPrefs.SetInt("shields", amount); }

	public static int LoadFullMultiplies() { return PlayerPrefs.GetInt("fullMultiplies", 0); }
	public static void SaveFullMultiplies(int amount) { PlayerPrefs.SetInt("fullMultiplies", amount); }

	/// <summary>
	/// Ids are indices into Missions.missions, the group's first mission plus the position in the
	/// group.
	/// </summary>
	public static bool LoadMissionDone(int id) { return LoadBool("missionDone" + id, false); }
	public static void SaveMissionDone(int id, bool done) { SaveBool("missionDone" + id, done); }

	public static int LoadFirstMissionInGroup() { return PlayerPrefs.GetInt("firstMissionInGroup", 0); }
	public static void SaveFirstMissionInGroup(int id) { PlayerPrefs.SetInt("firstMissionInGroup", id); }

	/// <summary>
	/// Starts at 1 and rises by one with each finished mission group.
	/// </summary>
	public static int LoadScoreMultiplyReward() { return PlayerPrefs.GetInt("scoreMultiplyReward", 1); }
	public static void SaveScoreMultiplyReward(int reward) { PlayerPrefs.SetInt("scoreMultiplyReward", reward); }

	/// <summary>
	/// Reads the live Missions instance, so it needs Missions to exist; it sets values without
	/// writing them to disk.
	/// </summary>
	public static void SaveMissionsAttributes() {
		SaveFirstMissionInGroup(Missions.instance.GetFirstMissionInGroup());
		SaveScoreMultiplyReward(Missions.instance.GetScoreMultiplyReward());
	}

	/// <summary>
	/// Stored as DateTime ticks, through the text encoding of SaveLong.
	/// </summary>
	public static long LoadTimeDailyReward() { return LoadLong("timeDailyReward"); }
	public static void SaveTimeDailyReward(long ticks) { SaveLong("timeDailyReward", ticks); }

	public static int LoadNumDailyReward() { return PlayerPrefs.GetInt("numDailyReward", 0); }
	public static void SaveNumDailyReward(int num) { PlayerPrefs.SetInt("numDailyReward", num); }

	public static long LoadDayDailyMission() { return LoadLong("dayDailyMission"); }
	public static void SaveDayDailyMission(long ticks) { SaveLong("dayDailyMission", ticks); }

	public static int LoadSymbolDailyMission(int symbol) { return PlayerPrefs.GetInt("symbolDailyMission" + symbol, 0); }
	public static void SaveSymbolDailyMission(int symbol, int count) { PlayerPrefs.SetInt("symbolDailyMission" + symbol, count); }

	public static bool LoadRewardDailyMission() { return LoadBool("rewardDailyMission", false); }
	public static void SaveRewardDailyMission(bool taken) { SaveBool("rewardDailyMission", taken); }

	public static long LoadTimeCrossPromotion() { return LoadLong("timeCrossPromotion"); }
	/// <summary>
	/// Takes no argument and always records the current UTC time in ticks.
	/// </summary>
	public static void SaveTimeCrossPromotion() { SaveLong("timeCrossPromotion", DateTime.UtcNow.Ticks); }

	/// <summary>
	/// In hours; 24 is returned until another value is saved.
	/// </summary>
	public static float LoadCheckTimeCrossPromotion() { return PlayerPrefs.GetFloat("checkTimeCrossPromotion", 24f); }
	public static void SaveCheckTimeCrossPromotion(float hours) { PlayerPrefs.SetFloat("checkTimeCrossPromotion", hours); }

	public static string LoadUrlIconUpCrossPromotion() { return PlayerPrefs.GetString("urlIconUpCrossPromotion", ""); }
	public static void SaveUrlIconUpCrossPromotion(string url) { PlayerPrefs.SetString("urlIconUpCrossPromotion", url); }

	public static string LoadUrlIconDownCrossPromotion() { return PlayerPrefs.GetString("urlIconDownCrossPromotion", ""); }
	public static void SaveUrlIconDownCrossPromotion(string url) { PlayerPrefs.SetString("urlIconDownCrossPromotion", url); }

	public static void SaveNameIconUpCrossPromotion(string name) { PlayerPrefs.SetString("nameIconUpCrossPromotion", name); }
	public static void SaveNameIconDownCrossPromotion(string name) { PlayerPrefs.SetString("nameIconDownCrossPromotion", name); }

	public static bool LoadShowingLeaderboard() { return LoadBool("showingLeaderboard", false); }
	public static void SaveShowingLeaderboard(bool showing) { SaveBool("showingLeaderboard", showing); }

	public static string LoadPackageToBuy() { return PlayerPrefs.GetString("packageToBuy", ""); }
	public static void SavePackageToBuy(string package) { PlayerPrefs.SetString("packageToBuy", package); }

	/// <summary>
	/// The stored key is "buyingNutsFromSaveMe"; a flag already saved under it is found only while
	/// the key stays the same.
	/// </summary>
	public static bool LoadBuyingBillsFromSaveMe() { return LoadBool("buyingNutsFromSaveMe", false); }
	public static void SaveBuyingBillsFromSaveMe(bool buying) { SaveBool("buyingNutsFromSaveMe", buying); }

}
