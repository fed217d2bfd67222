/*
 * Checks the daily reward streak, the language switch, the mission groups with their score
 * multiplier and the daily symbol mission, from the menus and from inside scripted races. Tests
 * seed GameData, start the game and drive it with Do commands. They then compare the screen text
 * and the raw PlayerPrefs.json read through Saved, so both what is shown and what is stored are
 * checked. Days are given as today, the current UTC day in ticks, which is also the form the game
 * saves as dayDailyMission.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Daily reward, language, missions and daily mission, with the mission and symbol huds of the race,
/// and the rules they rest on.
/// </summary>
public class MissionsTests : GameTest
{
	/// <summary>
	/// Midnight UTC of the current day in ticks, compared as text against the saved
	/// dayDailyMission.
	/// </summary>
	static readonly long today = DateTime.UtcNow.Date.Ticks;

	// The saved game as written on disk.
	static string Saved() {
		// Reading the file rather than GameData checks the JSON key names and number forms the
		// game actually writes.
		return File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"));
	}

	/// <summary>
	/// Seeds the mission day and one count for each of the four symbols, numbered 1 to 4, as the
	/// symbol labels later show them.
	/// </summary>
	static void SaveSymbols(long day, int count1, int count2, int count3, int count4) {
		GameData.SaveDayDailyMission(day);
		int[] counts = { count1, count2, count3, count4 };
		for (int symbol = 1; symbol <= 4; symbol++) {
			GameData.SaveSymbolDailyMission(symbol, counts[symbol - 1]);
		}
	}

	[Fact]
	public void DailyRewardGivesTheFirstDaysCoinsOncePerDay() {
		StartGame();
		// A fresh save starts the streak at slot 0, worth 100 coins, with slot 1 offering 200.
		Assert.Contains("DailyReward: dailyRewardActiveIcon[0]=<today> | dailyRewardAmount[0]=100 | dailyRewardAmount[1]=200", Do("wait 1"));

		string screen = Do("OnClickDoDailyReward");
		// Taking the reward closes its panel, credits the 100 coins and moves the saved streak to
		// 1.
		Assert.DoesNotContain("DailyReward:", screen);
		Assert.Contains("totalCoins[0]=100", screen);
		Assert.Contains("\"coin\":100", Saved());
		Assert.Contains("\"numDailyReward\":1", Saved());

		// Going back to the start screen the same day does not offer the reward again.
		Assert.DoesNotContain("DailyReward:", Do("OnClickMMBack"));
	}

	[Fact]
	public void LanguageChangesMissionAndDialogTextsAndWraps() {
		StartGame();
		Do("wait 1", "OnClickDoDailyReward", "OnClickOpenMissions");

		// After one switch, both the mission labels and a dialog opened later come out in Spanish.
		string screen = Do("OnClickMMChangeLanguage", "OnClickOMLeaderboard");
		Assert.Contains("buyMissionLabelsMM[0]=Consigue 500 puntos en una carrera", screen);
		Assert.Contains("Dialog: Clasificación | ¿Iniciar sesión para ver la clasificación?", screen);

		// The chosen language is kept for the next start.
		Do("no");
		// The new start reads Spanish back from the save, and one more switch wraps round to
		// English.
		StartGame();
		Assert.Contains("language=Spanish", Do("wait 1", "OnClickOpenOptions"));
		Assert.Contains("language=English", Do("OnClickMMChangeLanguage"));
		Assert.Contains("buyMissionLabelsMM[0]=Score 500 points in a race", Do("OnClickCloseOptions", "OnClickOpenMissions"));
	}

	[Fact]
	public void MissionsPanelShowsTheGroupAndABoughtMissionCompletesIt() {
		// Ten bills, with missions 1 and 2 done, leave only mission 0 open in the first group: 2
		// of 3, shown as 66%.
		GameData.SaveBill(10);
		GameData.SaveMissionDone(1, true);
		GameData.SaveMissionDone(2, true);
		StartGame();

		string screen = Do("wait 1", "OnClickDoDailyReward", "OnClickOpenMissions");
		// Prices rise by one bill per slot: 2, 3, 4.
		Assert.Contains("buyMissionPrices[0]=2 | buyMissionPrices[1]=3 | buyMissionPrices[2]=4", screen);
		Assert.Contains("buyMissionLabelsMM[0]=Score 500 points in a race | buyMissionLabelsMM[1]=Collect 5 coins in a race", screen);
		Assert.Contains("progressLbMissionsMM=66% | numberArrowMissionsMM[0]=1 | rewardMissionsMM=X2", screen);

		// Buying slot 0 for 2 bills leaves 8, marks mission 0 done and completes the group, saving
		// a score multiplier reward of 2.
		screen = Do("OnClickMMBuyMission 0");
		Assert.Contains("progressLbMissionsMM=100%", screen);
		Assert.Contains("rewardMissionsMM=X2", screen);
		Assert.Contains("\"bill\":8", Saved());
		Assert.Contains("\"missionDone0\":1", Saved());
		Assert.Contains("\"scoreMultiplyReward\":2", Saved());
	}

	[Fact]
	public void DailyMissionDoneInARaceGivesItsRewardOnce() {
		GameData.SaveFirstPlay(false);
		// Seeded for today so no new day resets the counts, with symbol 4 one below the others;
		// FirstPlay false skips the tutorial.
		SaveSymbols(today, 2, 2, 2, 1);
		StartGame();
		Do("wait 1", "OnClickDoDailyReward", "OnClickMMPlay", "wait 18");
		// The track's symbol 4 comes just before the barricade.
		Assert.True(GUIControllerGP.instance.missionRewardTextDM.gameObject.activeSelf);

		// A single 500 coin reward lets the payout be checked exactly against the coins counted
		// just before it.
		DailyMission.instance.rewards = new[] { new DailyMission.Reward { item = ShopCharacter.BoxItem.Coin, amount = 500 } };
		string screen = Do("wait 8", "OnClickOpenDailyMission");
		Assert.Contains("Score:", screen);
		Assert.Contains("symbolDMLabel1=0 | symbolDMLabel2=0 | symbolDMLabel3=0 | symbolDMLabel4=0 | messageDM=Mission done! Take your reward", screen);
		Assert.Contains("getRewardIcon", screen);
		int coins = GameData.LoadCoin();

		// Take is clicked twice but must pay once: coins rise by exactly 500 and the reward is
		// saved as taken.
		screen = Do("OnClickDoDailyMission", "OnClickDoDailyMission");
		Assert.Contains("messageDM=Reward taken. Next mission in: | timeDM=", screen);
		Assert.Equal(coins + 500, GameData.LoadCoin());
		Assert.Contains("\"rewardDailyMission\":1", Saved());
		screen = Do("OnClickCloseDailyMission");
		// Closing the panel also clears the reward icon from the screen.
		Assert.DoesNotContain("DailyMission:", screen);
		Assert.DoesNotContain("getRewardIcon", screen);
	}

	[Fact]
	public void RaceShowsSymbolsAndCompletesTheMissionGroup() {
		GameData.SaveFirstPlay(false);
		GameData.SaveMissionDone(0, true);
		GameData.SaveMissionDone(1, true);
		StartGame();

		Do("wait 1", "OnClickDoDailyReward", "OnClickMMPlay", "wait 15");
		// Fifteen seconds into the race, the first symbol counter on the hud reads 1.
		Assert.Equal("1", GUIControllerGP.instance.dailyMissionHubText1.text);
		// Saved by the free save-me, the car picks up the bill behind the barricade.
		string screen = Do("wait 3", "OnClickGPSaveMe", "wait 2.5");
		// Collecting the bill finishes the group's last open mission, since missions 0 and 1 were
		// done, which doubles the score and moves the group start to 3.
		Assert.Contains("scoreAdd=Collect a bill in a race", screen);
		Assert.Contains("x2score=x2", screen);
		Assert.True(GUIControllerGP.instance.missionRewardTextRS.gameObject.activeInHierarchy);
		Assert.Contains("\"firstMissionInGroup\":3", Saved());

		// The finished group stays on show until the next race.
		Assert.Contains("progressLbMissionsGP=100% | rewardMissionsGP=X2", Do("OnClickGPPause"));
	}

	[Theory]
	[InlineData(10, false, 0, 2)]
	[InlineData(30, true, 300, 3)]
	// Over 48 h the streak restarts: the next start screen offers the first day.
	[InlineData(50, false, 100, 1)]
	public void DailyRewardIsDueFrom24To48HoursAfterTheLast(int hours, bool shown, int coins, int num) {
		// Streak at 2, last reward some hours ago: at 10 h nothing is due; at 30 h slot 2 shows,
		// pays 300 and the streak goes to 3; at 50 h it restarts, paying 100 and leaving 1.
		GameData.SaveTimeDailyReward(DateTime.UtcNow.AddHours(-hours).Ticks);
		GameData.SaveNumDailyReward(2);
		StartGame();

		Assert.Equal(shown, Do("wait 1").Contains("DailyReward: dailyRewardActiveIcon[2]=<today>"));
		// The reward click is sent in every case, so when none is due it must pay nothing, as the
		// 10 h case checks.
		Do("OnClickMMBack", "OnClickDoDailyReward");
		Assert.Equal(coins, GameData.LoadCoin());
		Assert.Contains("\"numDailyReward\":" + num, Saved());
	}

	[Fact]
	public void NewUtcDayStartsANewDailyMission() {
		// Yesterday's day with its reward taken must be replaced: labels read 2, the saved day
		// becomes today and the taken flag is cleared.
		SaveSymbols(today - TimeSpan.TicksPerDay, 2, 2, 2, 2);
		GameData.SaveRewardDailyMission(true);
		StartGame();

		string screen = Do("wait 1", "OnClickDoDailyReward", "OnClickOpenDailyMission");
		Assert.Contains("symbolDMLabel1=2 | symbolDMLabel2=2 | symbolDMLabel3=2 | symbolDMLabel4=2 | messageDM=Collect the symbols", screen);
		Assert.Contains("\"dayDailyMission\":\"" + today + "\"", Saved());
		Assert.Contains("\"rewardDailyMission\":0", Saved());
	}

	[Fact]
	public void EachGroupRaisesTheMultiplierAndTheLastStaysDone() {
		StartGame();
		Do("wait 1", "OnClickDoDailyReward");
		Missions missions = Missions.instance;
		// Ids 0 to 8 form three groups of three; a group reads done only after its third id, and
		// StartRace then opens the next group.
		for (int id = 0; id < 9; id++) {
			missions.SetMissionDone(id);
			Assert.Equal(id % 3 == 2, missions.AllMissionsDone());
			missions.StartRace();
		}
		// Three finished groups, each one step up, take the multiplier to 4.
		Assert.Equal(4, missions.GetScoreMultiplyReward());
		// After the last group, StartRace opens no new group, so the panel stays complete and
		// firstMissionInGroup stays at 9.
		Assert.True(missions.AllMissionsDone());
		string screen = Do("OnClickOpenMissions");
		Assert.Contains("buyMissionLabelsMM[2]=Collect 6 bills in a race", screen);
		Assert.Contains("progressLbMissionsMM=100% | rewardMissionsMM=X4", screen);
		Assert.Contains("\"firstMissionInGroup\":9", Saved());
	}
}
