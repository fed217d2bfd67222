/*
 * Routes UI button clicks from the main menu, shop and gameplay screens to the game's singletons.
 * GUIControllerGP handles screen changes, ShopCharacter handles purchases and item use,
 * GameController and GameAttribute hold run state, GameData persists settings and currency, and
 * the AlleTro bridge handles store, mail, leaderboard and store-page calls. Most handlers first
 * check PatternSystem.instance.GetLoadingComplete() and do nothing until loading is complete.
 * Before each store purchase request, ShopCharacter.instance.buying is set to true. The save-me
 * flow pays from two pools of bills; when they fall short, it offers one package through a dialog
 * whose callback either buys it or resets save-me.
 */
using UnityEngine;

public class GUICallbacks : MonoBehaviour
{

	/// <summary>
	/// Static handle to the live component, assigned in Awake; if several instances exist, the last
	/// one to wake wins.
	/// </summary>
	public static GUICallbacks instance;
	public AlleTro.Bridge bridge;

	#region GUI Callbacks

	void Awake ()
	{	
		// Assigned in Awake so other scripts can already reach it from their Start methods.
		instance = this;
	}
	
	// Use this for initialization
	void Start () {
	
		// When the saved sound setting is off, the audio listener is paused at startup so the game
		// begins muted.
		if (GameData.LoadSound () == false) {
			AppEventHandler.AudioListenerPause (true);
		}		
	}

	public void OnClickMMChangeLanguage ()
	{
		// Moves to the next language in the list and wraps at the end. With three languages and
		// the current one at index 2, the index becomes 3, which is not below the count, so it
		// wraps to 0. If the current language is missing, IndexOf gives -1 and the increment
		// selects the first language.
		int indexLanguage = I2.Loc.LocalizationManager.GetAllLanguages ().IndexOf (I2.Loc.LocalizationManager.CurrentLanguage);		
		indexLanguage++;
		if (indexLanguage >= I2.Loc.LocalizationManager.GetAllLanguages ().Count)
			indexLanguage = 0;

		I2.Loc.LocalizationManager.CurrentLanguage = I2.Loc.LocalizationManager.GetAllLanguages () [indexLanguage];
		// The menu label shows the name of the newly selected language.
		GUIControllerGP.instance.language.text = I2.Loc.LocalizationManager.CurrentLanguage;
	}

	public void OnClickMMTestButtonSound ()
	{
		// Toggles music between silent and 0.8 volume; noMusicyesSound records the muted state for
		// the GUI.
		if (SoundManager.instance.musicSound.volume == 0) {
			SoundManager.instance.musicSound.volume = 0.8f;
			GUIControllerGP.instance.noMusicyesSound = false;
		} else {
			SoundManager.instance.musicSound.volume = 0f;
			GUIControllerGP.instance.noMusicyesSound = true;
		}

		// The nitro track is toggled from its own volume, not from the music track, so the two
		// stay independent.
		if (SoundManager.instance.musicNitro.volume == 0) {
			SoundManager.instance.musicNitro.volume = 0.8f;
		} else {
			SoundManager.instance.musicNitro.volume = 0;
		}
	}

	public void OnClickMMTestButtonGUI ()
	{
		GUIControllerGP.instance.changePlayGUI();
	}

	public void OnClickMMNext ()
	{
		// SelectPlayer must succeed first. On the first play the run starts at once; otherwise the
		// shop screen opens.
		if (PatternSystem.instance.GetLoadingComplete ()) {

			if (ShopCharacter.instance.SelectPlayer ()) {
				if (GameController.instace.firstPlay){
					OnClickMMPlay();
				}
				else GUIControllerGP.instance.ShopScreen();
			}
		}
	}

	public void OnClickMMBack ()
	{
		if (PatternSystem.instance.GetLoadingComplete ()) {
			GUIControllerGP.instance.InitialScreen(true);
		}
	}

	public void OnClickMMBuyCar ()
	{
		if (PatternSystem.instance.GetLoadingComplete ()) {
			ShopCharacter.instance.BuyCar ();
		}
	}

