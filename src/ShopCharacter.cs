using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The cars on the start screen and everything the shop sells: cars, upgrades, single-use items,
/// the magic box, missions, free coins and the store's packs.
/// </summary>
public class ShopCharacter : MonoBehaviour
{
	public enum PriceType { Coin, Bill, Euros }

	public enum BoxItem { Impulse, Shield, FullMultiply, Coin, Bill }

	[Serializable]
	public class CharacterData
	{
		public GameObject player;
		public int price;
		public PriceType priceType;
		public string priceText;
	}

	public struct BoxItemInfo
	{
		public BoxItem item;
		public int amount;
	}

	public static ShopCharacter instance;

	public CharacterData[] players = {
		new CharacterData { price = 0, priceType = PriceType.Coin },
		new CharacterData { price = 3000, priceType = PriceType.Coin },
		new CharacterData { price = 0, priceType = PriceType.Euros },
		new CharacterData { price = 0, priceType = PriceType.Euros }
	};
	public float diffPosZ = 3f;
	public GameObject enemyFollow;
	public GameObject buildingsBehind;
	public int[] nitroLevels = { 250, 500, 1000, 2000, 4000 };
	public int[] magnetLevels = { 250, 500, 1000, 2000, 4000 };
	public int[] multScoreLevels = { 250, 500, 1000, 2000, 4000 };
	public int impulsePrice = 300, shieldPrice = 500, fullMultiplyPrice = 1000;
	public int boxPrice = 5;
	public int freeCoins = 150;
	public int[] buyCoinsAmount = { 2500, 7500, 20000 };
	public int[] buyBillsAmount = { 5, 12, 30 };
	public int[] missionPrice = { 2, 3, 4, 5, 6, 7, 8, 9, 10 };

	public string noAdsPackID = "com.x.racing.cars.road.runner.noads";
	public string coinsx2PackID = "com.x.racing.cars.road.runner.doublecoins";
	public string stackOfCoinsPackID = "com.x.racing.cars.road.runner.stackofcoins";
	public string pileOfCoinsPackID = "com.x.racing.cars.road.runner.pileofcoins";
	public string vaultOfCoinsPackID = "com.x.racing.cars.road.runner.vaultofcoins";
	public string bunchOfBucksPackID = "com.x.racing.cars.road.runner.bunchofbucks";
	public string heapOfBucksPackID = "com.x.racing.cars.road.runner.heapofbucks";
	public string crateOfBucksPackID = "com.x.racing.cars.road.runner.crateofbucks";
	public string player3PackID = "com.x.racing.cars.road.runner.car3";
	public string player4PackID = "com.x.racing.cars.road.runner.car4";

	[HideInInspector]
	public bool buying;

	private const string freeCoinsAd = "free-coins", saveMeAd = "save-me";
	private const string introBool = "Intro", raceBool = "Race";

	// The car shown on the start screen; the selected one is saved in GameData.
	private int indexSelect;
	private bool dragging;
	private float dragStartX;
	private bool enemyAnimation;

	private Vector3[] startPositions;
	private Vector3 enemyStartPosition;
	private Vector3 cameraOffset;
	private Quaternion cameraStartRotation;

	void Awake() {
		instance = this;
		AlleTro.Bridge.OnPurchaseSucceeded += OnPurchaseSucceeded;
		AlleTro.Bridge.OnPurchaseFailed += OnPurchaseFailed;
		AlleTro.Bridge.OnAdCompleted += OnAdCompleted;
		AlleTro.Bridge.OnAdFailed += OnAdFailed;
	}

	/// <summary>
	/// Read here, once every object has woken: the scene stands as placed, the camera on car 0.
	/// </summary>
	void Start() {
		startPositions = new Vector3[players.Length];
		for (int i = 0; i < players.Length; i++) {
			startPositions[i] = players[i].player.transform.position;
		}
		enemyStartPosition = enemyFollow.transform.position;
		cameraOffset = CameraFollow.instace.transform.position - startPositions[0];
		cameraStartRotation = CameraFollow.instace.transform.rotation;

		indexSelect = GetSelectedPlayer();
		Init();
		StartCoroutine(ShowSavedCar());
	}

	// Waits for GUIControllerGP's Start, which turns every level bar on.
	IEnumerator ShowSavedCar() {
		yield return null;
		ShowCar(indexSelect);
	}

	/// <summary>
	/// A horizontal drag on the start screen of more than a tenth of its width: right to left shows
	/// the next car, left to right the previous one.
	/// </summary>
	void Update() {
		if (!PatternSystem.instance.GetLoadingComplete() || !GUIControllerGP.instance.IsInitialScreen()) {
			dragging = false;
			return;
		}
		if (Input.GetMouseButtonDown(0)) {
			dragging = true;
			dragStartX = Input.mousePosition.x;
		} else if (dragging && Input.GetMouseButtonUp(0)) {
			dragging = false;
			float drag = Input.mousePosition.x - dragStartX;
			if (Mathf.Abs(drag) > Screen.width * 0.1f) {
				ShowCar(drag < 0f ? indexSelect + 1 : indexSelect - 1);
			}
		}
	}

