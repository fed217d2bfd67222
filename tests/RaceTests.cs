/*
 * Plays races frame by frame to check the intro, the HUD, the tutorial, the single-use items,
 * pause and suspend, the save-me offer, game over and leaving. Race seeds whether this is the
 * first play, starts the game and steps until GameController reports playing. Until and Seen then
 * advance the Engine one step at a time, counting 60 steps to a second, until a condition holds.
 * Gui, Run and Car are looked up on each use, so they follow the objects of the current race.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The race: intro, HUD, tutorial, items, pause, suspend, save-me, game over and leaving, and the
/// rules they rest on.
/// </summary>
public class RaceTests : GameTest
{
	GUIControllerGP Gui { get { return GUIControllerGP.instance; } }
	GameAttribute Run { get { return GameAttribute.gameAttribute; } }
	Controller Car { get { return GameController.instace.GetPlayerController(); } }

	/// <summary>
	/// Stops on the first frame the condition holds, and fails if it still does not hold after the
	/// given seconds.
	/// </summary>
	void Until(Func<bool> condition, float seconds = 60f) {
		for (int i = 0; i < seconds * 60f && !condition(); i++) {
			Engine.Step();
		}
		Assert.True(condition());
	}

	// Runs up to the given seconds; true once the condition held.
	bool Seen(Func<bool> condition, float seconds) {
		// Unlike Until it does not assert, so a test can catch something that shows for a moment
		// within the window and then goes away.
		for (int i = 0; i < seconds * 60f; i++) {
			if (condition()) {
				return true;
			}
			Engine.Step();
		}
		return condition();
	}

	void Race(bool firstPlay = false) {
		GameData.SaveFirstPlay(firstPlay);
		StartGame();
		// A first play goes through the next button into the tutorial; any other play presses play
		// directly.
		Do("wait 1", firstPlay ? "OnClickMMNext" : "OnClickMMPlay");
		Until(() => GameController.instace.IsPlaying());
	}

	[Fact]
	public void PlayRunsTheIntroThenTheRaceWithItsHud() {
		GameData.SaveFirstPlay(false);
		StartGame();
		// Taken before play, so the intro's camera move shows up as a changed rotation.
		Vector3 camera = CameraFollow.instace.transform.eulerAngles;
		Do("wait 1", "OnClickMMPlay", "wait 0.5");
		// Half a second into the intro players[1] is still short of z 5; once play starts it is
		// hidden and the chasing car sits 0 to 8 behind the player.
		Assert.True(ShopCharacter.instance.players[1].player.transform.position.z < 5f);
		Until(() => GameController.instace.IsPlaying());
		Assert.False(ShopCharacter.instance.players[1].player.activeSelf);
		Assert.InRange(Car.transform.position.z - ShopCharacter.instance.enemyFollow.transform.position.z, 0f, 8f);
		Assert.NotEqual(camera, CameraFollow.instace.transform.eulerAngles);
		Assert.True(Gui.goAnim.activeSelf);

		// Seen lets the icon count even if it shows only for a moment within the ten seconds.
		Assert.True(Seen(() => Gui.itemIcon1.enabled && Gui.itemIcon1.spriteName == "nitro", 10f));
		Assert.True(Run.coin > 0 && Run.distance > 0f);
		// The HUD score is the distance cut down to an int.
		Assert.Contains("score=" + (int)Run.distance, Host.Screen());
		Assert.True(Seen(() => Host.Screen().Contains("dailyMissionHubText1="), 10f));
		Assert.True(Seen(() => Gui.scoreAdd.gameObject.activeSelf && Gui.scoreAdd.text != "", 30f));
	}

	[Fact]
	public void ScoreGrowsWithDistanceTimesTheMultiplier() {
		GameData.SaveScoreMultiplyReward(3);
		Race();
		// With a saved multiplier of 3, distance grows 3 per unit of z; an active multiply doubles
		// it to 6, and FullMultiply takes it to 12. Each ratio is measured over half a second and
		// compared to two decimals.
		foreach (int expected in new[] { 3, 6, 12 }) {
			if (expected == 6) {
				Car.timeMultiply = 100f;
			} else if (expected == 12) {
				Car.FullMultiply();
			}
			float z = Car.transform.position.z, distance = Run.distance;
			Engine.Run(0.5f);
			Assert.Equal(expected, (Run.distance - distance) / (Car.transform.position.z - z), 2);
		}
		Assert.Equal("x12", Gui.x2score.text);
	}

	[Fact]
	public void TutorialHintsByStepGivesAShieldAndEndsFirstPlay() {
		GameData.SaveShields(1);
		Race(true);
		GameController gc = GameController.instace;
		Assert.True(gc.tutorialHints[0].activeSelf);
		// No item buttons in the tutorial, from its intro on.
		Assert.False(Gui.singleUseItem2.gameObject.activeSelf);
		// Before the shield step a tap keeps the shield.
		Do("OnClickGPUseShield");
		Assert.Equal(1, GameData.LoadShields());
		Until(() => gc.tutorialHints[1].activeSelf);
		// Reaching hint 1 adds a shield, from 1 to 2, and brings the item button back.
		Assert.Equal(2, GameData.LoadShields());
		Assert.True(Gui.singleUseItem2.gameObject.activeSelf);
		Do("OnClickGPUseShield");
		Assert.True(Car.IsShieldActive());

		// Past the last step the shield works while the last hint still shows.
		Until(() => gc.tutorialStep == gc.tutorialSteps.Length);
		// Clearing timeShield ends the earlier shield, so the next tap must start a new one.
		Car.timeShield = 0f;
		Do("OnClickGPUseShield");
		Assert.True(Car.IsShieldActive() && gc.tutorialHints[1].activeSelf);
		// The saved FirstPlay is cleared only after the last step, and both hints hide with it.
		Until(() => !GameData.LoadFirstPlay());
		Assert.False(gc.tutorialHints[0].activeSelf || gc.tutorialHints[1].activeSelf);
		Assert.False(GameController.instace.firstPlay);
	}

	[Fact]
	public void ItemsAreUsedWithTheirEffect() {
		GameData.SaveImpulses(1);
		GameData.SaveShields(1);
		GameData.SaveFullMultiplies(2);
		Race();
		// Two full multiplies are saved: the first use spends one and shows x2, and a second use
		// while it runs spends nothing, leaving 1.
		Do("OnClickGPUseFullMultiply");
		Assert.Equal(1, GameData.LoadFullMultiplies());
		Assert.Equal("x2", Gui.x2score.text);
		Do("OnClickGPUseFullMultiply");
		Assert.Equal(1, GameData.LoadFullMultiplies());

		float z = Car.transform.position.z;
		// The impulse moves the car 10 forward, compared to the nearest unit, and takes the first
		// power-up slot.
		Do("OnClickGPUseImpulse", "wait 0.5");
		Assert.Equal(0, GameData.LoadImpulses());
		Assert.Equal(10f, Car.transform.position.z - z, 0);
		Assert.Equal("impulse", Gui.itemIcon1.spriteName);

		// The shield smashes the barricade in the centre lane at z 200.
		Until(() => Car.transform.position.z > 150f && !Car.IsSprintActive());
		Do("OnClickGPUseShield");
		Until(() => Car.transform.position.z > 205f);
		Assert.Equal(1, Run.life);
	}

	[Fact]
	public void ItemButtonsShowForTheirDurationInEveryRace() {
		GameData.SaveImpulses(1);
		Race();
		// Eight seconds let the first race's buttons time out; in the next race they must show
		// again and hide after about 5 seconds.
		Engine.Run(8f);
		Do("OnClickGPPause", "OnClickGPHome", "OnClickMMPlay");
		Until(() => GameController.instace.IsPlaying());
		Assert.True(Gui.singleUseItem1.gameObject.activeSelf);
		Do("wait 5.1");
		Assert.False(Gui.singleUseItem1.gameObject.activeSelf);
	}

	[Fact]
	public void PauseStopsTheRaceAndResumeCountsDown() {
		Race();
		Do("OnClickGPPause");
		Assert.True(Gui.panelPause.activeSelf);
		Assert.NotEqual("", Gui.missionLabelsGP[0].text);
		// Pause mutes through AudioListener.volume, which is back at 1 once the count-down ends.
		Assert.Equal(0f, AudioListener.volume);
		float distance = Run.distance;
		Do("wait 2", "OnClickGPResume");
		Assert.True(Gui.countDownAnim.activeSelf);
		// The count-down holds the distance for 3.6 s after resume, and by 3.8 s the race runs
		// again.
		Do("wait 3.6");
		Assert.Equal(distance, Run.distance);
		Do("wait 0.2");
		Assert.True(Run.distance > distance);
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void SuspendPausesWhileAwayAndCountsDownOnReturn() {
		Race();
		Do("background");
		float distance = Run.distance;
		// Distance is frozen while in the background; returning starts a count-down and clears
		// suspended at once.
		Do("wait 2", "foreground");
		Assert.Equal(distance, Run.distance);
		Assert.True(Gui.countDownAnim.activeSelf && !Run.suspended);
		Do("wait 3.8");
		Assert.True(Run.distance > distance);

		// No frames run while away: the save-me count-down waits too.
		Until(() => Run.life == 0);
		Assert.Contains("SaveMe:", Do("background", "wait 10", "foreground"));
	}

	[Fact]
	public void CrashOffersSaveMeFreeFirst() {
		Race();
		Until(() => Run.life == 0);
		// One second after the crash, the first save-me is free and its count-down reads 4.
		string screen = Do("wait 1");
		Assert.Contains("saveMeCostBills=FREE", screen);
		Assert.Contains("saveMeCountDownText=4", screen);
		// Taking it returns to the play panel with one life.
		Do("OnClickGPSaveMe");
		Assert.True(Gui.panelPlay.activeSelf && Run.life == 1);
	}

	[Fact]
	public void GameOverCountsUpAndSavesTotalsAndHighScore() {
		GameData.SaveCoin(100);
		Race();
		Until(() => Run.life == 0);
		// 5.1 s after the crash the offer has lapsed: the score panel and camera show, the run's
		// coins are added to the 100 saved, and the distance cut to an int becomes the high score,
		// drawn in the new high score colour.
		Do("wait 5.1");
		Assert.True(Gui.panelScore.activeSelf);
		Assert.True(Gui.cameraScore.activeSelf);
		Assert.Equal(100 + Run.coin, GameData.LoadCoin());
		Assert.Equal((int)Run.distance, GameData.LoadHighScore());
		Assert.Equal((Color)Gui.newHighScoreColor, Gui.highScore.color);
		// finalScore counts up to the distance within the next 3 seconds.
		Assert.Contains("finalScore=" + (int)Run.distance, Do("wait 3"));
		Assert.Equal("" + (100 + Run.coin), Gui.totalCoins[0].text);
	}

	[Fact]
	public void LeavingFromPauseDropsTheRunAndScoreScreenGoesOn() {
		Race();
		Until(() => Run.coin > 0);
		// Leaving from pause drops the run: coins picked up are not saved, and players[1] goes
		// back to z 6.
		Do("OnClickGPPause", "OnClickGPHome");
		Assert.True(Gui.panelInicio.activeSelf && !GameController.instace.IsPlaying());
		Assert.Equal(0, GameData.LoadCoin());
		Assert.Equal(0f, ShopCharacter.instance.players[1].player.transform.position.z - 6f);

		// This race is left to crash until the score panel shows; its next button returns to the
		// start screen.
		Do("OnClickMMPlay");
		Until(() => GameController.instace.IsPlaying());
		Until(() => Gui.panelScore.activeSelf);
		Do("OnClickGPNext");
		Assert.True(Gui.panelInicio.activeSelf && !GameController.instace.IsPlaying());

		Do("OnClickMMPlay");
		Until(() => Gui.panelScore.activeSelf);
		// Replay goes through the start screen's next button: the shop, after the first play.
		Do("OnClickGPReplay");
		Assert.True(Gui.panelTienda.activeSelf && !GameController.instace.IsPlaying());
	}

	[Fact]
	public void PowerUpBarsMoveDownWhenOneEnds() {
		Race();
		// Sprint, magnet and multiply get 1, 3 and 5 seconds, one per frame, so they fill icons 1
		// to 3 in that order.
		Car.timeSprint = 1f;
		Engine.Step();
		Car.timeMagnet = 3f;
		Engine.Step();
		Car.timeMultiply = 5f;
		Engine.Step();
		Assert.Equal(("nitro", "magnet", "multScore"), (Gui.itemIcon1.spriteName, Gui.itemIcon2.spriteName, Gui.itemIcon3.spriteName));
		// After one second the sprint ends and the other two move up a slot, leaving slot 3 and
		// its background off.
		Engine.Run(1f);
		Assert.Equal(("magnet", "multScore"), (Gui.itemIcon1.spriteName, Gui.itemIcon2.spriteName));
		Assert.False(Gui.itemIcon3.enabled);
		Assert.False(Gui.itemBackground3.enabled);
	}
}
