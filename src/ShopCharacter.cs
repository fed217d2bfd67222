using System;
using System.Collections;
using UnityEngine;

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

	void Awake() {
		instance = this;
	}

	public int GetIndexSelect() { return 0; }
	public int GetSelectedPlayer() { return 0; }
	public bool SelectPlayer() { return false; }
	public void BuyCar() { }
	public bool UpgradeNitro() { return false; }
	public bool UpgradeMagnet() { return false; }
	public bool UpgradeMultScore() { return false; }
	public void BuyImpulse() { }
	public void BuyShield() { }
	public void BuyFullMultiply() { }
	public bool BuyBox() { return false; }
	public int GetImpulsesOwned() { return 0; }
	public int GetShieldsOwned() { return 0; }
	public int GetFullMultiplysOwned() { return 0; }
	public bool UseImpulse() { return false; }
	public bool UseShield() { return false; }
	public bool UseFullMultiply() { return false; }
	public BoxItemInfo UseBox() { return new BoxItemInfo(); }
	public void GiveItem(BoxItem item, int amount) { }
	public void BuyMission(int n) { }
	public IEnumerator SetUpgradeItemsCost() { yield return null; }
	public void FreeCoins() { }
	public void FreeSaveMe() { }
	public void Init() { }
	public void StartAnimation() { }
	public void EndAnimation() { }
	public void AnimatorRace(int player, float speed) { }
	public void StartEnemyAnimation() { }
	public void EndEnemyAnimation() { }
	public bool IsEnemyAnimation() { return false; }
	public void ShowBuildingsBehind() { }
	public void ShowCarOnScore() { }
}