	public void OnClickMMBuyMission ()
	{
		if (PatternSystem.instance.GetLoadingComplete ()) {
			// The mission slot is found by matching the clicked object against the three buy
			// buttons; a click from any other object does nothing.
			if (UIButton.current.gameObject == GUIControllerGP.instance.buyMissionButtons [0].gameObject) {
				ShopCharacter.instance.BuyMission (0);
			} else if (UIButton.current.gameObject == GUIControllerGP.instance.buyMissionButtons [1].gameObject) {
				ShopCharacter.instance.BuyMission (1);
			} else if (UIButton.current.gameObject == GUIControllerGP.instance.buyMissionButtons [2].gameObject) {
				ShopCharacter.instance.BuyMission (2);
			}
		}
	}

	public void OnClickMMShowUpgradeItems ()
	{
		if (PatternSystem.instance.GetLoadingComplete ()) {
			GUIControllerGP.instance.ShowUpgradeItemsShop ();
		}
	}

	public void OnClickMMShowSingleUseItems() {
	
		if (PatternSystem.instance.GetLoadingComplete ()) {
			GUIControllerGP.instance.ShowSingleUseItemsShop ();		
		}
	}

	public void OnClickMMUpgradeNitro (){
	
		if (PatternSystem.instance.GetLoadingComplete ()) {
			// The upgrade bars are refreshed only when the upgrade call reports success.
			if (ShopCharacter.instance.UpgradeNitro()){
				GUIControllerGP.instance.UpdateUpgradeBars("Nitro");
			}
		}
	}

	public void OnClickMMUpgradeMagnet (){
	
		if (PatternSystem.instance.GetLoadingComplete ()) {
			if (ShopCharacter.instance.UpgradeMagnet()){
				GUIControllerGP.instance.UpdateUpgradeBars("Magnet");			
			}
		}
	}

	public void OnClickMMUpgradeMultScore (){
	
		if (PatternSystem.instance.GetLoadingComplete ()) {
			if (ShopCharacter.instance.UpgradeMultScore()){
				GUIControllerGP.instance.UpdateUpgradeBars("MultScore");
			}
		}
	}

	public void OnClickMMBuyBox (){
	
		if (PatternSystem.instance.GetLoadingComplete ()) {
			// The box-opening screen is shown only when the purchase call returns true.
			if (ShopCharacter.instance.BuyBox()){
				GUIControllerGP.instance.OpenBoxScreen();
			}
		}
	}

	public void OnClickMMBuyImpulse () {
		if (PatternSystem.instance.GetLoadingComplete ()) {
			ShopCharacter.instance.BuyImpulse();
		}
	}

	public void OnClickMMBuyShield () {
		if (PatternSystem.instance.GetLoadingComplete ()) {
			ShopCharacter.instance.BuyShield();
		}
	}

	public void OnClickMMBuyFullMultiply () {

		if (PatternSystem.instance.GetLoadingComplete ()) {
			ShopCharacter.instance.BuyFullMultiply();
		}
	}

	public void OnClickMMFreeCoins(){
		if (PatternSystem.instance.GetLoadingComplete ()) {
			ShopCharacter.instance.FreeCoins();
		}
	}

	public void OnClickMMNoAds(){
		if (PatternSystem.instance.GetLoadingComplete ()) {
			ShopCharacter.instance.buying = true;
			// The buying flag is set before the store request so the purchase result can be
			// handled as an in-progress buy.
			AlleTro.Bridge.buyProduct("com.x.racing.cars.road.runner.noads");
		}
	}

	public void OnClickMMPlay ()
	{
		if (PatternSystem.instance.GetLoadingComplete ()) {			
			// Recording runs as a coroutine on GameController, so it is tied to that object, while
			// Replay runs on this component.
			GameController.instace.StartCoroutine(GameController.instace.StartRecording());
			StartCoroutine (GUIControllerGP.instance.Replay ());
		}
	}

	public void OnClickMMSound ()
	{
		if (PatternSystem.instance.GetLoadingComplete ()) {
			// Flips the saved sound flag and writes it to disk at once. The listener pause is then
			// toggled from its own current state, so it matches the flag only if the two already
			// matched.
			GameData.SaveSound (!GameData.LoadSound ());
			GameData.SaveToDisk ();
			
			AppEventHandler.AudioListenerPause (!AudioListener.pause);
			GUIControllerGP.instance.UpdateSoundBtt();
		}
	}
	
