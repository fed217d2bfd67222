/*
 * Drives the game through its start screen, shop tabs, coins-and-bills panel, missions and save-me
 * screen, and checks what the screen text, the saved prefs file and the logged store calls show
 * after each step. Start writes coins, bills and a finished first play before StartGame. Crash
 * builds on Start to leave a race with its free save-me spent and life at zero. Label reads one
 * value out of the screen text that Do returns. Tests that need saved state such as levels or
 * missions write it before Start, and TestPay is called before the purchases it should settle.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Cars, shop, store and the save-me payments.
/// </summary>
public class ShopTests : GameTest
{
	/// <summary>
	/// Read again on each access, so it returns whichever controller instance the running game
	/// holds.
	/// </summary>
	GUIControllerGP Gui { get { return GUIControllerGP.instance; } }

	/// <summary>
	/// Tests search this raw JSON for exact fragments such as "\"coin\":2000", so those checks
	/// depend on the file's key order and compact spacing.
	/// </summary>
	static string Saved() {
		return File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"));
	}

	// A label's text on the screen.
	static string Label(string screen, string name) {
		// The leading space stops a name from matching the end of a longer one, for example
		// "Price" inside " nitroPrice=". Escaping is needed for names like "totalCoins[1]", whose
		// brackets are regex syntax.
		Match m = Regex.Match(screen, " " + Regex.Escape(name) + "=([^|\n]*)");
		// Returns null when the label is absent, which tests use to assert that a label is not on
		// screen.
		return m.Success ? m.Groups[1].Value.Trim() : null;
	}

	static bool Logged(string line) {
		// Matches whole lines exactly, so the same call with a different outcome suffix,
		// "(watched)" against "(not paid)", does not count.
		return Debug.Lines.Contains(line);
	}

	// The start screen of a saved game whose first play is over.
	string Start(int coin, int bill) {
		// These saves happen before StartGame. The returned screen is the one taken after one
		// second of play.
		GameData.SaveCoin(coin);
		GameData.SaveBill(bill);
		GameData.SaveFirstPlay(false);
		StartGame();
		return Do("wait 1");
	}

	// A race crashed after its free save-me, with saved and run bills.
	string Crash(int saved, int run, int paidSaveMes) {
		// Saved bills go to GameData, while this race's bills go to GameAttribute. The tests pair
		// a paid save-me count of 2 with cost 4, 3 with 8 and 6 with 64. saveMeUsed marks the free
		// save-me as spent, and life 0 brings up the save-me screen after the wait.
		Start(0, saved);
		GameController.instace.StartPlaying();
		GameController.instace.saveMeUsed = true;
		GameAttribute.gameAttribute.saveMeCount = paidSaveMes;
		GameAttribute.gameAttribute.bill = run;
		GameAttribute.gameAttribute.life = 0;
		return Do("wait 1");
	}

	[Fact]
	public void SwipesShowTheCarsAndOnlyAnOwnedOneGoesToTheShop() {
		// Car 0 is the selected car at start and shows no price label.
		string screen = Start(0, 0);
		Assert.Null(Label(screen, "carPrice"));

		screen = Do("swipe left");
		Assert.Equal("3000", Label(screen, "carPrice"));
		Assert.True(Gui.buyCar.gameObject.activeSelf);
		// The camera sits 7 units behind car 1 on z, checked to 3 decimal places.
		Assert.Equal(ShopCharacter.instance.players[1].player.transform.position.z - 7f, CameraFollow.instace.transform.position.z, 3);
		// Next on a car that is not owned stays on the start screen and keeps car 0 selected.
		Assert.Contains("Inicio:", Do("OnClickMMNext"));
		Assert.Equal(0, GameData.LoadSelectedPlayer());

		// Car 2 shows "BUY" instead of a coin price.
		Assert.Equal("BUY", Label(Do("swipe left"), "carRealPrice"));
		Do("swipe left", "swipe left");
		// This is the fourth left swipe but the index is 3, so the last swipe is clamped. Four
		// right swipes likewise end at 0.
		Assert.Equal(3, ShopCharacter.instance.GetIndexSelect());
		screen = Do("swipe right", "swipe right", "swipe right", "swipe right");
		Assert.Equal(0, ShopCharacter.instance.GetIndexSelect());
		Assert.False(Gui.buyCar.gameObject.activeSelf);
		Assert.Null(Label(screen, "carPrice"));

		Assert.Contains("Tienda:", Do("OnClickMMNext"));
		Assert.Contains("\"selectedPlayer\":0", Saved());
		Assert.Contains("Inicio:", Do("OnClickMMBack"));
	}

	[Fact]
	public void BuyingACarTakesItsPriceAndAStoreCarIsAskedOfTheStore() {
		Start(5000, 0);
		// 5000 coins minus the 3000 price leaves 2000, shown, saved and with car 1 owned.
		string screen = Do("swipe left", "OnClickMMBuyCar");
		Assert.Equal("2000", Label(screen, "totalCoins[0]"));
		Assert.Null(Label(screen, "carPrice"));
		Assert.Contains("\"coin\":2000", Saved());
		Assert.Contains("\"playerOwned1\":1", Saved());
		Assert.Contains("Tienda:", Do("OnClickMMNext"));
		Assert.Equal(1, GameData.LoadSelectedPlayer());

		// Car 2 goes to the store instead. An unpaid purchase leaves it unowned and clears the
		// buying flag, so Next stays on the start screen.
		Do("OnClickMMBack", "swipe left", "OnClickMMBuyCar");
		Assert.True(Logged("Bridge: buyProduct com.x.racing.cars.road.runner.car3 (not paid)"));
		Assert.False(GameData.LoadPlayerOwned(2));
		Assert.False(ShopCharacter.instance.buying);
		Assert.Contains("Inicio:", Do("OnClickMMNext"));
	}

	[Fact]
	public void ShopTabsShowUpgradesOrSingleUseItems() {
		Start(0, 0);
		string screen = Do("OnClickMMNext");
		// The upgrades tab opens first, so single-use prices are absent.
		Assert.Equal("250", Label(screen, "nitroPrice"));
		Assert.Null(Label(screen, "impulsePrice"));

		screen = Do("OnClickMMShowSingleUseItems");
		Assert.Equal("300", Label(screen, "impulsePrice"));
		Assert.Equal("500", Label(screen, "shieldPrice"));
		Assert.Equal("1000", Label(screen, "fullMultiplyPrice"));
		Assert.Equal("5", Label(screen, "boxPrice"));
		Assert.Null(Label(screen, "nitroPrice"));

		Assert.Equal("250", Label(Do("OnClickMMShowUpgradeItems"), "magnetPrice"));
	}

	[Fact]
	public void UpgradesTakeCoinsMoveTheBarAndShowTheNextPrice() {
		Start(1000, 0);
		// 1000 minus three upgrades at 250 leaves 250, and each next level costs 500.
		string screen = Do("OnClickMMNext", "OnClickMMUpgradeNitro", "OnClickMMUpgradeMagnet", "OnClickMMUpgradeMultScore");
		Assert.Equal("250", Label(screen, "totalCoins[1]"));
		Assert.Equal("500", Label(screen, "nitroPrice"));
		Assert.Equal("500", Label(screen, "magnetPrice"));
		Assert.Equal("500", Label(screen, "multScorePrice"));
		Assert.Equal("level 1", Label(screen, "nitroShop"));
		// The start screen shows the upgrade level too.
		Assert.Equal("level 1", Label(Do("OnClickMMBack"), "multScoreIni"));
		Assert.Contains("\"nitroLevel0\":1,\"magnetLevel0\":1,\"multScoreLevel0\":1", Saved());
	}

	[Fact]
	public void SingleUseItemsTakeCoinsAndCountUp() {
		Start(2000, 0);
		// 2000 − 300 − 500 − 1000 = 200.
		string screen = Do("OnClickMMNext", "OnClickMMShowSingleUseItems", "OnClickMMBuyImpulse", "OnClickMMBuyShield", "OnClickMMBuyFullMultiply");
		Assert.Equal("200", Label(screen, "totalCoins[1]"));
		Assert.Equal("1", Label(screen, "impulseAmount"));
		Assert.Equal("1", Label(screen, "shieldAmount"));
		Assert.Equal("1", Label(screen, "fullMultiplyAmount"));
		Assert.Contains("\"impulses\":1,\"shields\":1,\"fullMultiplies\":1", Saved());
	}

	[Fact]
	public void MagicBoxTakesBillsOpensAndGivesItsItem() {
		Start(0, 6);
		string screen = Do("OnClickMMNext", "OnClickMMShowSingleUseItems", "OnClickMMBuyBox");
		// 6 bills minus the box price of 5 leaves 1.
		Assert.Equal("1", Label(screen, "totalBills[1]"));
		Assert.Contains("Shown: box", screen);

		// The tap opens the box, and the wait lets its item appear. The label's first word is the
		// amount.
		screen = Do("tap", "wait 1.1");
		string[] item = Label(screen, "textBoxItem").Split(' ');
		int amount = int.Parse(item[0]);
		// Each total starts from zero, so after opening it equals the amount given. The one bill
		// left after paying is subtracted.
		Dictionary<string, int> owned = new Dictionary<string, int> {
			{ "boxImpulse", GameData.LoadImpulses() }, { "boxShield", GameData.LoadShields() },
			{ "boxFullMultiply", GameData.LoadFullMultiplies() }, { "boxCoin", GameData.LoadCoin() },
			{ "boxBill", GameData.LoadBill() - 1 }
		};
		// Single also asserts that exactly one box item is shown.
		string shown = owned.Keys.Single(k => screen.Contains("Shown: " + k));
		Assert.Equal(amount, owned[shown]);
		Assert.InRange(amount, 1, shown == "boxCoin" ? 1000 : 3);

		// A second tap closes the box.
		Assert.DoesNotContain("Box:", Do("tap"));
	}

	[Fact]
	public void FreeCoinsAdAddsTheFreeCoins() {
		Start(10, 0);
		Do("OnClickMMNext");
		// Opening the shop fetches the ad, and the button is still disabled right after the fetch.
		Assert.True(Logged("Bridge: fetchHZIncentivizedAd free-coins"));
		Assert.False(Gui.freeCoinsBtt.isEnabled);

		string screen = Do("OnClickMMFreeCoins");
		Assert.True(Logged("Bridge: showHZIncentivizedAd free-coins (watched)"));
		// A watched ad adds 150: 10 becomes 160.
		Assert.Equal("160", Label(screen, "totalCoins[1]"));
		Assert.Contains("\"coin\":160", Saved());
	}

	[Fact]
	public void StoreProductsAreAskedAndUnpaidGrantNothing() {
		Start(0, 0);
		// Every store call goes out unpaid, and restore finds nothing, so no coins, bills or flags
		// change.
		string screen = Do("OnClickMMNext", "OnClickMMNoAds", "OnClickGPCoinsx2", "OnClickOpenCoinsAndBills",
			"OnClickPackCoins 0", "OnClickPackBills 2", "OnClickOMRestore");
		foreach (string id in new[] { "noads", "doublecoins", "stackofcoins", "crateofbucks" }) {
			Assert.True(Logged("Bridge: buyProduct com.x.racing.cars.road.runner." + id + " (not paid)"));
		}
		Assert.True(Logged("Bridge: restorePurchases (nothing to restore)"));
		Assert.Equal("0", Label(screen, "totalCoins[2]"));
		Assert.Equal("0", Label(screen, "totalBills[2]"));
		Assert.Equal("BUY", Label(screen, "noAdsBuyCoins"));
		Assert.Equal("BUY", Label(screen, "coinsx2BuyCoins"));
		Assert.False(GameData.LoadNoAds() || GameData.LoadCoinsx2() || ShopCharacter.instance.buying);
	}

	[Fact]
	public void CoinsAndBillsPanelGoesBackToThePanelItCameFrom() {
		Start(0, 0);
		string screen = Do("OnClickOpenCoinsAndBills");
		// Closing the panel returns to the start screen here, and to the shop in the second half.
		Assert.Equal("7500", Label(screen, "buyCoinsAmount[1]"));
		Assert.Equal("30", Label(screen, "buyBillsAmount[2]"));
		Assert.DoesNotContain("Inicio:", screen);
		Assert.Contains("Inicio:", Do("OnClickCloseCoinsAndBills"));

		Do("OnClickMMNext", "OnClickOpenCoinsAndBills");
		screen = Do("OnClickCloseCoinsAndBills");
		Assert.Contains("Tienda:", screen);
		Assert.DoesNotContain("CoinsAndBills:", screen);
	}

	[Fact]
	public void PurchasesAreRefusedWhenShortAndMissionsOnce() {
		// Mission 2 is done before start. 249 coins is one short of the cheapest 250 upgrade, and
		// 3 bills is short of the 5-bill box, so every purchase below is refused.
		GameData.SaveMissionDone(2, true);
		Start(249, 3);
		Do("swipe left", "OnClickMMBuyCar", "swipe right", "OnClickMMNext", "OnClickMMUpgradeNitro", "OnClickMMShowSingleUseItems",
			"OnClickMMBuyImpulse", "OnClickMMBuyShield", "OnClickMMBuyFullMultiply");
		string screen = Do("OnClickMMBuyBox");
		Assert.Equal("249", Label(screen, "totalCoins[1]"));
		Assert.Equal("0", Label(screen, "impulseAmount"));
		Assert.DoesNotContain("Box:", screen);
		Assert.False(GameData.LoadPlayerOwned(1));
		Assert.Equal(0, GameData.LoadNitroLevel(0));

		// Mission prices 2, 3, 4 bills: the first is bought, the second is short, the third done.
		Do("OnClickMMBack", "OnClickOpenMissions");
		// Mission 0 takes 2 of 3 bills and leaves 1. Mission 1 needs 3, which is more than 1.
		// Mission 2 is already done, and mission 0 again takes nothing.
		screen = Do("OnClickMMBuyMission 0", "OnClickMMBuyMission 1", "OnClickMMBuyMission 2", "OnClickMMBuyMission 0");
		Assert.Equal("1", Label(screen, "totalBills[0]"));
		Assert.True(GameData.LoadMissionDone(0));
		Assert.False(GameData.LoadMissionDone(1));
		Assert.Contains("\"bill\":1", Saved());
	}

	[Fact]
	public void UpgradeAtTheLastLevelShowsDashesAndTakesNothing() {
		// Level 4 costs 4000. The first upgrade takes 10000 to 6000 and reaches level 5, and the
		// second shows dashes and takes nothing.
		GameData.SaveNitroLevel(0, 4);
		Start(10000, 0);
		Assert.Equal("4000", Label(Do("OnClickMMNext"), "nitroPrice"));
		string screen = Do("OnClickMMUpgradeNitro", "OnClickMMUpgradeNitro");
		Assert.Equal("---", Label(screen, "nitroPrice"));
		Assert.Equal("6000", Label(screen, "totalCoins[1]"));
		Assert.Equal(5, GameData.LoadNitroLevel(0));
	}

	[Fact]
	public void SaveMeIsPaidFromSavedThenRunBillsOrWatchingAnAd() {
		// Cost 4 with 3 saved and 4 this run: saved go first, the run keeps 3.
		Assert.Contains("saveMeCostBills=4", Crash(3, 4, 2));
		string screen = Do("OnClickGPSaveMe");
		Assert.DoesNotContain("SaveMe:", screen);
		Assert.Equal(0, GameData.LoadBill());
		Assert.Contains("\"bill\":0", Saved());
		Assert.Equal(3, GameAttribute.gameAttribute.bill);
		Assert.Equal(1, GameAttribute.gameAttribute.life);

		GameAttribute.gameAttribute.life = 0;
		Assert.Contains("SaveMe:", Do("wait 1"));
		screen = Do("OnClickGPSaveMeVideo");
		Assert.True(Logged("Bridge: showHZIncentivizedAd save-me (watched)"));
		Assert.DoesNotContain("SaveMe:", screen);
		Assert.Equal(1, GameAttribute.gameAttribute.life);
	}

	[Fact]
	public void ShortBillsGetAMessageWithoutStoreAndTheFirstCoveringPackWithIt() {
		// Cost 8 with 1 saved and 1 this run: 6 missing.
		string left = Label(Crash(1, 1, 3), "saveMeCountDownText");
		// 1 saved plus 1 run bill leaves 6 short of 8. With no store prices loaded, a message is
		// shown and the store is loaded.
		string screen = Do("OnClickGPSaveMe", "wait 1");
		Assert.Contains("Message: ", screen);
		Assert.Contains("need 6 more", screen);
		Assert.True(Logged("Bridge: loadStore"));
		// The count-down waits for the answer, then goes on.
		Assert.Equal(left, Label(screen, "saveMeCountDownText"));
		Assert.NotEqual(left, Label(Do("ok", "wait 1"), "saveMeCountDownText"));

		// Packs of 5, 12, 30: 2 + 5 is short, so the 12 pack is offered.
		AlleTro.Bridge.TestLoadStore(new Dictionary<string, string> { { "com.x.racing.cars.road.runner.heapofbucks", "1,99 €" } });
		screen = Do("OnClickGPSaveMe");
		Assert.Contains("Dialog: ", screen);
		Assert.Contains("12", screen);
		Assert.Contains("1,99 €", screen);
		// The unpaid answer clears both purchase flags and keeps the save-me screen.
		screen = Do("yes");
		Assert.True(Logged("Bridge: buyProduct com.x.racing.cars.road.runner.heapofbucks (not paid)"));
		Assert.False(GameData.LoadBuyingBillsFromSaveMe());
		Assert.False(ShopCharacter.instance.buying);
		Assert.Contains("SaveMe:", screen);

		// Paid: the 12 bills come in and pay the save-me at once.
		AlleTro.Bridge.TestPay();
		screen = Do("OnClickGPSaveMe", "yes");
		Assert.DoesNotContain("SaveMe:", screen);
		Assert.Equal(5, GameData.LoadBill());
		Assert.Contains("\"bill\":5", Saved());
		Assert.False(GameData.LoadBuyingBillsFromSaveMe());
		Assert.Equal(4, GameAttribute.gameAttribute.saveMeCount);

		// Cost 64: not even 5 + 30 covers it, so nothing opens and the count-down goes on.
		GameAttribute.gameAttribute.saveMeCount = 6;
		GameAttribute.gameAttribute.life = 0;
		left = Label(Do("wait 1"), "saveMeCountDownText");
		screen = Do("OnClickGPSaveMe", "wait 1");
		Assert.DoesNotContain("Dialog: ", screen);
		Assert.NotEqual(left, Label(screen, "saveMeCountDownText"));
	}

	[Fact]
	public void PaidPurchasesGrantTheirProducts() {
		Start(0, 0);
		// Every purchase after this call is paid, so the store car becomes owned and its buy
		// button hides.
		AlleTro.Bridge.TestPay();
		string screen = Do("swipe left", "swipe left", "OnClickMMBuyCar");
		Assert.True(GameData.LoadPlayerOwned(2));
		Assert.False(Gui.buyCar.gameObject.activeSelf);

		screen = Do("OnClickMMNext", "OnClickMMNoAds", "OnClickGPCoinsx2");
		Assert.Equal("DONE!", Label(screen, "noAdsShop"));
		Assert.Equal("DONE!", Label(screen, "coinsx2Shop"));
		Assert.True(GameController.instace.noAds && GameController.instace.coinsx2);

		// Coin pack 1 grants 7500 and bill pack 0 grants 5, matching the amounts the panel lists.
		screen = Do("OnClickOpenCoinsAndBills", "OnClickPackCoins 1", "OnClickPackBills 0");
		Assert.Equal("7500", Label(screen, "totalCoins[2]"));
		Assert.Equal("5", Label(screen, "totalBills[2]"));
		Assert.Contains("\"coin\":7500", Saved());
		Assert.Contains("\"bill\":5", Saved());
		Assert.Contains("\"noAds\":1", Saved());
		Assert.Contains("\"coinsx2\":1", Saved());
		Assert.Contains("\"playerOwned2\":1", Saved());
		Assert.False(ShopCharacter.instance.buying);
	}
}