	private void ShowCar(int player) {
		if (player < 0 || player >= players.Length) {
			return;
		}
		indexSelect = player;
		CameraFollow.instace.transform.position = startPositions[player] + cameraOffset;
		UpdateCarCost(player);
		GUIControllerGP.instance.UpdateUpgradeBars();
	}

	private void UpdateCarCost(int player) {
		GUIControllerGP.instance.ShowCarCost(!GameData.LoadPlayerOwned(player));
		GUIControllerGP.instance.SetCarCost(players[player].priceText, players[player].priceType);
	}

	public int GetIndexSelect() {
		return indexSelect;
	}

	public int GetSelectedPlayer() {
		return GameData.LoadSelectedPlayer();
	}

	public bool SelectPlayer() {
		if (!GameData.LoadPlayerOwned(indexSelect)) {
			return false;
		}
		GameData.SaveSelectedPlayer(indexSelect);
		GameData.SaveToDisk();
		return true;
	}

	/// <summary>
	/// Takes the price from the saved coins or bills and shows the new total; false when short.
	/// </summary>
	private bool Pay(int price, PriceType priceType) {
		bool coin = priceType == PriceType.Coin;
		if ((coin ? GameData.LoadCoin() : GameData.LoadBill()) < price) {
			return false;
		}
		GiveItem(coin ? BoxItem.Coin : BoxItem.Bill, -price);
		return true;
	}

	/// <summary>
	/// Cars sold for euros are asked of the store; the purchase events grant them.
	/// </summary>
	public void BuyCar() {
		CharacterData car = players[indexSelect];
		if (GameData.LoadPlayerOwned(indexSelect)) {
			return;
		}
		if (car.priceType == PriceType.Euros) {
			buying = true;
			AlleTro.Bridge.buyProduct(indexSelect == 2 ? player3PackID : player4PackID);
		} else if (Pay(car.price, car.priceType)) {
			OwnCar(indexSelect);
		}
	}

	private void OwnCar(int player) {
		GameData.SavePlayerOwned(player, true);
		GameData.SaveToDisk();
		if (player == indexSelect) {
			UpdateCarCost(player);
		}
	}

	public bool UpgradeNitro() {
		return Upgrade(nitroLevels, GameData.LoadNitroLevel, GameData.SaveNitroLevel, GUIControllerGP.instance.SetNitroCost);
	}

	public bool UpgradeMagnet() {
		return Upgrade(magnetLevels, GameData.LoadMagnetLevel, GameData.SaveMagnetLevel, GUIControllerGP.instance.SetMagnetCost);
	}

	public bool UpgradeMultScore() {
		return Upgrade(multScoreLevels, GameData.LoadMultScoreLevel, GameData.SaveMultScoreLevel, GUIControllerGP.instance.SetMultScoreCost);
	}

	/// <summary>
	/// The shown car's next level for its coin price; false at the last level or when short.
	/// </summary>
	private bool Upgrade(int[] levels, Func<int, int> loadLevel, Action<int, int> saveLevel, Action<int, PriceType> setCost) {
		int level = loadLevel(indexSelect);
		if (level >= levels.Length || !Pay(levels[level], PriceType.Coin)) {
			return false;
		}
		saveLevel(indexSelect, level + 1);
		GameData.SaveToDisk();
		setCost(LevelPrice(levels, level + 1), PriceType.Coin);
		return true;
	}

	// The cost setters show "---" at the last level, whatever the amount.
	private int LevelPrice(int[] levels, int level) {
		return level < levels.Length ? levels[level] : 0;
	}

	public void BuyImpulse() {
		if (Pay(impulsePrice, PriceType.Coin)) {
			GiveItem(BoxItem.Impulse, 1);
		}
	}

	public void BuyShield() {
		if (Pay(shieldPrice, PriceType.Coin)) {
			GiveItem(BoxItem.Shield, 1);
		}
	}

	public void BuyFullMultiply() {
		if (Pay(fullMultiplyPrice, PriceType.Coin)) {
			GiveItem(BoxItem.FullMultiply, 1);
		}
	}

	/// <summary>
	/// Its content is drawn when the box is opened (UseBox).
	/// </summary>
	public bool BuyBox() {
		return Pay(boxPrice, PriceType.Bill);
	}

	public int GetImpulsesOwned() {
		return GameData.LoadImpulses();
	}

	public int GetShieldsOwned() {
		return GameData.LoadShields();
	}

	public int GetFullMultiplysOwned() {
		return GameData.LoadFullMultiplies();
	}