	public void OnClickMMCrossPromotionUp(){
		// Opens the store page for the URL stored in GameData; unlike most handlers, this one
		// ignores loading state.
		AlleTro.Bridge.viewStoreProduct (GameData.LoadUrlIconUpCrossPromotion());
	}

	public void OnClickMMCrossPromotionDown(){
		AlleTro.Bridge.viewStoreProduct (GameData.LoadUrlIconDownCrossPromotion());
	}

	public void OnClickOMLeaderboard ()
	{
		if (PatternSystem.instance.GetLoadingComplete ()) {
			// Authenticated players see the leaderboard. Otherwise a translated confirm dialog is
			// shown, and its answer goes to OnDialogComplete.
			if (AppEventHandler.IsPlayerGameCenterAuthenticated ()) {
				AlleTro.Bridge.showLeaderboard ("YOUR_LEADERBOARD_ID");
			} else {

				AlleTro.Dialog dialog = AlleTro.Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_44"),
															  Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_45"),
															  Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_50"),
															  Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_51"));
				
				dialog.OnComplete += OnDialogComplete;
			}
		}
	}

	/// <summary>
	/// On confirmation, records that the leaderboard should be shown and starts the game center
	/// manager; on decline, nothing happens.
	/// </summary>
	private void OnDialogComplete(bool result){
		if (result) {
			GameData.SaveShowingLeaderboard(true);
			AlleTro.Bridge.initGameCenterManager();
		}
	}

	public void OnClickOMRateUs ()
	{
		if (PatternSystem.instance.GetLoadingComplete ()) {
			UniRate.Instance.RateIfNetworkAvailable();
		}
	}

	public void OnClickOMSendFeedback ()
	{
		if (PatternSystem.instance.GetLoadingComplete ()) { 
			string toEmail = "feedback@studio.example";
			// The mail subject is a translated term followed by the app's bundle version.
			string subject = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_39")+" (ANDROID - V" + AppEventHandler.bundleVersion + ")";			
			AlleTro.Bridge.sendMail(subject, toEmail);		
		}
	}

	public void OnClickOMRestore ()
	{
		if (PatternSystem.instance.GetLoadingComplete ()) {
			AlleTro.Bridge.restorePurchases();
		}
	}

	public void OnClickGPUseImpulse ()
	{
		if (PatternSystem.instance.GetLoadingComplete ()) {
			// An item can be used only when the game is not paused, a player controller exists and
			// the impulse is not already active. Sound, GUI and effect apply only if UseImpulse
			// returns true.
			if (!GameAttribute.gameAttribute.pause && GameController.instace.GetPlayerController () != null && !GameController.instace.GetPlayerController ().IsImpulseActive ()) {
				if (ShopCharacter.instance.UseImpulse ()) {
					SoundManager.instance.PlayingSound ("UseItem", false, Vector3.zero);
					GUIControllerGP.instance.UseSingleUseItem1 ();
					GameController.instace.GetPlayerController ().Impulse ();
				}
			}
		}
	}

	public void OnClickGPUseShield ()
	{		
		if (PatternSystem.instance.GetLoadingComplete ()) {
			// Uses the same gating as impulse, plus the tutorial restriction described below.
			if (!GameAttribute.gameAttribute.pause && GameController.instace.GetPlayerController () != null && !GameController.instace.GetPlayerController ().IsShieldActive ()) {
				// During the tutorial, the shield is used only at the shield step.
				if (!GameController.instace.IsDoingTutorial() ||
					GameController.instace.tutorialStep == GameController.instace.GetTutorialStepInd("shield")) {
					if (ShopCharacter.instance.UseShield ()) {
						SoundManager.instance.PlayingSound ("UseItem", false, Vector3.zero);
						GUIControllerGP.instance.UseSingleUseItem2 ();
						GameController.instace.GetPlayerController ().Shield ();
					}
				}
			}
		}
	}

