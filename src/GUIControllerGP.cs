/*
 * Drives the game's NGUI screens around a race: the loading bar, the start and shop panels, the
 * in-race HUD, pause, save-me, the final score count, and side screens for missions, daily
 * rewards, daily missions, the reward box and cross promotion. A single instance, stored in the
 * static instance field during Awake, is called from other components. Start begins WaitLoading,
 * which waits on PatternSystem and then opens the start panel, and DownloadCrossPromotion, which
 * loads two promo icons from Parse or from a disk cache. Play and Replay run an intro camera
 * coroutine before calling GameController.StartPlaying; after that, Update refreshes the race
 * labels, power-up bars, score popup, resume countdown and HUD banner only while GameController
 * reports play. Timed power-ups share three on-screen bar slots, which are handed out on
 * activation and packed down by UpdateBars, OrderBars and RelocateBar when a power-up ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.IO;
using UnityEngine;
using Parse;

/// <summary>
/// Mostly reads state from singletons such as GameData, ShopCharacter, GameAttribute, Missions and
/// DailyMission and mirrors it into inspector-assigned widgets; the only state it owns is animation
/// timing, slot ownership and which panel to return to.
/// </summary>
public class GUIControllerGP : MonoBehaviour
{
	/// <summary>
	/// Each Space pair with order 0 and 2 around a Header with order 1 leaves a gap above and below
	/// the header, grouping the inspector fields by screen.
	/// </summary>
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Cameras", order=1)]
	public GameObject cameraScore;
	/// <summary>
	/// Its active state is the flag every box-screen check in Update tests, so it marks whether the
	/// box screen is running.
	/// </summary>
	public GameObject cameraItemBox;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Magic Box", order=1)]
	public GameObject box;
	/// <summary>
	/// Shown together with one of the five prize objects below once CheckGiveItems has asked
	/// ShopCharacter.UseBox for the prize.
	/// </summary>
	public GameObject boxParticles;
	public GameObject boxItemBack;
	public GameObject boxImpulse;
	public GameObject boxShield;
	public GameObject boxFullMultiply;
	public GameObject boxCoin;
	public GameObject boxBill;
	/// <summary>
	/// Holds the prize text built in CheckGiveItems, for example the amount followed by a localized
	/// item term.
	/// </summary>
	public UILabel textBoxItem;
    /// <summary>
    /// Tap prompt: shown with one term before the box opens and with another once the open
    /// animation has finished; CheckCloseBoxScreen only reacts while it is enabled.
    /// </summary>
    public UILabel textBoxTap;
	/// <summary>
	/// Placeholder price text used until the store returns localized prices, and also the price
	/// text for store-only cars that cannot be bought.
	/// </summary>
	public const string textBuy = "BUY";
	/// <summary>
	/// Shown in grey on the shop and coins panels for one-time packs already owned.
	/// </summary>
	public const string textPurchased = "DONE!";
    /// <summary>
    /// Name of the Parse class queried by DownloadCrossPromotion.
    /// </summary>
    public const string crossParse = "CrossAndroid";
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Loading Bar", order=1)]
	public UISlider loadingBar;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Sound Buttons", order=1)]
	public GameObject soundBttMM, soundBttGP;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Coins and Bills Bars", order=1)]
	public UILabel[] totalCoins;
	public UILabel[] totalBills;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Titles", order=1)]
	public UILabel titleIni, titleShop;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Nitro", order=1)]
	public GameObject nitroIni;
	public GameObject nitroShop;
	public UILabel nitroPrice;
    /// <summary>
    /// Start captures the label's anchor x offset and colour so SetNitroCost can put them back
    /// after a maxed level has centred the label and greyed it.
    /// </summary>
    private float nitroPriceX;
    private Color nitroPriceColor;
    public UISprite nitroCoinPrice;
	public UISprite nitroBillPrice;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Magnet", order=1)]
	public GameObject magnetIni;
	public GameObject magnetShop;
	public UILabel magnetPrice;
    /// <summary>
    /// Captured in Start and restored by SetMagnetCost, the same way as the nitro values.
    /// </summary>
    private float magnetPriceX;
    private Color magnetPriceColor;
    public UISprite magnetCoinPrice;
	public UISprite magnetBillPrice;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Multiplier", order=1)]
	public GameObject multScoreIni;
	public GameObject multScoreShop;
	public UILabel multScorePrice;
    /// <summary>
    /// Captured in Start and restored by SetMultScoreCost, the same way as the nitro values.
    /// </summary>
    private float multScorePriceX;
    private Color multScorePriceColor;
    public UISprite multScoreCoinPrice;
	public UISprite multScoreBillPrice;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Impulse", order=1)]
	public GameObject impulseShop;
	public UILabel impulsePrice;
	public UILabel impulseAmount;
	public UISprite impulseCoinPrice;
	public UISprite impulseBillPrice;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Shield", order=1)]
	public GameObject shieldShop;
	public UILabel shieldPrice;
	public UILabel shieldAmount;
	public UISprite shieldCoinPrice;
	public UISprite shieldBillPrice;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Full Multiplier", order=1)]
	public GameObject fullMultiplyShop;
	public UILabel fullMultiplyPrice;
	public UILabel fullMultiplyAmount;
	public UISprite fullMultiplyCoinPrice;
	public UISprite fullMultiplyBillPrice;

	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Magic Box", order=1)]
	public GameObject boxShop;
	public UILabel boxPrice;
	public UISprite boxCoinPrice;
	public UISprite boxBillPrice;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Upgrade / Single Item Button", order=1)]
	public UIButton showUpgradeItemsBtt;
	public UIButton showSingleItemsBtt;
	public UISprite showUpgradeItemsIcon;
	public UISprite showSingleItemsIcon;
	public UILabel showUpgradeItemsText;
	public UILabel showSingleItemsText;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Free Coins Button", order=1)]
	public UIButton freeCoinsBtt;
	public UILabel freeCoins;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("High Score", order=1)]
	public GameObject highScoreIniGO;
	public UILabel highScoreIni;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Price Players", order=1)]
	public UISprite buyCar;
	public UILabel carPrice;
	public UILabel carRealPrice;
	public UISprite carCoinPrice;
	public UISprite carBillPrice;

	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Panels", order=1)]
	public GameObject panelLoad;
	public GameObject panelInicio;
	public GameObject panelTienda;
	public GameObject panelPlay;
	public GameObject panelSaveMe;
	public GameObject panelPause;
	public GameObject panelScore;
	public GameObject panelCoinsAndBills;
	public GameObject panelOptions;
    public GameObject panelMissions;
    public GameObject panelDailyReward;
    public GameObject panelDailyMission;
    public GameObject panelBox;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Panel Play", order=1)]
	public UIButton pauseBtt;
	public UILabel x2score;
	public UILabel score;
	public UILabel coins;
	public UILabel bills;
	/// <summary>
	/// The three shared HUD slots for timed power-ups; each slot is a slider plus background,
	/// foreground, icon and number, and the index-matched fields belong together.
	/// </summary>
	public UISlider itemBar1, itemBar2, itemBar3;
	public UISprite itemForeground1, itemForeground2, itemForeground3;
	public UISprite itemBackground1, itemBackground2, itemBackground3;
	public UISprite itemIcon1, itemIcon2, itemIcon3;
	public UILabel itemNumber1, itemNumber2, itemNumber3;
	/// <summary>
	/// Sprite names written into a slot's icon when the matching power-up takes that slot.
	/// </summary>
	public string nitroIconName, magnetIconName, multScoreIconName, impulseIconName, shieldIconName;
	public UILabel scoreAdd;
	
	/// <summary>
	/// The slot each power-up currently owns, pointing at one of the three itemBar/itemIcon/...
	/// sets; RelocateBar repoints them when bars shift, and they only mean something while the
	/// matching enable flag is true.
	/// </summary>
	private UISlider nitroBar, magnetBar, multScoreBar, impulseBar, shieldBar;
	private UISprite nitroForeground, magnetForeground, multScoreForeground, impulseForeground, shieldForeground;
	private UISprite nitroBackground, magnetBackground, multScoreBackground, impulseBackground, shieldBackground;
	private UISprite nitroIcon, magnetIcon, multScoreIcon, impulseIcon, shieldIcon;
	private UILabel nitroNumber, magnetNumber, multScoreNumber, impulseNumber, shieldNumber;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Color Play Bars", order=1)]
	public Color32 nitroColorFore, nitroColorBack;
	public Color32 magnetColorFore, magnetColorBack;
	public Color32 multScoreColorFore, multScoreColorBack;
	public Color32 impulseColorFore, impulseColorBack;
	public Color32 shieldColorFore, shieldColorBack;
	/// <summary>
	/// Captured in Start so End can restore the normal colour after a run that did not set a new
	/// high score.
	/// </summary>
	private Color32 defHighScoreColor;
	public Color32 newHighScoreColor;
	
	/// <summary>
	/// Race time at which the single-use buttons appeared; they hide once raceTime passes this plus
	/// singleUseItemsShowDuration.
	/// </summary>
	private float singleUseItemsShowTime;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Single Use Items", order=1)]
	public float singleUseItemsShowDuration = 5.0f;
	public UIButton singleUseItem1, singleUseItem2, singleUseItem3;
	public UILabel singleUseItemNumber1, singleUseItemNumber2, singleUseItemNumber3;
	
	/// <summary>
	/// True while the single-use buttons are on their timer; cleared when they are hidden or one is
	/// used.
	/// </summary>
	private bool showingSingleUseItems;
	
	private string resumeText;
	/// <summary>
	/// Set by Resume and polled by WaitForResume: play resumes countDown + 0.7 seconds after
	/// resumeTime.
	/// </summary>
	private float resumeTime;
	private bool resuming;
	private int countDown;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Score Panel", order=1)]
	public UILabel finalScore;
	public UILabel highScore;
	public UILabel finalCoins;
	public UILabel finalBills;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Shop Panel", order=1)]
	public UIButton coinsx2BttShop;
	public UILabel coinsx2Shop;
	public UIButton noAdsBttShop;
	public UILabel noAdsShop;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Coins and Bill Panel", order=1)]
	public UIButton coinsx2BttBuyCoins;
	public UILabel coinsx2BuyCoins;
	public UIButton noAdsBttBuyCoins;
	public UILabel noAdsBuyCoins;
	public UILabel[] buyCoinsPrice, buyCoinsAmount, buyBillsPrice, buyBillsAmount;
	public GameObject[] buyCoinsButtons, buyBillsButtons;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Missions Panel", order=1)]
	public UIButton changeLanguage;
	public UILabel language;
	public GameObject missionLanguage, missionTestButton;
	public UIButton[] buyMissionButtons;
	public UISprite[] buyMissionIconsMM;
	public UILabel[] buyMissionPrices;
	public UILabel[] buyMissionLabelsMM;
    public UISlider progressBarMissionsMM;
    public UILabel progressLbMissionsMM;
	public UISprite[] greenArrowMissionsMM;
	public UISprite[] blueArrowMissionsMM;
	public UILabel[] numberArrowMissionsMM;
	public UISprite[] symbolArrowMissionsMM;
	public UILabel rewardMissionsMM;
	public UISprite backMissionMM;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Missions in Pause Panel", order=1)]
	public UILabel[] missionLabelsGP;
	public UISlider progressBarMissionsGP;
    public UILabel progressLbMissionsGP;
	public UISprite[] greenArrowMissionsGP;
	public UISprite[] blueArrowMissionsGP;
	public UILabel[] numberArrowMissionsGP;
	public UISprite[] symbolArrowMissionsGP;
	public UILabel rewardMissionsGP;
	public UISprite backMissionGP;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Reward GUI in Play Panel", order=1)]
	public UISprite missionRewardHub;
	public UISprite missionRewardTextDM;
    public UISprite missionRewardTextRS;

	public UISprite dailyMissionHub;
	public UISprite dailyMissionHubBack1;
	public UILabel dailyMissionHubText1;
	public UISprite dailyMissionHubBack2;
	public UILabel dailyMissionHubText2;
	public UISprite dailyMissionHubBack3;
	public UILabel dailyMissionHubText3;
	public UISprite dailyMissionHubBack4;
	public UILabel dailyMissionHubText4;

    /// <summary>
    /// The banner currently sliding, either missionRewardHub or dailyMissionHub; null until one of
    /// the Show*Hud methods runs.
    /// </summary>
    private UISprite showingHud;
	/// <summary>
	/// Time.time when the banner was shown; UpdateHud slides it in for 4 seconds, then slides it
	/// back out.
	/// </summary>
	private float hubTime;
	/// <summary>
	/// Resting offset (default 0) and start/exit offset 0.14; at 0.005 per frame a slide in either
	/// direction takes about 28 frames.
	/// </summary>
	private float hubMinAnchor;
	private float hubMaxAnchor = 0.14f;
	private float hubDeltaAnchor = 0.005f;

	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Reward Panel", order=1)]
	public UISprite[] dailyRewardActiveIcon;
	public UISprite[] dailyRewardInactiveIcon;
	public UILabel[] dailyRewardAmount;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Save Me Panel", order=1)]
	public UISprite saveMeCountDown;
	public UILabel saveMeCountDownText;
	public UILabel saveMeTotalBills;
	public UILabel saveMeCostBills;
	public UILabel saveMeHighscore;
	public UIButton saveMeVideo;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Count Down and Go Animations", order=1)]
	public GameObject countDownAnim;
	public GameObject goAnim;
	
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Cross Promotion", order=1)]
	public UISprite crossPromotion;
    public UITexture iconCrossPromotionUp;
    public UITexture iconCrossPromotionDown;
    List<Texture2D> iconsCrossPromotion = new List<Texture2D>();
    List<string> urlsCrossPromotion = new List<string>();
    List<string> namesCrossPromotion = new List<string>();

	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Daily Mission", order=1)]
	public List<GameObject> backgrounds = new List<GameObject>();
	public UISprite[] getRewardIcon;
	public Color32 colorDMTextEnable, colorDMTextDisable;
	public Color32 colorDMBackEnable, colorDMBackDisable;
	public UILabel symbolDMLabel1, symbolDMLabel2, symbolDMLabel3, symbolDMLabel4;
	public UISprite symbolDMBack1, symbolDMBack2, symbolDMBack3, symbolDMBack4;
	public UILabel messageDM, timeDM;
	public UISprite rewardDMicon;
    public UILabel rewardDMlb;
	public UIButton rewardDMbtt;
	public UISprite rewardDMbttIcon;
    public UILabel rewardDMbttText;

	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Android Modifications", order=1)]
	public GameObject restoreButton;
	public GameObject rateUsButton;
	public GameObject leaderboardButton;
	public GameObject soundButton;
	public List<GameObject> fogsU = new List<GameObject>();
	public List<GameObject> fogsD = new List<GameObject>();
    public GameObject bgPanelMissions;
    public GameObject bgPanelRewards;
    public GameObject bgPanelPause;
    public GameObject coinBarDailyRewards;
	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Test Button", order=1)]
    public List<GameObject> playGUI = new List<GameObject>();

	[Space(10.0f, order=0), Space(10.0f, order = 2), Header("Bridge", order=1)]
	public AlleTro.Bridge bridge; 
	
	/// <summary>
	/// The panel hidden by OpenCoinsAndBills, which CloseCoinsAndBills reactivates.
	/// </summary>
	private GameObject previousPanel;
	public bool replayWithShop = true;
	
	/// <summary>
	/// Box-screen progress: boxOpened is set on the first tap, boxItemsGiven after boxOpenWaitItem
	/// seconds, and boxEnded when the open animation stops; OpenBoxScreen and CloseBoxScreen reset
	/// them.
	/// </summary>
	private bool boxOpened, boxEnded, boxItemsGiven;
	/// <summary>
	/// Each sound is played at most once per opening.
	/// </summary>
	private bool boxOpenSoundDone, boxOpenSoundItemDone;
	private float boxOpenTime;
	/// <summary>
	/// Delays in seconds measured from boxOpenTime: the prize appears at 1.0, the open sound plays
	/// at 0.5 and the reward sound at 1.85.
	/// </summary>
	private float boxOpenWaitItem = 1.0f, boxOpenWaitSound = 0.5f, boxOpenWaitSoundItem = 1.85f;
	
	/// <summary>
	/// At most one queued popup text; a later ScoreAdd during an active popup overwrites it.
	/// </summary>
	string scoreAddNextText = string.Empty;
	
	/// <summary>
	/// ScoreAdd popup timing: scoreAddTime is its start, scCountDown its total life in seconds, and
	/// incAlpha the alpha removed per frame once fading begins.
	/// </summary>
	private float scoreAddTime;
	private bool scoreAdding;
	/// <summary>
	/// Start-up anchor y and gradient alphas, restored every time a new popup begins.
	/// </summary>
	private float scoreAddIniY;
	private float scoreAddAlphaTop;
    private float scoreAddAlphaBottom;
	private float scCountDown;
	private float incAlpha;
	
	/// <summary>
	/// Time.time of the last white/yellow toggle of the multiplier label.
	/// </summary>
	private float x2ColorTime;
	
	/// <summary>
	/// Rate at which Play's final camera lerp parameter grows; it starts at 0.1 and decays each
	/// frame.
	/// </summary>
	private float speedCamAnimMid;
	
	/// <summary>
	/// Base camera target for the end of the intro; Play shifts it along z according to the
	/// selected car.
	/// </summary>
	private Vector3 posCamAnimMid = new Vector3(0.0f, 5.0f, -2.0f);
	private Vector3 rotCamAnimMid = new Vector3(30.0f, 360.0f, 0.0f);
	
	/// <summary>
	/// Car whose audio source is muted during countdowns; set in Play, or filled lazily from the
	/// selected player.
	/// </summary>
	private GameObject currentPlayer;
	
	[HideInInspector]
	public bool noMusicyesSound;
	
	/// <summary>
	/// Each enable flag turns true on the first frame its power-up is seen active, and the paired
	/// time keeps that first remaining duration as the denominator of the bar fill.
	/// </summary>
	private bool nitroEnable;
	private float nitroTime;
	private bool magnetEnable;
	private float magnetTime;
	private bool multScoreEnable;
	private float multScoreTime;
	private bool impulseEnable;
	private float impulseTime;
	private bool shieldEnable;
	private float shieldTime;
	
	/// <summary>
	/// Assigned in Awake; other components reach the controller through it.
	/// </summary>
	public static GUIControllerGP instance;
	
	void Awake() {
		instance = this;
		
		// Applied on every platform at start-up, before any panel is shown.
		EnableAndroidGUI();
		
		missionLanguage.SetActive(false);
		missionTestButton.SetActive(false);

		// Every panel is switched on here; Unity only runs Awake and Start on active objects, and
		// WaitLoading later hides them through HideGui.
		panelLoad.SetActive(true);
		panelInicio.SetActive(true);
		highScoreIniGO.SetActive(true);
		panelTienda.SetActive(true);
		panelOptions.SetActive(true);
		panelMissions.SetActive(true);
        panelDailyReward.SetActive(true);
        panelCoinsAndBills.SetActive(true);
        panelDailyMission.SetActive(true);
		panelSaveMe.SetActive(true);
		panelPause.SetActive(true);
		panelScore.SetActive(true);
		panelPlay.SetActive(true);
        panelBox.SetActive(true);
		
		// Both animations start hidden; IsCountDownEnabled reads countDownAnim's active state.
		countDownAnim.SetActive(false);
		goAnim.SetActive(false);
	}

	// Use this for initialization
	void Start () {
		// Both 3D views stay off until the score screen or the box screen needs them.
		cameraScore.SetActive(false);
		cameraItemBox.SetActive(false);
		
		SetTotalCoins(GameData.LoadCoin());
		SetTotalBills(GameData.LoadBill());
        // highScore's designer colour is kept so End can switch between it and newHighScoreColor.
        defHighScoreColor = highScore.color;
				
		// The amount labels are index-matched with ShopCharacter's arrays, which must be at least
		// as long as the label arrays.
		freeCoins.text = "" + ShopCharacter.instance.freeCoins;
		for (int i = 0; i < buyCoinsAmount.Length; i++) {
			buyCoinsAmount[i].text = "" + ShopCharacter.instance.buyCoinsAmount[i];
		}
		for (int i = 0; i < buyBillsAmount.Length; i++) {
			buyBillsAmount[i].text = "" + ShopCharacter.instance.buyBillsAmount[i];
		}
		
		// Packs already owned show textPurchased in grey on both the shop and the coins panel;
		// others show textBuy until store prices arrive.
		if (GameData.LoadCoinsx2()) {
			coinsx2Shop.text = coinsx2BuyCoins.text = textPurchased;
			coinsx2Shop.color = coinsx2BuyCoins.color = Color.gray;
		} else {
			coinsx2Shop.text = coinsx2BuyCoins.text = textBuy;
		}
		
		if (GameData.LoadNoAds()) {
			noAdsShop.text = noAdsBuyCoins.text = textPurchased;
			noAdsShop.color = noAdsBuyCoins.color = Color.gray;
		} else {
			noAdsShop.text = noAdsBuyCoins.text = textBuy;
		}
		
		// Pack prices start as textBuy; OpenCoinsAndBills replaces them with localized store
		// prices when the store is ready.
		for (int i = 0; i < buyCoinsPrice.Length; i++) {
			buyCoinsPrice[i].text = textBuy;
		}
		
		for (int i = 0; i < buyBillsPrice.Length; i++) {
			buyBillsPrice[i].text = textBuy;
		}
		
		// Turns on every level bar first; UpdateUpgradeBars later leaves only the current level's
		// bar visible.
		InitBars();
		
		// The popup's resting position and alphas are taken from the scene so ScoreAdd can reset
		// to them after each fade.
		scoreAddIniY = scoreAdd.GetComponent<UIAnchor>().relativeOffset.y;
		scoreAddAlphaTop = scoreAdd.gradientTop.a;
		scoreAddAlphaBottom = scoreAdd.gradientBottom.a;
		
		nitroPriceX = nitroPrice.GetComponent<UIAnchor>().relativeOffset.x;
        magnetPriceX = magnetPrice.GetComponent<UIAnchor>().relativeOffset.x;
        multScorePriceX = multScorePrice.GetComponent<UIAnchor>().relativeOffset.x;

        nitroPriceColor = nitroPrice.color;
        magnetPriceColor = magnetPrice.color;
        multScorePriceColor = multScorePrice.color;

		// Both coroutines run side by side; loading opens the start screen, while cross promotion
		// shows its icons whenever they arrive.
		StartCoroutine(WaitLoading());
        StartCoroutine(DownloadCrossPromotion());
	}
	
	public void StartPlaying() {
		panelPlay.SetActive(true);
        missionRewardHub.gameObject.SetActive(false);
        dailyMissionHub.gameObject.SetActive(false);
		
		// The pause button stays disabled through Play's intro and is re-enabled once the intro
		// finishes.
		DisablePauseBtt();
		
		// Shows the multiplier label only if a mission reward or a full multiply is already in
		// effect.
		ShowScoreReward();
		HideHud();
		
		GameController.instace.TutorialHide();
		scoreAdd.gameObject.SetActive(false);
		
		singleUseItem1.gameObject.SetActive(false);
		singleUseItem2.gameObject.SetActive(false);
		singleUseItem3.gameObject.SetActive(false);		

		// All three power-up slots start hidden so new bars always begin in an empty set.
		HideItemBar(itemBar1.transform, itemIcon1, itemNumber1);
		HideItemBar(itemBar2.transform, itemIcon2, itemNumber2);
		HideItemBar(itemBar3.transform, itemIcon3, itemNumber3);

		panelLoad.SetActive(false);
		panelInicio.SetActive(false);
		panelTienda.SetActive(false);
		panelSaveMe.SetActive(false);
		panelPause.SetActive(false);
		panelScore.SetActive(false);
		panelCoinsAndBills.SetActive(false);
		panelOptions.SetActive(false);
        panelDailyMission.SetActive(false);
        panelMissions.SetActive(false);
        panelBox.SetActive(false);
        panelDailyReward.SetActive(false);
		
		// Race counters start at zero; Update overwrites them from GameAttribute on each frame of
		// play.
		score.text = "" + 0;
		coins.text = "" + 0;
		bills.text = "" + 0;
	    // Lets the daily mission expire or roll over before the race begins.
	    DailyMission.instance.CheckTimeDailyMission();
	}
	
	public void EnableAndroidGUI(){
		restoreButton.SetActive(false);
		bgPanelRewards.SetActive(false);
        bgPanelMissions.SetActive(false);
        bgPanelPause.SetActive(false);
        coinBarDailyRewards.SetActive(true);

		// Each call adds a new UIStretch to every background, stretching it to 101% of the width
		// on both axes and keeping it active after the first frame.
		foreach (GameObject g in backgrounds) {
			UIStretch b = g.AddComponent<UIStretch>();
			b.style = UIStretch.Style.Both;
            b.relativeSize = new Vector2(1.01f, 1.0f);
			b.runOnlyOnce = false;
			g.GetComponent<UITexture>().alpha = 255.0f;
		}

		// Top fogs are widened to 101% and pushed up by 0.01; the bottom fogs below get the same
		// width and are pushed down by 0.01.
		foreach (GameObject g in fogsU) {
			UIStretch s = g.GetComponent<UIStretch>();
			s.relativeSize.x = 1.01f;
			UIAnchor an = g.GetComponent<UIAnchor>();
			an.relativeOffset.y = 0.01f;
		}

		foreach (GameObject g in fogsD) {
			UIStretch s = g.GetComponent<UIStretch>();
			s.relativeSize.x = 1.01f;
			UIAnchor an = g.GetComponent<UIAnchor>();
			an.relativeOffset.y = -0.01f;
		}

		// Stacks the three buttons 0.17 apart around the centre, with the restore button hidden.
		soundButton.GetComponent<UIAnchor>().relativeOffset = new Vector2(0f, 0.17f);
		leaderboardButton.GetComponent<UIAnchor>().relativeOffset = new Vector2(0, 0f);
		rateUsButton.GetComponent<UIAnchor>().relativeOffset = new Vector2(0, -0.17f);
	}

	/// <summary>
	/// Shows the restore button and panel backgrounds, sets the fog widths and offsets back to 1
	/// and 0, and spaces the buttons from 0.25 down to -0.05.
	/// </summary>
	public void EnableiOSGUI(){
		restoreButton.SetActive(true);
		bgPanelRewards.SetActive(true);
        bgPanelMissions.SetActive(true);
        bgPanelPause.SetActive(true);
		
		foreach (GameObject g in fogsU) {
			UIStretch s = g.GetComponent<UIStretch>();
			s.relativeSize.x = 1f;
			UIAnchor an = g.GetComponent<UIAnchor>();
			an.relativeOffset.y = 0f;
		}

		foreach (GameObject g in fogsD) {
			UIStretch s = g.GetComponent<UIStretch>();
			s.relativeSize.x = 1f;
			UIAnchor an = g.GetComponent<UIAnchor>();
			an.relativeOffset.y = 0f;
		}
		
		soundButton.GetComponent<UIAnchor>().relativeOffset = new Vector2(0f, 0.25f);
		leaderboardButton.GetComponent<UIAnchor>().relativeOffset = new Vector2(0, 0.1f);
		rateUsButton.GetComponent<UIAnchor>().relativeOffset = new Vector2(0, -0.05f);
	}

	public void changePlayGUI(){
		// The first object's state decides for the whole list, so mixed states end up uniform; the
		// list must not be empty.
		if (playGUI[0].activeSelf) {
			foreach (GameObject g in playGUI) {
				g.SetActive(false);
			}
		} else {
			foreach (GameObject g in playGUI) {
				g.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Besides enabling the button, every child sprite is tinted with the button's default colour
	/// so the icon matches its state.
	/// </summary>
	public void EnablePauseBtt() {
		pauseBtt.isEnabled = true;
		foreach (UISprite u in pauseBtt.GetComponentsInChildren<UISprite>()) {
			u.color = pauseBtt.defaultColor;
		}
	}
	
	/// <summary>
	/// Mirror of EnablePauseBtt: every child sprite takes the disabled colour.
	/// </summary>
	public void DisablePauseBtt() {
		pauseBtt.isEnabled = false;
		foreach (UISprite u in pauseBtt.GetComponentsInChildren<UISprite>()) {
			u.color = pauseBtt.disabledColor;
		}
	}
	
	public void StopPlaying() {
		// A countdown still showing is stopped first so its sound and animation do not outlive the
		// race.
		if (IsCountDownEnabled()) {
			AbortCountDown();
		}
		SoundManager.instance.StopScore();
		ShopCharacter.instance.Init();
	}

	// Update is called once per frame
	void Update () {
		// Race labels, bars, popups and timers only update during play; the box screen and the
		// daily mission timer below update on every frame.
		if (GameController.instace.IsPlaying()) {
			// Distance is truncated to an int for display, so 123.9 shows as 123.
			score.text = "" + ((int)GameAttribute.gameAttribute.distance);
			coins.text = "" + (GameAttribute.gameAttribute.coin);
			bills.text = "" + (GameAttribute.gameAttribute.bill);
			
			UpdateNitro();
			UpdateMagnet();
			UpdateMultScore();
			UpdateImpulse();
			UpdateShield();
			UpdateScoreX2();
			UpdateHud();
			
			UpdateSingleUseItems();
			WaitForResume();
			WaitForScoreAdd();
			
			// While paused, the single-use start time moves forward by each frame's deltaTime, so
			// the hide deadline moves out by the same amount.
			if (GameAttribute.gameAttribute.pause) {
				singleUseItemsShowTime += Time.deltaTime;
			}
		}
		
		UpdateBoxScreen();
        UpdateDailyMissionCounter();
	}
	
	IEnumerator WaitLoading() {
		// If PatternSystem has not been created yet, waits one frame before the polling loop uses
		// it.
		if (PatternSystem.instance == null) {
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			} else {
				yield return 0;
			}
		}
		while (!PatternSystem.instance.GetLoadingComplete()) {
			// Example: a loading percentage of 45 sets the bar to 0.45.
			loadingBar.value = PatternSystem.instance.GetLoadingPercent() / 100.0f;
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			} else {
				yield return 0;
			}
		}
		// After loading, the language label, high score and start screen are set up, and every
		// other panel is hidden.
		instance.language.text = I2.Loc.LocalizationManager.CurrentLanguage;
		SetHighScore(GameData.LoadHighScore());
		HideGui();
		ShowGuiMM(true);
	}

    IEnumerator DownloadCrossPromotion() {
        // Icons are hidden and all lists cleared so nothing from an earlier run is shown while
        // this one loads.
        HideCrossPromotion();
        iconsCrossPromotion.Clear();
        urlsCrossPromotion.Clear();
		namesCrossPromotion.Clear();
        // Goes online when either cached icon file is missing or ValidTimeCrossPromotion says the
        // cache has expired; otherwise it shows the icons stored on disk.
        if (!File.Exists(Path.Combine(Application.persistentDataPath, "iconUp.png"))
            || !File.Exists(Path.Combine(Application.persistentDataPath, "iconDown.png"))
            || ValidTimeCrossPromotion(GameData.LoadTimeCrossPromotion())) {
            // Asks Parse for rows of the CrossAndroid class whose show field is "yes", sorted by
            // their order field.
            ParseQuery<ParseObject> query = ParseObject.GetQuery(crossParse).WhereEqualTo("show","yes").OrderBy("order");
            var task = query.FindAsync();
            while (!task.IsCompleted) yield return null;
            IEnumerable<ParseObject> results = null;
            // A failed query throws when its Result is read; the catch leaves results null, so no
            // icons are shown and nothing is cached.
            try {
                results = task.Result;
            } catch (System.Exception) {
            
            }
            if (results != null) {
                foreach (ParseObject po in results) {
                    urlsCrossPromotion.Add(po.Get<string>("url"));
					namesCrossPromotion.Add(po.Get<string>("title"));
					// Every row overwrites the saved check interval, so the value from the last
					// row is the one that stays.
					GameData.SaveCheckTimeCrossPromotion(po.Get<float>("time"));
                    ParseFile parseFile = po.Get<ParseFile>("icon");
                    // Each icon is downloaded in turn; the yield waits until that download has
                    // finished.
                    var webResource = new WWW(parseFile.Url.ToString());
                    yield return webResource;
                    if (webResource.texture != null) {
                        iconsCrossPromotion.Add(webResource.texture);
                    }
                }
                // Only exactly two icons are shown, written to disk and saved with their urls,
                // names and a fresh timestamp that restarts the cache expiry; any other count
                // leaves the icons hidden and nothing stored.
                if (iconsCrossPromotion.Count == 2) {
                    iconCrossPromotionUp.mainTexture = iconsCrossPromotion[0];
                    iconCrossPromotionDown.mainTexture = iconsCrossPromotion[1];
                    ShowCrossPromotion();
                    SaveTextureInDisk(iconsCrossPromotion[0], 0);
                    SaveTextureInDisk(iconsCrossPromotion[1], 1);
                	GameData.SaveUrlIconUpCrossPromotion(urlsCrossPromotion[0]);
					GameData.SaveUrlIconDownCrossPromotion(urlsCrossPromotion[1]);
					GameData.SaveNameIconUpCrossPromotion(namesCrossPromotion[0]);
					GameData.SaveNameIconDownCrossPromotion(namesCrossPromotion[1]);
					GameData.SaveTimeCrossPromotion();
                }
            }

        } else {
            // Cached branch: both PNG files are loaded back from persistent storage.
            iconCrossPromotionUp.mainTexture = ReadTextureFromDisk(0);
            iconCrossPromotionDown.mainTexture = ReadTextureFromDisk(1);
            ShowCrossPromotion();
        }

    }

	/// <summary>
	/// HideGuiMM covers the menu and side panels and HideGuiGP the race panels; the loading panel
	/// is handled by ShowGuiMM.
	/// </summary>
	public void HideGui() {
		HideGuiMM();
		HideGuiGP();
	}
	
	public void HideGuiMM() {
		panelInicio.SetActive(false);
		panelTienda.SetActive(false);
		panelCoinsAndBills.SetActive(false);
		panelOptions.SetActive(false);
        panelMissions.SetActive(false);
        panelDailyMission.SetActive(false);
        panelBox.SetActive(false);
        panelDailyReward.SetActive(false);
	}
	
	public void HideGuiGP() {
		panelPlay.SetActive(false);
		panelSaveMe.SetActive(false);
		panelPause.SetActive(false);
		panelScore.SetActive(false);
	}
    public void HideCrossPromotion(){
        crossPromotion.enabled = false;
        iconCrossPromotionUp.enabled = false;
        iconCrossPromotionDown.enabled = false;
    }

    public void ShowCrossPromotion() {
        crossPromotion.enabled = true;
        iconCrossPromotionUp.enabled = true;
        iconCrossPromotionDown.enabled = true;
    }
	
	public void ShowGui() {
		ShowGuiMM(true);
		ShowGuiGP();
	}
	
	/// <summary>
	/// Always hides the loading panel; the flag chooses the start panel (true) or the shop (false).
	/// </summary>
	public void ShowGuiMM(bool showInitPanel) {
		panelLoad.SetActive(false);
		InitialScreen(showInitPanel);
	}
	
	/// <summary>
	/// Turns on the race panels with save-me off; callers hide whichever ones they do not need.
	/// </summary>
	public void ShowGuiGP() {
		panelPlay.SetActive(true);
		panelSaveMe.SetActive(false);
		panelPause.SetActive(true);
		panelScore.SetActive(true);
	}

	public void EnableFreeCoinsBtt() {
		freeCoinsBtt.isEnabled = true;
	}

	public void DisableFreeCoinsBtt() {
		freeCoinsBtt.isEnabled = false;
	}

	public void ShopScreen() {
		// The shop always opens on the upgrade tab.
		ShowUpgradeItemsShop();
		
		panelInicio.SetActive(false);
		panelTienda.SetActive(true);
		panelCoinsAndBills.SetActive(false);
        panelDailyMission.SetActive(false);
        panelOptions.SetActive(false);
        panelMissions.SetActive(false);
        panelBox.SetActive(false);
        panelDailyReward.SetActive(false);

        UpdateDailyMissionRewardAlert();
		// The cost coroutine runs on ShopCharacter's own MonoBehaviour, so its lifetime is tied to
		// that object.
		ShopCharacter.instance.StartCoroutine(ShopCharacter.instance.SetUpgradeItemsCost());
		
		// Owned packs have their buttons disabled and their text greyed.
		if (GameController.instace.coinsx2) {
			coinsx2BttShop.isEnabled = false;
			coinsx2Shop.color = Color.gray;
		}
		
		if (GameController.instace.noAds) {
			noAdsBttShop.isEnabled = false;
			noAdsShop.color = Color.gray;
		}
		
		// Store prices are only requested on Android and iPhone; when the store is not loaded or
		// not connected, loadStore is asked for and the labels keep their current text until a
		// later visit.
		if (Application.platform == RuntimePlatform.Android
		    || Application.platform == RuntimePlatform.IPhonePlayer) {
			if (AlleTro.Bridge.IsStoreLoaded && AlleTro.Bridge.IsConnected) {
				if (!GameController.instace.coinsx2) {
					coinsx2Shop.text = AlleTro.Bridge.getProductLocalizedPrice(ShopCharacter.instance.coinsx2PackID);
				}
				
				if (!GameController.instace.noAds) {
					noAdsShop.text = AlleTro.Bridge.getProductLocalizedPrice(ShopCharacter.instance.noAdsPackID);
				}
			} else {
				AlleTro.Bridge.loadStore();
			}
		}
	}
	
	public void InitialScreen(bool showInitPanel) {
		if (showInitPanel) {
			// Player prices are reset before the start panel appears so the car selector shows
			// current store prices.
			SetPlayerPrices();
			panelInicio.SetActive(true);
			panelTienda.SetActive(false);
            UpdateDailyMissionRewardAlert();
            panelCoinsAndBills.SetActive(false);
			panelOptions.SetActive(false);
            panelMissions.SetActive(false);
            panelDailyMission.SetActive(false);
            // May open the daily reward panel on top of the start panel.
            OpenDailyReward();		
			SetHighScore(GameData.LoadHighScore());
		} else {
			ShopScreen();
		}
	}
	
	public bool IsInitialScreen() {
		return panelInicio.activeSelf;
	}
	
	public bool IsShopScreen() {
		return panelTienda.activeSelf;
	}
	
	public bool IsSaveMeScreen() {
		return panelSaveMe.activeSelf;
	}
	
	public void SetCarTitle(string title) {
	}
	
	public void SetNitroCost(int amount, ShopCharacter.PriceType priceType) {
		// Maxed state: when the saved level for the selected character equals the number of nitro
		// levels, the button is disabled, the label shows "---" centred at offset 0, and both
		// currency icons are hidden.
		if (GameData.LoadNitroLevel(ShopCharacter.instance.GetIndexSelect()) == ShopCharacter.instance.nitroLevels.Length) {
			nitroPrice.transform.parent.GetComponent<UIButton>().isEnabled = false;
			nitroPrice.text = "---";
			nitroPrice.GetComponent<UIAnchor>().relativeOffset.x = 0f;
			nitroPrice.color = Color.grey;
			nitroCoinPrice.gameObject.SetActive(false);
			nitroBillPrice.gameObject.SetActive(false);
		} else {
			nitroPrice.transform.parent.GetComponent<UIButton>().isEnabled = true;
			nitroPrice.text = "" + amount;
			// Restores the offset and colour captured in Start, undoing a previous maxed display.
			nitroPrice.GetComponent<UIAnchor>().relativeOffset.x = nitroPriceX;
	        nitroPrice.color = nitroPriceColor;
			// The icon follows the price type; any other type leaves both icons as they were.
			if (priceType == ShopCharacter.PriceType.Coin) {
				nitroCoinPrice.gameObject.SetActive(true);
				nitroBillPrice.gameObject.SetActive(false);
			} else if (priceType == ShopCharacter.PriceType.Bill) {
				nitroCoinPrice.gameObject.SetActive(false);
				nitroBillPrice.gameObject.SetActive(true);
			}
		}
	}
	
	public void SetMagnetCost(int amount, ShopCharacter.PriceType priceType) {
		// Same rules as SetNitroCost, with the saved magnet level compared to the number of magnet
		// levels.
		if (GameData.LoadMagnetLevel(ShopCharacter.instance.GetIndexSelect()) == ShopCharacter.instance.magnetLevels.Length) {
			magnetPrice.transform.parent.GetComponent<UIButton>().isEnabled = false;
			magnetPrice.text = "---";
			magnetPrice.GetComponent<UIAnchor>().relativeOffset.x = 0f;
			magnetPrice.color = Color.grey;
			magnetCoinPrice.gameObject.SetActive(false);
			magnetBillPrice.gameObject.SetActive(false);
		} else {
			magnetPrice.transform.parent.GetComponent<UIButton>().isEnabled = true;
			magnetPrice.text = "" + amount;
			magnetPrice.GetComponent<UIAnchor>().relativeOffset.x = magnetPriceX;
	        magnetPrice.color = magnetPriceColor;
			if (priceType == ShopCharacter.PriceType.Coin) {
				magnetCoinPrice.gameObject.SetActive(true);
				magnetBillPrice.gameObject.SetActive(false);
			} else if (priceType == ShopCharacter.PriceType.Bill) {
				magnetCoinPrice.gameObject.SetActive(false);
				magnetBillPrice.gameObject.SetActive(true);
			}
		}
	}
	
	public void SetMultScoreCost(int amount, ShopCharacter.PriceType priceType) {
		// Same rules as SetNitroCost, with the saved multiplier level compared to the number of
		// multiplier levels.
		if (GameData.LoadMultScoreLevel(ShopCharacter.instance.GetIndexSelect()) == ShopCharacter.instance.multScoreLevels.Length) {
			multScorePrice.transform.parent.GetComponent<UIButton>().isEnabled = false;
			multScorePrice.text = "---";
			multScorePrice.GetComponent<UIAnchor>().relativeOffset.x = 0f;
			multScorePrice.color = Color.grey;
			multScoreCoinPrice.gameObject.SetActive(false);
			multScoreBillPrice.gameObject.SetActive(false);
		} else {
			multScorePrice.transform.parent.GetComponent<UIButton>().isEnabled = true;
			multScorePrice.text = "" + amount;
			multScorePrice.GetComponent<UIAnchor>().relativeOffset.x = multScorePriceX;
	        multScorePrice.color = multScorePriceColor;
			if (priceType == ShopCharacter.PriceType.Coin) {
				multScoreCoinPrice.gameObject.SetActive(true);
				multScoreBillPrice.gameObject.SetActive(false);
			} else if (priceType == ShopCharacter.PriceType.Bill) {
				multScoreCoinPrice.gameObject.SetActive(false);
				multScoreBillPrice.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Single-use items have no maximum, so the button is always enabled; only the currency icon
	/// changes.
	/// </summary>
	public void SetBoxCost(int amount, ShopCharacter.PriceType priceType) {
		boxPrice.transform.parent.GetComponent<UIButton>().isEnabled = true;
		boxPrice.text = "" + amount;
		if (priceType == ShopCharacter.PriceType.Coin) {
			boxCoinPrice.gameObject.SetActive(true);
			boxBillPrice.gameObject.SetActive(false);
		} else if (priceType == ShopCharacter.PriceType.Bill) {
			boxCoinPrice.gameObject.SetActive(false);
			boxBillPrice.gameObject.SetActive(true);
		}
	}

	public void SetImpulseCost(int amount, ShopCharacter.PriceType priceType) {
		impulsePrice.transform.parent.GetComponent<UIButton>().isEnabled = true;
		impulsePrice.text = "" + amount;
		if (priceType == ShopCharacter.PriceType.Coin) {
			impulseCoinPrice.gameObject.SetActive(true);
			impulseBillPrice.gameObject.SetActive(false);
		} else if (priceType == ShopCharacter.PriceType.Bill) {
			impulseCoinPrice.gameObject.SetActive(false);
			impulseBillPrice.gameObject.SetActive(true);
		}
	}

	public void SetShieldCost(int amount, ShopCharacter.PriceType priceType) {
		shieldPrice.transform.parent.GetComponent<UIButton>().isEnabled = true;
		shieldPrice.text = "" + amount;
		if (priceType == ShopCharacter.PriceType.Coin) {
			shieldCoinPrice.gameObject.SetActive(true);
			shieldBillPrice.gameObject.SetActive(false);
		} else if (priceType == ShopCharacter.PriceType.Bill) {
			shieldCoinPrice.gameObject.SetActive(false);
			shieldBillPrice.gameObject.SetActive(true);
		}
	}
	
	public void SetFullMultiplyCost(int amount, ShopCharacter.PriceType priceType) {
		fullMultiplyPrice.transform.parent.GetComponent<UIButton>().isEnabled = true;
		fullMultiplyPrice.text = "" + amount;
		if (priceType == ShopCharacter.PriceType.Coin) {
			fullMultiplyCoinPrice.gameObject.SetActive(true);
			fullMultiplyBillPrice.gameObject.SetActive(false);
		} else if (priceType == ShopCharacter.PriceType.Bill) {
			fullMultiplyCoinPrice.gameObject.SetActive(false);
			fullMultiplyBillPrice.gameObject.SetActive(true);
		}
	}
	
	public void SetImpulseAmount(int amount) {
		impulseAmount.text = "" + amount;
	}
	
	public void SetShieldAmount(int amount) {
		shieldAmount.text = "" + amount;
	}
	
	public void SetFullMultiplyAmount(int amount) {
		fullMultiplyAmount.text = "" + amount;
	}
	
	/// <summary>
	/// The text goes into both labels; the Euros type shows only carRealPrice and hides the coin
	/// and bill sprites.
	/// </summary>
	public void SetCarCost(string price, ShopCharacter.PriceType priceType) {
        carRealPrice.text = price;
		carPrice.text = price;
		if (priceType == ShopCharacter.PriceType.Coin) {
			carPrice.gameObject.SetActive(true);
			carCoinPrice.gameObject.SetActive(true);
			carBillPrice.gameObject.SetActive(false);
            carRealPrice.gameObject.SetActive(false);
		} else if (priceType == ShopCharacter.PriceType.Bill) {
			carPrice.gameObject.SetActive(true);
			carCoinPrice.gameObject.SetActive(false);
			carBillPrice.gameObject.SetActive(true);
            carRealPrice.gameObject.SetActive(false);
		} else if (priceType == ShopCharacter.PriceType.Euros) {
			carCoinPrice.gameObject.SetActive(false);
			carBillPrice.gameObject.SetActive(false);
            carPrice.gameObject.SetActive(false);
            carRealPrice.gameObject.SetActive(true);
		}
	}

	private void SetPlayerPrices() {
		// Fixed indexes 0 to 3, so ShopCharacter must hold at least four players.
		ShopCharacter.instance.players[0].priceText = "" + ShopCharacter.instance.players[0].price;
		ShopCharacter.instance.players[1].priceText = "" + ShopCharacter.instance.players[1].price;
		ShopCharacter.instance.players[2].priceText = "" + ShopCharacter.instance.players[2].price;
		ShopCharacter.instance.players[3].priceText = "" + ShopCharacter.instance.players[3].price;
		
		if (Application.platform == RuntimePlatform.Android
		    || Application.platform == RuntimePlatform.IPhonePlayer) {
			// With a ready store, players 2 and 3 show localized store prices; otherwise their
			// price is set to -1 and their text to textBuy.
			if (AlleTro.Bridge.IsStoreLoaded && AlleTro.Bridge.IsConnected) {
				ShopCharacter.instance.players[2].priceText = AlleTro.Bridge.getProductLocalizedPrice(ShopCharacter.instance.player3PackID);
				ShopCharacter.instance.players[3].priceText = AlleTro.Bridge.getProductLocalizedPrice(ShopCharacter.instance.player4PackID);
			} else {
				AlleTro.Bridge.loadStore();
				ShopCharacter.instance.players[2].price = -1;
				ShopCharacter.instance.players[3].price = -1;
				ShopCharacter.instance.players[2].priceText = GUIControllerGP.textBuy;
				ShopCharacter.instance.players[3].priceText = GUIControllerGP.textBuy;
			}
		} else {	// If its on editor so remove all chances to buy (since store just works on mobile devices)
			ShopCharacter.instance.players[2].price = -1;
			ShopCharacter.instance.players[3].price = -1;
			ShopCharacter.instance.players[2].priceText = GUIControllerGP.textBuy;
			ShopCharacter.instance.players[3].priceText = GUIControllerGP.textBuy;
		}
	}
	
	public void ShowCarCost(bool show) {
		// Toggles the whole buy-car widget, price and icons included.
		buyCar.gameObject.SetActive(show);
	}
	
	public void ShowUpgradeItemsShop() {
		nitroShop.gameObject.SetActive(true);
		magnetShop.gameObject.SetActive(true);
		multScoreShop.gameObject.SetActive(true);
		boxShop.gameObject.SetActive(false);
		impulseShop.gameObject.SetActive(false);
		shieldShop.gameObject.SetActive(false);
		fullMultiplyShop.gameObject.SetActive(false);
		
		// The selected tab is greyed and the other shown in white; UpdateColor(true) applies the
		// new colours at once.
		showUpgradeItemsBtt.defaultColor = Color.gray;
		showUpgradeItemsBtt.hover = Color.gray;
		showUpgradeItemsBtt.UpdateColor(true);
		showUpgradeItemsIcon.color = Color.gray;
		showUpgradeItemsText.color = Color.gray;
		showSingleItemsBtt.defaultColor = Color.white;
		showSingleItemsBtt.hover = Color.white;
		showSingleItemsBtt.UpdateColor(true);
		showSingleItemsIcon.color = Color.white;
		showSingleItemsText.color = Color.white;
	}
	
	public void ShowSingleUseItemsShop() {
		nitroShop.gameObject.SetActive(false);
		magnetShop.gameObject.SetActive(false);
		multScoreShop.gameObject.SetActive(false);
		boxShop.gameObject.SetActive(true);
		impulseShop.gameObject.SetActive(true);
		shieldShop.gameObject.SetActive(true);
		fullMultiplyShop.gameObject.SetActive(true);
		
		showUpgradeItemsBtt.defaultColor = Color.white;
		showUpgradeItemsBtt.hover = Color.white;
		showUpgradeItemsBtt.UpdateColor(true);
		showUpgradeItemsIcon.color = Color.white;
		showUpgradeItemsText.color = Color.white;
		showSingleItemsBtt.defaultColor = Color.gray;
		showSingleItemsBtt.hover = Color.gray;
		showSingleItemsBtt.UpdateColor(true);
		showSingleItemsIcon.color = Color.gray;
		showSingleItemsText.color = Color.gray;
	}
	
	public void InitBars() {
		// Turns on every child under "Bars" in all six upgrade widgets, which UpdateUpgradeBars
		// later narrows down to one.
		foreach (Transform child in nitroIni.transform.Find("Bars")) {
			child.gameObject.SetActive(true);
		}
		foreach (Transform child in nitroShop.transform.Find("Bars")) {
			child.gameObject.SetActive(true);
		}
		foreach (Transform child in magnetIni.transform.Find("Bars")) {
			child.gameObject.SetActive(true);
		}
		foreach (Transform child in magnetShop.transform.Find("Bars")) {
			child.gameObject.SetActive(true);
		}
		foreach (Transform child in multScoreIni.transform.Find("Bars")) {
			child.gameObject.SetActive(true);
		}
		foreach (Transform child in multScoreShop.transform.Find("Bars")) {
			child.gameObject.SetActive(true);
		}
	}
	
	public void UpdateUpgradeBars() {
		UpdateUpgradeBars("Nitro");
		UpdateUpgradeBars("Magnet");
		UpdateUpgradeBars("MultScore");
	}
	
	public void UpdateUpgradeBars(string powerUp) {
		GameObject shopGUI = null;
		GameObject iniGUI = null;
		int level = 0;
		
		// Only "Nitro", "Magnet" and "MultScore" are handled; any other string leaves both
		// containers null and the Find below throws.
		if (powerUp == "Nitro") {
			level = GameData.LoadNitroLevel(ShopCharacter.instance.GetIndexSelect());
			shopGUI = nitroIni;
			iniGUI = nitroShop;
		} else if (powerUp == "Magnet") {
			level = GameData.LoadMagnetLevel(ShopCharacter.instance.GetIndexSelect());
			shopGUI = magnetIni;
			iniGUI = magnetShop;
		} else if (powerUp == "MultScore") {
			level = GameData.LoadMultScoreLevel(ShopCharacter.instance.GetIndexSelect());
			shopGUI = multScoreIni;
			iniGUI = multScoreShop;
		}
		
		// Bar children are named by level number and int.Parse reads that name, so every child
		// must have an integer name; for level 3 only the child named "3" stays on.
		foreach (Transform child in shopGUI.transform.Find("Bars")) {
			int num = int.Parse(child.name);
			if (num == level) {
				child.gameObject.SetActive(true);
			} else {
				child.gameObject.SetActive(false);
			}
		}
		
		foreach (Transform child in iniGUI.transform.Find("Bars")) {
			int num = int.Parse(child.name);
			if (num == level) {
				child.gameObject.SetActive(true);
			} else {
				child.gameObject.SetActive(false);
			}
		}
	}
	
	public void ShowSingleUseItems() {
		// No buttons are offered during the tutorial.
		if (!GameController.instace.IsDoingTutorial()) {
			bool showTime = false;
			// A button is shown only for an item the player owns that is not already active, or
			// when no player controller exists yet.
			if (ShopCharacter.instance.GetImpulsesOwned() > 0) {
				if (GameController.instace.GetPlayerController() == null
					|| !GameController.instace.GetPlayerController().IsImpulseActive()) {
					singleUseItemNumber1.text = "" + ShopCharacter.instance.GetImpulsesOwned();
					if (ShopCharacter.instance.GetImpulsesOwned() > 0) {
						singleUseItem1.enabled = true;
						singleUseItem1.defaultColor = Color.white;
					} else {
						singleUseItem1.enabled = false;
						singleUseItem1.defaultColor = Color.gray;
					}
					singleUseItem1.gameObject.SetActive(true);
					showTime = true;
				}
			}
			if (ShopCharacter.instance.GetShieldsOwned() > 0) {
				if (GameController.instace.GetPlayerController() == null
					|| !GameController.instace.GetPlayerController().IsShieldActive()) {
					singleUseItemNumber2.text = "" + ShopCharacter.instance.GetShieldsOwned();
					if (ShopCharacter.instance.GetShieldsOwned() > 0) {
						singleUseItem2.enabled = true;
						singleUseItem2.defaultColor = Color.white;
					} else {
						singleUseItem2.enabled = false;
						singleUseItem2.defaultColor = Color.gray;
					}
					singleUseItem2.gameObject.SetActive(true);
					showTime = true;
				}
			}
			if (ShopCharacter.instance.GetFullMultiplysOwned() > 0) {
				if (GameController.instace.GetPlayerController() == null
					|| !GameController.instace.GetPlayerController().IsFullMultiplyActive()) {
					singleUseItemNumber3.text = "" + ShopCharacter.instance.GetFullMultiplysOwned();
					if (ShopCharacter.instance.GetFullMultiplysOwned() > 0) {
						singleUseItem3.enabled = true;
						singleUseItem3.defaultColor = Color.white;
					} else {
						singleUseItem3.enabled = false;
						singleUseItem3.defaultColor = Color.gray;
					}
					singleUseItem3.gameObject.SetActive(true);
					showTime = true;
				}
			}
			// The timer only starts if at least one button was shown, and uses race time rather
			// than Time.time.
			if (showTime) {
				showingSingleUseItems = true;
				singleUseItemsShowTime = GameController.instace.raceTime;
			}
		}
	}
	
	private void HideSingleUseItems() {
		// Buttons whose item is currently active stay visible; the rest are hidden. This reads the
		// player controller without a null check, so a controller must exist.
		if (!GameController.instace.GetPlayerController().IsImpulseActive()) {
			singleUseItem1.gameObject.SetActive(false);
		}
		if (!GameController.instace.GetPlayerController().IsShieldActive()) {
			singleUseItem2.gameObject.SetActive(false);
		}
		if (!GameController.instace.GetPlayerController().IsFullMultiplyActive()) {
			singleUseItem3.gameObject.SetActive(false);
		}
		showingSingleUseItems = false;
	}
	
	private void UpdateSingleUseItems() {
		if (showingSingleUseItems) {
            // Example: buttons shown at raceTime 2 with a duration of 5 hide once raceTime passes
            // 7, or earlier once life drops to 0 during play.
            if (GameController.instace.raceTime > singleUseItemsShowTime + singleUseItemsShowDuration
                    || (GameController.instace.IsPlaying() && GameAttribute.gameAttribute.life <= 0)) {
				HideSingleUseItems();
			}
		}
	}
	
	public void UseSingleUseItem1() {
		// Refreshes the count first, then hides this button and every other button whose item is
		// not active.
		singleUseItemNumber1.text = "" + ShopCharacter.instance.GetImpulsesOwned();
		singleUseItem1.gameObject.SetActive(false);
		if (!GameController.instace.GetPlayerController().IsShieldActive()) {
			singleUseItem2.gameObject.SetActive(false);
		}
		if (!GameController.instace.GetPlayerController().IsFullMultiplyActive()) {
			singleUseItem3.gameObject.SetActive(false);
		}
		showingSingleUseItems = false;
	}
	
	public void UseSingleUseItem2() {
		// Same pattern as UseSingleUseItem1, with the shield button hidden.
		singleUseItemNumber2.text = "" + ShopCharacter.instance.GetShieldsOwned();
		if (!GameController.instace.GetPlayerController().IsImpulseActive()) {
			singleUseItem1.gameObject.SetActive(false);
		}
		singleUseItem2.gameObject.SetActive(false);
		if (!GameController.instace.GetPlayerController().IsFullMultiplyActive()) {
			singleUseItem3.gameObject.SetActive(false);
		}
		showingSingleUseItems = false;
	}
	
	public void UseSingleUseItem3() {
		// Same pattern as UseSingleUseItem1, with the full multiply button hidden.
		singleUseItemNumber3.text = "" + ShopCharacter.instance.GetFullMultiplysOwned();
		if (!GameController.instace.GetPlayerController().IsImpulseActive()) {
			singleUseItem1.gameObject.SetActive(false);
		}
		if (!GameController.instace.GetPlayerController().IsShieldActive()) {
			singleUseItem2.gameObject.SetActive(false);
		}
		singleUseItem3.gameObject.SetActive(false);
		showingSingleUseItems = false;
	}
	
	public IEnumerator Play() {
		// Hides the menus, resets the HUD and starts the shop's start animation before the
		// scripted intro.
		StartPlaying();
		ShopCharacter.instance.StartAnimation();
		
		// Movement below is a fixed amount per frame, not per second, so the intro runs faster at
		// higher frame rates.
		float delta = 0.017f;
		ShopCharacter.CharacterData[] players = ShopCharacter.instance.players;
		float totalDist = 0f;
		// First phase: 0.17 per frame, so about 59 frames to cover 10 units.
		float dist = delta * 10f;
		float camSpIni = 3.5f;
		
		while (totalDist < 10f) {
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			} else {
				yield return 0;
			}
			
			totalDist += dist;
			// Cars with a lower index move +z and cars with a higher index move -z, while the
			// selected car stays put.
			for (int i = 0; i < players.Length; i++) { //Not to reposition, but to move...
				GameObject car = players[i].player;
				if (i < ShopCharacter.instance.GetSelectedPlayer()) {
					car.transform.position += new Vector3(0f, 0f, dist);
				} else if (i > ShopCharacter.instance.GetSelectedPlayer()) {
					car.transform.position -= new Vector3(0f, 0f, dist);
				}
			}
			
			// The camera moves forward and yaws by delta × camSpIni each frame.
			CameraFollow.instace.transform.position += CameraFollow.instace.transform.forward * delta * camSpIni;
			CameraFollow.instace.transform.eulerAngles = new Vector3(CameraFollow.instace.transform.eulerAngles.x,
			                                                         CameraFollow.instace.transform.eulerAngles.y + delta * camSpIni,
			                                                         CameraFollow.instace.transform.eulerAngles.z);
			
			// After the halfway point the camera slows by 0.085 per frame.
			if (totalDist > 5f) {
				camSpIni -= delta * 5f;
			}
		}

		// Only the selected car stays active for the race.
		for (int i = 0; i < players.Length; i++) {
			GameObject car = players[i].player;
			if (i != ShopCharacter.instance.GetSelectedPlayer()) {
				car.SetActive(false);
			}
		}
		
		ShopCharacter.instance.ShowBuildingsBehind();
		ShopCharacter.instance.StartEnemyAnimation();
		
		GameObject pl = players[ShopCharacter.instance.GetSelectedPlayer()].player;
		GameObject en = ShopCharacter.instance.enemyFollow;
		
		// Second phase: the enemy advances starterSpeed × 0.017 per frame until it is within 8
		// units of the player on z.
		dist = delta * GameAttribute.gameAttribute.starterSpeed;
		float diffPos = 8f;
		
		while (Mathf.Abs(pl.transform.position.z - en.transform.position.z) > diffPos) {
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			} else {
				yield return 0;
			}
			
			en.transform.position += new Vector3(0f, 0f, dist);
			
			CameraFollow.instace.transform.position += CameraFollow.instace.transform.forward * delta * camSpIni;
			CameraFollow.instace.transform.eulerAngles = new Vector3(CameraFollow.instace.transform.eulerAngles.x,
			                                                         CameraFollow.instace.transform.eulerAngles.y + delta * camSpIni,
			                                                         CameraFollow.instace.transform.eulerAngles.z);
			// The camera slows by 0.034 per frame in this phase.
			camSpIni -= delta * 2f;
		}
		
		totalDist = 0f;
		
		float t = 0f;
		float lastPlayerIndex = 3f;
		
		ShopCharacter.instance.AnimatorRace(ShopCharacter.instance.GetSelectedPlayer(), 1f);
		
		// Shifts the camera target along z by the selected car's distance from the last slot; for
		// example, selected index 1 gives 2 × diffPosZ.
		Vector3 selecMov = new Vector3(0f, 0f, (lastPlayerIndex - ShopCharacter.instance.GetSelectedPlayer()) * ShopCharacter.instance.diffPosZ);
		Vector3 midAnim = posCamAnimMid + selecMov;
		speedCamAnimMid = 0.1f;
		
		SoundManager.instance.PlayingSound("InicioDerrape");
		currentPlayer = pl;
		EnableCurrentPlayerAudioSourceComponent();
		
		pl.GetComponent<ParticlesSystem>().EnableDerrapeInicial();
		
		// Third phase: runs until the camera is within 0.5 units of the shifted target.
		while ((CameraFollow.instace.transform.position - midAnim).magnitude > 0.5f) {
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			} else {
				yield return 0;
			}
			
			totalDist += dist;
			
			MoveScene.stop(); // To not move to the outside the background
			MoveFloor.stop();
			
			// While the gap is over 4 units, the player speeds up in proportion to how far the gap
			// has closed: a gap of 6 gives td = 0.25, a quarter of the enemy's step.
			if (Mathf.Abs(pl.transform.position.z - en.transform.position.z) > diffPos / 2f) {
				float td = (diffPos - Mathf.Abs(pl.transform.position.z - en.transform.position.z)) / diffPos;
				
				pl.transform.position += new Vector3(0f, 0f, Mathf.Lerp(0f, dist, td));
				
				CameraFollow.instace.transform.position += CameraFollow.instace.transform.forward * delta * camSpIni;
				CameraFollow.instace.transform.eulerAngles = new Vector3(CameraFollow.instace.transform.eulerAngles.x,
				                                                         CameraFollow.instace.transform.eulerAngles.y + delta * camSpIni,
				                                                         CameraFollow.instace.transform.eulerAngles.z);
				camSpIni -= delta * 1f;
			} else {
				// Once the gap is 4 or less, the player matches the enemy's step and the camera
				// eases toward the target, turning twice as fast as it moves.
				pl.transform.position += new Vector3(0f, 0f, dist);
				CameraFollow.instace.transform.position = Vector3.Lerp(CameraFollow.instace.transform.position, midAnim, t);
				CameraFollow.instace.transform.rotation = Quaternion.Lerp(CameraFollow.instace.transform.rotation, Quaternion.Euler(rotCamAnimMid), t * 2f);
				t += delta * speedCamAnimMid;
				
				// Each frame t grows by delta × speedCamAnimMid, and that speed shrinks by 0.0017
				// per frame until it is 0.001 or less, so the last part of the approach slows
				// down.
				if (speedCamAnimMid > 0.001f) {
					speedCamAnimMid -= delta / 10f;
				}
			}
			
			// The enemy keeps the same step in both branches, so only the player's catch-up
			// changes the gap.
			en.transform.position += new Vector3(0f, 0f, dist);
		}
		
		// The intro is over: pause is re-enabled, the shop animations stop, the single-use buttons
		// are offered, and the race begins.
		EnablePauseBtt();
		ShopCharacter.instance.EndEnemyAnimation();
		ShopCharacter.instance.EndAnimation();
		
		ShowSingleUseItems();
		
		GameController.instace.StartPlaying();
	}
	
	public IEnumerator Replay() {
		// Race panels are hidden and the race is ended, then one frame passes before Play starts
		// the intro again.
		HideGuiGP();
		GameController.instace.EndPlaying();
		if (Time.timeScale == 0.0f) {
			yield return new WaitForFixedUpdate();
		} else {
			yield return 0;
		}
		StartCoroutine(Play());
	}
	
	public void Pause() {
		// A running resume countdown is cancelled so it cannot unpause the game behind the pause
		// panel.
		if (resuming) {
			ResetResume();
		}
        // Refreshes the mission list shown on the pause panel.
        UpdateMissions();
		panelPlay.SetActive(false);
		panelPause.SetActive(true);
		panelScore.SetActive(false);
		panelCoinsAndBills.SetActive(false);
		UpdateSoundBtt();
		GameAttribute.gameAttribute.Pause();
	}
	
	public void Resume(int count) {
		panelPlay.SetActive(true);
		panelPause.SetActive(false);
		panelScore.SetActive(false);
		panelCoinsAndBills.SetActive(false);
		// Example: count 3 resumes play 3.7 seconds after this call, when WaitForResume calls
		// GameAttribute.Resume.
		resuming = true;
		resumeTime = Time.time;
		countDown = count;
		EnableCountDown();
	}
	
	public bool IsResuming() {
		return resuming;
	}
	
	void WaitForResume() {
		if (resuming) {
			if ((Time.time - resumeTime) >= countDown + 0.7f) {
				GameAttribute.gameAttribute.Resume();
				ResetResume();
			}
		}
	}
	
	void ResetResume() {
		// Clears the resume state and also stops the countdown animation and sound through
		// AbortCountDown.
		resumeTime = 0f;
		countDown = 0;
		resuming = false;
		AbortCountDown();
	}
	
	public void ScoreAdd(string text) {
		// While a popup is showing, the new text is queued and the current popup is cut short:
		// scCountDown becomes elapsed + 0.2 and the fade speeds up to 0.1 per frame. For example,
		// 1.0 s in, it ends at 1.2 s.
		if (scoreAdd.gameObject.activeInHierarchy) {
			scoreAddNextText = text;
			scCountDown = Time.time - scoreAddTime + 0.2f;
			incAlpha = 0.1f;
		} else {
			// A new popup lives 2 seconds and fades by 0.03 per frame, starting from the saved
			// position and alphas.
			scoreAdding = true;
			scoreAddTime = Time.time;
			scCountDown = 2f;
			incAlpha = 0.03f;
			scoreAdd.gameObject.SetActive(true);
			scoreAdd.text = text;
			scoreAdd.gradientTop = new Color(scoreAdd.gradientTop.r, scoreAdd.gradientTop.g, scoreAdd.gradientTop.b, scoreAddAlphaTop);
			scoreAdd.gradientBottom = new Color(scoreAdd.gradientBottom.r, scoreAdd.gradientBottom.g, scoreAdd.gradientBottom.b, scoreAddAlphaBottom);
			scoreAdd.GetComponent<UIAnchor>().relativeOffset.y = scoreAddIniY;
            
			// BroadcastMessage calls Update on every component under panelPlay so the anchor
			// change applies this frame.
			panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void WaitForScoreAdd() {
		if (scoreAdding) {
			// The popup rises 0.002 in anchor units each frame.
			scoreAdd.GetComponent<UIAnchor>().relativeOffset.y += 0.002f;
			
			// Fading starts after scCountDown / 2.5, which is 0.8 s for a fresh popup; the alphas
			// are clamped at 0.
			if ((Time.time - scoreAddTime) > scCountDown / 2.5f) {
				if (scoreAdd.gradientTop.a - incAlpha > 0) {
					scoreAdd.gradientTop = new Color(scoreAdd.gradientTop.r, scoreAdd.gradientTop.g, scoreAdd.gradientTop.b, scoreAdd.gradientTop.a - incAlpha);
				} else {
					scoreAdd.gradientTop = new Color(scoreAdd.gradientTop.r, scoreAdd.gradientTop.g, scoreAdd.gradientTop.b, 0);
				}
				if (scoreAdd.gradientBottom.a - incAlpha > 0) {
					scoreAdd.gradientBottom = new Color(scoreAdd.gradientBottom.r, scoreAdd.gradientBottom.g, scoreAdd.gradientBottom.b, scoreAdd.gradientBottom.a - incAlpha);
				} else {
					scoreAdd.gradientBottom = new Color(scoreAdd.gradientBottom.r, scoreAdd.gradientBottom.g, scoreAdd.gradientBottom.b, 0);
				}
			}
			
			panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
			
			if ((Time.time - scoreAddTime) > scCountDown) {
				// Once its life is over, the reset coroutine hides the popup and then shows any
				// queued text.
				StartCoroutine(ResetScoreAdd());
			}
		}
	}
	
	IEnumerator ResetScoreAdd() {
		// The label is cleared and put back in place before it is deactivated one frame later.
		scoreAdd.text = string.Empty;
		scoreAddTime = 0f;
		scCountDown = 0f;
		scoreAdding = false;
		scoreAdd.GetComponent<UIAnchor>().relativeOffset.y = scoreAddIniY;
		panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		if (Time.timeScale == 0.0f) {
			yield return new WaitForFixedUpdate();
		} else {
			yield return 0;
		}
		scoreAdd.gameObject.SetActive(false);
		// A queued text is shown after another frame; by then the label is inactive, so ScoreAdd
		// takes the fresh-popup branch.
		if (scoreAddNextText != string.Empty) {
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			} else {
				yield return 0;
			}
			ScoreAdd(scoreAddNextText);
			scoreAddNextText = string.Empty;
		}
	}
	
	public void SaveMeOn(float time) {
		
		if (Application.platform == RuntimePlatform.Android
			|| Application.platform == RuntimePlatform.IPhonePlayer) {
			// On mobile, fetches the "save-me" incentivized ad ahead of time if one is not ready.
			if (!AlleTro.Bridge.isAvailableHZIncentivizedAd("save-me")) {
				AlleTro.Bridge.fetchHZIncentivizedAd("save-me");
			}
		}
		
		// The displayed total is the saved bills plus the bills collected in this run.
		saveMeTotalBills.text = "" + (GameData.LoadBill() + GameAttribute.gameAttribute.bill);
		// The first save-me in a run costs nothing; later ones show GetSaveMeCost, and the video
		// option appears only while saveMeCount is 0.
		if (GameController.instace.saveMeUsed) {
			saveMeCostBills.text = "" + GameController.instace.GetSaveMeCost();
			if (GameAttribute.gameAttribute.saveMeCount == 0) {
				saveMeVideo.gameObject.SetActive(true);
			} else {
				saveMeVideo.gameObject.SetActive(false);
			}
		} else {
			saveMeCostBills.text = "FREE";
			saveMeVideo.gameObject.SetActive(false);
		}
		// The new-record notice appears when this run's distance already beats the saved high
		// score, placed lower when the video button takes space.
		if (GameData.LoadHighScore() < GameAttribute.gameAttribute.distance) {
			saveMeHighscore.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_52")
                                    + '\n' + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_53");
			saveMeHighscore.gameObject.SetActive(true);
			if (saveMeVideo.gameObject.activeSelf) {
				saveMeHighscore.GetComponent<UIAnchor>().relativeOffset.y = -0.37f;
			} else {
				saveMeHighscore.GetComponent<UIAnchor>().relativeOffset.y = -0.25f;
			}
			panelSaveMe.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		} else {
			saveMeHighscore.gameObject.SetActive(false);
		}
		panelPlay.SetActive(false);
		panelSaveMe.SetActive(true);
		GameController.instace.TutorialHide();
		SoundManager.instance.PlaySaveMe();
		
	}
	
	public void SaveMeUpdate(float time) {
		// Example: 2.3 seconds left out of a saveMeTime of 5 shows "3" and fills the dial to 0.46.
		int timeCeil = (int)Mathf.Ceil(time);
		saveMeCountDownText.text = "" + timeCeil;
		saveMeCountDown.fillAmount = time / GameController.instace.saveMeTime;
	}
	
	public void SaveMeOff() {
		panelPlay.SetActive(true);
		panelSaveMe.SetActive(false);
		SoundManager.instance.StopSaveMe();
	}
	
	private void ShowGUICar() {
		ShopCharacter.instance.ShowCarOnScore();
	}
	
	public IEnumerator End() {
		ShowGUICar();
		panelPlay.SetActive(false);
		panelSaveMe.SetActive(false);
		panelPause.SetActive(false);
		panelScore.SetActive(true);
		panelCoinsAndBills.SetActive(false);
        UpdateDailyMissionRewardAlert();

		int score = (int)GameAttribute.gameAttribute.distance;
		// The saved high score is compared with this run's distance; when they are equal the label
		// takes newHighScoreColor.
		if (score == GameData.LoadHighScore()) {
			highScore.color = newHighScoreColor;
		} else {
			highScore.color = defHighScoreColor;
		}
		SetHighScore(GameData.LoadHighScore());
		bool labelsUpdated = false;
		
		// Counter to show final score, coins and bills
		while (GameController.instace.IsPlaying()) {
			if (!labelsUpdated) {
				int ncoin = 0;
				int nbill = 0;
				int nscore = 0;
				// The saved totals already include this run, so the run's amounts are subtracted
				// to count up from the earlier totals.
				int prevTotalCoins = GameData.LoadCoin() - GameAttribute.gameAttribute.coin;
				int prevTotalBills = GameData.LoadBill() - GameAttribute.gameAttribute.bill;
				// Each step is a hundredth of the target, rounded up, so a count takes about 100
				// frames; for 250 coins the step is 3.
				int incScore = (int)Mathf.Ceil(GameAttribute.gameAttribute.distance / 100f);
				int incCoin = (int)Mathf.Ceil(GameAttribute.gameAttribute.coin / 100f);
				int incBill = (int)Mathf.Ceil(GameAttribute.gameAttribute.bill / 100f);
				
				SoundManager.instance.PlayScore();
				
				while ((ncoin < GameAttribute.gameAttribute.coin
				        || nbill < GameAttribute.gameAttribute.bill
				        || nscore < GameAttribute.gameAttribute.distance)
				       && GameController.instace.IsPlaying()) {
					finalScore.text = "" + nscore;
					finalCoins.text = "" + ncoin;
					finalBills.text = "" + nbill;
					
					SetTotalCoins(prevTotalCoins + ncoin);
					SetTotalBills(prevTotalBills + nbill);
					
					// A counter may overshoot on its last step (for example 252 for 250 coins);
					// the loop then exits, and the exact values are written after it.
					if (nscore < GameAttribute.gameAttribute.distance) {
						nscore += incScore;
					} else {
						nscore = (int)GameAttribute.gameAttribute.distance;
					}
					if (ncoin < GameAttribute.gameAttribute.coin) {
						ncoin += incCoin;
					} else {
						ncoin = GameAttribute.gameAttribute.coin;
					}
					if (nbill < GameAttribute.gameAttribute.bill) {
						nbill += incBill;
					} else {
						nbill = GameAttribute.gameAttribute.bill;
					}
					if (Time.timeScale == 0.0f) {
						yield return new WaitForFixedUpdate();
					} else {
						yield return 0;
					}
				}
				
				SoundManager.instance.StopScore();
				
				// Final exact values, plus the saved totals, in case the count was cut short or
				// overshot.
				finalScore.text = "" + (int)GameAttribute.gameAttribute.distance;
				finalCoins.text = "" + GameAttribute.gameAttribute.coin;
				finalBills.text = "" + GameAttribute.gameAttribute.bill;
				
				SetTotalCoins(GameData.LoadCoin());
				SetTotalBills(GameData.LoadBill());
				
				labelsUpdated = true;
			}
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			} else {
				yield return 0;
			}
		}
	}
	
	public void SetTotalCoins(int amount) {
		foreach (UILabel coinLabel in totalCoins) {
			coinLabel.text = string.Empty + amount;
		}
	}
	
	public void SetTotalBills(int amount) {
		foreach (UILabel billLabel in totalBills) {
			billLabel.text = string.Empty + amount;
		}
	}
	
	public void SetHighScore(int amount) {
		// Visibility depends on the saved high score, not on amount; a saved score of 0 hides the
		// start-panel widget.
		if (GameData.LoadHighScore() > 0) {
			highScoreIniGO.SetActive(true);
		} else {
			highScoreIniGO.SetActive(false);
		}
		highScoreIni.text = "" + amount;
		highScore.text = "" + amount;
	}
	
	public void OpenCoinsAndBills() {
		panelCoinsAndBills.SetActive(true);
		
		if (GameController.instace.coinsx2) {
			coinsx2BttBuyCoins.isEnabled = false;
			coinsx2BuyCoins.color = Color.gray;
		}
		
		if (GameController.instace.noAds) {
			noAdsBttBuyCoins.isEnabled = false;
			noAdsBuyCoins.color = Color.gray;
		}
		
		if (Application.platform == RuntimePlatform.Android
		    || Application.platform == RuntimePlatform.IPhonePlayer) {
			if (AlleTro.Bridge.IsStoreLoaded && AlleTro.Bridge.IsConnected) {
				if (!GameController.instace.coinsx2) {
					coinsx2BuyCoins.text = AlleTro.Bridge.getProductLocalizedPrice(ShopCharacter.instance.coinsx2PackID);
				}
				
				if (!GameController.instace.noAds) {
					noAdsBuyCoins.text = AlleTro.Bridge.getProductLocalizedPrice(ShopCharacter.instance.noAdsPackID);
				}
				
				// Fixed indexes 0 to 2, so both price arrays need at least three labels.
				buyCoinsPrice[0].text = AlleTro.Bridge.getProductLocalizedPrice(ShopCharacter.instance.stackOfCoinsPackID);
				buyCoinsPrice[1].text = AlleTro.Bridge.getProductLocalizedPrice(ShopCharacter.instance.pileOfCoinsPackID);
				buyCoinsPrice[2].text = AlleTro.Bridge.getProductLocalizedPrice(ShopCharacter.instance.vaultOfCoinsPackID);
				
				buyBillsPrice[0].text = AlleTro.Bridge.getProductLocalizedPrice(ShopCharacter.instance.bunchOfBucksPackID);
				buyBillsPrice[1].text = AlleTro.Bridge.getProductLocalizedPrice(ShopCharacter.instance.heapOfBucksPackID);
				buyBillsPrice[2].text = AlleTro.Bridge.getProductLocalizedPrice(ShopCharacter.instance.crateOfBucksPackID);
			} else {
				AlleTro.Bridge.loadStore();
			}
		}
		
		// Remembers the first active panel, checking start, shop and score in that order; one of
		// them must be active, or the previous remembered panel is reused.
		if (panelInicio.activeSelf) {
			previousPanel = panelInicio;
		} else if (panelTienda.activeSelf) {
			previousPanel = panelTienda;
		} else if (panelScore.activeSelf) {
			previousPanel = panelScore;
			cameraScore.SetActive(false);
		}
		previousPanel.SetActive(false);
	}
	
	public void CloseCoinsAndBills() {
		panelCoinsAndBills.SetActive(false);
		previousPanel.SetActive(true);
		// The score camera was turned off when the score panel was left, so it comes back with it.
		if (previousPanel == panelScore) {
			cameraScore.SetActive(true);
		}
	}
	
	public void OpenOptions() {
		panelOptions.SetActive(true);
		UpdateSoundBtt();
		
		panelInicio.SetActive(false);
	}
	
	public void CloseOptions() {
		panelOptions.SetActive(false);
		
		panelInicio.SetActive(true);
	}
	
	public void OpenDailyReward() {
		long timeDailyReward = GameData.LoadTimeDailyReward();
		// Only opens when DailyReward reports the saved time as valid; an expired time resets the
		// reward streak instead.
		if (DailyReward.instance.ValidTimeDailyReward(timeDailyReward)) {
			// Amount labels are index-matched with DailyReward.rewards, so there must be at least
			// as many labels as rewards.
			for (int i = 0; i < DailyReward.instance.rewards.Length; i++) {
				dailyRewardAmount[i].text = "" + DailyReward.instance.rewards[i].amount;
			}
			
			int currentNumReward = DailyReward.instance.GetNumReward();
			// Reward numbers beyond the icons are clamped to the last icon: with 7 icons, reward 9
			// highlights index 6.
			if (currentNumReward >= dailyRewardActiveIcon.Length) {
				currentNumReward = dailyRewardActiveIcon.Length - 1;
			}
			
			for (int i = 0; i < dailyRewardActiveIcon.Length; i++) {
				if (i == currentNumReward) {
					dailyRewardActiveIcon[i].gameObject.SetActive(true);
					dailyRewardInactiveIcon[i].gameObject.SetActive(false);
				} else {
					dailyRewardActiveIcon[i].gameObject.SetActive(false);
					dailyRewardInactiveIcon[i].gameObject.SetActive(true);
				}
			}
			
			panelDailyReward.SetActive(true);
		} else if (DailyReward.instance.ExceededTimeDailyReward(timeDailyReward)) {
			DailyReward.instance.Reset();
		}


	}
	
	public void CloseDailyReward() {
		panelDailyReward.SetActive(false);
	}
	
	public bool IsDailyRewardOpen() {
		return panelDailyReward.activeInHierarchy;
	}

    public void OpenBoxScreen() {
        panelBox.SetActive(true);
		
        textBoxTap.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_62");
		textBoxTap.enabled = true;
		textBoxItem.enabled = false;
        cameraItemBox.SetActive(true);

        boxOpened = false;
        boxEnded = false;
        boxItemsGiven = false;
		boxOpenSoundDone = false;
		boxOpenSoundItemDone = false;
        box.SetActive(true);
        // Sampling both clips at time 0 puts the box back in its closed pose after an earlier
        // opening.
        box.SampleAnimation(box.animation.GetClip("Idle"), 0);
        box.SampleAnimation(box.animation.GetClip("Open"), 0);
        box.animation.Play("Idle");
        boxParticles.SetActive(false);
        boxItemBack.SetActive(false);
		boxImpulse.SetActive(false);
		boxShield.SetActive(false);
		boxFullMultiply.SetActive(false);
		boxCoin.SetActive(false);
		boxBill.SetActive(false);
    }

    public void UpdateBoxScreen() {
        // Order matters: the opening tap disables the prompt in CheckOpenBox, so the same tap
        // cannot reach CheckCloseBoxScreen.
        CheckOpenBox();
        CheckBoxAnimationEnded();
        CheckGiveItems();
        CheckCloseBoxScreen();
    }

    private void CheckOpenBox() {
        if ((cameraItemBox.activeSelf) && (!boxOpened)) {
            // Accepts a first-touch Began or a left mouse press, only while the box screen is up
            // and the box is still closed.
            if (((Input.touchCount > 0)
	             && (Input.GetTouch(0).phase == TouchPhase.Began))
				|| Input.GetMouseButtonDown(0)) {
				textBoxTap.enabled = false;
                box.animation.CrossFade("Open");
				boxOpenTime = Time.time;
				boxOpened = true;
            }
        }
    }

    private void CheckBoxAnimationEnded() {
		if ((cameraItemBox.activeSelf) && (boxOpened) && (!boxEnded)) {
			// When the open animation stops, the box is hidden and the tap prompt returns with the
			// close text, together with the prize text.
			if (!box.animation.isPlaying) {
				box.SetActive(false);
	            textBoxTap.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_63");
	            textBoxTap.enabled = true;
	            textBoxItem.enabled = true;
	            
	            boxEnded = true;
	        }
        }
		if ((cameraItemBox.activeSelf) && (boxOpened)) {
			// The else-if plays at most one sound per frame; the open sound plays after 0.5 s and
			// the reward sound after 1.85 s.
			if ((Time.time - boxOpenTime > boxOpenWaitSound) && (!boxOpenSoundDone)) {
				SoundManager.instance.PlayingSound("BoxOpen");
				boxOpenSoundDone = true;
			} else if ((Time.time - boxOpenTime > boxOpenWaitSoundItem) && (!boxOpenSoundItemDone)) {
				SoundManager.instance.PlayingSound("BoxReward");
				boxOpenSoundItemDone = true;
			}
		}
    }

    private void CheckGiveItems() {
        if ((cameraItemBox.activeSelf) && (boxOpened) && (!boxItemsGiven)) {
			if (Time.time - boxOpenTime > boxOpenWaitItem) {
		        // UseBox is called once per opening, guarded by boxItemsGiven, and its result
		        // picks the prize model and text.
		        ShopCharacter.BoxItemInfo boxItemInfo = ShopCharacter.instance.UseBox();
		        switch (boxItemInfo.item) {
		            case ShopCharacter.BoxItem.Impulse:
		                boxImpulse.SetActive(true);
		                // Impulse, shield and bill prizes choose a singular term for an amount of
		                // 1 and a plural term otherwise; full multiply and coin always use one
		                // term.
		                if (boxItemInfo.amount == 1) {
                        	textBoxItem.text = boxItemInfo.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_54");
                        } else {
                        	textBoxItem.text = boxItemInfo.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_55");
                        }
		                break;
		            case ShopCharacter.BoxItem.Shield:
		                boxShield.SetActive(true);
						if (boxItemInfo.amount == 1) {
                        	textBoxItem.text = boxItemInfo.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_56");
                        } else {
                        	textBoxItem.text = boxItemInfo.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_57");
                        }
		                break;
		            case ShopCharacter.BoxItem.FullMultiply:
		                boxFullMultiply.SetActive(true);
		                textBoxItem.text = boxItemInfo.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_58");
		                break;
		            case ShopCharacter.BoxItem.Coin:
		                boxCoin.SetActive(true);
		                textBoxItem.text = boxItemInfo.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_59");
		                break;
		            case ShopCharacter.BoxItem.Bill:
		                boxBill.SetActive(true);
						if (boxItemInfo.amount == 1) {
                        	textBoxItem.text = boxItemInfo.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_60");
                        } else {
                        	textBoxItem.text = boxItemInfo.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_61");
                        }
		                break;
		        }
		        boxItemBack.SetActive(true);
		        boxParticles.SetActive(true);
		        boxItemsGiven = true;
			}
        }
    }

    private void CheckCloseBoxScreen() {
        // Requires both the prize and the re-enabled prompt, which only returns after the open
        // animation has ended.
        if (boxItemsGiven && textBoxTap.enabled) {
            if (((Input.touchCount > 0)
                    && (Input.GetTouch(0).phase == TouchPhase.Began))
                    || Input.GetMouseButtonDown(0)) {
                CloseBoxScreen();
            }   
        }
    }

    public void CloseBoxScreen() {
        panelBox.SetActive(false);
        cameraItemBox.SetActive(false);
        boxOpened = false;
        boxEnded = false;
        boxItemsGiven = false;
    }
	
	public void OpenMissions() {
        panelMissions.SetActive(true);
        UpdateMissions();
    }
    
    public void UpdateMissions() {
        // Kept as float so the progress ratios below use float division.
        float missionDone = 0;
        
        // When every mission is done, the group just completed is shown, all greyed and checked,
        // with the current multiplier.
        if (Missions.instance.AllMissionsDone()) {
            rewardMissionsMM.text = "X" + Missions.instance.GetScoreMultiplyReward();
			rewardMissionsGP.text = "X" + Missions.instance.GetScoreMultiplyReward();
			
            for (int n = 0; n < Missions.instance.GetNumMissionsInGroup(); n++) {
				// Assumes the group index has already advanced: with first = 6 and 3 per group,
				// this lists missions 3, 4 and 5.
				int id = Missions.instance.GetFirstMissionInGroup()
                    - Missions.instance.GetNumMissionsInGroup() + n;
				
				buyMissionPrices[n].text = "" + ShopCharacter.instance.missionPrice[id];
                buyMissionPrices[n].color = Color.gray;
				buyMissionLabelsMM[n].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(id));
                // Label size follows the panel backgrounds: half the width on the menu panel,
                // width / 1.5 on the pause panel.
                buyMissionLabelsMM[n].width = backMissionMM.width / 2;
                buyMissionLabelsMM[n].height = backMissionMM.height;
                buyMissionLabelsMM[n].color = Color.gray;
				buyMissionButtons[n].isEnabled = false;
				buyMissionIconsMM[n].color = Color.gray;
				greenArrowMissionsMM[n].gameObject.SetActive(true);
                blueArrowMissionsMM[n].gameObject.SetActive(false);
                numberArrowMissionsMM[n].gameObject.SetActive(false);
                symbolArrowMissionsMM[n].gameObject.SetActive(true);

				missionLabelsGP[n].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(id));
                missionLabelsGP[n].width = (int)(backMissionGP.width / 1.5f);
                missionLabelsGP[n].height = backMissionGP.height;
                missionLabelsGP[n].color = Color.gray;
				greenArrowMissionsGP[n].gameObject.SetActive(true);
                blueArrowMissionsGP[n].gameObject.SetActive(false);
                numberArrowMissionsGP[n].gameObject.SetActive(false);
                symbolArrowMissionsGP[n].gameObject.SetActive(true);
				
			}
			
            missionDone = Missions.instance.GetNumMissionsInGroup();
        } else {
            // While missions remain, the reward shown is the next multiplier, one above the
            // current one.
            rewardMissionsMM.text = "X" + (Missions.instance.GetScoreMultiplyReward() + 1);
			rewardMissionsGP.text = "X" + (Missions.instance.GetScoreMultiplyReward() + 1);
			
            for (int n = 0; n < Missions.instance.GetNumMissionsInGroup(); n++) {
				int id = Missions.instance.GetFirstMissionInGroup() + n;
                
                // Completed missions are greyed and checked; open ones stay white and show their
                // position number.
                if (GameData.LoadMissionDone(id)) {
					buyMissionPrices[n].text = "" + ShopCharacter.instance.missionPrice[id];
                    buyMissionPrices[n].color = Color.gray;
					buyMissionLabelsMM[n].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(id));
                    buyMissionLabelsMM[n].width = backMissionMM.width / 2;
                    buyMissionLabelsMM[n].height = backMissionMM.height;
                    buyMissionLabelsMM[n].color = Color.gray;
					buyMissionButtons[n].isEnabled = false;
					buyMissionIconsMM[n].color = Color.gray;
					greenArrowMissionsMM[n].gameObject.SetActive(true);
                    blueArrowMissionsMM[n].gameObject.SetActive(false);
                    numberArrowMissionsMM[n].gameObject.SetActive(false);
                    symbolArrowMissionsMM[n].gameObject.SetActive(true);

					missionLabelsGP[n].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(id));
                    missionLabelsGP[n].width = (int)(backMissionGP.width / 1.5f);
                    missionLabelsGP[n].height = backMissionGP.height;
                    missionLabelsGP[n].color = Color.gray;
					greenArrowMissionsGP[n].gameObject.SetActive(true);
                    blueArrowMissionsGP[n].gameObject.SetActive(false);
                    numberArrowMissionsGP[n].gameObject.SetActive(false);
                    symbolArrowMissionsGP[n].gameObject.SetActive(true);

                    missionDone = missionDone + 1;
                } else {
					buyMissionPrices[n].text = "" + ShopCharacter.instance.missionPrice[id];
                    buyMissionPrices[n].color = Color.white;
					buyMissionLabelsMM[n].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(id));
                    buyMissionLabelsMM[n].width = backMissionMM.width / 2;
                    buyMissionLabelsMM[n].height = backMissionMM.height;
                    buyMissionLabelsMM[n].color = Color.white;
					buyMissionButtons[n].isEnabled = true;
					buyMissionIconsMM[n].color = Color.white;
					greenArrowMissionsMM[n].gameObject.SetActive(false);
                    blueArrowMissionsMM[n].gameObject.SetActive(true);
                    numberArrowMissionsMM[n].gameObject.SetActive(true);
                    numberArrowMissionsMM[n].text = "" + (n + 1);
                    symbolArrowMissionsMM[n].gameObject.SetActive(false);

					missionLabelsGP[n].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(id));
                    missionLabelsGP[n].width = (int)(backMissionGP.width / 1.5f);
                    missionLabelsGP[n].height = backMissionGP.height;
                    missionLabelsGP[n].color = Color.white;
					greenArrowMissionsGP[n].gameObject.SetActive(false);
                    blueArrowMissionsGP[n].gameObject.SetActive(true);
                    numberArrowMissionsGP[n].gameObject.SetActive(true);
                    numberArrowMissionsGP[n].text = "" + (n + 1);
                    symbolArrowMissionsGP[n].gameObject.SetActive(false);
                }
            }
        }
        
        // Example: 2 of 3 done gives a bar value of 0.667 and a label of "66%", truncated by the
        // int cast.
        progressBarMissionsMM.value = missionDone / Missions.instance.GetNumMissionsInGroup();
        progressLbMissionsMM.text = ((int)(missionDone / Missions.instance.GetNumMissionsInGroup() * 100.0f)) + "%";
        progressBarMissionsGP.value = missionDone / Missions.instance.GetNumMissionsInGroup();
        progressLbMissionsGP.text = ((int)(missionDone / Missions.instance.GetNumMissionsInGroup() * 100.0f)) + "%";
    }
	
    public void CloseMissions() {
        panelMissions.SetActive(false);
    }
    
    public bool IsMissionsOpen() {
        return panelMissions.activeInHierarchy;
    }

	public void OpenDailyMission() {
		// The time check runs first so the panel reflects any expiry or rollover.
		DailyMission.instance.CheckTimeDailyMission();
		panelDailyMission.SetActive(true);
		UpdateDailyMission();
		
		if (panelScore.activeSelf) {
			cameraScore.SetActive(false);
		}
	}
	
	public void UpdateDailyMission() {
		// Three states: reward already collected (symbols zeroed, timer shown); done but not
		// collected (symbols lit, reward button enabled); still in progress (each symbol lit only
		// if done, timer shown).
		if (DailyMission.instance.IsDailyMissionDone()) {
			if (DailyMission.instance.IsDailyMissionRewardDone()) {
				symbolDMLabel1.text = "0";
				symbolDMLabel2.text = "0";
				symbolDMLabel3.text = "0";
				symbolDMLabel4.text = "0";
				symbolDMLabel1.color = colorDMTextDisable;
				symbolDMLabel2.color = colorDMTextDisable;
				symbolDMLabel3.color = colorDMTextDisable;
				symbolDMLabel4.color = colorDMTextDisable;
				symbolDMBack1.color = colorDMBackDisable;
				symbolDMBack2.color = colorDMBackDisable;
				symbolDMBack3.color = colorDMBackDisable;
				symbolDMBack4.color = colorDMBackDisable;
				messageDM.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_64");
				timeDM.gameObject.SetActive(true);
				
				rewardDMbtt.isEnabled = false;
				rewardDMbttIcon.color = Color.grey;
				rewardDMbttText.color = Color.grey;
			} else {
				symbolDMLabel1.text = DailyMission.instance.GetSymbol1();
				symbolDMLabel2.text = DailyMission.instance.GetSymbol2();
				symbolDMLabel3.text = DailyMission.instance.GetSymbol3();
				symbolDMLabel4.text = DailyMission.instance.GetSymbol4();
				symbolDMLabel1.color = colorDMTextEnable;
				symbolDMLabel2.color = colorDMTextEnable;
				symbolDMLabel3.color = colorDMTextEnable;
				symbolDMLabel4.color = colorDMTextEnable;
				symbolDMBack1.color = colorDMBackEnable;
				symbolDMBack2.color = colorDMBackEnable;
				symbolDMBack3.color = colorDMBackEnable;
				symbolDMBack4.color = colorDMBackEnable;
				messageDM.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_65");
				timeDM.gameObject.SetActive(false);
				
				rewardDMbtt.isEnabled = true;
				rewardDMbttIcon.color = Color.white;
				rewardDMbttText.color = Color.white;
			}
		} else {
			symbolDMLabel1.text = DailyMission.instance.GetSymbol1();
			symbolDMLabel2.text = DailyMission.instance.GetSymbol2();
			symbolDMLabel3.text = DailyMission.instance.GetSymbol3();
			symbolDMLabel4.text = DailyMission.instance.GetSymbol4();
			if (DailyMission.instance.GetSymbolDone1()) {
				symbolDMLabel1.color = colorDMTextEnable;
				symbolDMBack1.color = colorDMBackEnable;
			} else {
				symbolDMLabel1.color = colorDMTextDisable;
				symbolDMBack1.color = colorDMBackDisable;
			}
			if (DailyMission.instance.GetSymbolDone2()) {
				symbolDMLabel2.color = colorDMTextEnable;
				symbolDMBack2.color = colorDMBackEnable;
			} else {
				symbolDMLabel2.color = colorDMTextDisable;
				symbolDMBack2.color = colorDMBackDisable;
			}
			if (DailyMission.instance.GetSymbolDone3()) {
				symbolDMLabel3.color = colorDMTextEnable;
				symbolDMBack3.color = colorDMBackEnable;
			} else {
				symbolDMLabel3.color = colorDMTextDisable;
				symbolDMBack3.color = colorDMBackDisable;
			}
			if (DailyMission.instance.GetSymbolDone4()) {
				symbolDMLabel4.color = colorDMTextEnable;
				symbolDMBack4.color = colorDMBackEnable;
			} else {
				symbolDMLabel4.color = colorDMTextDisable;
				symbolDMBack4.color = colorDMBackDisable;
			}
			messageDM.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_66");
			timeDM.gameObject.SetActive(true);
			
			rewardDMbtt.isEnabled = false;
			rewardDMbttIcon.color = Color.grey;
			rewardDMbttText.color = Color.grey;
		}
		
		// The reward icon, amount and label position come from DailyMission in every state.
		rewardDMicon.spriteName = DailyMission.instance.GetRewardIcon();
		rewardDMicon.atlas = DailyMission.instance.GetRewardAtlas();
		rewardDMicon.MakePixelPerfect();
		rewardDMlb.text = "x" + DailyMission.instance.GetRewardAmount();
		rewardDMlb.GetComponent<UIAnchor>().relativeOffset.x = DailyMission.instance.GetRewardAmountAnchorX();
		rewardDMlb.GetComponent<UIAnchor>().relativeOffset.y = DailyMission.instance.GetRewardAmountAnchorY();
	}
	
	public void UpdateDailyMissionCounter() {
		if (IsDailyMissionOpen()) {
			// The countdown text is refreshed every frame, but only while the panel is open and
			// its timer is shown.
			if (timeDM.gameObject.activeSelf) {
                timeDM.text = DailyMission.instance.GetTimeLeftStr();
			}
		}
	}
	
	public void UpdateDailyMissionRewardAlert() {
		foreach (UISprite u in getRewardIcon) {
			// Every alert icon shows only when the daily mission is done and its reward not yet
			// collected.
			if (DailyMission.instance.IsDailyMissionDone()
				&& !DailyMission.instance.IsDailyMissionRewardDone()) {
				u.gameObject.SetActive(true);
			} else {
				u.gameObject.SetActive(false);
			}
		}
	}

	public void CloseDailyMission() {
		panelDailyMission.SetActive(false);
		
		// Restores the score camera hidden by OpenDailyMission.
		if (panelScore.activeSelf) {
			cameraScore.SetActive(true);
		}
	}

	public bool IsDailyMissionOpen() {
		return panelDailyMission.activeInHierarchy;
	}
	
	private void UpdateNitro() {
		if (GameController.instace.GetPlayerController() != null
			&& GameController.instace.GetPlayerController().IsSprintActive()) {
			// First active frame: stores the full duration and claims a slot. With more than two
			// timed items active it takes slot 3, with exactly two slot 2, otherwise slot 1.
			if (!nitroEnable) {
				nitroTime = GameController.instace.GetPlayerController().timeSprint;
				nitroEnable = true;

				if (GameController.instace.GetPlayerController().NumItemsWithTimeBarActive() > 2) {
					nitroIcon = itemIcon3;
					nitroBar = itemBar3;
					nitroBackground = itemBackground3;
					nitroForeground = itemForeground3;
					nitroNumber = itemNumber3;
				} else if (GameController.instace.GetPlayerController().NumItemsWithTimeBarActive() == 2) {
					nitroIcon = itemIcon2;
					nitroBar = itemBar2;
					nitroBackground = itemBackground2;
					nitroForeground = itemForeground2;
					nitroNumber = itemNumber2;
				} else {
					nitroIcon = itemIcon1;
					nitroBar = itemBar1;
					nitroBackground = itemBackground1;
					nitroForeground = itemForeground1;
					nitroNumber = itemNumber1;
				}

				nitroIcon.spriteName = nitroIconName;
				nitroBar.value = 1f;
				nitroBackground.color = nitroColorBack;
				nitroForeground.color = nitroColorFore;
				nitroNumber.text = "";
				ShowItemBar(nitroBar.transform, nitroIcon, nitroNumber);
			} else {
				// Fill is the remaining time over the starting time: 3 s left of 6 gives 0.5.
				nitroBar.value = GameController.instace.GetPlayerController().timeSprint / nitroTime;
			}
			// Broadcasts Update so the slider and sprites redraw this frame.
			panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		} else if (nitroEnable) {
			nitroTime = 0f;
			nitroBar.value = 0f;
			nitroEnable = false;
            UpdateBars(itemBar1, itemBackground1, itemForeground1, itemIcon1, itemNumber1,
                       itemBar2, itemBackground2, itemForeground2, itemIcon2, itemNumber2,
                       itemBar3, itemBackground3, itemForeground3, itemIcon3, itemNumber3,
                       ref nitroBar, ref nitroBackground, ref nitroForeground, ref nitroIcon, ref nitroNumber);
			panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void UpdateMagnet() {
		if (GameController.instace.GetPlayerController() != null
			&& GameController.instace.GetPlayerController().timeMagnet > 0) {
			if (!magnetEnable) {
				magnetTime = GameController.instace.GetPlayerController().timeMagnet;
				
				magnetEnable = true;

				if (GameController.instace.GetPlayerController().NumItemsWithTimeBarActive() > 2) {
					magnetIcon = itemIcon3;
					magnetBar = itemBar3;
					magnetBackground = itemBackground3;
					magnetForeground = itemForeground3;
					magnetNumber = itemNumber3;
				} else if (GameController.instace.GetPlayerController().NumItemsWithTimeBarActive() == 2) {
					magnetIcon = itemIcon2;
					magnetBar = itemBar2;
					magnetBackground = itemBackground2;
					magnetForeground = itemForeground2;
					magnetNumber = itemNumber2;
				} else {
					magnetIcon = itemIcon1;
					magnetBar = itemBar1;
					magnetBackground = itemBackground1;
					magnetForeground = itemForeground1;
					magnetNumber = itemNumber1;
				}

				magnetIcon.spriteName = magnetIconName;
				magnetBar.value = 1f;
				magnetBackground.color = magnetColorBack;
				magnetForeground.color = magnetColorFore;
				magnetNumber.text = "";
				ShowItemBar(magnetBar.transform, magnetIcon, magnetNumber);
			} else {
				magnetBar.value = GameController.instace.GetPlayerController().timeMagnet / magnetTime;
			}
			panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		} else if (magnetEnable) {
			magnetTime = 0f;
			magnetBar.value = 0f;
			magnetEnable = false;
			UpdateBars(itemBar1, itemBackground1, itemForeground1, itemIcon1, itemNumber1,
                       itemBar2, itemBackground2, itemForeground2, itemIcon2, itemNumber2,
                       itemBar3, itemBackground3, itemForeground3, itemIcon3, itemNumber3,
                       ref magnetBar, ref magnetBackground, ref magnetForeground, ref magnetIcon, ref magnetNumber);
			panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void UpdateMultScore() {
		if (GameController.instace.GetPlayerController() != null
			&& GameController.instace.GetPlayerController().IsMultiplyActive()) {
			if (!multScoreEnable) {
				multScoreTime = GameController.instace.GetPlayerController().timeMultiply;
				
				multScoreEnable = true;

				if (GameController.instace.GetPlayerController().NumItemsWithTimeBarActive() > 2) {
					multScoreIcon = itemIcon3;
					multScoreBar = itemBar3;
					multScoreBackground = itemBackground3;
					multScoreForeground = itemForeground3;
					multScoreNumber = itemNumber3;
				} else if (GameController.instace.GetPlayerController().NumItemsWithTimeBarActive() == 2) {
					multScoreIcon = itemIcon2;
					multScoreBar = itemBar2;
					multScoreBackground = itemBackground2;
					multScoreForeground = itemForeground2;
					multScoreNumber = itemNumber2;
				} else {
					multScoreIcon = itemIcon1;
					multScoreBar = itemBar1;
					multScoreBackground = itemBackground1;
					multScoreForeground = itemForeground1;
					multScoreNumber = itemNumber1;
				}

				multScoreIcon.spriteName = multScoreIconName;
				multScoreBar.value = 1f;
				multScoreBackground.color = multScoreColorBack;
				multScoreForeground.color = multScoreColorFore;
				multScoreNumber.text = "";
				ShowItemBar(multScoreBar.transform, multScoreIcon, multScoreNumber);
			} else {
				multScoreBar.value = GameController.instace.GetPlayerController().timeMultiply / multScoreTime;
			}
			panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		} else if (multScoreEnable) {
			multScoreTime = 0f;
			multScoreBar.value = 0f;
			multScoreEnable = false;
			UpdateBars(itemBar1, itemBackground1, itemForeground1, itemIcon1, itemNumber1,
                       itemBar2, itemBackground2, itemForeground2, itemIcon2, itemNumber2,
                       itemBar3, itemBackground3, itemForeground3, itemIcon3, itemNumber3,
                       ref multScoreBar, ref multScoreBackground, ref multScoreForeground, ref multScoreIcon, ref multScoreNumber);
			panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void UpdateImpulse() {
		if (GameController.instace.GetPlayerController() != null
			&& GameController.instace.GetPlayerController().IsImpulseActive()) {
			if (!impulseEnable) {
				impulseTime = GameController.instace.GetPlayerController().timeImpulse;
				
				impulseEnable = true;

				if (GameController.instace.GetPlayerController().NumItemsWithTimeBarActive() > 2) {
					impulseIcon = itemIcon3;
					impulseBar = itemBar3;
					impulseBackground = itemBackground3;
					impulseForeground = itemForeground3;
					impulseNumber = itemNumber3;
				} else if (GameController.instace.GetPlayerController().NumItemsWithTimeBarActive() == 2) {
					impulseIcon = itemIcon2;
					impulseBar = itemBar2;
					impulseBackground = itemBackground2;
					impulseForeground = itemForeground2;
					impulseNumber = itemNumber2;
				} else {
					impulseIcon = itemIcon1;
					impulseBar = itemBar1;
					impulseBackground = itemBackground1;
					impulseForeground = itemForeground1;
					impulseNumber = itemNumber1;
				}

				impulseIcon.spriteName = impulseIconName;
				impulseBar.value = 1f;
				impulseBackground.color = impulseColorBack;
				impulseForeground.color = impulseColorFore;
				// The impulse bar also shows how many impulses are still owned, blank at 0.
				if (ShopCharacter.instance.GetImpulsesOwned() > 0) {
					impulseNumber.text = "" + ShopCharacter.instance.GetImpulsesOwned();
				} else {
					impulseNumber.text = "";
				}
				ShowItemBar(impulseBar.transform, impulseIcon, impulseNumber);
			} else {
				impulseBar.value = GameController.instace.GetPlayerController().timeImpulse / impulseTime;
			}
			panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		} else if (impulseEnable) {
			impulseTime = 0f;
			impulseBar.value = 0f;
			impulseEnable = false;
			UpdateBars(itemBar1, itemBackground1, itemForeground1, itemIcon1, itemNumber1,
                       itemBar2, itemBackground2, itemForeground2, itemIcon2, itemNumber2,
                       itemBar3, itemBackground3, itemForeground3, itemIcon3, itemNumber3,
                       ref impulseBar, ref impulseBackground, ref impulseForeground, ref impulseIcon, ref impulseNumber);
			panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void UpdateShield() {
		if (GameController.instace.GetPlayerController() != null
			&& GameController.instace.GetPlayerController().IsShieldActive()) {
			if (!shieldEnable) {
				shieldTime = GameController.instace.GetPlayerController().timeShield;
				
				shieldEnable = true;

				if (GameController.instace.GetPlayerController().NumItemsWithTimeBarActive() > 2) {
					shieldIcon = itemIcon3;
					shieldBar = itemBar3;
					shieldBackground = itemBackground3;
					shieldForeground = itemForeground3;
					shieldNumber = itemNumber3;
				} else if (GameController.instace.GetPlayerController().NumItemsWithTimeBarActive() == 2) {
					shieldIcon = itemIcon2;
					shieldBar = itemBar2;
					shieldBackground = itemBackground2;
					shieldForeground = itemForeground2;
					shieldNumber = itemNumber2;
				} else {
					shieldIcon = itemIcon1;
					shieldBar = itemBar1;
					shieldBackground = itemBackground1;
					shieldForeground = itemForeground1;
					shieldNumber = itemNumber1;
				}

				shieldIcon.spriteName = shieldIconName;
				shieldBar.value = 1f;
				shieldBackground.color = shieldColorBack;
				shieldForeground.color = shieldColorFore;
				if (ShopCharacter.instance.GetShieldsOwned() > 0) {
					shieldNumber.text = "" + ShopCharacter.instance.GetShieldsOwned();
				} else {
					shieldNumber.text = "";
				}
				ShowItemBar(shieldBar.transform, shieldIcon, shieldNumber);
			} else {
				shieldBar.value = GameController.instace.GetPlayerController().timeShield / shieldTime;
			}
			panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		} else if (shieldEnable) {
			shieldTime = 0f;
			shieldBar.value = 0f;
			shieldEnable = false;
			UpdateBars(itemBar1, itemBackground1, itemForeground1, itemIcon1, itemNumber1,
                       itemBar2, itemBackground2, itemForeground2, itemIcon2, itemNumber2,
                       itemBar3, itemBackground3, itemForeground3, itemIcon3, itemNumber3,
                       ref shieldBar, ref shieldBackground, ref shieldForeground, ref shieldIcon, ref shieldNumber);
			panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void UpdateBars(UISlider bar1, UISprite back1, UISprite fore1, UISprite icon1, UILabel number1,
	                        UISlider bar2, UISprite back2, UISprite fore2, UISprite icon2, UILabel number2,
	                        UISlider bar3, UISprite back3, UISprite fore3, UISprite icon3, UILabel number3,
	                        ref UISlider barEnding, ref UISprite backEnding, ref UISprite foreEnding, ref UISprite iconEnding, ref UILabel numberEnding) {
		// A slot has to move down when it is not the ending slot, is currently shown (background
		// enabled), and sits above the ending slot, judged by a larger anchor y.
		bool in1 = (bar1 != barEnding)
			&& back1.enabled
			&& (bar1.GetComponent<UIAnchor>().relativeOffset.y > barEnding.GetComponent<UIAnchor>().relativeOffset.y);
		bool in2 = (bar2 != barEnding)
			&& back2.enabled
			&& (bar2.GetComponent<UIAnchor>().relativeOffset.y > barEnding.GetComponent<UIAnchor>().relativeOffset.y);
		bool in3 = (bar3 != barEnding)
			&& back3.enabled
			&& (bar3.GetComponent<UIAnchor>().relativeOffset.y > barEnding.GetComponent<UIAnchor>().relativeOffset.y);
		
		// When two slots sit above, OrderBars shifts both; when one does, it moves into the freed
		// slot and its old slot is hidden; when none do, the ending slot is hidden.
		if (in1 && in2) {
			OrderBars(bar1, back1, fore1, icon1, number1,
			          bar2, back2, fore2, icon2, number2,
			          ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
		} else if (in1 && in3) {
			OrderBars(bar1, back1, fore1, icon1, number1,
			          bar3, back3, fore3, icon3, number3,
			          ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
		} else if (in2 && in3) {
			OrderBars(bar2, back2, fore2, icon2, number2,
			          bar3, back3, fore3, icon3, number3,
			          ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
		} else if (in1) {
			RelocateBar(bar1, back1, fore1, icon1, number1,
			            ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
			HideItemBar(barEnding.transform, iconEnding, numberEnding);
		} else if (in2) {
			RelocateBar(bar2, back2, fore2, icon2, number2,
			            ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
			HideItemBar(barEnding.transform, iconEnding, numberEnding);
		} else if (in3) {
			RelocateBar(bar3, back3, fore3, icon3, number3,
			            ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
			HideItemBar(barEnding.transform, iconEnding, numberEnding);
		} else {
			HideItemBar(barEnding.transform, iconEnding, numberEnding);
		}
	}
	
	private void OrderBars(UISlider bar1, UISprite back1, UISprite fore1, UISprite icon1, UILabel number1,
	                       UISlider bar2, UISprite back2, UISprite fore2, UISprite icon2, UILabel number2,
	                       ref UISlider barEnding, ref UISprite backEnding, ref UISprite foreEnding, ref UISprite iconEnding, ref UILabel numberEnding) {
		// The lower of the two moves first. Example: ending slot at y 0.1, others at 0.2 and 0.3:
		// the 0.2 bar moves to 0.1, the 0.3 bar moves to 0.2, and the 0.3 slot is hidden.
		if (bar1.GetComponent<UIAnchor>().relativeOffset.y < bar2.GetComponent<UIAnchor>().relativeOffset.y) {
			RelocateBar(bar1, back1, fore1, icon1, number1,
			            ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
			
			RelocateBar(bar2, back2, fore2, icon2, number2,
			            ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
			
			HideItemBar(barEnding.transform, iconEnding, numberEnding);
		} else {
			RelocateBar(bar2, back2, fore2, icon2, number2,
			            ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
			
			RelocateBar(bar1, back1, fore1, icon1, number1,
			            ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);

			HideItemBar(barEnding.transform, iconEnding, numberEnding);
		}
	}
	
	private void RelocateBar(UISlider barStaying, UISprite backStaying, UISprite foreStaying, UISprite iconStaying, UILabel numberStaying,
	                         ref UISlider barEnding, ref UISprite backEnding, ref UISprite foreEnding, ref UISprite iconEnding, ref UILabel numberEnding) {
		// Copies the staying bar's fill, colours, icon and number into the ending slot, so the bar
		// appears to move.
		barEnding.value = barStaying.value;
        backEnding.color = backStaying.color;
        foreEnding.color = foreStaying.color;
        iconEnding.spriteName = iconStaying.spriteName;
        numberEnding.text = numberStaying.text;
		
		UISlider tempBar = barStaying;
        UISprite tempBack = backStaying;
        UISprite tempFore = foreStaying;
        UISprite tempIcon = iconStaying;
        UILabel tempNumber = numberStaying;

		// Whichever active power-up owned the staying slot is repointed to the ending slot; ended
		// power-ups are skipped because their flag is already false.
		if (barStaying == nitroBar && nitroEnable) {
			nitroBar = barEnding;
			nitroBackground = backEnding;
			nitroForeground = foreEnding;
			nitroIcon = iconEnding;
			nitroNumber = numberEnding;
		} else if (barStaying == magnetBar && magnetEnable) {
			magnetBar = barEnding;
			magnetBackground = backEnding;
			magnetForeground = foreEnding;
			magnetIcon = iconEnding;
			magnetNumber = numberEnding;
		} else if (barStaying == multScoreBar && multScoreEnable) {
			multScoreBar = barEnding;
			multScoreBackground = backEnding;
			multScoreForeground = foreEnding;
			multScoreIcon = iconEnding;
			multScoreNumber = numberEnding;
		} else if (barStaying == impulseBar && impulseEnable) {
			impulseBar = barEnding;
			impulseBackground = backEnding;
			impulseForeground = foreEnding;
			impulseIcon = iconEnding;
			impulseNumber = numberEnding;
		} else if (barStaying == shieldBar && shieldEnable) {
			shieldBar = barEnding;
			shieldBackground = backEnding;
			shieldForeground = foreEnding;
			shieldIcon = iconEnding;
			shieldNumber = numberEnding;
		}

		// The ref parameters then point at the slot just vacated, which becomes the next slot to
		// fill or hide.
		barEnding = tempBar;
        backEnding = tempBack;
        foreEnding = tempFore;
        iconEnding = tempIcon;
        numberEnding = tempNumber;
	}
	
	private void ShowItemBar(Transform item, UISprite itemIcon, UILabel itemLabel) {
		// Guarded by the icon's state so repeated calls do nothing; every child of the bar must
		// have a UISprite.
		if (!itemIcon.enabled) {
			foreach (Transform x in item.transform) {
	            x.gameObject.GetComponent<UISprite>().enabled = true;
	        }
			itemIcon.enabled = true;
			itemLabel.enabled = true;
		}
	}
    
    private void HideItemBar(Transform item, UISprite itemIcon, UILabel itemLabel) {
		// Mirror of ShowItemBar: disables every child sprite, the icon and the number, only if the
		// icon is currently enabled.
		if (itemIcon.enabled) {
			foreach (Transform x in item.transform) {
	            x.gameObject.GetComponent<UISprite>().enabled = false;
	        }
			itemIcon.enabled = false;
			itemLabel.enabled = false;
		}
	}
	
	public void UpdateSoundBtt() {
		GameObject buttonON = soundBttMM.transform.Find("ON").gameObject;
		GameObject buttonOFF = soundBttMM.transform.Find("OFF").gameObject;
		// The same saved sound setting drives the ON/OFF children of both sound buttons.
		if(GameData.LoadSound()) {
			buttonON.SetActive(true);
			buttonOFF.SetActive(false);
		} else {
			buttonON.SetActive(false);
			buttonOFF.SetActive(true);
		}
		
		buttonON = soundBttGP.transform.Find("ON").gameObject;
		buttonOFF = soundBttGP.transform.Find("OFF").gameObject;
		if(GameData.LoadSound()){
			buttonON.SetActive(true);
			buttonOFF.SetActive(false);
		} else {
			buttonON.SetActive(false);
			buttonOFF.SetActive(true);
		}
	}

	public void EnableCountDown() {
		// A countdown already running is aborted first, so its coroutine and sound are not
		// doubled.
		if (IsCountDownEnabled()) {
			AbortCountDown();
		}
		// The car's audio is muted for the countdown and unmuted when the countdown ends or is
		// aborted.
		DisableCurrentPlayerAudioSourceComponent();
		SoundManager.instance.PlayCountDown();
		countDownAnim.SetActive(true);
		
		// Started by name because StopCoroutine with a string, as used in AbortCountDown, only
		// stops coroutines started by name.
		StartCoroutine("DisableCountDown");
	}
	
	public IEnumerator DisableCountDown() {
		if (Time.timeScale == 0.0f) {
			yield return new WaitForFixedUpdate();
		}
		// The countdown animation is shown for 4 seconds.
		yield return new WaitForSeconds(4f);
		if (Time.timeScale == 0.0f) {
			yield return new WaitForFixedUpdate();
		}
		countDownAnim.SetActive(false);
		EnableCurrentPlayerAudioSourceComponent();
	}
	
	public void AbortCountDown() {
		SoundManager.instance.StopCountDown();
		// Stops the named coroutine so it cannot hide a later countdown, then hides the animation
		// and restores audio directly.
		StopCoroutine("DisableCountDown");
		countDownAnim.SetActive(false);
		EnableCurrentPlayerAudioSourceComponent();
	}
	
	public bool IsCountDownEnabled() {
		return countDownAnim.activeInHierarchy;
	}

	public void EnableGo() {
		SoundManager.instance.PlayingSound("Go");
		goAnim.SetActive(true);
		
		StartCoroutine(DisableGo());
	}
	
	public IEnumerator DisableGo() {
		if (Time.timeScale == 0.0f) {
			yield return new WaitForFixedUpdate();
		}
		// The Go animation is shown for 2 seconds.
		yield return new WaitForSeconds(2f);
		if (Time.timeScale == 0.0f) {
			yield return new WaitForFixedUpdate();
		}
		goAnim.SetActive(false);
	}
	
	public void ShowRewardHud(bool isDailyMission, bool isRewardScore) {
		// Any banner already showing is hidden, and the new one starts at the top offset and
		// slides in through UpdateHud.
		HideHud();
		showingHud = missionRewardHub;
		showingHud.GetComponent<UIAnchor>().relativeOffset.y = hubMaxAnchor;
		showingHud.gameObject.SetActive(true);
		hubTime = Time.time;
		
		// The flags choose which caption appears on the reward banner.
		missionRewardTextDM.gameObject.SetActive(isDailyMission);
		missionRewardTextRS.gameObject.SetActive(isRewardScore);
	}
	
	public void ShowSymbolsHud() {
		HideHud();
		// Same slide-in as ShowRewardHud; the four symbols use the same enabled and disabled
		// colours as the daily mission panel.
		showingHud = dailyMissionHub;
		showingHud.GetComponent<UIAnchor>().relativeOffset.y = hubMaxAnchor;
		showingHud.gameObject.SetActive(true);
		hubTime = Time.time;
		
		dailyMissionHubText1.text = DailyMission.instance.GetSymbol1();
		dailyMissionHubText2.text = DailyMission.instance.GetSymbol2();
		dailyMissionHubText3.text = DailyMission.instance.GetSymbol3();
		dailyMissionHubText4.text = DailyMission.instance.GetSymbol4();
		if (DailyMission.instance.GetSymbolDone1()) {
			dailyMissionHubText1.color = colorDMTextEnable;
			dailyMissionHubBack1.color = colorDMBackEnable;
		} else {
			dailyMissionHubText1.color = colorDMTextDisable;
			dailyMissionHubBack1.color = colorDMBackDisable;
		}
		if (DailyMission.instance.GetSymbolDone2()) {
			dailyMissionHubText2.color = colorDMTextEnable;
			dailyMissionHubBack2.color = colorDMBackEnable;
		} else {
			dailyMissionHubText2.color = colorDMTextDisable;
			dailyMissionHubBack2.color = colorDMBackDisable;
		}
		if (DailyMission.instance.GetSymbolDone3()) {
			dailyMissionHubText3.color = colorDMTextEnable;
			dailyMissionHubBack3.color = colorDMBackEnable;
		} else {
			dailyMissionHubText3.color = colorDMTextDisable;
			dailyMissionHubBack3.color = colorDMBackDisable;
		}
		if (DailyMission.instance.GetSymbolDone4()) {
			dailyMissionHubText4.color = colorDMTextEnable;
			dailyMissionHubBack4.color = colorDMBackEnable;
		} else {
			dailyMissionHubText4.color = colorDMTextDisable;
			dailyMissionHubBack4.color = colorDMBackDisable;
		}
	}
	
	public void UpdateHud() {
		if (showingHud != null) {
			if (showingHud.gameObject.activeInHierarchy) {
				// For the first 4 seconds the banner slides toward hubMinAnchor and clamps there;
				// after that it slides back up and is hidden on reaching hubMaxAnchor.
				if (Time.time - hubTime > 4f) {
                    if (showingHud.GetComponent<UIAnchor>().relativeOffset.y < hubMaxAnchor) {
						showingHud.GetComponent<UIAnchor>().relativeOffset.y
							+= hubDeltaAnchor;
					} else {
	                    HideHud();
					}
				} else {
					if (showingHud.GetComponent<UIAnchor>().relativeOffset.y - hubDeltaAnchor > hubMinAnchor) {
						showingHud.GetComponent<UIAnchor>().relativeOffset.y
							-= hubDeltaAnchor;
					} else {
						showingHud.GetComponent<UIAnchor>().relativeOffset.y
							= hubMinAnchor;
					}
				}
				panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public void HideHud() {
		// Only deactivates the banner; showingHud keeps pointing at it, so UpdateHud stops because
		// it is no longer active.
		if (showingHud != null) {
	        showingHud.gameObject.SetActive(false);
		}
	}
	
	public void ShowScoreReward() {
		// Shown when a mission multiplier above 1 or a full multiply is in effect. Example: reward
		// 2, multiply active and fullMultiplyValue 3 shows "x12".
		if (Missions.instance.GetScoreMultiplyReward() > 1
            || (GameController.instace.GetPlayerController() != null
				&& GameController.instace.GetPlayerController().IsFullMultiplyActive()))
        {
            int multVal = Missions.instance.GetScoreMultiplyReward();
			if (GameController.instace.GetPlayerController() != null
				&& GameController.instace.GetPlayerController().IsMultiplyActive()) {
                multVal *= 2;
			}
			if (GameController.instace.GetPlayerController() != null
				&& GameController.instace.GetPlayerController().IsFullMultiplyActive()) {
				multVal *= GameController.instace.fullMultiplyValue;
			}
            x2score.gameObject.SetActive(true);
            x2score.text = "x" + multVal;
			x2score.color = Color.white;
		} else {
			x2score.gameObject.SetActive(false);
		}
	}
	
	public void StartScoreX2() {
        // Makes the label visible if no mission reward or full multiply was already showing it.
        if (Missions.instance.GetScoreMultiplyReward() <= 1
                && (GameController.instace.GetPlayerController() == null
					|| !GameController.instace.GetPlayerController().IsFullMultiplyActive()))
        {
            x2score.gameObject.SetActive(true);
        }
        // The timed multiplier doubles the mission reward, then any full multiply scales it
        // further.
        int multVal = Missions.instance.GetScoreMultiplyReward() * 2;
		if (GameController.instace.GetPlayerController() != null
			&& GameController.instace.GetPlayerController().IsFullMultiplyActive()) {
			multVal *= GameController.instace.fullMultiplyValue;
		}
        x2score.text = "x" + multVal;
        x2score.color = Color.white;
        x2ColorTime = Time.time;
	}
	
	public void UpdateScoreX2() {
		// While the multiplier is active, the label toggles between white and yellow every 0.2 s;
		// this reads the player controller without a null check.
		if (GameController.instace.GetPlayerController().IsMultiplyActive()
			&& (Time.time - x2ColorTime > 0.2f)) {
			if (x2score.color == Color.white) {
				x2score.color = Color.yellow;
			} else {
				x2score.color = Color.white;
			}
			x2ColorTime = Time.time;
		}
	}
	
	public void EndScoreX2() {
		// Drops the timed x2 factor: the label falls back to the mission reward (times any full
		// multiply) or hides when neither applies.
		if (Missions.instance.GetScoreMultiplyReward() > 1
			|| (GameController.instace.GetPlayerController() != null
				&& GameController.instace.GetPlayerController().IsFullMultiplyActive()))
		{
            int multVal = Missions.instance.GetScoreMultiplyReward();
			if (GameController.instace.GetPlayerController() != null
				&& GameController.instace.GetPlayerController().IsFullMultiplyActive()) {
				multVal *= GameController.instace.fullMultiplyValue;
			}
			x2score.text = "x" + multVal;
			x2score.color = Color.white;
		} else {
			x2score.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// The car is kept from the start of each race, so its audio is the one switched.
	/// </summary>
	public void EnableCurrentPlayerAudioSourceComponent() {
		// When Play has not set the car yet, the currently selected player's car is used and kept.
		if (currentPlayer == null) {
			ShopCharacter.CharacterData[] players = ShopCharacter.instance.players;
			currentPlayer = players[ShopCharacter.instance.GetSelectedPlayer()].player;
		}
		Controller playerController = currentPlayer.GetComponent<Controller>();
		playerController.EnableAudioSourceComponent();
	}
	
	public void DisableCurrentPlayerAudioSourceComponent() {
		// Same lazy lookup as above, then the car's audio source is disabled through its
		// Controller.
		if (currentPlayer == null) {
			ShopCharacter.CharacterData[] players = ShopCharacter.instance.players;
			currentPlayer = players[ShopCharacter.instance.GetSelectedPlayer()].player;
		}
		Controller playerController = currentPlayer.GetComponent<Controller>();
		playerController.DisableAudioSourceComponent();
	}

	
    public void SaveTextureInDisk(Texture2D texture, int index) {
		// Index 0 writes iconUp.png and 1 writes iconDown.png in persistent storage; other indexes
		// write nothing.
		byte[] data = texture.EncodeToPNG();
        if (0 == index) {
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "iconUp.png"), data);
        }
        else if (1 == index) {
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "iconDown.png"), data);
        }
    }
    
	public Texture2D ReadTextureFromDisk(int index) {
		// LoadImage replaces the 192×192 placeholder with the PNG's own size and contents; an
		// index other than 0 or 1 returns the blank placeholder.
		Texture2D texture = new Texture2D(192, 192, TextureFormat.RGB24, false);
		if (0 == index) {        
			byte[] data = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "iconUp.png"));
			texture.LoadImage(data);
			return texture;
		}
		if (1 == index) {
			byte[] data = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "iconDown.png"));
			texture.LoadImage(data);
			return texture;
        }
        return texture;
    }

    public bool ValidTimeCrossPromotion(long time) {
        // True when more hours have passed since the saved tick count than the saved check
        // interval; for example, saved 30 hours ago with an interval of 24 gives true, which
        // triggers a fresh download.
        System.TimeSpan span = (new System.TimeSpan(DateTime.UtcNow.Ticks - time));
        return span.TotalHours > GameData.LoadCheckTimeCrossPromotion();
    }

}