	public bool UseImpulse() {
		return Use(BoxItem.Impulse, GetImpulsesOwned());
	}

	public bool UseShield() {
		return Use(BoxItem.Shield, GetShieldsOwned());
	}

	public bool UseFullMultiply() {
		return Use(BoxItem.FullMultiply, GetFullMultiplysOwned());
	}

	private bool Use(BoxItem item, int owned) {
		if (owned <= 0) {
			return false;
		}
		GiveItem(item, -1);
		return true;
	}

	/// <summary>
	/// Impulses, shields and bills 1 to 3, one full multiply, or 250 to 1000 coins.
	/// </summary>
	public BoxItemInfo UseBox() {
		BoxItemInfo info = new BoxItemInfo();
		info.item = (BoxItem)UnityEngine.Random.Range(0, Enum.GetValues(typeof(BoxItem)).Length);
		switch (info.item) {
			case BoxItem.FullMultiply:
				info.amount = 1;
				break;
			case BoxItem.Coin:
				info.amount = UnityEngine.Random.Range(250, 1001);
				break;
			default:
				info.amount = UnityEngine.Random.Range(1, 4);
				break;
		}
		GiveItem(info.item, info.amount);
		return info;
	}

	/// <summary>
	/// Adds the amount (taken when negative) to the saved game and shows the new count.
	/// </summary>
	public void GiveItem(BoxItem item, int amount) {
		GUIControllerGP gui = GUIControllerGP.instance;
		switch (item) {
			case BoxItem.Impulse:
				GameData.SaveImpulses(GameData.LoadImpulses() + amount);
				gui.SetImpulseAmount(GameData.LoadImpulses());
				break;
			case BoxItem.Shield:
				GameData.SaveShields(GameData.LoadShields() + amount);
				gui.SetShieldAmount(GameData.LoadShields());
				break;
			case BoxItem.FullMultiply:
				GameData.SaveFullMultiplies(GameData.LoadFullMultiplies() + amount);
				gui.SetFullMultiplyAmount(GameData.LoadFullMultiplies());
				break;
			case BoxItem.Coin:
				GameData.SaveCoin(GameData.LoadCoin() + amount);
				gui.SetTotalCoins(GameData.LoadCoin());
				break;
			case BoxItem.Bill:
				GameData.SaveBill(GameData.LoadBill() + amount);
				gui.SetTotalBills(GameData.LoadBill());
				break;
		}
		GameData.SaveToDisk();
	}

	/// <summary>
	/// Mission n of the current group, for its price in bills, unless it is done already.
	/// </summary>
	public void BuyMission(int n) {
		if (Missions.instance.AllMissionsDone()) {
			return;
		}
		int id = Missions.instance.GetFirstMissionInGroup() + n;
		if (GameData.LoadMissionDone(id) || !Pay(missionPrice[id], PriceType.Bill)) {
			return;
		}
		Missions.instance.SetMissionDone(id);
		GameData.SaveToDisk();
		GUIControllerGP.instance.UpdateMissions();
	}

	/// <summary>
	/// Fills the shop's prices, amounts and level bars for the shown car, a frame after the shop
	/// opens.
	/// </summary>
	public IEnumerator SetUpgradeItemsCost() {
		yield return null;
		GUIControllerGP gui = GUIControllerGP.instance;
		gui.SetNitroCost(LevelPrice(nitroLevels, GameData.LoadNitroLevel(indexSelect)), PriceType.Coin);
		gui.SetMagnetCost(LevelPrice(magnetLevels, GameData.LoadMagnetLevel(indexSelect)), PriceType.Coin);
		gui.SetMultScoreCost(LevelPrice(multScoreLevels, GameData.LoadMultScoreLevel(indexSelect)), PriceType.Coin);
		gui.SetImpulseCost(impulsePrice, PriceType.Coin);
		gui.SetShieldCost(shieldPrice, PriceType.Coin);
		gui.SetFullMultiplyCost(fullMultiplyPrice, PriceType.Coin);
		gui.SetBoxCost(boxPrice, PriceType.Bill);
		gui.SetImpulseAmount(GetImpulsesOwned());
		gui.SetShieldAmount(GetShieldsOwned());
		gui.SetFullMultiplyAmount(GetFullMultiplysOwned());
		gui.UpdateUpgradeBars();
		UpdateFreeCoinsBtt();
	}

	// Enabled only with an ad ready; otherwise one is fetched for the next time.
	private void UpdateFreeCoinsBtt() {
		if (AlleTro.Bridge.isAvailableHZIncentivizedAd(freeCoinsAd)) {
			GUIControllerGP.instance.EnableFreeCoinsBtt();
		} else {
			GUIControllerGP.instance.DisableFreeCoinsBtt();
			AlleTro.Bridge.fetchHZIncentivizedAd(freeCoinsAd);
		}
	}