	public void OnClickGPUseFullMultiply ()
	{
		if (PatternSystem.instance.GetLoadingComplete ()) {
			if (!GameAttribute.gameAttribute.pause && GameController.instace.GetPlayerController () != null && !GameController.instace.GetPlayerController ().IsFullMultiplyActive ()) {
				// Sound, GUI and effect apply only if UseFullMultiply returns true.
				if (ShopCharacter.instance.UseFullMultiply ()) {
					SoundManager.instance.PlayingSound ("UseItem", false, Vector3.zero);
					GUIControllerGP.instance.UseSingleUseItem3 ();
					GameController.instace.GetPlayerController ().FullMultiply ();
				}
			}
		}
	}	

	public void OnClickGPSuspend ()
	{
		if (PatternSystem.instance.GetLoadingComplete ()) {
			// Suspending requires an active run with life above zero. It mutes all audio through
			// AudioListener.volume, pauses, and marks the run as suspended.
			if (GameAttribute.gameAttribute.isPlaying && GameAttribute.gameAttribute.life > 0) {
				AudioListener.volume = 0;
				GameAttribute.gameAttribute.Pause ();
				GameAttribute.gameAttribute.suspended = true;
			}
		}
	}

	public void OnClickGPResumeSuspend ()
	{
		// The suspended flag is cleared even when the resume call below is skipped because loading
		// is incomplete.
		GameAttribute.gameAttribute.suspended = false;
		OnClickGPResume ();
	}

	public void OnClickGPPause ()
	{
		if (PatternSystem.instance.GetLoadingComplete ()) {
			// Pause is gated on GameController.IsPlaying rather than the isPlaying attribute;
			// audio is muted until resume sets volume back to 1.
			if (GameController.instace.IsPlaying () && GameAttribute.gameAttribute.life > 0) {
				AudioListener.volume = 0;
				GUIControllerGP.instance.Pause ();
			}
		}
	}	

	public void OnClickGPResume ()
	{
		if (PatternSystem.instance.GetLoadingComplete ()) {
			GUIControllerGP.instance.Resume (3);
			// Restores the volume that pause or suspend set to 0.
			AudioListener.volume = 1f;
		}
	}

	public void OnClickGPSaveMe(){
		// The cost can be paid from saved bills plus bills collected this run, and saved bills are
		// spent first. With a cost of 5, 3 saved and 4 run bills, saved drops to 0 and run bills
		// drop by 2 to 2. With 7 saved, saved becomes 2 and run bills are untouched.
		if (PatternSystem.instance.GetLoadingComplete () && GameData.LoadBill() + GameAttribute.gameAttribute.bill >= GameController.instace.GetSaveMeCost()) {			
            int bill = GameData.LoadBill();
            if (bill >= GameController.instace.GetSaveMeCost()) {
                bill -= GameController.instace.GetSaveMeCost();
                GameData.SaveBill(bill);
            }
            else {
                GameData.SaveBill(0);
                GameAttribute.gameAttribute.bill -= (GameController.instace.GetSaveMeCost() - bill);
            }
			GUIControllerGP.instance.SaveMeOff();
			GameController.instace.SaveMe();
			// Written after the revive so the reduced saved balance is persisted.
			GameData.SaveToDisk ();				
		} else {
			// This branch runs when even both pools can't pay. When a package covers the cost, the
			// countdown is paused so the offer can be read; the decline and store-unavailable
			// paths then go through ResetSaveMe.
            int totalBill = GameData.LoadBill() + GameAttribute.gameAttribute.bill;
			// Shortfall shown to the player; with a cost of 5 and 2 bills in total, it is 3.
			int missingBills = GameController.instace.GetSaveMeCost() - totalBill;
			
			string[] productIDs = {
									     "com.x.racing.cars.road.runner.bunchofbucks",
									     "com.x.racing.cars.road.runner.heapofbucks",
									     "com.x.racing.cars.road.runner.crateofbucks"
								   };

			// Picks the first package, in array order, whose amount covers the cost. The break
			// ensures only one offer is shown. If no package covers it, nothing is shown and the
			// countdown keeps running.
			for (int i = 0; i < productIDs.Length; i++){
				if (totalBill + ShopCharacter.instance.buyBillsAmount[i] >= GameController.instace.GetSaveMeCost()) {
					GameController.instace.PauseSaveMeCountDown();
                    // The offer dialog, with a localized price, appears only when the store is
                    // loaded and connected. The package id is saved to GameData so the dialog
                    // callback can buy it later.
                    if (AlleTro.Bridge.IsStoreLoaded && AlleTro.Bridge.IsConnected) {
                        AlleTro.Dialog dialog = AlleTro.Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_09"),													 
                                                                      Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_10")+missingBills.ToString()+
                                                                      Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_11")+
                                                                      Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_12")+ShopCharacter.instance.buyBillsAmount[i].ToString()+
                                                                      Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_13")+ 
                                                                      AlleTro.Bridge.getProductLocalizedPrice(productIDs[i])+
                                                                      Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_14"),
                                                                      Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_01"),
                                                                      Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_02"));

                        GameData.SavePackageToBuy(productIDs[i]);
                        dialog.OnComplete += OnBuyMoreBillsDialogComplete;
                    }
                    else {
                        // Otherwise, asks the bridge to load the store and shows a message;
                        // closing it resets save-me through OnCompleteMessage.
                        AlleTro.Bridge.loadStore ();

						AlleTro.Message message = AlleTro.Message.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_19"), 
						                                                Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_20")+ missingBills.ToString() + 													
						                                                Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_21")+
						                                                Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_22"));
						
						message.OnComplete += OnCompleteMessage;
					}
					break;
				}
			}	
		}
	}

