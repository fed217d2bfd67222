/*
 * Drives the game's menus from start-up: tests seed saved values through GameData, call StartGame,
 * then advance the game with Do commands, which are waits or button handler names, and check the
 * returned screen text, the live GUIControllerGP panels or the saved PlayerPrefs.json. Cross
 * promotion tests write rows and icons into a folder named by the PARSE_DATA environment variable,
 * and what the game caches from those rows has to carry it through a restart with the variable
 * cleared.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The start screen, options, sound, cross promotion, leaderboard, rating and feedback.
/// </summary>
public class MenuTests : GameTest
{
	/// <summary>
	/// Looked up on every access, so after a restart it follows the instance of the current start.
	/// </summary>
	GUIControllerGP Gui { get { return GUIControllerGP.instance; } }

	[Fact]
	public void StartFillsTheLoadingBarThenShowsTheStartScreen() {
		GameData.SaveCoin(40);
		StartGame();
		// A tenth of a second into loading, the bar must sit part way, between 0.1 and 0.9, with
		// the load panel still up.
		Engine.Run(0.1f);
		Assert.InRange(Gui.loadingBar.value, 0.1f, 0.9f);
		Assert.True(Gui.panelLoad.activeSelf);

		// One more second finishes loading; the 40 coins seeded before the start show in the first
		// total slot, and a zero high score is not printed at all.
		string screen = Do("wait 1");
		Assert.False(Gui.panelLoad.activeSelf);
		Assert.Contains("totalCoins[0]=40", screen);
		Assert.Contains("totalBills[0]=0", screen);
		Assert.DoesNotContain("highScoreIni", screen);
		// A fresh save has a daily reward due, so its panel opens over the start screen.
		Assert.True(Gui.panelDailyReward.activeSelf);
	}

	[Fact]
	public void SavedHighScoreShowsAndSoundOffPausesTheListener() {
		GameData.SaveHighScore(120);
		GameData.SaveSound(false);
		StartGame();
		// The saved sound flag is applied at start: saved off, the audio listener comes up paused.
		Assert.Contains("highScoreIni=120", Do("wait 1"));
		Assert.True(AudioListener.pause);
	}

	[Fact]
	public void SoundButtonFlipsTheSavedSettingAndTheListener() {
		StartGame();
		// The flip is checked on disk as a 0 in PlayerPrefs.json, not only through GameData, so
		// the value must actually be written.
		string screen = Do("wait 1", "OnClickOpenOptions", "OnClickMMSound");
		Assert.Contains("\"sound\":0", File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")));
		Assert.Contains("soundBttMM=OFF", screen);
		Assert.Contains("Sound: listener paused", screen);
		// A second click restores both the listener and the saved flag.
		screen = Do("OnClickMMSound");
		Assert.Contains("soundBttMM=ON", screen);
		Assert.Contains("Sound: listener on", screen);
		Assert.True(GameData.LoadSound());

		// The test sound button toggles music and nitro together, from 0.8 down to 0 and back.
		Assert.Contains("music=0 | nitro=0", Do("OnClickMMTestButtonSound"));
		Assert.Contains("music=0.8 | nitro=0.8", Do("OnClickMMTestButtonSound"));
	}

	[Fact]
	public void TestButtonTogglesThePlayGui() {
		StartGame();
		Assert.Contains("playGUI hidden", Do("wait 1", "OnClickMMTestButtonGUI"));
		// Hiding reaches every playGUI object, not only the status line.
		Assert.All(Gui.playGUI, g => Assert.False(g.activeSelf));
		Assert.DoesNotContain("playGUI hidden", Do("OnClickMMTestButtonGUI"));
		Assert.All(Gui.playGUI, g => Assert.True(g.activeSelf));
	}

	[Fact]
	public void OptionsOpenAndClose() {
		StartGame();
		Do("wait 1", "OnClickOpenOptions");
		// Options replaces the start panel rather than opening over it.
		Assert.True(Gui.panelOptions.activeSelf && !Gui.panelInicio.activeSelf);
		Do("OnClickCloseOptions");
		Assert.True(!Gui.panelOptions.activeSelf && Gui.panelInicio.activeSelf);
	}

	// The promotion server's rows: a hidden one, and two shown ones out of order.
	void ServeRows(string first) {
		// Each call writes into its own folder named after first, so later calls in one test never
		// overwrite earlier icons.
		string parseFolder = Path.Combine(Application.persistentDataPath, "parse-" + first);
		Directory.CreateDirectory(parseFolder);
		// Doubled braces escape the JSON braces for string.Format; the slots are show, order, a
		// name used for both url and title, and the icon's file URI.
		string row = "{{\"show\":\"{0}\",\"order\":{1},\"url\":\"store://{2}\",\"title\":\"{2}\",\"time\":24,\"icon\":\"{3}\"}}";
		string[] rows = new string[3];
		// Worked through: i = 0 is shown with order 2, a 4 wide icon and name game0; i = 1 is
		// hidden; i = 2 is shown with order 0, a 12 wide icon and the name first. Sorted by order,
		// row 2 is on top (12x4) and row 0 below (4x4).
		for (int i = 0; i < 3; i++) {
			string icon = Path.Combine(parseFolder, i + ".png");
			File.WriteAllBytes(icon, new Texture2D(4 * (i + 1), 4).EncodeToPNG());
			rows[i] = string.Format(row, i == 1 ? "no" : "yes", 2 - i, i == 2 ? first : "game" + i, new Uri(icon));
		}
		File.WriteAllText(Path.Combine(parseFolder, "CrossAndroid.json"), "[" + string.Join(",", rows) + "]");
		// The game reads the rows through this variable; clearing it leaves the game with no
		// server to fetch from.
		Environment.SetEnvironmentVariable("PARSE_DATA", parseFolder);
	}

	[Fact]
	public void CrossPromotionShowsTwoIconsCachesThemAndOpensTheirStorePage() {
		ServeRows("first");
		StartGame();
		// The icon arrives only after some frames, so the test waits for the texture instead of a
		// fixed time.
		WaitFor(() => Gui.iconCrossPromotionUp.mainTexture != null);
		Assert.Equal(12, Gui.iconCrossPromotionUp.mainTexture.width);
		Assert.Equal(4, Gui.iconCrossPromotionDown.mainTexture.width);
		// The top icon is also saved under persistentDataPath, which the second start below relies
		// on.
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "iconUp.png")));
		Assert.Contains("iconCrossPromotionUp=<12x4> | iconCrossPromotionDown=<4x4>", Do("OnClickMMCrossPromotionUp"));
		Assert.Contains("Bridge: viewStoreProduct store://first", Debug.Lines);

		// After quit the next start reads the cache, even with the server unreachable.
		Do("quit");
		Engine.Reset();
		// With PARSE_DATA cleared, the icons and store URL can only come from what the first start
		// cached.
		Environment.SetEnvironmentVariable("PARSE_DATA", null);
		StartGame();
		Do("wait 1", "OnClickMMCrossPromotionUp");
		Assert.True(Gui.crossPromotion.enabled);
		Assert.Equal(12, Gui.iconCrossPromotionUp.mainTexture.width);
		Assert.Contains("Bridge: viewStoreProduct store://first", Debug.Lines);
	}

	[Fact]
	public void MistypedCommandsPrintTheHelpAndRunNothing() {
		StartGame();
		// Missing, malformed or rejected arguments and an unknown word must each print the help
		// and run nothing.
		foreach (string command in new[] { "wait", "wait x", "OnClickPackCoins x", "OnClickPackBills 5", "OnClickPackCoins", "dance" }) {
			Assert.StartsWith("unknown command: " + command + "\n", Do(command));
		}
		// A valid pack command afterwards still runs, and UIButton.current is expected back to
		// null once its handler returns.
		Do("wait 1", "OnClickOpenCoinsAndBills", "OnClickPackCoins 1");
		Assert.Null(UIButton.current);
	}

	[Fact]
	public void CrossPromotionIsFetchedAgainWhenStaleOrMissingAndHiddenWhenUnreachable() {
		StartGame();
		Do("wait 1");
		// With neither rows nor a cache, the promotion and its top icon stay disabled.
		Assert.False(Gui.crossPromotion.enabled || Gui.iconCrossPromotionUp.enabled);

		ServeRows("first");
		StartGame();
		// The saved top URL tells which folder's rows were fetched last, since each ServeRows name
		// ends up in row 2's URL.
		WaitFor(() => GameData.LoadUrlIconUpCrossPromotion() == "store://first");
		// Stale: past the check time the rows are asked for again.
		ServeRows("second");
		// A check time of zero is already past, which forces a new fetch on the next start.
		GameData.SaveCheckTimeCrossPromotion(0f);
		StartGame();
		WaitFor(() => GameData.LoadUrlIconUpCrossPromotion() == "store://second");
		// A missing icon file is fetched again too.
		ServeRows("third");
		// Removing only the bottom icon file is enough to make the next start fetch again.
		File.Delete(Path.Combine(Application.persistentDataPath, "iconDown.png"));
		StartGame();
		WaitFor(() => GameData.LoadUrlIconUpCrossPromotion() == "store://third");
	}

	[Fact]
	public void LeaderboardAsksToSignInThenShows() {
		StartGame();
		Do("wait 1", "OnClickOMLeaderboard");
		// Without sign-in a confirm dialog opens first; answering yes signs in and saves that the
		// leaderboard is to show.
		Assert.NotNull(AlleTro.Dialog.open);
		Do("yes");
		Assert.True(GameData.LoadShowingLeaderboard() && AppEventHandler.IsPlayerGameCenterAuthenticated());
		// Once signed in, the button goes straight to the bridge with no dialog.
		Do("OnClickOMLeaderboard");
		Assert.Null(AlleTro.Dialog.open);
		Assert.Contains("Bridge: showLeaderboard YOUR_LEADERBOARD_ID", Debug.Lines);

		// The next start signs in again.
		StartGame();
		// Checked after a full second so that sign-in at start-up has had time to finish.
		Do("wait 1");
		Assert.True(AppEventHandler.IsPlayerGameCenterAuthenticated());
	}

	[Fact]
	public void RateUsPromptsAndFeedbackMailsInTheCurrentLanguage() {
		StartGame();
		// The language is switched between rating and feedback, so the mail subject has to be the
		// Spanish text of TEXTOS/TEXTO_39, looked up through the same language source the game
		// uses.
		Do("wait 1", "OnClickOMRateUs", "OnClickMMChangeLanguage", "OnClickOMSendFeedback");
		Assert.Contains("UniRate: the rating prompt would show", Debug.Lines);
		string subject = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_39");
		Assert.Equal("Spanish", I2.Loc.LocalizationManager.CurrentLanguage);
		Assert.Contains("Bridge: sendMail to feedback@studio.example: " + subject + " (ANDROID - V1.0)", Debug.Lines);
	}
}