	public void FreeCoins() {
		AlleTro.Bridge.showHZIncentivizedAd(freeCoinsAd);
	}

	/// <summary>
	/// The count-down waits while the ad plays.
	/// </summary>
	public void FreeSaveMe() {
		GameController.instace.PauseSaveMeCountDown();
		AlleTro.Bridge.showHZIncentivizedAd(saveMeAd);
	}

	private void OnAdCompleted(string tag) {
		if (tag == freeCoinsAd) {
			GiveItem(BoxItem.Coin, freeCoins);
			UpdateFreeCoinsBtt();
		} else if (tag == saveMeAd) {
			GUICallbacks.instance.OnGPSaveMeVideoComplete();
		}
	}

	private void OnAdFailed(string tag) {
		if (tag == freeCoinsAd) {
			UpdateFreeCoinsBtt();
		} else if (tag == saveMeAd) {
			GameController.instace.ResetSaveMe();
		}
	}

	/// <summary>
	/// Grants the product. Bills bought from the save-me screen go straight to paying the save-me.
	/// </summary>
	private void OnPurchaseSucceeded(string productId) {
		GUIControllerGP gui = GUIControllerGP.instance;
		if (productId == coinsx2PackID) {
			GameData.SaveCoinsx2(true);
			GameController.instace.coinsx2 = true;
			gui.coinsx2Shop.text = gui.coinsx2BuyCoins.text = GUIControllerGP.textPurchased;
			gui.coinsx2Shop.color = gui.coinsx2BuyCoins.color = Color.gray;
		} else if (productId == noAdsPackID) {
			GameData.SaveNoAds(true);
			GameController.instace.noAds = true;
			gui.noAdsShop.text = gui.noAdsBuyCoins.text = GUIControllerGP.textPurchased;
			gui.noAdsShop.color = gui.noAdsBuyCoins.color = Color.gray;
		} else if (productId == player3PackID) {
			OwnCar(2);
		} else if (productId == player4PackID) {
			OwnCar(3);
		} else {
			int coinPack = Array.IndexOf(new[] { stackOfCoinsPackID, pileOfCoinsPackID, vaultOfCoinsPackID }, productId);
			int billPack = Array.IndexOf(new[] { bunchOfBucksPackID, heapOfBucksPackID, crateOfBucksPackID }, productId);
			if (coinPack >= 0) {
				GiveItem(BoxItem.Coin, buyCoinsAmount[coinPack]);
			} else if (billPack >= 0) {
				GiveItem(BoxItem.Bill, buyBillsAmount[billPack]);
			}
		}
		GameData.SaveToDisk();
		buying = false;

		if (GameData.LoadBuyingBillsFromSaveMe()) {
			GameData.SaveBuyingBillsFromSaveMe(false);
			GameData.SaveToDisk();
			GUICallbacks.instance.OnClickGPSaveMe();
		}
	}

	private void OnPurchaseFailed(string productId) {
		buying = false;
		if (GameData.LoadBuyingBillsFromSaveMe()) {
			GameData.SaveBuyingBillsFromSaveMe(false);
			GameData.SaveToDisk();
			GameController.instace.ResetSaveMe();
		}
	}

	/// <summary>
	/// The start screen's scene: cars in line and the police car behind them as placed, the camera
	/// on the shown car.
	/// </summary>
	public void Init() {
		for (int i = 0; i < players.Length; i++) {
			GameObject car = players[i].player;
			car.SetActive(true);
			car.transform.position = startPositions[i];
		}
		SetCarsBool(introBool, false);
		SetCarsBool(raceBool, false);
		enemyFollow.transform.position = enemyStartPosition;
		enemyAnimation = false;
		CameraFollow.instace.transform.rotation = cameraStartRotation;
		CameraFollow.instace.transform.position = startPositions[indexSelect] + cameraOffset;
		buildingsBehind.SetActive(false);
	}

	public void StartAnimation() {
		SetCarsBool(introBool, true);
	}

	public void EndAnimation() {
		SetCarsBool(introBool, false);
	}

	private void SetCarsBool(string name, bool value) {
		foreach (CharacterData data in players) {
			data.player.GetComponent<Animator>().SetBool(name, value);
		}
	}

	public void AnimatorRace(int player, float speed) {
		Animator animator = players[player].player.GetComponent<Animator>();
		animator.speed = speed;
		animator.SetBool(raceBool, true);
	}

	public void StartEnemyAnimation() {
		enemyAnimation = true;
	}

	public void EndEnemyAnimation() {
		enemyAnimation = false;
	}

	public bool IsEnemyAnimation() {
		return enemyAnimation;
	}

	public void ShowBuildingsBehind() {
		buildingsBehind.SetActive(true);
	}

	public void ShowCarOnScore() {
		GUIControllerGP.instance.cameraScore.SetActive(true);
	}
}