	public void OnClickGPSaveMeVideo(){
		if (PatternSystem.instance.GetLoadingComplete ()) {
			ShopCharacter.instance.FreeSaveMe();
		}
	}

	public void OnGPSaveMeVideoComplete(){
		// Revives the player, then resets the save-me state.
		GUIControllerGP.instance.SaveMeOff();
		GameController.instace.SaveMe();
		GameController.instace.ResetSaveMe();
	}

	private void OnBuyMoreBillsDialogComplete(bool result){
		// Acceptance flags the purchase as coming from save-me and buys the saved package;
		// declining resets save-me.
		if (result) {
			ShopCharacter.instance.buying = true;
			GameData.SaveBuyingBillsFromSaveMe(true);
			AlleTro.Bridge.buyProduct(GameData.LoadPackageToBuy());
		}else{
			GameController.instace.ResetSaveMe();
		}			
	}

	private void OnCompleteMessage(){
		// Reached when the store-unavailable message is closed.
		GameController.instace.ResetSaveMe();
	}

	public void OnClickGPHome ()
	{
		if (PatternSystem.instance.GetLoadingComplete ()) {
			AudioListener.volume = 1f;
			
			// Leaving mid-tutorial stops the EndTutorial coroutine by name and reinitializes the
			// tutorial, so the next run starts it fresh.
			if (GameController.instace.IsDoingTutorial()) {
				GameController.instace.StopCoroutine("EndTutorial");
				GameController.instace.TutorialInit();
				GUIControllerGP.instance.goAnim.SetActive(false);
			}

			// The run is marked as not playing before EndPlaying is called; audio volume is
			// restored first because pause muted it.
			GameAttribute.gameAttribute.isPlaying = false;			
			GameController.instace.EndPlaying ();			
			GUIControllerGP.instance.HideGuiGP ();
			GUIControllerGP.instance.ShowGuiMM (true);
			SettingMaterial.instance.ResetCurve();
			// The menu's bill total is refreshed from saved data, and mission attributes are saved
			// on the way out.
			GUIControllerGP.instance.SetTotalBills (GameData.LoadBill ());
            GameData.SaveMissionsAttributes();
		}
	}

	public void OnClickGPNext ()
	{
		if (PatternSystem.instance.GetLoadingComplete ()) {
			GUIControllerGP.instance.cameraScore.SetActive(false);
			GUIControllerGP.instance.HideGuiGP ();
			GUIControllerGP.instance.ShowGuiMM (true);
			GameController.instace.EndPlaying ();
		}
	}

	public void OnClickGPReplay ()
	{
		if (PatternSystem.instance.GetLoadingComplete ()) {
			GUIControllerGP.instance.cameraScore.SetActive(false);
			GUIControllerGP.instance.HideGuiGP ();
			
			// Replay reuses the main-menu Next path: on a first play that starts a new run,
			// otherwise it opens the shop. EndPlaying then runs after that call.
			OnClickMMNext ();
			GameController.instace.EndPlaying ();
		}
	}
	
	public void OnClickGPCoinsx2(){
		if (PatternSystem.instance.GetLoadingComplete ()) {
			ShopCharacter.instance.buying = true;
			AlleTro.Bridge.buyProduct("com.x.racing.cars.road.runner.doublecoins");
		}
	}
	
	public void OnClickPackCoins(){
		if (PatternSystem.instance.GetLoadingComplete ()) {
	        ShopCharacter.instance.buying = true;
			// The product is chosen by which of the three coin buttons was clicked; the buying
			// flag is set even if none matches.
			if (UIButton.current.gameObject == GUIControllerGP.instance.buyCoinsButtons[0]){
				AlleTro.Bridge.buyProduct("com.x.racing.cars.road.runner.stackofcoins");
			}
			else if (UIButton.current.gameObject == GUIControllerGP.instance.buyCoinsButtons[1]){
				AlleTro.Bridge.buyProduct("com.x.racing.cars.road.runner.pileofcoins");
			}	
			else if (UIButton.current.gameObject == GUIControllerGP.instance.buyCoinsButtons[2]){
				AlleTro.Bridge.buyProduct("com.x.racing.cars.road.runner.vaultofcoins");
			}					
		}
	}
	
	public void OnClickPackBills(){
		if (PatternSystem.instance.GetLoadingComplete ()) {		
			ShopCharacter.instance.buying = true;
			// Same mapping as for coins, using the bill buttons and bill packages.
			if (UIButton.current.gameObject == GUIControllerGP.instance.buyBillsButtons[0]){
				AlleTro.Bridge.buyProduct("com.x.racing.cars.road.runner.bunchofbucks");
			}
			else if (UIButton.current.gameObject == GUIControllerGP.instance.buyBillsButtons[1]){
				AlleTro.Bridge.buyProduct("com.x.racing.cars.road.runner.heapofbucks");
			}	
			else if (UIButton.current.gameObject == GUIControllerGP.instance.buyBillsButtons[2]){
				AlleTro.Bridge.buyProduct("com.x.racing.cars.road.runner.crateofbucks");
			}	
		}
	}
	
	public void OnClickOpenCoinsAndBills(){
		if (PatternSystem.instance.GetLoadingComplete ()) {
			GUIControllerGP.instance.OpenCoinsAndBills();
		}
	}
	
	public void OnClickCloseCoinsAndBills(){
		if (PatternSystem.instance.GetLoadingComplete ()) {
			GUIControllerGP.instance.CloseCoinsAndBills();
		}
	}

	public void OnClickOpenOptions(){
		if (PatternSystem.instance.GetLoadingComplete ()) {
			GUIControllerGP.instance.OpenOptions();
		}
	}
	
	public void OnClickCloseOptions(){
		if (PatternSystem.instance.GetLoadingComplete ()) {
			GUIControllerGP.instance.CloseOptions();
		}
	}
	
	public void OnClickDoDailyReward(){
		if (PatternSystem.instance.GetLoadingComplete ()) {
			// The reward is granted before the daily-reward screen closes.
			DailyReward.instance.GiveReward();
			GUIControllerGP.instance.CloseDailyReward();
		}
	}

	public void OnClickOpenMissions(){
		if (PatternSystem.instance.GetLoadingComplete ()) {
			GUIControllerGP.instance.OpenMissions();
		}
	}

	public void OnClickCloseMissions(){
		if (PatternSystem.instance.GetLoadingComplete ()) {
			GUIControllerGP.instance.CloseMissions();
		}
	}

	public void OnClickOpenDailyMission(){
		if (PatternSystem.instance.GetLoadingComplete ()) {
			GUIControllerGP.instance.OpenDailyMission();
		}
	}

	public void OnClickDoDailyMission(){
		if (PatternSystem.instance.GetLoadingComplete ()) {
			// After the reward is given, the daily mission alert indicator is refreshed.
			DailyMission.instance.GiveReward();
			GUIControllerGP.instance.UpdateDailyMissionRewardAlert();
		}
	}

	public void OnClickCloseDailyMission(){
		if (PatternSystem.instance.GetLoadingComplete ()) {
			GUIControllerGP.instance.CloseDailyMission();
		}
	}

	#endregion

}
