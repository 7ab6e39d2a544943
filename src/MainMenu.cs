/*
 * Runs the game's front end inside a single scene. Awake finds every menu screen and button under
 * the UI root and routes all button clicks to OnPressMenu, which tells them apart by GameObject
 * name. Energy, credit, upgrades, difficulty and level progress are kept in PlayerPrefs, and a
 * stored "Action" string decides whether the player starts on the main screen, level select, arena
 * or a congratulations screen. Starting a mission downloads a shared "Prefabs" bundle and then a
 * scene bundle from a bundle server, after which LoadScene tears down the menu and loads that
 * scene. Other coroutines ask a score server for arena rankings and rewards, and they take turns
 * through queryState.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MiniJSON;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using ChartboostSDK;
/// <summary>
/// Main Menu.
/// </summary>
public class MainMenu : MonoBehaviour {
	
	/// <summary>
	/// SetScore sets this to inQuery, and any finished or failed server request sets it back to
	/// none. GetArenaUpdate and GetRewardUpdate check it every 0.1 s and start their own request
	/// only once it reads none.
	/// </summary>
	private MainMenu.QueryState queryState;
	private GameObject resetSavedDataButton;
	private GameObject mainScreen;
	private GameObject optionsScreen;
	private GameObject arenaScreen;
	private GameObject rewardScreen;
	private GameObject creditsScreen;
	private GameObject congratulationsScreen;
	private GameObject mainScreenNextButton;
	private GameObject mainScreenArenaButton;
	private GameObject mainScreenOptionsButton;
	private GameObject mainScreenRewardButton;
	private GameObject levelSelectBackButton;
	private GameObject levelSelectNextButton;
	private GameObject levelSelect;
	private GameObject missionBriefing;
	private GameObject upgradeScreen;
	private GameObject upgradeScreenChar;
	private GameObject upgradeScreenBackButton;
	private GameObject upgradeScreenNextButton;
	private GameObject upgradeWeaponButton;
	private GameObject upgradeArmorButton;
	private GameObject upgradeHealthButton;
	private GameObject upgradeSelectedGlow;
	private GameObject arenaScreenBackButton;
	private GameObject arenaScreenNextButton;
	private GameObject optionsScreenBackButton;
	private GameObject optionsScreenCreditsButton;
	private GameObject creditsScreenBackButton;
	private GameObject rewardScreenBackButton;
	private GameObject congratulationsExitButton;
	private GameObject missionLoading;
	
	private GameObject upgradeableItems;
	private GameObject arenaUserList;
	private GameObject arenaHeader;
	private UILabel progressLabel;
	private UILabel downloadProgressBarLabel;
	private UILabel downloadPrefabsProgressBarLabel;
	private UILabel loadProgressBarLabel;
	private GameObject level0part0button;
	private GameObject level0part1button;
	private GameObject level0part2button;
	private GameObject level0part3button;
	private GameObject level0part4button;
	private GameObject level1part0button;
	private GameObject level1part1button;
	private GameObject level1part2button;
	private GameObject level2part0button;
	private GameObject level2part1button;
	private GameObject level2part2button;
	private GameObject level3part0button;
	private GameObject level3part1button;
	private GameObject level3part2button;

	private GameObject stars_prefab;

	private GameObject header;

	private GameObject selected;
 
	private GameObject shopScreen;
	private GameObject shopBackButton;

	private GameObject headerShopButton;

	private GameObject energyBars;
	private UILabel creditLabel;
	private GameObject currentEnergyBar;

	private GameObject footer;

	private GameObject message;

	private GameObject smallCreditPackButton;
	private GameObject mediumCreditPackButton;
	private GameObject largeCreditPackButton;

	private GameObject upgradeButton;

	private GameObject messageCloseButton;
	private GameObject messageRefillButton;
	private GameObject messageShopButton;
	private GameObject messageOkButton;

	private GameObject easyDifficultyButton;
	private GameObject normalDifficultyButton;
	private GameObject hardDifficultyButton;
	private GameObject brutalDifficultyButton;
	private GameObject highScoreLabel;

	private GameObject difficultyButtonGlow;

	private GameObject missionInfoButton;

	private GameObject dailyScreen;
	private GameObject konzervDoboz1;
	private GameObject konzervDoboz2;
	private GameObject konzervDoboz3;
	private GameObject konzervDoboz4;
	private GameObject konzervDoboz5;
	private GameObject giftCreditPack;
	private GameObject dailyBlackBG;
	private GameObject dailyKnife;
	private GameObject cameraGO;
	private GameObject destoryedKonzervDoboz;


	/// <summary>
	/// Daily prize table. One slot is drawn uniformly, so repeated values act as weights: 5 credits
	/// fills 5 of the 15 slots and comes up one time in three, while 100 comes up one time in
	/// fifteen.
	/// </summary>
	private int[] gifts = new int[]{5,5,5,5,5,10,10,10,10,25,25,25,50,50,100};

	public enum QueryState {
		none,
		inQuery
	}
	/// <summary>
	/// The loading state.
	/// </summary>
	public enum MenuState {
		none,
		scene00,
		scene01,
		scene02,
		loading,
	}

	public enum MessageType {
		ENERGY,
		CREDIT,
		WARNING,
		LOGIN
	}
	/// <summary>
	/// Guards loadMission. A mission starts only while this is none. It becomes loading for the
	/// download, and showError or a failed scene load set it back to none so another attempt can
	/// begin.
	/// </summary>
	private MainMenu.MenuState menuState;

	/// <summary>
	/// LevelselectScrollView.
	/// </summary>
	private UIScrollView levelSelectScrollView;
	private UIScrollView itemSelectScrollView;
	/// <summary>
	/// The URL of the bundle storage.
	/// </summary>
	private string url = "http://";
	/// <summary>
	/// Host used for every bundle URL. LoadVersions and LoadAsset build the address as url + this
	/// host + "/" + bundle name + an "_Android" suffix.
	/// </summary>
	public string ipAddressBundle = "203.0.113.10";
	/// <summary>
	/// Host used for the score server queries in SetScore, GetArenaUpdate and GetRewardUpdate.
	/// </summary>
	public string ipAddressDB = "203.0.113.20";
	/// <summary>
	/// Lines of the downloaded version list, each read by getVersion as "name,number". The field is
	/// static, so while it is non-null the list is not fetched again, even by a later menu
	/// instance.
	/// </summary>
	private static string[] versions;
	/// <summary>
	/// Set by LoadVersions when it ends, whether the list arrived or offline mode was chosen.
	/// LoadAsset polls this flag to know it can stop waiting.
	/// </summary>
	private bool versions_return=false;
	/// <summary>
	/// Is offline mode.
	/// </summary>
	private bool isOffline=false;

	/// <summary>
	/// The selected level.
	/// </summary>
	private int selectedLevel=0;
	/// <summary>
	/// Part index inside selectedLevel. The value -1 marks a level page beyond the furthest
	/// unlocked level; setMission then hides the Next button and shows no briefing.
	/// </summary>
	private int selectedLevelPart=0;
	/// <summary>
	/// Furthest unlocked level and part. manageLevels raises them step by step as it finds each
	/// completion key set, and Update compares swiped pages against maxSelectedLevel.
	/// </summary>
	private int maxSelectedLevel=0;
	private int maxSelectedLevelPart=0;
	/// <summary>
	/// Upgrade item index used by getItemName and as the row of upgradeCost and upgradeLabel: 0 is
	/// weapon, 1 armor and 2 health.
	/// </summary>
	private int selectedItem=0;
	/// <summary>
	/// Purchased level, 0 to 5, of the item on show, loaded by setItem. It is also the column into
	/// upgradeCost, so the UpgradeButton handler reads a price only while it is below 5.
	/// </summary>
	private int upgradeValue=0;

	/// <summary>
	/// Pairs a mission key of the form levelNpartM with the energy that mission costs. setMission
	/// builds the same string from the selected level and part to look the cost up.
	/// </summary>
	public class energyCostType {
		public string scene;
		public int energyCost;
	}
	/// <summary>
	/// Energy cost per mission, from 1 for the early parts up to 3 for later levels. When
	/// setMission finds no matching key, for example with part -1, energyCost keeps its previous
	/// value.
	/// </summary>
	private energyCostType[] energyCosts =new energyCostType[] {
		new energyCostType(){scene="level0part0", energyCost=1},
		new energyCostType(){scene="level0part1", energyCost=1},
		new energyCostType(){scene="level0part2", energyCost=1},
		new energyCostType(){scene="level0part3", energyCost=1},
		new energyCostType(){scene="level0part4", energyCost=2},
		new energyCostType(){scene="level1part0", energyCost=2},
		new energyCostType(){scene="level1part1", energyCost=2},
		new energyCostType(){scene="level1part2", energyCost=2},
		new energyCostType(){scene="level2part0", energyCost=3},
		new energyCostType(){scene="level2part1", energyCost=3},
		new energyCostType(){scene="level2part2", energyCost=3},
		new energyCostType(){scene="level3part0", energyCost=3},
		new energyCostType(){scene="level3part1", energyCost=3},
		new energyCostType(){scene="level3part2", energyCost=3},
		new energyCostType(){scene="level99part0", energyCost=1}
	};

	/// <summary>
	/// Last seen x position of the level scroll view. Update compares the live position against it
	/// to notice when the player has dragged to another level page.
	/// </summary>
	private float levelSelectScrollViewPosition=0;
	private float itemSelectScrollViewPosition=0;

	/// <summary>
	/// Time.time at which the version download began. LoadVersions gives up 3 seconds later; only
	/// the offline path sets this back to zero.
	/// </summary>
	private float loadingStartTime=0;

	/// <summary>
	/// The download that produced the loaded scene bundle. It is kept so CleanMemory can dispose it
	/// and unload its bundle.
	/// </summary>
	WWW sceneWWW;

	/// <summary>
	/// Name of the scene last started by LoadScene. It is static so the next menu instance can
	/// remove that scene's sound connection in CleanMemory.
	/// </summary>
	static string lastScene=string.Empty;

	/// <summary>
	/// All loaded levels.
	/// </summary>
	private static List<String> loadedLevels=new List<string>();

	/// <summary>
	/// Static flag that manageLevels clears when no stored action is pending. This class only
	/// writes it.
	/// </summary>
	public static bool isContinue = true;

	/// <summary>
	/// Screen that was active when the shop opened. The ShopBack handler reactivates it.
	/// </summary>
	private GameObject currMenuScreen;
	private GameObject panel;
	/// <summary>
	/// Current energy, 0 to 10, mirrored in the PlayerPrefs key "Energy".
	/// </summary>
	private int energy=0;
	private int energyTimer=0;
	/// <summary>
	/// Timestamp, in getCurrTimeStamp seconds, from which the next energy point is counted.
	/// EnergyDec resets it to the current time on every spend.
	/// </summary>
	private int energyFillTime=0;
	/// <summary>
	/// Time.time of the last energyUpdate pass, so that the pass runs at most once every 0.1 s.
	/// </summary>
	private float energyUpdateTimer=0;
	private int credit=0;
	/// <summary>
	/// Star widgets cloned by createStars. destroyMainMenu clears the list.
	/// </summary>
	private List<GameObject> stars_array = new List<GameObject>();

	private string arena_score="0";
	/// <summary>
	/// Energy the selected mission needs. setupEnergy tints that many of the topmost filled bars,
	/// and the Next buttons pass it to EnergyDec.
	/// </summary>
	private int energyCost=1;
	/// <summary>
	/// Store product ids. buyReceiver and productReceived use the same three strings to match
	/// purchases and prices.
	/// </summary>
	private string[] productIds = new string[] {"credit_pack_01","credit_pack_02","credit_pack_03"};

	/// <summary>
	/// Localised store prices. They are static so they survive the menu being rebuilt. Awake treats
	/// a length under two as "not received yet" and initialises the store only in that case.
	/// </summary>
	private static string smallCreditPackPrice=string.Empty;
	private static string mediumCreditPackPrice=string.Empty;
	private static string largeCreditPackPrice=string.Empty;

	/// <summary>
	/// manageDaily sets this to 1 so dailyUpdate accepts a tap on the cans. dailyUpdate sets it
	/// back to 0 while the knife animation runs, so no second can can be picked.
	/// </summary>
	private int directInput=0;

	private GameObject currentKonvervDoboz;
	private float dailyKnifeTimer=0;
	private float dailyGiftTimer=0;
	/// <summary>
	/// Makes the daily prize pay out once per daily screen. dailyUpdate tests it before granting
	/// credit and sets it right after.
	/// </summary>
	private bool gifted=false;
	/// <summary>
	/// Id of the reward row last opened by rewardTap. rewardCreditGiftTap saves it as
	/// "LastRewardId" once the gift is claimed.
	/// </summary>
	private int currRewardId=0;

	/// <summary>
	/// Set after the prefab bundle finishes loading. The next LoadAsset pass fades the prefab
	/// progress bar out and polls faster while doing so.
	/// </summary>
	private bool needPrefabProgressFade=false;
	/// <summary>
	/// Last progress value written to a bar. LoadAsset and LoadScene compare against it to avoid
	/// rewriting the bar when progress has not changed.
	/// </summary>
	private float loadProgress=0;
	private TouchScreenKeyboard keyboard;
	private TouchScreenKeyboard keyboard_score;
	private InAppPurchaseController inAppPurchaseController;
	private InAppPurchaseController.Product smallCreditPackProduct;
	private InAppPurchaseController.Product mediumCreditPackProduct;
	private InAppPurchaseController.Product largeCreditPackProduct;
	private SoundConnection currentSoundControl;

	/// <summary>
	/// Upgrade button captions indexed [item, level]. The column is the next level to buy, or the
	/// last level once the item is maxed out.
	/// </summary>
	private string[,] upgradeLabel = new string[, ] {{"Level1\n(+10% damage)","Level2\n(+20% damage)","Level3\n(+30% damage)",
			"Level4\n(+40% damage)","Level5\n(+50% damage)"},
		{"Level1\n(+10% armor)","Level2\n(+20% armor)","Level3\n(+30% armor)",
			"Level4\n(+40% armor)","Level5\n(+50% armor)"},
		{"Level1\n(+10% hp)","Level2\n(+20% hp)","Level3\n(+30% hp)","Level4\n(+40% hp)","Level5\n(+50% hp)"}};

	/// <summary>
	/// Credit price of the next upgrade, indexed [item, current level]. Each step doubles the one
	/// before: armor costs 700, then 1400, 2800, 5600 and 11200.
	/// </summary>
	private int[,] upgradeCost = new int[,] {
		{1000,2000,4000,8000,16000},
		{700,1400,2800,5600,11200},
		{800,1600,3200,6400,12800}
	};
	private static Dictionary<string,int> os =new Dictionary<string,int>() {{"Windows",6},{"Mac OS X",5},{"Linux",4},{"iOS",3},{"BlackBerry",2},{"Android",1}};
	private static Dictionary<string,int> ot =new Dictionary<string,int>() {{"Unknown",0},{"Handheld",1},{"Tablet",2},{"Console",3},{"Desktop",4}};


	/// <summary>
	/// getCurrTimeStamp value of the last interstitial ad allowed by shouldDisplayInterstitial.
	/// </summary>
	private int lastInterstitialTime=0;
	/// <summary>
	/// Subscribes to the Chartboost callbacks and asks the SDK to cache both the more-apps page and
	/// an interstitial for the main menu location, so each is ready before moreGames or the
	/// LevelSelectNext handler asks for it.
	/// </summary>
	private void OnEnable() {
		UnityEngine.Debug.Log("onEnable");
		Chartboost.didDismissInterstitial += didDismissInterstitial;
		Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
		Chartboost.didCacheMoreApps += didCacheMoreApps;
		Chartboost.didDismissMoreApps += didDismissMoreApps;
		Chartboost.shouldDisplayMoreApps += shouldDisplayMoreApps;
		Chartboost.cacheMoreApps (CBLocation.MainMenu);
		Chartboost.cacheInterstitial (CBLocation.MainMenu);
		UnityEngine.Debug.Log("on Enable finish");
	}

	/// <summary>
	/// Removes exactly the handlers added in OnEnable, so the static Chartboost events stop calling
	/// into this component once it is disabled or destroyed.
	/// </summary>
	void OnDisable() {
		Chartboost.didDismissInterstitial -= didDismissInterstitial;
		Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial;
		Chartboost.didCacheMoreApps -= didCacheMoreApps;
		Chartboost.didDismissMoreApps -= didDismissMoreApps;
		Chartboost.shouldDisplayMoreApps -= shouldDisplayMoreApps;
	}

	void didDismissInterstitial( CBLocation cBLocation ) {
	}
	


	void didCacheMoreApps( CBLocation cBLocation ) {

	}
	
	void didDismissMoreApps( CBLocation cBLocation ) {

	}

	/// <summary>
	/// Lets an interstitial show at most once per 240 seconds. For example, with the last one shown
	/// at 1000 and the time now 1200, the gap of 200 fails the test. At 1300 it passes, and the
	/// stamp moves to 1300.
	/// </summary>
	bool shouldDisplayInterstitial( CBLocation cBLocation ) {
		if (getCurrTimeStamp () - lastInterstitialTime > 240) {
			lastInterstitialTime=getCurrTimeStamp();
			return true;
		}
		return false;

	}

	bool shouldDisplayMoreApps( CBLocation cBLocation ) {

		return true; // return false if you don't want it to show
	}
	/// <summary>
	/// Opens the more-apps page only if the SDK reports one cached for the main menu. Otherwise the
	/// press does nothing.
	/// </summary>
	public void moreGames() {
		UnityEngine.Debug.Log("moreGames");
		if ( Chartboost.hasMoreApps( CBLocation.MainMenu ) ){
			UnityEngine.Debug.Log("hasMoreApps");
			Chartboost.showMoreApps( CBLocation.MainMenu );
		}
	}

	// Use this for initialization
	void Awake () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep; 
		UnityEngine.Debug.Log("Resolution:"+Screen.width+"x"+Screen.height);
		QualitySettings.SetQualityLevel(3);
		// Every later method relies on these cached references, so the UI Root hierarchy must
		// contain each named child. Transform.Find returns null for a missing name, and the
		// following .gameObject then throws.
		cameraGO=GameObject.Find("UI Root").transform.Find ("Camera").gameObject;
		panel = GameObject.Find("UI Root").transform.Find ("Panel").gameObject;
		mainScreen = panel.transform.Find ("MainScreen").gameObject;
		levelSelect = panel.transform.Find ("LevelSelect").gameObject;
		upgradeScreen = panel.transform.Find ("UpgradeScreen").gameObject;
		arenaScreen = panel.transform.Find ("ArenaScreen").gameObject;
		rewardScreen = panel.transform.Find ("RewardScreen").gameObject;
		missionLoading = panel.transform.Find ("MissionLoading").gameObject;
		header = panel.transform.Find ("Header").gameObject;
		footer = panel.transform.Find ("Footer").gameObject;
		shopScreen = panel.transform.Find ("Shop").gameObject;
		dailyScreen = panel.transform.Find ("Daily").gameObject;

		optionsScreen = panel.transform.Find ("OptionScreen").gameObject;
		creditsScreen = panel.transform.Find ("CreditsScreen").gameObject;
		congratulationsScreen = panel.transform.Find ("CongratulationsScreen").gameObject;
		UnityEngine.Debug.Log("uires:" + panel.GetComponent<UIPanel> ().width + "x" + panel.GetComponent<UIPanel> ().height);
		mainScreenNextButton = mainScreen.transform.Find ("BottomRight").Find("MainScreenNext").gameObject;
		mainScreenArenaButton = mainScreen.transform.Find ("BottomRight").Find("MainScreenArena").gameObject;


		mainScreenOptionsButton = mainScreen.transform.Find ("BottomRightReal").Find("MainScreenOptions").gameObject;
		mainScreenRewardButton = mainScreen.transform.Find ("BottomLeftReal").Find("MainScreenReward").gameObject;
		levelSelectBackButton = levelSelect.transform.Find ("TopLeft").Find("LevelSelectBack").gameObject;
		levelSelectNextButton = levelSelect.transform.Find ("BottomRight").Find("LevelSelectNext").gameObject;
		levelSelectScrollView = levelSelect.transform.Find ("Levels").Find ("Center").Find ("Scroll View").GetComponent<UIScrollView>();
		missionBriefing = levelSelect.transform.Find ("MissionBriefing").Find ("TopRight").gameObject;
		upgradeScreenBackButton = upgradeScreen.transform.Find ("TopLeft").Find("UpgradeBack").gameObject;
		upgradeScreenNextButton = upgradeScreen.transform.Find ("BottomRight").Find("UpgradeNext").gameObject;
		upgradeableItems = upgradeScreen.transform.Find ("Center").Find ("Details").gameObject;
		itemSelectScrollView= upgradeScreen.transform.Find("Items").Find("Center").Find("Scroll View").GetComponent<UIScrollView>();
		arenaScreenBackButton = arenaScreen.transform.Find ("TopLeft").Find("ArenaBack").gameObject;
		arenaScreenNextButton = arenaScreen.transform.Find ("BottomRight").Find("ArenaNext").gameObject;
		arenaUserList = arenaScreen.transform.Find ("Center").Find ("Scroll View").Find ("Grid").gameObject;
		arenaHeader = arenaScreen.transform.Find ("Header").gameObject;

		selected = levelSelect.transform.Find ("Levels").Find ("Center").Find ("Selected").gameObject;

		shopBackButton = shopScreen.transform.Find ("TopLeft").Find("ShopBack").gameObject;
		
		headerShopButton = header.transform.Find ("Top").Find ("Background").Find ("Shop").gameObject;
		
		energyBars = header.transform.Find ("Top").Find ("Background").Find ("EnergyBars").gameObject;
		creditLabel = header.transform.Find ("Top").Find ("Background").Find ("Credit").gameObject.GetComponent<UILabel>();

		optionsScreenBackButton = optionsScreen.transform.Find ("TopLeft").Find("OptionsBack").gameObject;

		optionsScreenCreditsButton= optionsScreen.transform.Find("Center").Find("CreditsButton").gameObject;

		congratulationsExitButton= congratulationsScreen.transform.Find("Center").Find("CongratulationsExitButton").gameObject;

		smallCreditPackButton = shopScreen.transform.Find ("Items").Find ("Center").Find ("Scroll View").Find ("SmallCreditPack").gameObject;
		mediumCreditPackButton = shopScreen.transform.Find ("Items").Find ("Center").Find ("Scroll View").Find ("MediumCreditPack").gameObject;
		largeCreditPackButton = shopScreen.transform.Find ("Items").Find ("Center").Find ("Scroll View").Find ("LargeCreditPack").gameObject;

		level0part0button = levelSelectScrollView.transform.Find ("Level0").Find ("Part0").gameObject;
		level0part1button = levelSelectScrollView.transform.Find ("Level0").Find ("Part1").gameObject;
		level0part2button = levelSelectScrollView.transform.Find ("Level0").Find ("Part2").gameObject;
		level0part3button = levelSelectScrollView.transform.Find ("Level0").Find ("Part3").gameObject;
		level0part4button = levelSelectScrollView.transform.Find ("Level0").Find ("Part4").gameObject;
		level1part0button = levelSelectScrollView.transform.Find ("Level1").Find ("Part0").gameObject;
		level1part1button = levelSelectScrollView.transform.Find ("Level1").Find ("Part1").gameObject;
		level1part2button = levelSelectScrollView.transform.Find ("Level1").Find ("Part2").gameObject;
		level2part0button = levelSelectScrollView.transform.Find ("Level2").Find ("Part0").gameObject;
		level2part1button = levelSelectScrollView.transform.Find ("Level2").Find ("Part1").gameObject;
		level2part2button = levelSelectScrollView.transform.Find ("Level2").Find ("Part2").gameObject;
		level3part0button = levelSelectScrollView.transform.Find ("Level3").Find ("Part0").gameObject;
		level3part1button = levelSelectScrollView.transform.Find ("Level3").Find ("Part1").gameObject;

		messageRefillButton = footer.transform.Find ("Message").Find ("RefillButton").gameObject;
		
		messageCloseButton = footer.transform.Find ("Message").Find ("CloseButton").gameObject;
		
		messageShopButton = footer.transform.Find ("Message").Find ("ShopButton").gameObject;
		
		messageOkButton = footer.transform.Find ("Message").Find ("OkButton").gameObject;

		easyDifficultyButton =  levelSelect.transform.Find ("MissionBriefing").Find ("Background").Find("DifficultyRoot").Find("EasyDifficulty").gameObject;
		normalDifficultyButton = levelSelect.transform.Find ("MissionBriefing").Find ("Background").Find("DifficultyRoot").Find("NormalDifficulty").gameObject;
		hardDifficultyButton = levelSelect.transform.Find ("MissionBriefing").Find ("Background").Find("DifficultyRoot").Find("HardDifficulty").gameObject;
		brutalDifficultyButton = levelSelect.transform.Find ("MissionBriefing").Find ("Background").Find("DifficultyRoot").Find("BrutalDifficulty").gameObject;
		difficultyButtonGlow = levelSelect.transform.Find ("MissionBriefing").Find ("Background").Find("DifficultyRoot").Find("p_button_glow_02").gameObject;

		highScoreLabel = levelSelect.transform.Find ("MissionBriefing").Find ("Background").Find("DifficultyRoot").Find("HighScore").gameObject;

		missionInfoButton = levelSelect.transform.Find ("MissionBriefing").Find ("Background").Find("MissionInfoButton").gameObject;

		rewardScreenBackButton = rewardScreen.transform.Find ("TopLeft").Find("RewardBack").gameObject;

		resetSavedDataButton = upgradeScreen.transform.Find("Center").Find("ResetSavedData").gameObject;
		stars_prefab = levelSelect.transform.Find ("Stars").gameObject;
		progressLabel = missionLoading.transform.Find ("Progress").gameObject.GetComponent<UILabel>();
		downloadProgressBarLabel = missionLoading.transform.Find ("DownloadProgressBar").gameObject.GetComponent<UILabel>();
		downloadPrefabsProgressBarLabel = missionLoading.transform.Find ("DownloadPrefabsProgressBar").gameObject.GetComponent<UILabel>();
		loadProgressBarLabel = missionLoading.transform.Find ("LoadProgressBar").gameObject.GetComponent<UILabel>();

		upgradeWeaponButton = upgradeScreen.transform.Find("Items").Find("Center").Find("Scroll View").Find("Grid").Find ("UpgradeWeapon").gameObject;
		upgradeArmorButton = upgradeScreen.transform.Find("Items").Find("Center").Find("Scroll View").Find("Grid").Find ("UpgradeArmor").gameObject;
		upgradeHealthButton = upgradeScreen.transform.Find("Items").Find("Center").Find("Scroll View").Find("Grid").Find ("UpgradeHealth").gameObject;
		upgradeSelectedGlow= upgradeScreen.transform.Find("Items").Find("Center").Find("Scroll View").Find("Grid").Find ("UpgradeSelected").gameObject;
		upgradeButton = upgradeScreen.transform.Find("Center").Find("UpgradeButton").gameObject;
		upgradeScreenChar = upgradeScreen.transform.Find ("Center").Find ("Details").Find ("menu_character_hero_01").gameObject;

		konzervDoboz1= dailyScreen.transform.Find("Daily_Tincan_01").gameObject;
		konzervDoboz2= dailyScreen.transform.Find("Daily_Tincan_02").gameObject;
		konzervDoboz3= dailyScreen.transform.Find("Daily_Tincan_03").gameObject;
		konzervDoboz4= dailyScreen.transform.Find("Daily_Tincan_04").gameObject;
		konzervDoboz5= dailyScreen.transform.Find("Daily_Tincan_05").gameObject;
		dailyKnife= dailyScreen.transform.Find("Daily_Knife_01").gameObject;
		giftCreditPack= dailyScreen.transform.Find("GiftCreditPack").gameObject;
		dailyBlackBG= dailyScreen.transform.Find("Center").Find("BG").gameObject;

		creditsScreenBackButton = creditsScreen.transform.Find ("TopLeft").Find("CreditsBack").gameObject;

		// The knife stays hidden and the prize pack inactive until dailyUpdate picks a can.
		dailyKnife.renderer.enabled = false;
		giftCreditPack.SetActive (false);

		//simple product purchase.
		InAppPurchaseController.debugMode=false;
		// The controller is shared. If an earlier menu instance already received prices into the
		// static fields, only the callbacks are pointed at this instance and the cached prices are
		// written to the labels without asking the store again.
		inAppPurchaseController=InAppPurchaseController.Instance;
		if (smallCreditPackPrice.Length < 2) {
			inAppPurchaseController.Initialize (productIds, new IABManager.ProductDelegate (productReceived), new IABManager.BuyDelegate (buyReceiver));
		} else {
			inAppPurchaseController.overwriteDelegates  (new IABManager.ProductDelegate (productReceived), new IABManager.BuyDelegate (buyReceiver));
			setPriceLabels();
		}
		// The reward button stays visible across restarts once GetRewardUpdate has stored
		// ShowReward as 1.
		if (PlayerPrefs.GetInt ("ShowReward") > 0) {
			mainScreenRewardButton.SetActive (true);
		}
	
		// Every button feeds the one handler, which tells them apart only by GameObject name, so
		// renaming a button in the scene disconnects it from its action.
		UIEventListener.Get (resetSavedDataButton).onClick += OnPressMenu;
		UIEventListener.Get (mainScreenArenaButton).onClick += OnPressMenu;
		UIEventListener.Get (mainScreenOptionsButton).onClick += OnPressMenu;
		UIEventListener.Get (mainScreenRewardButton).onClick += OnPressMenu;
		UIEventListener.Get (mainScreenNextButton).onClick += OnPressMenu;
		UIEventListener.Get (optionsScreenBackButton).onClick += OnPressMenu;
		UIEventListener.Get (optionsScreenCreditsButton).onClick += OnPressMenu;
		UIEventListener.Get (levelSelectBackButton).onClick += OnPressMenu;
		UIEventListener.Get (levelSelectNextButton).onClick += OnPressMenu;
		UIEventListener.Get (upgradeScreenBackButton).onClick += OnPressMenu;
		UIEventListener.Get (upgradeScreenNextButton).onClick += OnPressMenu;
		UIEventListener.Get (arenaScreenBackButton).onClick += OnPressMenu;
		UIEventListener.Get (arenaScreenNextButton).onClick += OnPressMenu;
		UIEventListener.Get (congratulationsExitButton).onClick += OnPressMenu;
		UIEventListener.Get (level0part0button).onClick += OnPressMenu;
		UIEventListener.Get (level0part1button).onClick += OnPressMenu;
		UIEventListener.Get (level0part2button).onClick += OnPressMenu;
		UIEventListener.Get (level0part3button).onClick += OnPressMenu;
		UIEventListener.Get (level0part4button).onClick += OnPressMenu;
		UIEventListener.Get (level1part0button).onClick += OnPressMenu;
		UIEventListener.Get (level1part1button).onClick += OnPressMenu;
		UIEventListener.Get (level1part2button).onClick += OnPressMenu;
		UIEventListener.Get (level2part0button).onClick += OnPressMenu;
		UIEventListener.Get (level2part1button).onClick += OnPressMenu;
		UIEventListener.Get (level2part2button).onClick += OnPressMenu;
		UIEventListener.Get (level3part0button).onClick += OnPressMenu;
		UIEventListener.Get (level3part1button).onClick += OnPressMenu;
		UIEventListener.Get (shopBackButton).onClick += OnPressMenu;
		UIEventListener.Get (headerShopButton).onClick += OnPressMenu;
		UIEventListener.Get (smallCreditPackButton).onClick += OnPressMenu;
		UIEventListener.Get (mediumCreditPackButton).onClick += OnPressMenu;
		UIEventListener.Get (largeCreditPackButton).onClick += OnPressMenu;
		UIEventListener.Get (upgradeWeaponButton).onClick += OnPressMenu;
		UIEventListener.Get (upgradeArmorButton).onClick += OnPressMenu;
		UIEventListener.Get (upgradeHealthButton).onClick += OnPressMenu;
		UIEventListener.Get (upgradeButton).onClick += OnPressMenu;
		UIEventListener.Get (messageCloseButton).onClick += OnPressMenu;
		UIEventListener.Get (messageRefillButton).onClick += OnPressMenu;
		UIEventListener.Get (messageShopButton).onClick += OnPressMenu;
		UIEventListener.Get (messageOkButton).onClick += OnPressMenu;
		UIEventListener.Get (easyDifficultyButton).onClick += OnPressMenu;
		UIEventListener.Get (normalDifficultyButton).onClick += OnPressMenu;
		UIEventListener.Get (hardDifficultyButton).onClick += OnPressMenu;
		UIEventListener.Get (brutalDifficultyButton).onClick += OnPressMenu;
		UIEventListener.Get (missionInfoButton).onClick += OnPressMenu;
		UIEventListener.Get (rewardScreenBackButton).onClick += OnPressMenu;
		UIEventListener.Get (creditsScreenBackButton).onClick += OnPressMenu;

		// Order matters. manageEnergy can store a Music value of 1 when no energy state is saved,
		// and that value is read right below. manageLevels may switch screens and set the selected
		// mission from the stored action.
		manageEnergy ();
		manageLevels();
		manageCredit ();
		manageDifficulty ();
		SoundManager.SetVolumeMusic (PlayerPrefs.GetFloat ("Music"));
		optionsScreen.transform.Find ("Center").Find ("Slider").GetComponent<UISlider> ().value = PlayerPrefs.GetFloat ("Music");
		Resources.UnloadUnusedAssets();
		// Starts the version-list download early so it is usually done, or known to be offline,
		// before a mission is started.
		StartCoroutine(LoadVersions ());
	}

	/// <summary>
	/// Level pages are 550 units wide. Moving the view one page right and recentring changes its x
	/// position, and Update then switches selectedLevel from that position.
	/// </summary>
	public void selectedLevelPrev() {
		if (selectedLevel > 0) {
			levelSelectScrollView.MoveRelative (new Vector3 (550f, 0, 0));
			levelSelectScrollView.GetComponent<UICenterOnChild>().Recenter();
		}
	}
	
	/// <summary>
	/// Stops at level 3, the last page on the map.
	/// </summary>
	public void selectedLevelNext() {
		if (selectedLevel < 3) {
			levelSelectScrollView.MoveRelative (new Vector3 (-550f, 0, 0));
			levelSelectScrollView.GetComponent<UICenterOnChild>().Recenter();
		}
	}
	/// <summary>
	/// Plays the shattered can model's frame animation to its last frame, polling every 0.1 s. It
	/// then waits ten seconds and rewinds the model to time 0 with animation off.
	/// </summary>
	public virtual IEnumerator LateDestroy()
	{
		if (destoryedKonzervDoboz != null && destoryedKonzervDoboz.GetComponent<MegaCacheOBJ> () != null) {
			destoryedKonzervDoboz.GetComponent<MegaCacheOBJ>().animate =true;
			while (destoryedKonzervDoboz.GetComponent<MegaCacheOBJ>().frame < destoryedKonzervDoboz.GetComponent<MegaCacheOBJ>().framecount-1) {
				yield return new WaitForSeconds(0.1f);
			}
		}
		yield return new WaitForSeconds(10f);

		destoryedKonzervDoboz.GetComponent<MegaCacheOBJ>().time =0;
		destoryedKonzervDoboz.GetComponent<MegaCacheOBJ>().animate =false;
	}
	/// <summary>
	/// Runs the daily prize every frame while the daily screen is visible. A tap picks a can, a
	/// knife then animates for 1.5 s, after which the other cans fall, the picked can shatters, a
	/// random prize from gifts is credited, the camera shakes, the background darkens and a tap
	/// returns to the main screen.
	/// </summary>
	void dailyUpdate (){
		if (!dailyScreen.activeInHierarchy) {
			return;
		}
		// Taps are read only while manageDaily has enabled input. A raycast that hits no can
		// leaves directInput at 1, so the player can try again.
		if (directInput == 1 && Input.GetMouseButtonDown(0))
		{
			UnityEngine.Debug.Log ("daily input" + Time.time);
			RaycastHit rayHit;
			Camera myCamera= cameraGO.camera;
			Ray myRay =myCamera.ScreenPointToRay(Input.mousePosition);
			currentKonvervDoboz=null;
			if(Physics.Raycast(myRay, out rayHit)) {
				Transform rayTransform=rayHit.transform;
				if (rayTransform.name=="Daily_Tincan_01") {
					currentKonvervDoboz = konzervDoboz1;
				}
				if (rayTransform.name=="Daily_Tincan_02") {
					currentKonvervDoboz = konzervDoboz2;
				}
				
				if (rayTransform.name=="Daily_Tincan_03") {
					currentKonvervDoboz = konzervDoboz3;
				}
				
				if (rayTransform.name=="Daily_Tincan_04") {
					currentKonvervDoboz = konzervDoboz4;
				}
				
				if (rayTransform.name=="Daily_Tincan_05") {
					currentKonvervDoboz = konzervDoboz5;
				}
				// A can was hit, so the knife is placed over it, 0.5 units higher and 5 units
				// lower on z, and given 1.5 s to animate.
				if (currentKonvervDoboz != null) {
					dailyKnife.audio.Play ();
					dailyKnife.renderer.enabled =true;
					dailyKnifeTimer = 1.5f;
					dailyKnife.transform.position = new Vector3(currentKonvervDoboz.transform.position.x,currentKonvervDoboz.transform.position.y+0.5f,currentKonvervDoboz.transform.position.z-5f);
				}
			}
		}
		// While the knife timer runs, the knife spins 30 degrees and shrinks by 25 scale units
		// every frame. Input stays closed meanwhile, so the choice cannot change.
		if (dailyKnifeTimer > 0) {
			Vector3 targetPosition=dailyKnife.transform.position;
			dailyKnife.transform.position =targetPosition;
			dailyKnife.transform.Rotate(30f,0f,0f);
			Vector3 targetScale=dailyKnife.transform.localScale;
			targetScale.x -= 25f;
			targetScale.y -= 25f;
			targetScale.z -= 25f;
			dailyKnife.transform.localScale=targetScale;
			dailyKnifeTimer -= Time.deltaTime;
			directInput =0;
		}
		// Runs once, on the first frame after the knife timer goes negative. gifted blocks any
		// repeat.
		if ((currentKonvervDoboz !=null && dailyKnifeTimer < 0) && !gifted) {
			dailyKnife.renderer.enabled =false;
			// Each can other than the chosen one is compared by name, gets gravity and a small
			// random push with a z component of +1 or -1, so it falls away.
			if (konzervDoboz1.name != currentKonvervDoboz.name) {
				konzervDoboz1.rigidbody.useGravity = true;
				konzervDoboz1.rigidbody.AddForce(new Vector3(UnityEngine.Random.Range(-0.3f,0.3f),0f,UnityEngine.Random.Range(0,2)==0?-1:1));
			}
			if (konzervDoboz2.name != currentKonvervDoboz.name) {
				konzervDoboz2.rigidbody.useGravity = true;
				konzervDoboz2.rigidbody.AddForce(new Vector3(UnityEngine.Random.Range(-0.3f,0.3f),0f,UnityEngine.Random.Range(0,2)==0?-1:1));
			}
			if (konzervDoboz3.name != currentKonvervDoboz.name) {
				konzervDoboz3.rigidbody.useGravity = true;
				konzervDoboz3.rigidbody.AddForce(new Vector3(UnityEngine.Random.Range(-0.3f,0.3f),0f,UnityEngine.Random.Range(0,2)==0?-1:1));
			}
			if (konzervDoboz4.name != currentKonvervDoboz.name) {
				konzervDoboz4.rigidbody.useGravity = true;
				konzervDoboz4.rigidbody.AddForce(new Vector3(UnityEngine.Random.Range(-0.3f,0.3f),0f,UnityEngine.Random.Range(0,2)==0?-1:1));
			}
			if (konzervDoboz5.name != currentKonvervDoboz.name) {
				konzervDoboz5.rigidbody.useGravity = true;
				konzervDoboz5.rigidbody.AddForce(new Vector3(UnityEngine.Random.Range(-0.3f,0.3f),0f,UnityEngine.Random.Range(0,2)==0?-1:1));
			}
			giftCreditPack.transform.position = dailyKnife.transform.position;
			giftCreditPack.SetActive(true);
			// The chosen can hides its renderer and shows its child named "destroyed", which
			// LateDestroy animates.
			destoryedKonzervDoboz = currentKonvervDoboz.transform.Find("destroyed").gameObject;
			destoryedKonzervDoboz.SetActive(true);
			currentKonvervDoboz.renderer.enabled = false;
			StartCoroutine(LateDestroy());
			// Marks 1.5 s from now. The checks below use this time to split the sequence into a
			// 0.3 s shake, a darkening fade, and a wait for a tap.
			dailyGiftTimer = Time.time+1.5f;
			// Random.Range with integers excludes the upper bound, so any of the 15 slots in gifts
			// can be drawn.
			int gift = gifts[UnityEngine.Random.Range(0,gifts.Length)];
			addCredit(gift);
			gifted = true;
			giftCreditPack.transform.Find("Amount").GetComponent<UILabel>().text = "" +gift;
			TweenPosition giftTransformTween = giftCreditPack.GetComponent<TweenPosition>();
			// The can number comes from the third underscore-separated part of its name. For
			// example, "Daily_Tincan_03" gives 3, so index 2, and the prize pack flies in from
			// (150, -100).
			int canIndex = int.Parse(currentKonvervDoboz.name.Split('_')[2])  -1;
			if (canIndex == 0) {
				giftTransformTween.from = new Vector3(-150f,-100f,0);
			}
			if (canIndex == 1) {
				giftTransformTween.from = new Vector3(0f,-100f,0);
			}
			if (canIndex == 2) {
				giftTransformTween.from = new Vector3(150f,-100f,0);
			}
			if (canIndex == 3) {
				giftTransformTween.from = new Vector3(-75f,50f,0);
			}
			if (canIndex == 4) {
				giftTransformTween.from = new Vector3(75f,50f,0);
			}
			giftTransformTween.enabled =true;
			giftTransformTween.Play();
			TweenScale giftScaleTween = giftCreditPack.GetComponent<TweenScale>();
			giftScaleTween.enabled =true;
			giftScaleTween.Play();
			TweenAlpha giftAlphaTween = giftCreditPack.GetComponent<TweenAlpha>();
			giftAlphaTween.enabled =true;
			giftAlphaTween.Play();
			// Remembers the music that was playing so playBackMusic can restart it after the
			// one-shot win sound, which is played with playBackMusic as its completion callback.
			currentSoundControl=SoundManager.GetCurrentSoundConnection();
			SoundManager.SetCrossDuration(1f);
			SoundManager.Play(SoundManager.GetSoundConnectionForThisLevel("winer").soundsToPlay[0],false, playBackMusic);
		}
		// True only during the first 0.3 s after the prize, because dailyGiftTimer was set 1.5 s
		// ahead. The camera shakes within 0.01 units of the origin.
		if (dailyGiftTimer > Time.time+1.2f) {
			Vector3 shakingvector=UnityEngine.Random.insideUnitSphere * 0.01f;
			cameraGO.transform.position= new Vector3(shakingvector.x,shakingvector.y,shakingvector.z);
		}
		// After the shake the camera returns to the origin, and the black background gains 0.02
		// alpha per frame until it passes 0.7, which takes about 35 frames.
		if (dailyGiftTimer < Time.time+1.2f && gifted) {
			cameraGO.transform.position =Vector3.zero;
			if (dailyBlackBG.GetComponent<UISprite>().alpha < 0.7f) {
				dailyBlackBG.GetComponent<UISprite>().alpha +=0.02f;
			}
		}
		// After 1.5 s the timer counts down and is used as an angle, so the prize pack circles the
		// origin at radius 0.01. Any held mouse button or touch then leaves the daily screen.
		if (dailyGiftTimer < Time.time && gifted) {
			dailyGiftTimer -= Time.deltaTime;
			giftCreditPack.transform.position = new Vector3(Mathf.Sin (dailyGiftTimer)/100f,Mathf.Cos (dailyGiftTimer)/100f,0);
			if (Input.GetMouseButton(0)) {
				mainScreenSetActive(true);
				dailyScreen.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Completion callback for the daily win sound. It restarts the first clip of the sound
	/// connection saved in dailyUpdate, looping.
	/// </summary>
	public void playBackMusic() {
		if (currentSoundControl.soundsToPlay [0] != null) {
			SoundManager.Play(currentSoundControl.soundsToPlay [0],true);
		}
	}
	/// <summary>
	/// Shows the daily screen when more than 86400 seconds, one day, have passed since the stored
	/// time. On the first run, with nothing stored, it only records the current time, so the first
	/// prize comes a day later. The cans lose gravity so they hang in place until dailyUpdate drops
	/// them.
	/// </summary>
	void manageDaily() {
		int lasttime = PlayerPrefs.GetInt("LastDailyDateTime");
		if (lasttime == 0) {
			PlayerPrefs.SetInt("LastDailyDateTime",getCurrTimeStamp());
			return;
		}
		if (getCurrTimeStamp()-lasttime > 86400) {
			PlayerPrefs.SetInt("LastDailyDateTime",getCurrTimeStamp());
			mainScreenSetActive(false);
			dailyScreen.SetActive(true);
			konzervDoboz1.rigidbody.useGravity=false;
			konzervDoboz2.rigidbody.useGravity=false;
			konzervDoboz3.rigidbody.useGravity=false;
			konzervDoboz4.rigidbody.useGravity=false;
			konzervDoboz5.rigidbody.useGravity=false;
			directInput = 1;
		}
	}

	/// <summary>
	/// Moves the glow under the button for the stored difficulty. When nothing is stored, "Normal"
	/// is saved, but the local value is still empty, so the switch matches nothing and the default
	/// Normal button keeps the glow. Unknown strings also fall back to Normal.
	/// </summary>
	void manageDifficulty() {
		string difficulty = PlayerPrefs.GetString ("Difficulty");
		if (difficulty.Equals(string.Empty)) {
			PlayerPrefs.SetString ("Difficulty","Normal");
		}
		GameObject parentButton=normalDifficultyButton;
		switch (difficulty) {
		case "Easy":
			parentButton=easyDifficultyButton;
			break;
		case "Normal":
			parentButton=normalDifficultyButton;
			break;
		case "Hard":
			parentButton=hardDifficultyButton;
			break;
		case "Brutal":
			parentButton=brutalDifficultyButton;
			break;
		}
		// Reparenting places the glow 75 units to the right of the chosen button, in that button's
		// local space.
		difficultyButtonGlow.transform.parent=parentButton.transform;
		difficultyButtonGlow.transform.localPosition=new Vector3(75f,0,0);
	}

	/// <summary>
	/// Adds value to the saved credit and refreshes the label. A spend larger than the balance is
	/// refused, returning false with nothing changed. For example, a balance of 500 and value -1000
	/// fails, while value -400 leaves 100.
	/// </summary>
	private bool addCredit(int value){
		int oldCredit = PlayerPrefs.GetInt ("Credit");
		if (value<0 && value*-1 > oldCredit) {
			return false;
		}
		oldCredit = oldCredit + value;
		PlayerPrefs.SetInt ("Credit",oldCredit);
		manageCredit ();
		return true;
	}

	/// <summary>
	/// Grants credit for a completed purchase: 1000, 2500 or 10000 for packs 01, 02 and 03. Each id
	/// is matched both with and without a trailing period. Any other string grants nothing.
	/// </summary>
	private void buyReceiver(string value){
		UnityEngine.Debug.Log ("buy received : " +value);
		switch (value) {
		case "credit_pack_01.":
			addCredit (1000);
			break;
		case "credit_pack_02.":
			addCredit (2500);
			break;
		case "credit_pack_03.":
			addCredit (10000);
			break;
		case "credit_pack_01":
			addCredit (1000);
			break;
		case "credit_pack_02":
			addCredit (2500);
			break;
		case "credit_pack_03":
			addCredit (10000);
			break;
		};
	}

	/// <summary>
	/// Writes the cached store price strings onto the three shop buttons' labels.
	/// </summary>
	private void setPriceLabels(){
		smallCreditPackButton.transform.Find ("Label").gameObject.GetComponent<UILabel> ().text = smallCreditPackPrice;
		mediumCreditPackButton.transform.Find ("Label").gameObject.GetComponent<UILabel> ().text = mediumCreditPackPrice;
		largeCreditPackButton.transform.Find ("Label").gameObject.GetComponent<UILabel> ().text = largeCreditPackPrice;
	}

	/// <summary>
	/// Store callback once product details arrive. It copies each pack's price into the static
	/// fields, so later menu instances skip store initialisation, then writes them to the buttons.
	/// </summary>
	private void productReceived(){
		UnityEngine.Debug.Log ("Product received");

		smallCreditPackProduct = InAppPurchaseController.GetProduct ("credit_pack_01");
		mediumCreditPackProduct = InAppPurchaseController.GetProduct ("credit_pack_02");
		largeCreditPackProduct = InAppPurchaseController.GetProduct ("credit_pack_03");
		smallCreditPackPrice = smallCreditPackProduct.price;
		mediumCreditPackPrice = mediumCreditPackProduct.price;
		largeCreditPackPrice = largeCreditPackProduct.price;
		setPriceLabels ();

	}

	/// <summary>
	/// Seconds elapsed since a fixed reference moment, converted to local time and rounded to an
	/// int. The energy timer, the daily check and the interstitial limit all subtract these values,
	/// so only differences between them matter.
	/// </summary>
	private int getCurrTimeStamp(){
		DateTime refDateTime = new DateTime(2015, 1, 1, 0, 0, 0, 0).ToLocalTime();
		//current date
		TimeSpan currTimeSpan = DateTime.Now - refDateTime;
		return (int)Math.Round(currTimeSpan.TotalSeconds);
	}
	/// <summary>
	/// Redraws the ten energy bars, Bar0 to Bar9. Filled bars are opaque, and the top energyCost of
	/// them are tinted magenta to preview the spend. Empty bars are hidden, except the next one,
	/// which becomes currentEnergyBar for energyUpdate to pulse.
	/// </summary>
	private void setupEnergy() {
		UnityEngine.Debug.Log ("energy:" + energy);
		for (int i = 0; i < energy; i++) {
			NGUITools.SetActive(energyBars.transform.Find("Bar"+i).gameObject,true);
			energyBars.transform.Find("Bar"+i).gameObject.GetComponent<UISprite>().alpha=1;
			energyBars.transform.Find("Bar"+i).gameObject.GetComponent<UISprite>().enabled=true;
			// Marks the top energyCost filled bars. With energy 7 and energyCost 3 the test is i >
			// 3, so bars 4, 5 and 6 are tinted and bars 0 to 3 stay white.
			if (i > energy -1 -energyCost ) {
				energyBars.transform.Find("Bar"+i).gameObject.GetComponent<UISprite>().color=new Color(1,0,1);
			} else {
				energyBars.transform.Find("Bar"+i).gameObject.GetComponent<UISprite>().color=Color.white;
			}
		}
		for (int i = energy; i < 10; i++) {
			NGUITools.SetActive(energyBars.transform.Find("Bar"+i).gameObject,false);
		}
		// At full energy there is no bar to pulse and no regeneration clock. Below full, a missing
		// fill time starts the clock now.
		if (energy < 10) {
			currentEnergyBar = energyBars.transform.Find ("Bar" + energy).gameObject;
			currentEnergyBar.GetComponent<UISprite> ().color = Color.white;
			NGUITools.SetActive (currentEnergyBar, true);
			energyFillTime = PlayerPrefs.GetInt ("EnergyFillTime");
			if (energyFillTime == 0) {
				energyFillTime = getCurrTimeStamp ();
				PlayerPrefs.SetInt ("EnergyFillTime", energyFillTime);
			}
		} else {
			currentEnergyBar=null;
		}
	}

	/// <summary>
	/// Loads energy from PlayerPrefs. A stored fill time of 0 is read as no saved energy state, so
	/// energy is set to the full 10 and music volume to 1. Then all bars are redrawn.
	/// </summary>
	private void manageEnergy() {
		energy = PlayerPrefs.GetInt ("Energy");

		energyFillTime = PlayerPrefs.GetInt ("EnergyFillTime");
		if (energyFillTime == 0) {
			energy = 10;
			RefillEnergy();
			PlayerPrefs.SetFloat("Music",1f);
		}
		setupEnergy ();

	}

	/// <summary>
	/// Reloads credit from PlayerPrefs into the field the upgrade handler compares against, and
	/// shows it in the header.
	/// </summary>
	private void manageCredit() {
		credit = PlayerPrefs.GetInt ("Credit");
		creditLabel.text = "" + credit;
	}

	/// <summary>
	/// Throttled to once every 0.1 s. It grants one energy point per full 300 s since
	/// energyFillTime, caps energy at 10, and pulses the next empty bar.
	/// </summary>
	private void energyUpdate() {
		if (energyUpdateTimer < Time.time - 0.1f) {
			NGUITools.SetActive(energyBars.gameObject, true );
			energyTimer = getCurrTimeStamp ();
			int timeReload=300;
			// The clock advances by whole periods only, so leftover seconds carry over. For
			// example, with the fill time at 1000 and the time now 1750, 750 / 300 = 2 points are
			// added and the fill time becomes 1600. The 150 s left over count toward the next
			// point.
			if (energyTimer > energyFillTime+timeReload) {
				energy = energy + Mathf.FloorToInt((energyTimer - energyFillTime)/timeReload);
				if (energy > 10) {
					energy=10;
				}
				energyFillTime = energyFillTime + Mathf.FloorToInt((energyTimer - energyFillTime)/timeReload)*timeReload;
				PlayerPrefs.SetInt ("EnergyFillTime", energyFillTime);
				PlayerPrefs.SetInt ("Energy", energy);
				setupEnergy ();
			}
			// The pulsing bar loses 0.1 alpha per pass and jumps back to 1 below zero, so it
			// cycles about once a second.
			if (currentEnergyBar != null) {
				float currAlpha=currentEnergyBar.GetComponent<UISprite>().alpha;
				currAlpha=currAlpha-0.1f;
				if (currAlpha < 0) {
					currAlpha=1;
				}
				currentEnergyBar.GetComponent<UISprite>().alpha =currAlpha;
			}
			energyUpdateTimer = Time.time;
		}
	}

	/// <summary>
	/// Before showing the reward screen, each reward row's slide-in tween is restarted from its
	/// start position.
	/// </summary>
	void rewardScreenSetActive(bool value) {
		if (value) {
			for (int i=0;i<rewardScreen.transform.Find ("Center").Find ("Scroll View").Find ("Grid").childCount;i++) {
				rewardScreen.transform.Find ("Center").Find ("Scroll View").Find ("Grid").GetChild(i).GetComponent<TweenPosition>().ResetToBeginning();
				rewardScreen.transform.Find ("Center").Find ("Scroll View").Find ("Grid").GetChild(i).GetComponent<TweenPosition>().enabled=true;
			}
		}
		rewardScreen.SetActive (value);
	}

	/// <summary>
	/// Restarts the slide-in tweens of the main-screen buttons each time the screen is shown. The
	/// reward button is re-enabled if rewards were flagged.
	/// </summary>
	void mainScreenSetActive(bool value) {
		if (value) {
			mainScreen.transform.Find ("BottomRight").Find("MainScreenNext").gameObject.GetComponent<TweenPosition>().ResetToBeginning();
			mainScreen.transform.Find ("BottomRight").Find("MainScreenNext").gameObject.GetComponent<TweenPosition>().enabled=true;
			mainScreen.transform.Find ("BottomRight").Find("MainScreenArena").gameObject.GetComponent<TweenPosition>().ResetToBeginning();
			mainScreen.transform.Find ("BottomRight").Find("MainScreenArena").gameObject.GetComponent<TweenPosition>().enabled=true;
			mainScreen.transform.Find ("BottomRightReal").Find("MainScreenOptions").gameObject.GetComponent<TweenPosition>().ResetToBeginning();
			mainScreen.transform.Find ("BottomRightReal").Find("MainScreenOptions").gameObject.GetComponent<TweenPosition>().enabled=true;
			if (PlayerPrefs.GetInt ("ShowReward")>0) {
				mainScreenRewardButton.SetActive (true);
			}
			mainScreen.transform.Find ("BottomLeftReal").Find("MainScreenReward").gameObject.GetComponent<TweenPosition>().ResetToBeginning();
			mainScreen.transform.Find ("BottomLeftReal").Find("MainScreenReward").gameObject.GetComponent<TweenPosition>().enabled=true;
		}
		mainScreen.SetActive (value);
	}

	/// <summary>
	/// On show, resets the level-select scale tweens and plays every _TweenAudio found on the
	/// children of the currently selected level's map page.
	/// </summary>
	void levelSelectSetActive(bool value) {
		if (value) {
			Tools.ResetTweenScales(levelSelect.transform);
			Transform worldMap = levelSelect.transform.Find ("Levels").Find ("Center").Find ("Scroll View").Find ("Level" + selectedLevel);
			for (int i=0;i<worldMap.childCount;i++) {
				_TweenAudio currSpark=worldMap.GetChild(i).GetComponent<_TweenAudio>();
				if (currSpark!= null) {
					currSpark.Play();
				}
			}
		}
		levelSelect.SetActive (value);
	}

	/// <summary>
	/// Drives the upgrade character's animations. PlayNow interrupts with the put-away clip for the
	/// old item, then the new item's pull and idle clips are queued. An oldItem of -1 skips the
	/// put-away, which is how upgradeScreenSetActive starts the animation on a fresh screen.
	/// </summary>
	void changeUpgradeChar(int oldItem,int newItem) {
		if (oldItem == 0) {
			upgradeScreenChar.animation.PlayQueued ("menu_hero_01_weapon_put_01",QueueMode.PlayNow);
		}
		if (oldItem == 1) {
			upgradeScreenChar.animation.PlayQueued ("menu_hero_01_armour_put_01",QueueMode.PlayNow);
		}
		if (oldItem == 2) {
			upgradeScreenChar.animation.PlayQueued ("menu_hero_01_hp_put_01",QueueMode.PlayNow);
		}
		if (newItem == 0) {
			upgradeScreenChar.animation.PlayQueued ("menu_hero_01_weapon_pull_01");
			upgradeScreenChar.animation.PlayQueued ("menu_hero_01_weapon_idle_01");
		}
		if (newItem == 1) {
			upgradeScreenChar.animation.PlayQueued ("menu_hero_01_armour_pull_01");
			upgradeScreenChar.animation.PlayQueued ("menu_hero_01_armour_idle_01");
		}
		if (newItem == 2) {
			upgradeScreenChar.animation.PlayQueued ("menu_hero_01_hp_pull_01");
			upgradeScreenChar.animation.PlayQueued ("menu_hero_01_hp_idle_01");
		}
	}

	/// <summary>
	/// Showing the screen replays the item panel's slide-in and the three level-bar scale tweens,
	/// then starts the character on the selected item.
	/// </summary>
	void upgradeScreenSetActive(bool value) {
		if (value) {
			upgradeScreen.transform.Find ("Items").Find("Center").gameObject.GetComponent<TweenPosition>().ResetToBeginning();
			upgradeScreen.transform.Find ("Items").Find("Center").gameObject.GetComponent<TweenPosition>().enabled=true;
			upgradeScreen.transform.Find ("Center").Find("Details").Find("Item0").Find("UpgradeLevel").gameObject.GetComponent<TweenScale>().ResetToBeginning();
			upgradeScreen.transform.Find ("Center").Find("Details").Find("Item0").Find("UpgradeLevel").gameObject.GetComponent<TweenScale>().enabled=true;
			upgradeScreen.transform.Find ("Center").Find("Details").Find("Item1").Find("UpgradeLevel").gameObject.GetComponent<TweenScale>().ResetToBeginning();
			upgradeScreen.transform.Find ("Center").Find("Details").Find("Item1").Find("UpgradeLevel").gameObject.GetComponent<TweenScale>().enabled=true;
			upgradeScreen.transform.Find ("Center").Find("Details").Find("Item2").Find("UpgradeLevel").gameObject.GetComponent<TweenScale>().ResetToBeginning();
			upgradeScreen.transform.Find ("Center").Find("Details").Find("Item2").Find("UpgradeLevel").gameObject.GetComponent<TweenScale>().enabled=true;
			changeUpgradeChar(-1,selectedItem);
		}
		upgradeScreen.SetActive (value);
	}

	/// <summary>
	/// Clones the hidden star template under a level button. Bronze shows for a count of at least
	/// 1, silver for at least 2 and gold for at least 3. The clone is kept in stars_array.
	/// </summary>
	private void createStars(GameObject parent,int count) {
		GameObject stars = (GameObject) Instantiate (stars_prefab);
		stars.SetActive (true);
		stars.transform.parent = parent.transform;
		stars.transform.localPosition = new Vector3(0,0,0);
		stars.transform.localScale = new Vector3(1,1,1);
		if (count > 0) {
			stars.transform.Find ("bronze").gameObject.SetActive( true);
		}
		if (count > 1) {
			stars.transform.Find("silver").gameObject.SetActive( true);
		}
		if (count > 2) {
			stars.transform.Find("gold").gameObject.SetActive( true);
		}
		stars_array.Add (stars);
	}
	/// <summary>
	/// Rebuilds level select from saved progress. All part buttons except the first start hidden.
	/// Each completion key, read in campaign order, sets the star count on one button, and a
	/// non-zero value unlocks the next button and advances maxSelectedLevel/Part. The stored Action
	/// then decides which screen opens.
	/// </summary>
	void manageLevels() {
		level0part1button.SetActive (false);
		level0part2button.SetActive (false);
		level0part3button.SetActive (false);
		level0part4button.SetActive (false);
		level1part0button.SetActive (false);
		level1part1button.SetActive (false);
		level1part2button.SetActive (false);
		level2part0button.SetActive (false);
		level2part1button.SetActive (false);
		level2part2button.SetActive (false);
		level3part0button.SetActive (false);
		level3part1button.SetActive (false);

		var lvcomp = PlayerPrefs.GetInt ("Level00_Completed");
		createStars ( level0part0button,lvcomp);
		if (lvcomp > 0) {
			level0part1button.SetActive (true);
			// Each part button has a sibling with the same name plus "_". Unlocking hides that
			// sibling.
			level0part1button.transform.parent.Find (level0part1button.name+"_").gameObject.SetActive (false);
			maxSelectedLevel=0;
			maxSelectedLevelPart=1;
		}
		lvcomp = PlayerPrefs.GetInt ("Level2_Completed");
		createStars ( level0part1button,lvcomp);
		if (lvcomp > 0) {
			level0part2button.SetActive (true);
			level0part2button.transform.parent.Find (level0part2button.name+"_").gameObject.SetActive (false);
			maxSelectedLevel=0;
			maxSelectedLevelPart=2;
		}
		lvcomp = PlayerPrefs.GetInt ("Level3_Completed");
		createStars ( level0part2button,lvcomp);
		if (lvcomp > 0) {
			level0part3button.SetActive (true);
			level0part3button.transform.parent.Find (level0part3button.name+"_").gameObject.SetActive (false);
			maxSelectedLevel=0;
			maxSelectedLevelPart=3;
		}
		lvcomp = PlayerPrefs.GetInt ("Level4_Completed");
		createStars ( level0part3button,lvcomp);
		if (lvcomp > 0) {
			level0part4button.SetActive (true);
			level0part4button.transform.parent.Find (level0part4button.name+"_").gameObject.SetActive (false);
			maxSelectedLevel=0;
			maxSelectedLevelPart=4;
		}
		lvcomp = PlayerPrefs.GetInt ("Level5_Completed");
		createStars ( level0part4button,lvcomp);
		if (lvcomp > 0) {
			level1part0button.SetActive (true);
			level1part0button.transform.parent.Find (level1part0button.name+"_").gameObject.SetActive (false);
			maxSelectedLevel=1;
			maxSelectedLevelPart=0;
		}
		lvcomp = PlayerPrefs.GetInt ("Level6_Completed");
		createStars ( level1part0button,lvcomp);
		if (lvcomp > 0) {
			level1part1button.SetActive (true);
			level1part1button.transform.parent.Find (level1part1button.name+"_").gameObject.SetActive (false);
			maxSelectedLevel=1;
			maxSelectedLevelPart=1;
		}
		lvcomp = PlayerPrefs.GetInt ("Level7_Completed");
		createStars ( level1part1button,lvcomp);
		if (lvcomp > 0) {
			level1part2button.SetActive (true);
			level1part2button.transform.parent.Find (level1part2button.name+"_").gameObject.SetActive (false);
			maxSelectedLevel=1;
			maxSelectedLevelPart=2;
		}
		lvcomp = PlayerPrefs.GetInt ("Level8_Completed");
		createStars ( level1part2button,lvcomp);
		if (lvcomp > 0) {
			level2part0button.SetActive (true);
			level2part0button.transform.parent.Find (level2part0button.name+"_").gameObject.SetActive (false);
			maxSelectedLevel=2;
			maxSelectedLevelPart=0;
		}
		lvcomp = PlayerPrefs.GetInt ("Level9_Completed");
		createStars ( level2part0button,lvcomp);
		if (lvcomp > 0) {
			level2part1button.SetActive (true);
			level2part1button.transform.parent.Find (level2part1button.name+"_").gameObject.SetActive (false);
			maxSelectedLevel=2;
			maxSelectedLevelPart=1;
		}
		lvcomp = PlayerPrefs.GetInt ("Level10_Completed");
		createStars ( level2part1button,lvcomp);
		if (lvcomp > 0) {
			level2part2button.SetActive (true);
			level2part2button.transform.parent.Find (level2part2button.name+"_").gameObject.SetActive (false);
			maxSelectedLevel=2;
			maxSelectedLevelPart=2;
		}
		lvcomp = PlayerPrefs.GetInt ("Level11_Completed");
		createStars ( level2part2button,lvcomp);
		if (lvcomp > 0) {
			level3part0button.SetActive (true);
			level3part0button.transform.parent.Find (level3part0button.name+"_").gameObject.SetActive (false);
			maxSelectedLevel=3;
			maxSelectedLevelPart=0;
		}
		lvcomp = PlayerPrefs.GetInt ("Level12_Completed");
		createStars ( level3part0button,lvcomp);
		if (lvcomp > 0) {
			level3part1button.SetActive (true);
			level3part1button.transform.parent.Find (level3part1button.name+"_").gameObject.SetActive (false);
			maxSelectedLevel=3;
			maxSelectedLevelPart=1;
		}
		lvcomp = PlayerPrefs.GetInt ("Level13_Completed");
		createStars ( level3part1button,lvcomp);

		// An Action shorter than two characters counts as no pending action, which is the only
		// case where the daily prize is checked.
		if (PlayerPrefs.GetString("Action").Length < 2) {
			isContinue = false;
			manageDaily();
		}

		// Returning from the arena: the last score is sent to the server, and the arena opens with
		// fresh rankings. selectedLevel 99 is set before entering.
		if (PlayerPrefs.GetString("Action").Equals("ArenaContinue")) {
			PlayerPrefs.SetString("Action",String.Empty);
			StartCoroutine(SetScore(PlayerPrefs.GetInt("LastScore")));
			selectedLevel = 99;
			enterArena();
			mainScreenSetActive (false);
			NGUITools.SetActive(arenaScreen, true);
			header.SetActive(true);
		}

		// Continuing after a mission. After the last campaign mission, level 3 part 1, the
		// congratulations screen opens. Otherwise level select opens, scrolled to the furthest
		// unlocked level.
		if (PlayerPrefs.GetString("Action").Equals("Continue")) {
			PlayerPrefs.SetString("Action",String.Empty);
			mainScreenSetActive (false);
			int continueLevel=PlayerPrefs.GetInt ("LastLoadedLevel");
			int continuePart=PlayerPrefs.GetInt ("LastLoadedLevelPart");
			if (continueLevel == 3 && continuePart == 1) {
				NGUITools.SetActive(congratulationsScreen, true);
				congratulationsScreen.transform.Find("MainSprite").GetComponent<UITexture>().alpha=0.3f;
			}else {
				NGUITools.SetActive(levelSelect, true); 
				levelSelectScrollView.MoveRelative (new Vector3 (maxSelectedLevel * -550, 0, 0));
				header.SetActive(true);
			}
		}
	
		// After a failure, the failed mission is selected again and its page scrolled into view.
		// Any other case selects the furthest unlocked mission.
		if (PlayerPrefs.GetString("Action").Equals("Fail")) {
			PlayerPrefs.SetString("Action",String.Empty);
			mainScreenSetActive (false);
			selectedLevel=PlayerPrefs.GetInt ("LastLoadedLevel");
			selectedLevelPart=PlayerPrefs.GetInt ("LastLoadedLevelPart");
			NGUITools.SetActive(levelSelect, true); 
			levelSelectScrollView.MoveRelative (new Vector3 (selectedLevel * -550, 0, 0));
			levelSelectSetActive (true);
			header.SetActive(true);
		} else {
			selectedLevel = maxSelectedLevel;
			selectedLevelPart = maxSelectedLevelPart;
		}

		// A failed arena run sends its score and reopens the arena like ArenaContinue, but without
		// changing selectedLevel.
		if (PlayerPrefs.GetString("Action").Equals("ArenaFail")) {
			PlayerPrefs.SetString("Action",String.Empty);
			StartCoroutine(SetScore(PlayerPrefs.GetInt("LastScore")));
			enterArena();
			mainScreenSetActive (false);
			arenaScreen.SetActive(true);
			header.SetActive(true);
		}


		// Shows the briefing and energy cost for whichever mission ended up selected.
		setMission (selectedLevel, selectedLevelPart, true);
	}

	/// <summary>
	/// Activates the Google Play Games platform and signs in if needed. On success, the player's id
	/// and name are copied to AppManager, which the server queries use, and the reward list is
	/// fetched. A failed sign-in is only logged.
	/// </summary>
	void signInAndGetRewards()
	{
		GooglePlayGames.PlayGamesPlatform.Activate ();

		if (!Social.localUser.authenticated) 
		{
			UnityEngine.Debug.Log("User not authenticated");
			Social.localUser.Authenticate((bool success) => 
			                              {
				if (success) 
				{
					UnityEngine.Debug.Log("Authentication successful");
					string userInfo = "Username: " + Social.localUser.userName + 
						"\nUser ID: " + Social.localUser.id + 
							"\nIsUnderage: " + Social.localUser.underage;
					UnityEngine.Debug.Log(userInfo);
					AppManager.user_id = Social.localUser.id;
					AppManager.user_name = Social.localUser.userName;
					StartCoroutine(GetRewardUpdate());
					
					
				}
				else 
				{
					UnityEngine.Debug.Log("Authentication failed");
				}

			}
			);
		} else {
			StartCoroutine(GetRewardUpdate());
		}

	}



	// Use this for initialization
	void Start () {
		
		// CleanMemory releases leftovers from the scene that was just left. Sign-in then starts
		// the reward fetch.
		StartCoroutine (CleanMemory());
		signInAndGetRewards ();
		
	}

	/// <summary>
	/// Recovers from a failed load. Depending on whether the asset name starts with "Arena", the
	/// arena or the upgrade screen is reactivated, the loading screen is hidden, menuState is
	/// cleared so loadMission accepts a new attempt, and a warning is shown.
	/// </summary>
	private void showError(string message,string name) {
		UnityEngine.Debug.Log ("Something wrong, check your internet connections:" + message);
		if (name.StartsWith ("Arena")) {
			arenaScreen.SetActive(true);
		} else {
			upgradeScreenSetActive (true);
		}
		header.SetActive (true);
		missionLoading.SetActive (false);
		menuState = MenuState.none;
		setMessage("Something wrong,\ncheck your internet\nconnections", MessageType.WARNING);
	}

	/// <summary>
	/// Finds the bundle version for a name. Online, it uses the first version line that starts with
	/// the name and takes the number after its comma: "Prefabs,7" gives 7. It also stores that
	/// number as "&lt;name&gt;_Version". Offline, it reads the stored number. It returns 0 when no
	/// line matches, or offline when nothing was stored.
	/// </summary>
	private int getVersion(string sceneName) {
		int version;
		if (!isOffline) {
			for (int i = 0; i < versions.Length; i++) {
				if (versions [i].StartsWith (sceneName)) {
					version = int.Parse (versions [i].Substring (versions [i].IndexOf (",") + 1));
					PlayerPrefs.SetInt (sceneName + "_Version", version);
					UnityEngine.Debug.Log ("getVersion:" + sceneName + "..."+version);
					return version;
				}
			}
		} else {
			version = PlayerPrefs.GetInt (sceneName + "_Version");
			UnityEngine.Debug.Log ("getVersion from cache:" + sceneName + "..."+version);
			return version;
		}
		return 0;
		
	}

	/// <summary>
	/// Downloads the version list once per run. It waits at most 3 seconds. A timeout, download
	/// error or unreadable bundle switches to offline mode, where getVersion reads stored versions
	/// instead.
	/// </summary>
	private IEnumerator LoadVersions(){
		if (versions == null) {
			String tempUrl = url + ipAddressBundle + "/Versions";
			tempUrl += "_Android.assetBundle";
			versions_return=false;
			// Random.Range with integers gives 1 to 19998. It is passed as the cache version, so a
			// copy cached under another number is not reused.
			int tempVersion=UnityEngine.Random.Range (1,19999);
			UnityEngine.Debug.Log ("Load versions:" + tempUrl + "..." + tempVersion);
			progressLabel.text="Load versions:" + tempUrl;
			if (loadingStartTime == 0) {
				loadingStartTime = UnityEngine.Time.time;
			}
			WWW www = WWW.LoadFromCacheOrDownload(tempUrl, tempVersion);
			while (!www.isDone && loadingStartTime+3 > UnityEngine.Time.time) {
				yield return null;
			}
			if (www.error == null) {
				progressLabel.text="Versions downloaded";
			}
			if (www.error != null || loadingStartTime+3 < UnityEngine.Time.time) {
				progressLabel.text="OfflineMode";
				UnityEngine.Debug.Log ("Versions cant load :" + www.error + "...");
				isOffline = true;
				UnityEngine.Debug.Log("Offline mode");
				versions_return=true;
				loadingStartTime = 0;
				yield break;
			}
			isOffline = false;
			try {
				AssetBundle bundle = www.assetBundle;
				TextAsset ts = (TextAsset)bundle.mainAsset;
				progressLabel.text="Versions computing";
				// Splits the bundle's main text asset into lines for getVersion.
				versions = ts.text.Split ('\n');
				progressLabel.text="Versions processed";
				versions_return=true;
				
			} catch(Exception e) {
				progressLabel.text=e.StackTrace;
				isOffline = true;
				versions_return=true;
			}
		}
		yield break;
	}

	/// <summary>
	/// Downloads one bundle through the cache, using the version from getVersion, and updates the
	/// loading bars. It waits first for the requisite bundle and for the version list. The prefab
	/// bundle goes to ResourceHandler, and a scene bundle has all its assets loaded. The name joins
	/// loadedLevels last, which is the signal LoadScene and dependent LoadAsset calls wait on.
	/// </summary>
	private IEnumerator LoadAsset(string assetName,UILabel currProgressLabel,string requisite) {
		// loadedLevels is static, so a bundle loaded earlier in the run is not fetched again.
		// loadMission can therefore request "Prefabs" on every mission.
		if (!loadedLevels.Contains (assetName)) {
			// loadMission starts the prefab and scene downloads together. This wait keeps the
			// scene download from starting until "Prefabs" is in loadedLevels.
			if (requisite.Length > 0) {
				while (!loadedLevels.Contains (requisite)) {
					yield return new WaitForSeconds(0.1f);
				}
			}
			if (versions == null) {
				StartCoroutine(LoadVersions());
				while (!versions_return) {
					progressLabel.text +=".";
					yield return new WaitForSeconds(0.1f);
				}
			}
			String tempUrl = url + ipAddressBundle + "/";
			tempUrl += assetName;
			tempUrl += "_Android.assetbundle";
			int version=getVersion(assetName);
			progressLabel.text="Loading asset : " + tempUrl + "...Version:" + getVersion(assetName);
			UnityEngine.Debug.Log ("Loading asset : " + tempUrl + "...Version:" + version);
			WWW www = WWW.LoadFromCacheOrDownload(tempUrl, version);
			www.threadPriority=ThreadPriority.High;
			// A fading prefab bar keeps its fill. Otherwise both bars start empty.
			if (!needPrefabProgressFade) {
				missionLoading.transform.Find ("Background").Find ("PrefabProgress").GetComponent<UISprite> ().fillAmount = 0;
			}
			missionLoading.transform.Find ("Background").Find ("SceneProgress").GetComponent<UISprite> ().fillAmount = 0;
			float firstShow=0.1f;
			bool isFirstShow=true;
			while (!www.isDone) {
				if (needPrefabProgressFade) {
					if (missionLoading.transform.Find ("Background").Find ("PrefabProgressBG").GetComponent<UISprite> ().alpha > 0) {
						missionLoading.transform.Find ("Background").Find ("PrefabProgressBG").GetComponent<UISprite> ().alpha -=0.02f;
						missionLoading.transform.Find ("Background").Find ("PrefabProgress").GetComponent<UISprite> ().alpha -=0.02f;
						missionLoading.transform.Find ("Background").Find ("PrefabProgressBG").Find ("Label").GetComponent<UILabel> ().alpha -=0.01f;
					} else {
						needPrefabProgressFade=false;
					}
				}
				firstShow-=Time.deltaTime;
				// After 0.1 s of downloading, the bars are chosen: both bars for the prefab bundle
				// or while the prefab bar fades, otherwise only the scene bar. A bundle that
				// finishes within 0.1 s changes no bar visibility.
				if (firstShow < 0 && isFirstShow) {
					if (assetName.Equals("Prefabs") || needPrefabProgressFade) {
						missionLoading.transform.Find ("Background").Find ("PrefabProgressBG").gameObject.SetActive(true);
						missionLoading.transform.Find ("Background").Find ("PrefabProgress").gameObject.SetActive(true);
						missionLoading.transform.Find ("Background").Find ("SceneProgressBG").gameObject.SetActive(true);
						missionLoading.transform.Find ("Background").Find ("SceneProgress").gameObject.SetActive(true);
					}else {
						needPrefabProgressFade=false;
						missionLoading.transform.Find ("Background").Find ("PrefabProgressBG").gameObject.SetActive(false);
						missionLoading.transform.Find ("Background").Find ("PrefabProgress").gameObject.SetActive(false);
						missionLoading.transform.Find ("Background").Find ("SceneProgressBG").gameObject.SetActive(true);
						missionLoading.transform.Find ("Background").Find ("SceneProgress").gameObject.SetActive(true);
					}
					isFirstShow=false;
				}
				if (www.progress % 0.01f != loadProgress) {
					if (assetName.Equals("Prefabs")) {
						missionLoading.transform.Find ("Background").Find ("PrefabProgress").GetComponent<UISprite> ().fillAmount = www.progress;
					} else {
						missionLoading.transform.Find ("Background").Find ("SceneProgress").GetComponent<UISprite> ().fillAmount = www.progress;
					}
					loadProgress=www.progress %0.01f;
				}
				// Polls every 0.05 s while the prefab bar fades, so the 0.02 alpha steps look
				// smooth, and every 0.3 s otherwise.
				if (needPrefabProgressFade) {
					yield return new WaitForSeconds(0.05f);
				} else {
					yield return new WaitForSeconds(0.3f);
				}
			}
			yield return www;
			
			
			// On error, showError returns to the menu and the name never enters loadedLevels.
			if (www.error != null) {
				showError(www.error,assetName);
				yield break;
			}
			
			currProgressLabel.text+="_Downloaded("+version+")";
			AssetBundle bundle = www.assetBundle;
			if (assetName.Equals ("Prefabs")) {
				ResourceHandler.setResourceBundle(bundle);
				needPrefabProgressFade=true;

			}else {
				// The download handle is kept for CleanMemory to dispose after the scene has
				// loaded.
				bundle.LoadAll ();
				sceneWWW = www;
			}
			loadedLevels.Add (assetName);
		}
	}

	/// <summary>
	/// Fills the footer message box and shows it. The message type decides which buttons become
	/// visible: Refill and Close for ENERGY, Shop and Close for CREDIT, Close for WARNING, and Ok
	/// and Close for LOGIN. The button handlers hide them again when pressed.
	/// </summary>
	private void setMessage(string text, MessageType messageType){
		message = footer.transform.Find ("Message").gameObject;
		message.transform.Find ("MessageText").gameObject.GetComponent<UILabel>().text = text;
		message.transform.Find ("MessageText").gameObject.GetComponent<UILabel>().alpha = 1;
		switch (messageType) {
		case MessageType.ENERGY:
			message.transform.Find ("RefillButton").gameObject.SetActive (true);
			message.transform.Find ("CloseButton").gameObject.SetActive (true);
			break;
		case MessageType.CREDIT:
			message.transform.Find ("ShopButton").gameObject.SetActive (true);
			message.transform.Find ("CloseButton").gameObject.SetActive (true);
			break;
		case MessageType.WARNING:
			message.transform.Find ("CloseButton").gameObject.SetActive (true);
			break;
		case MessageType.LOGIN:
			message.transform.Find ("CloseButton").gameObject.SetActive (true);
			message.transform.Find ("OkButton").gameObject.SetActive (true);
			break;
		};
		NGUITools.SetActive (message, true);
	}

	/// <summary>
	/// Waits for Resources.UnloadUnusedAssets to finish, disposes a kept scene download and its
	/// bundle, and removes the sound connection registered for the last scene.
	/// </summary>
	IEnumerator CleanMemory() {
		AsyncOperation unloader = Resources.UnloadUnusedAssets();
		while (!unloader.isDone) {
			yield return null;
		}
		if (sceneWWW != null) {
			sceneWWW.Dispose();
			sceneWWW.assetBundle.Unload(true);
			sceneWWW=null;
		}
		SoundManager.RemoveSoundConnectionForLevel (lastScene);
		UnityEngine.Debug.Log ("scene clean memory");
		yield break;
	}

	/// <summary>
	/// Drops every cached UI reference and destroys the whole UI Root. It is called from LoadScene
	/// just before the next scene loads. Afterwards, mainScreen is null, so Update skips its menu
	/// work.
	/// </summary>
	private void destroyMainMenu() {
		resetSavedDataButton = null;
		mainScreen=null;
		arenaScreen = null;
		rewardScreen = null;
		creditsScreen = null;
		mainScreenNextButton=null;
		mainScreenArenaButton=null;
		mainScreenRewardButton=null;
		levelSelectBackButton=null;
		levelSelectNextButton=null;
		congratulationsExitButton=null;
		levelSelect=null;
		missionBriefing=null;
		upgradeScreen=null;
		upgradeScreenBackButton=null;
		upgradeScreenNextButton=null;
		arenaScreenBackButton=null;
		arenaScreenNextButton=null;
		missionLoading=null;
		upgradeableItems = null;
		arenaUserList=null;
		arenaHeader=null;
		progressLabel = null;
		downloadProgressBarLabel = null;
		downloadPrefabsProgressBarLabel = null;
		loadProgressBarLabel=null;
		levelSelectScrollView=null;
		itemSelectScrollView=null;
		level0part0button = null;
		level0part1button = null;
		level0part2button = null;
		level0part3button = null;
		level0part4button = null;
		level1part0button = null;
		level1part1button = null;
		level1part2button = null;
		level2part0button = null;
		level2part1button = null;
		level2part2button = null;
		level3part0button = null;
		level3part1button = null;
		level3part2button = null;
		currentEnergyBar = null;
		energyBars=null;
		header=null;
		selected=null;
		shopScreen=null;
		shopBackButton=null;
		headerShopButton=null;
		panel = null;
		currMenuScreen=null;
		footer=null;
		message=null;
		creditLabel=null;
		upgradeWeaponButton=null;
		upgradeArmorButton=null;
		upgradeHealthButton=null;
		upgradeButton=null;
		
		messageCloseButton=null;
		messageRefillButton=null;
		messageShopButton=null;
		messageOkButton=null;

		stars_prefab = null;
		mainScreenOptionsButton = null;
		rewardScreenBackButton = null;
		creditsScreenBackButton = null;

		easyDifficultyButton=null;
		normalDifficultyButton=null;
		hardDifficultyButton=null;
		brutalDifficultyButton=null;
		highScoreLabel=null;

		difficultyButtonGlow=null;

		optionsScreen = null;
		optionsScreenBackButton = null;
		optionsScreenCreditsButton=null;

		missionInfoButton=null;

		stars_array.Clear ();
		Resources.UnloadUnusedAssets();
		// The UI Root is activated with all its children before Tools.DestroyThis and
		// Object.Destroy run on it.
		GameObject uiRoot = GameObject.Find ("UI Root").gameObject;
		NGUITools.SetActive(uiRoot, true );
		Tools.SetActive(uiRoot.transform, true);
		Tools.DestroyThis(uiRoot.transform);
		UnityEngine.Object.Destroy(uiRoot);
		
		UIDrawCall.ReleaseAll();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Spends energy from the saved value. It returns false when energy is short, for example 2
	/// stored against a cost of 3. With fake set, it only performs that check. A real spend
	/// restarts the regeneration clock at the current time and reloads the bars.
	/// </summary>
	private bool EnergyDec(int value,bool fake=false) {
		int tempEnergyOld = PlayerPrefs.GetInt ("Energy");
		UnityEngine.Debug.Log ("OldEnergy:" + tempEnergyOld);
		if (tempEnergyOld < value) {
			return false;
		}
		if (fake) {
			return true;
		}
		tempEnergyOld = tempEnergyOld - value;
		
		// Because the fill time moves to now, the next point arrives 300 s after this spend.
		PlayerPrefs.SetInt ("EnergyFillTime", getCurrTimeStamp ());
		PlayerPrefs.SetInt ("Energy", tempEnergyOld);
		manageEnergy ();
		return true;
	}

	/// <summary>
	/// Stores full energy. Callers reload the bars with manageEnergy afterwards.
	/// </summary>
	private void RefillEnergy() {
		PlayerPrefs.SetInt ("Energy", 10);
	}

	/// <summary>
	/// Waits until the scene bundle is in loadedLevels, then removes the menu, picks music by the
	/// scene-name prefix and loads the scene asynchronously, writing its percentage to the load
	/// label.
	/// </summary>
	private IEnumerator LoadScene(string sceneName) {
		while (!loadedLevels.Contains (sceneName)) {
			yield return new WaitForSeconds(0.1f);
		}
		
		// The menu is torn down before the load. destroyMainMenu nulls loadProgressBarLabel, which
		// is why the progress loop checks it for null.
		destroyMainMenu();
		Destroy (gameObject);
		lastScene = sceneName;
		SoundConnection newSoundConnection;
		// Each campaign chapter's scene names share a prefix such as "Level_02", and that prefix
		// selects one music clip through ResourceHandler. The prefab bundle is already loaded
		// here, since the scene bundle could only load after it. Arena_01_Scene matches no prefix,
		// so no connection is added for it.
		if (sceneName.StartsWith ("Level_00")) {
			newSoundConnection=SoundManager.CreateSoundConnection(sceneName,new AudioClip[]{(AudioClip)ResourceHandler.Load("Sound/Music/Search Everywhere","wav")});
			SoundManager.AddSoundConnection(newSoundConnection);
		}
		if (sceneName.StartsWith ("Level_01")) {
			newSoundConnection=SoundManager.CreateSoundConnection(sceneName,new AudioClip[]{(AudioClip)ResourceHandler.Load("Sound/Music/Epic","wav")});
			SoundManager.AddSoundConnection(newSoundConnection);
		}
		if (sceneName.StartsWith ("Level_02")) {
			newSoundConnection=SoundManager.CreateSoundConnection(sceneName,new AudioClip[]{(AudioClip)ResourceHandler.Load("Sound/Music/PAID_arabian_BG_music","wav")});
			SoundManager.AddSoundConnection(newSoundConnection);
		}
		if (sceneName.StartsWith ("Level_03")) {
			newSoundConnection=SoundManager.CreateSoundConnection(sceneName,new AudioClip[]{(AudioClip)ResourceHandler.Load("Sound/Music/044559855-jungle-choir-less-choir","wav")});
			SoundManager.AddSoundConnection(newSoundConnection);
		}
		if (sceneName.StartsWith ("Level_04")) {
			newSoundConnection=SoundManager.CreateSoundConnection(sceneName,new AudioClip[]{(AudioClip)ResourceHandler.Load("Sound/Music/008506146-fallen-legend-60-second-versio","wav")});
			SoundManager.AddSoundConnection(newSoundConnection);
		}

		// Sound and listener volume drop to zero before the switch. LastScore is cleared for the
		// run that follows.
		SoundControl.SetSoundVolume (0f);
		AudioListener.volume=0f;
		PlayerPrefs.SetInt ("LastScore", 0);

		AppManager.SetResetSavedDataFlag (true);
		AsyncOperation async = Application.LoadLevelAsync (sceneName);
		if (async != null) {
			while (!async.isDone) {
				if (loadProgressBarLabel != null && async.progress != loadProgress) {
					loadProgressBarLabel.text = "Loading(" + Mathf.RoundToInt (async.progress * 100) + "%";
					loadProgress = async.progress;
				}
				yield return null;
			}
		} else {
			// A null async operation means the scene could not be started. The error path resets
			// menuState.
			showError("Something wrong, check your internet connections",sceneName);
			menuState=MenuState.none;
		}
		yield return async;
		
	}

	void OnDestroy() {
		UnityEngine.Debug.Log ("onDestroy");
	}
	/// <summary>
	/// Shows the Next button's explosion effect for 0.7 s, then swaps the main screen for level
	/// select and scrolls to the selected level.
	/// </summary>
	private IEnumerator mainScreenNextProcess() {
		mainScreenNextButton.transform.Find ("p_button_explosion_01").gameObject.SetActive (true);
		yield return new WaitForSeconds (0.7f);
		mainScreenSetActive (false);
		header.SetActive(true);
		levelSelectSetActive (true);
		setSelected (selectedLevel, selectedLevelPart);
		// MoveRelative takes an offset, so the current x is subtracted to reach an absolute
		// position. For example, for level 2 at x = -550 the offset is -1100 + 550 = -550, which
		// ends at -1100.
		levelSelectScrollView.MoveRelative (new Vector3 (selectedLevel * -550 - levelSelectScrollView.transform.localPosition.x, 0, 0));
		
	}
	/// <summary>
	/// Reparents the "Selected" marker onto the chosen part button at (-25, -25) and tells the
	/// sprite its parent changed. A negative part leaves the marker where it was.
	/// </summary>
	public void setSelected(int level, int part) {
		if (part >= 0) {
			GameObject btn = levelSelectScrollView.transform.Find ("Level" + level).Find ("Part" + part).gameObject;
			selected.transform.parent = btn.transform;
			selected.transform.localPosition = new Vector3 (-25f, -25f, 0);
			selected.GetComponent<UISprite> ().ParentHasChanged ();
		}
	}

	/// <summary>
	/// Returns the first child of the panel, in hierarchy order, that is active, or null if none
	/// is. goToShop stores this screen so ShopBack can restore it.
	/// </summary>
	public GameObject getActiveScreen() {
		for (int i = 0; i < panel.transform.childCount; i++) {
			if (panel.transform.GetChild(i).gameObject.activeInHierarchy) {
				return panel.transform.GetChild(i).gameObject;
			}
		}
		return null;
	}
	
	// Update is called once per frame
	private void Update () {
		// The daily sequence runs every frame. The energy and scroll checks run only until
		// destroyMainMenu has nulled mainScreen.
		dailyUpdate ();
		if (mainScreen != null) {
			energyUpdate ();

			// When the level view moves, the nearest page is computed as -x / 550, rounded and
			// clamped to 0..3. For example, x = -1100 gives page 2.
			if (levelSelectScrollViewPosition != levelSelectScrollView.transform.localPosition.x) {
				levelSelectScrollViewPosition = levelSelectScrollView.transform.localPosition.x;
				int levelidx=Mathf.RoundToInt(levelSelectScrollViewPosition*-1/550f);
				levelidx=Mathf.Clamp(levelidx,0,3);
				if (levelidx != selectedLevel) {
					SoundControl.PlaySfx(slideSound,gameObject);
					// Before switching pages, the part chosen on the old page is saved as
					// "Level<n>CurrPart", and the new page's saved part is restored.
					PlayerPrefs.SetInt("Level"+selectedLevel+"CurrPart",selectedLevelPart);
					setMission (selectedLevel, selectedLevelPart,false);
					selectedLevel=levelidx;
					selectedLevelPart=PlayerPrefs.GetInt ("Level"+selectedLevel+"CurrPart");
					// A page past the furthest unlocked level gets part -1, which hides the Next
					// button in setMission.
					if (levelidx > maxSelectedLevel) {
						selectedLevelPart = -1;
					}
					setMission (selectedLevel, selectedLevelPart,true);
					
				}
			}

		}

	}

	/// <summary>
	/// Saves the options slider value as the music volume and applies it right away.
	/// </summary>
	public void MusicSlicerOnValueChange(){
		PlayerPrefs.SetFloat ("Music",optionsScreen.transform.Find ("Center").Find ("Slider").GetComponent<UISlider> ().value); 
		SoundManager.SetVolumeMusic (PlayerPrefs.GetFloat ("Music"));
	}

	/// <summary>
	/// Hides the active screen and shows the shop. The header's shop button is hidden until
	/// ShopBack restores both.
	/// </summary>
	public void goToShop() {
		UnityEngine.Debug.Log ("ShowShop");
		currMenuScreen = getActiveScreen();
		currMenuScreen.SetActive (false);
		shopScreen.SetActive (true);
		headerShopButton.SetActive (false);
	}

	public AudioClip clickSound;
	public AudioClip slideSound;
	public AudioClip weaponUpgradeSound;
	public AudioClip armorUpgradeSound;
	public AudioClip hpUpgradeSound;
	/// <summary>
	/// Handles every menu click by GameObject name. Each block is tested in turn rather than as an
	/// else-if chain, and a click sound plays first for every button.
	/// </summary>
	public void OnPressMenu(GameObject button) {
		SoundControl.PlaySfx (clickSound, gameObject);
		// Resetting clears four stored modify-date strings. No other saved state is touched here.
		if (button.name .Equals ("ResetSavedData")) {
			UnityEngine.Debug.Log("Reset");
			PlayerPrefs.SetString("Level00_ModifyDate",string.Empty);
			PlayerPrefs.SetString("Level01_ModifyDate",string.Empty);
			PlayerPrefs.SetString("Level2_ModifyDate",string.Empty);
			PlayerPrefs.SetString("Level3_ModifyDate",string.Empty);
		}

		if (button.name .Equals ("MainScreenOptions")) {
			UnityEngine.Debug.Log("SwitchMainToOptions");
			mainScreenSetActive(false);
			optionsScreen.SetActive(true);
		}

		if (button.name .Equals ("OptionsBack")) {
			UnityEngine.Debug.Log("SwitchOptionsToMain");
			mainScreenSetActive(true);
			optionsScreen.SetActive(false);
		}

		if (button.name .Equals ("CreditsBack")) {
			UnityEngine.Debug.Log("SwitchCreditsToOptions");
			optionsScreen.SetActive(true);
			creditsScreen.SetActive(false);
		}

		if (button.name .Equals ("CreditsButton")) {
			UnityEngine.Debug.Log("SwitchOptionsToCredits");

			creditsScreen.SetActive(true);
			optionsScreen.SetActive(false);
		}

		// The screen switch happens inside mainScreenNextProcess after the 0.7 s effect.
		if (button.name .Equals ("MainScreenNext")) {
			UnityEngine.Debug.Log("SwitchMainToLevelSelect");
			StartCoroutine (mainScreenNextProcess ());
			}
			
			if (button.name .Equals ("LevelSelectBack")) {
			mainScreenNextButton.transform.Find ("p_button_explosion_01").gameObject.SetActive (false);
				UnityEngine.Debug.Log("SwitchLevelSelectToMain");
				header.SetActive(false);
				mainScreenSetActive (true);
				levelSelectSetActive (false);
			}
			
			// An interstitial is shown if one is cached, and shouldDisplayInterstitial decides
			// whether it appears. Energy is only checked here with fake set; it is spent later, on
			// UpgradeNext.
			if (button.name .Equals ("LevelSelectNext")) {
				if (Chartboost.hasInterstitial( CBLocation.MainMenu )) {
					UnityEngine.Debug.Log("hasInterstitial");
					Chartboost.showInterstitial( CBLocation.MainMenu );
				}
				UnityEngine.Debug.Log("SwitchLevelSelectToUpgrade");
				// The upgrade screen opens on the item last selected, with its level bars and
				// price filled in by setItem.
				if (EnergyDec (energyCost, true)) {
					levelSelectSetActive (false);
					setItem (selectedItem, true);
					upgradeScreenSetActive (true);
				} else {
					setMessage ("Not enough energy !\n\nWould you like to\ncompletely refill ?\n\nCost 1000 Credit", MessageType.ENERGY);
				}
		}


			if (button.name.Equals ("UpgradeBack")) {
				UnityEngine.Debug.Log("SwitchUpgradeToLevelSelect");
				upgradeScreenSetActive (false);
				levelSelectSetActive (true);
			}
			if (button.name.Equals ("MainScreenReward")) {
				UnityEngine.Debug.Log("SwitchMainToRewardScreen");
				mainScreenSetActive (false);
				rewardScreenSetActive(true);
			}
			
		if (button.name.Equals ("RewardBack")) {
			UnityEngine.Debug.Log("SwitchRewardToMain");
			mainScreenSetActive(true);
			rewardScreenSetActive(false);
		}
		
		// When AppManager.user_id equals "PC_0", the arena is refused with a LOGIN message, whose
		// Ok button runs signInAndGetRewards. Otherwise the arena opens with an energy cost of 1.
		if (button.name .Equals ("MainScreenArena")) {
			UnityEngine.Debug.Log("SwitchMainToArena");
			if (AppManager.user_id == "PC_0") {
				string store=string.Empty;
				store = "GooglePlay";
				setMessage ("You must logged\nin to "+store+"\nto enter the arena!", MessageType.LOGIN);
			} else {
				energyCost=1;
				setupEnergy();
				mainScreenSetActive(false);
				header.SetActive(true);
				arenaScreen.SetActive(true);
				enterArena();
			}
		}
		
		
		
			// Checks the cost first, then really spends it. loadMission then stores the mission
			// and starts the downloads.
			if (button.name.Equals ("UpgradeNext")) {
				UnityEngine.Debug.Log("SwitchUpgradeToMissionLoading");
				if (EnergyDec (energyCost, true)) {
					header.SetActive(false);
					EnergyDec (energyCost);
					loadMission (selectedLevel, selectedLevelPart);
				} else {
					setMessage ("Not enough energy !\n\nWould you like to\ncompletely refill ?\n\nCost 1000 Credit", MessageType.ENERGY);
				}
			}
			
		if (button.name.Equals ("CongratulationsExitButton")) {
			UnityEngine.Debug.Log("SwitchCongratulationsToMain");
			congratulationsScreen.SetActive(false);
			mainScreenSetActive(true);
		}

			
			
			if (button.name.Equals ("ArenaBack")) {
				UnityEngine.Debug.Log("SwitchArenaToMain");
				// Scrolls the ranking list back by its current y plus 75 before hiding the arena,
				// so the list is scrolled back up the next time it opens.
				arenaScreen.transform.Find("Center").Find ("Scroll View").GetComponent<UIScrollView>().MoveRelative (new Vector3 (0, arenaScreen.transform.Find("Center").Find ("Scroll View").GetComponent<UIScrollView>().transform.localPosition.y * -1 - 75, 0));
				arenaScreen.SetActive(false);
				header.SetActive(false);
				mainScreenSetActive (true);
			}
			
			// The arena run costs 1 energy. The value 666 tells loadMission to load the arena
			// scene.
			if (button.name.Equals ("ArenaNext")) {
				UnityEngine.Debug.Log("StartArena");
				energyCost=1;
				if (EnergyDec (energyCost, true)) {
					header.SetActive(false);
					arenaScreen.SetActive(false);
					EnergyDec (energyCost);
					loadMission (666, 0);
				} else {
					setMessage ("Not enough energy !\n\nWould you like to\ncompletely refill ?\n\nCost 1000 Credit", MessageType.ENERGY);
				}
			}
			
		// Part buttons share the names Part0 to Part4 across all levels. The part applies to the
		// level page currently selected, and the old briefing is hidden before the new one is
		// shown.
		if (button.name .Equals ("Part0")) {
			UnityEngine.Debug.Log("Select Part0");
			setMission (selectedLevel, selectedLevelPart,false);
			selectedLevelPart=0;
			setMission(selectedLevel, selectedLevelPart,true);
		}
		
		if (button.name .Equals ("Part1")) {
			UnityEngine.Debug.Log("Select Part1");
			setMission (selectedLevel, selectedLevelPart,false);
			selectedLevelPart=1;
			setMission (selectedLevel, selectedLevelPart,true);
		}
		
		if (button.name .Equals ("Part2")) {
			UnityEngine.Debug.Log("Select Part2");
			setMission (selectedLevel, selectedLevelPart,false);
			selectedLevelPart=2;
			setMission (selectedLevel, selectedLevelPart,true);
		}
		if (button.name .Equals ("Part3")) {
			UnityEngine.Debug.Log("Select Part3");
			setMission (selectedLevel, selectedLevelPart,false);
			selectedLevelPart=3;
			setMission (selectedLevel, selectedLevelPart,true);
		}

		if (button.name .Equals ("Part4")) {
			UnityEngine.Debug.Log("Select Part4");
			setMission (selectedLevel, selectedLevelPart,false);
			selectedLevelPart=4;
			setMission (selectedLevel, selectedLevelPart,true);
		}

		if (button.name.Equals ("Shop")) {
			goToShop();
		}

		// Restores the screen saved by goToShop.
		if (button.name.Equals ("ShopBack")) {
			UnityEngine.Debug.Log("FinishShop");
			shopScreen.SetActive(false);
			currMenuScreen.SetActive(true);
			headerShopButton.SetActive(true);
		}

		if (button.name.Equals ("SmallCreditPack")) {
			InAppPurchaseController.BuyProduct ("credit_pack_01");
		}

		if (button.name.Equals ("MediumCreditPack")) {
			InAppPurchaseController.BuyProduct ("credit_pack_02");
		}
		if (button.name.Equals ("LargeCreditPack")) {
			InAppPurchaseController.BuyProduct ("credit_pack_03");
		}

		// Switching items hides the old item's panel, plays the character swap only when the item
		// really changes, shows the new panel and moves the selection glow onto the pressed
		// button. The armor and health blocks below do the same for items 1 and 2.
		if (button.name.Equals ("UpgradeWeapon")) {
			UnityEngine.Debug.Log("UpgradeWeapon");
			setItem (selectedItem, false);
			int tempSelectedItem = selectedItem;
			selectedItem = 0;
			if (tempSelectedItem != selectedItem) {
				changeUpgradeChar(tempSelectedItem,selectedItem);
			}
			setItem (selectedItem, true);
			upgradeSelectedGlow.transform.localPosition=button.gameObject.transform.localPosition;
		}
		if (button.name.Equals ("UpgradeArmor")) {
			UnityEngine.Debug.Log("UpgradeWeapon");
			setItem (selectedItem, false);
			int tempSelectedItem = selectedItem;
			selectedItem = 1;
			if (tempSelectedItem != selectedItem) {
				changeUpgradeChar(tempSelectedItem,selectedItem);
			}
			setItem (selectedItem, true);
			upgradeSelectedGlow.transform.localPosition=button.gameObject.transform.localPosition;
		}
		if (button.name.Equals ("UpgradeHealth")) {
			UnityEngine.Debug.Log("UpgradeWeapon");
			setItem (selectedItem, false);
			int tempSelectedItem = selectedItem;
			selectedItem = 2;
			if (tempSelectedItem != selectedItem) {
				changeUpgradeChar(tempSelectedItem,selectedItem);
			}
			setItem (selectedItem, true);
			upgradeSelectedGlow.transform.localPosition=button.gameObject.transform.localPosition;
		}

		// Refill costs 1000 credit. If addCredit refuses, the energy message closes and a CREDIT
		// message offers the shop. Otherwise energy is set to 10 and redrawn.
		if (button.name.Equals ("RefillButton")) {
			UnityEngine.Debug.Log("EnergyRefill");
			message.transform.Find ("RefillButton").gameObject.SetActive (false);
			message.transform.Find ("CloseButton").gameObject.SetActive (false);
			message.transform.Find ("ShopButton").gameObject.SetActive (false);
			NGUITools.SetActive (message, false);
			if (!addCredit (-1000)) {
				message.SetActive(false);
				setMessage ("Not enough Credit !\n\nBuy Now !", MessageType.CREDIT);
			} else {
				RefillEnergy ();
				manageEnergy ();
			}
		}

			if (button.name.Equals ("CloseButton")) {
				UnityEngine.Debug.Log("CloseMessage");
				message.transform.Find ("RefillButton").gameObject.SetActive (false);
				message.transform.Find ("CloseButton").gameObject.SetActive (false);
				message.transform.Find ("ShopButton").gameObject.SetActive (false);
				message.transform.Find ("OkButton").gameObject.SetActive (false);
				NGUITools.SetActive (message, false);
			}
			if (button.name.Equals ("ShopButton")) {
				UnityEngine.Debug.Log("MessageToShop");
				message.transform.Find ("RefillButton").gameObject.SetActive (false);
				message.transform.Find ("CloseButton").gameObject.SetActive (false);
				message.transform.Find ("ShopButton").gameObject.SetActive (false);
				message.transform.Find ("OkButton").gameObject.SetActive (false);
				NGUITools.SetActive (message, false);
				goToShop();
			}
			// Closes the login prompt and retries sign-in, which on success also fetches rewards.
			if (button.name.Equals ("OkButton")) {
				UnityEngine.Debug.Log("MessageToLogin");
				message.transform.Find ("OkButton").gameObject.SetActive (false);
				message.transform.Find ("CloseButton").gameObject.SetActive (false);
				NGUITools.SetActive (message, false);
				signInAndGetRewards();
			}
			
			// Buys the next level of the selected item while it is below 5. The price is read from
			// upgradeCost [item, level], deducted, and the new level stored under the item's key.
			// For example, armor at level 2 costs 2800 and becomes level 3. A short balance shows
			// the CREDIT message. setItem then redraws the button in either case.
			if (button.name.Equals ("UpgradeButton")) {
				if (upgradeValue < 5) {
					UnityEngine.Debug.Log ("Upgrade!");
					// credit was last loaded by manageCredit and is refreshed by every addCredit
					// call.
					if (credit >= upgradeCost [selectedItem, upgradeValue]) {
						addCredit (upgradeCost [selectedItem, upgradeValue] * -1);
						upgradeValue++;
						PlayerPrefs.SetInt (getItemName (selectedItem), upgradeValue);
						if (selectedItem == 0) {
							SoundControl.PlaySfx(weaponUpgradeSound,button,1f);
						}
						if (selectedItem == 1) {
							SoundControl.PlaySfx(armorUpgradeSound,button,1f);
						}
						if (selectedItem == 2) {
							SoundControl.PlaySfx(hpUpgradeSound,button,1f);
						}
					} else {
						setMessage ("Not enough Credit !\n\nBuy Now !", MessageType.CREDIT);
					}
					setItem (selectedItem, true);
				}
			}

		// Each difficulty button stores its name, and manageDifficulty moves the glow.
		if (button.name .Equals ("EasyDifficulty")) {
			PlayerPrefs.SetString ("Difficulty","Easy");
			manageDifficulty ();
		}
			
		if (button.name .Equals ("NormalDifficulty")) {
			PlayerPrefs.SetString ("Difficulty","Normal");
			manageDifficulty ();
		}
			
		if (button.name .Equals ("HardDifficulty")) {
			PlayerPrefs.SetString ("Difficulty","Hard");
			manageDifficulty ();
		}
			
		if (button.name .Equals ("BrutalDifficulty")) {
			PlayerPrefs.SetString ("Difficulty","Brutal");
			manageDifficulty ();
		}
		if (button.name .Equals ("MissionInfoButton")) {
			// Looks up the briefing text for the selected mission on a child named
			// "InfoLevel<n>Part<m>". The stored text contains escaped "\n" sequences, and they
			// become real line breaks for the message.
			string info=button.transform.Find("InfoLevel"+selectedLevel+"Part"+selectedLevelPart).GetComponent<StringComponent>().text;
			setMessage (info.Replace("\\n","\n"), MessageType.WARNING);
		}

	}
	
	void OnGUI () {
		
	}

	/// <summary>
	/// Sends a score to the server as query parameters. queryState is held at inQuery for the whole
	/// request, and the request is abandoned after 10 seconds. The reply is not read; failures are
	/// only logged.
	/// </summary>
	private IEnumerator SetScore(int score){
		queryState = QueryState.inQuery;
		UnityEngine.Debug.Log ("setScore:"+score);
		string tempUrl = url+ipAddressDB+"/Ac2_Server?user_id="+AppManager.user_id+"&score="+score+"&action=setscore";
		UnityEngine.Debug.Log ("tempUrl:"+tempUrl);

		WWW www = new WWW(tempUrl);
		float elapsedTime = 0.0F;

		// Wait until the request is finished.
		while (!www.isDone) {
			elapsedTime += Time.deltaTime;
			if (elapsedTime >= 10f){
				break;
			}
			yield return null;
		}

		// A request still running after 10 s counts as failed, like one with an error. Either way
		// the lock is released.
		if (!www.isDone || !string.IsNullOrEmpty(www.error))
		{
			queryState = QueryState.none;
			UnityEngine.Debug.LogError(string.Format("Fail Whale!\n{0}", www.error));
			yield break;
		}

		queryState = QueryState.none;
		UnityEngine.Debug.Log ("setScore finish");
		yield break;
	}

	/// <summary>
	/// Fetches the player's league and ranking list once no other query is running, with Next
	/// disabled meanwhile. The first reply line is a JSON array whose first object holds rank and
	/// creation_date. The second line is a JSON array of users with user_id, user_name and score,
	/// written row by row with the player's own row highlighted.
	/// </summary>
	private IEnumerator GetArenaUpdate() {
		arenaScreen.transform.Find ("Center").Find ("Scroll View").gameObject.SetActive (true);
		arenaScreenNextButton.SetActive (false);

		while (queryState != QueryState.none) {yield return new WaitForSeconds(0.1f);}

		// The user name is percent-encoded byte by byte from UTF-8, with each byte written as "%"
		// plus its hexadecimal value. For example, "Ab" becomes "%41%62".
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes (AppManager.user_name);
		string temp_name =string.Empty;
		for (int i=0;i<bytes.Length;i++) {
			temp_name +="%";
			temp_name +=bytes[i].ToString("X");
		}

		string tempUrl = url+ipAddressDB+"/Ac2_Server?user_id="+AppManager.user_id+"&user_name="+temp_name+"&action=getleague";
		UnityEngine.Debug.Log ("tempUrl:"+tempUrl);

		WWW www = new WWW(tempUrl);
		float elapsedTime = 0.0F;

		// Wait until the request is finished.
		while (!www.isDone) {
			elapsedTime += Time.deltaTime;
			if (elapsedTime >= 10f){
				break;
			}
			yield return null;
		}

		if (!www.isDone || !string.IsNullOrEmpty(www.error))
		{
			queryState = QueryState.none;
			UnityEngine.Debug.LogError(string.Format("Fail Whale!\n{0}", www.error));
			yield break;
		}
		string league = www.text.Split('\n')[0];
		string users = www.text.Split('\n')[1];
		UnityEngine.Debug.Log (elapsedTime+" : "+league+"..."+users);
		IList leagueDetailList = (IList)Json.Deserialize(league);
		IDictionary leagueDetail= (IDictionary)leagueDetailList[0];
		UnityEngine.Debug.Log(string.Format("league: {0} : {1}", leagueDetail["creation_date"], leagueDetail["rank"]));
		arenaHeader.GetComponent<UILabel>().text=AppManager.user_name+"\n(Rank:"+(string)leagueDetail["rank"]+")";
		IList userList = (IList)Json.Deserialize(users);
		int currRow=0;
		// Row i goes to the grid item "Item<i>". The player's row sets the scroll target to i - 5,
		// clamped to 0..10, so about five rows above it stay in view.
		for (int i=0;i<userList.Count;i++) {
			IDictionary row= (IDictionary)userList [i];
			bool highlight=false;
			if (((string) row ["user_id"]).Equals(AppManager.user_id)) {
				highlight=true;
				currRow = Mathf.Clamp (i-5,0,10);
			}
			setUser(i, (string) row ["user_name"],(string)row ["score"],highlight,(string)leagueDetail["rank"]);
		}
		// Scrolls by 50 units per row. For example, own row 12 gives currRow 7 and a 350 unit
		// scroll. The panel is then switched off and on and UpdateAnchors is broadcast, so the
		// list refreshes after the new content.
		arenaScreen.transform.Find ("Center").Find ("Scroll View").GetComponent<UIScrollView>().MoveRelative (new Vector3 (0, currRow*50, 0));
		arenaScreen.transform.Find ("Center").Find ("Scroll View").GetComponent<UIPanel>().enabled=false;
		arenaScreen.transform.Find ("Center").Find ("Scroll View").GetComponent<UIPanel>().enabled=true;
		arenaScreen.transform.Find ("Center").Find ("Scroll View").BroadcastMessage ("UpdateAnchors");
		arenaScreenNextButton.SetActive (true);

		queryState = QueryState.none;
		yield break;
	}

	/// <summary>
	/// Fetches unclaimed rewards after the last claimed reward id once no other query is running.
	/// The first reply line is a JSON array of rows, each with reward_type, reward_description,
	/// reward_value and reward_id. Each row is cloned from a template under Center named by its
	/// type and stacked in the grid.
	/// </summary>
	private IEnumerator GetRewardUpdate() {


		while (queryState != QueryState.none) {yield return new WaitForSeconds(0.1f);}
		
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes (AppManager.user_name);
		string temp_name =string.Empty;
		for (int i=0;i<bytes.Length;i++) {
			temp_name +="%";
			temp_name +=bytes[i].ToString("X");
		}
		int lastRewardId=PlayerPrefs.GetInt ("LastRewardId");
		string tempUrl = url+ipAddressDB+"/Ac2_Server?user_id="+AppManager.user_id+"&user_name="+temp_name+"&action=getreward&reward_id="+lastRewardId;
		UnityEngine.Debug.Log ("tempUrl:"+tempUrl);
		
		WWW www = new WWW(tempUrl);
		float elapsedTime = 0.0F;
		
		// Wait until the request is finished.
		while (!www.isDone) {
			elapsedTime += Time.deltaTime;
			if (elapsedTime >= 10f){
				break;
			}
			yield return null;
		}
		
		if (!www.isDone || !string.IsNullOrEmpty(www.error))
		{
			queryState = QueryState.none;
			UnityEngine.Debug.LogError(string.Format("Fail Whale!\n{0}", www.error));
			yield break;
		}
		string rewards = www.text.Split('\n')[0];
		UnityEngine.Debug.Log (elapsedTime+" : "+rewards);
		IList rewardsDetailList = (IList)Json.Deserialize(rewards);
		// Old rows are removed with Destroy, which takes effect at the end of the frame.
		for (int i = 0; i < rewardScreen.transform.Find("Center").Find("Scroll View").Find("Grid").childCount; i++) {
			Destroy(rewardScreen.transform.Find("Center").Find("Scroll View").Find("Grid").GetChild(i).gameObject);
		}
		for (int i=0;i<rewardsDetailList.Count;i++) {
			IDictionary row= (IDictionary)rewardsDetailList [i];
			// Rows whose type has no matching template under Center are skipped.
			Transform rewardTransform=rewardScreen.transform.Find("Center").Find((string)row ["reward_type"]);
			if (rewardTransform != null){
				GameObject rewardPrefab =rewardTransform.gameObject;
				GameObject reward = NGUITools.AddChild(rewardScreen.transform.Find("Center").Find("Scroll View").Find("Grid").gameObject,rewardPrefab);
				reward.transform.Find("Desc").GetComponent<UILabel>().text=(string)row ["reward_description"];
				reward.transform.Find("Value").GetComponent<UILabel>().text=(string)row ["reward_value"];
				float height = reward.GetComponent<BoxCollider>().size.y;
				// Rows stack downward from y = 75, one collider height apart. With a height of 50
				// they land at 75, 25 and -25.
				reward.GetComponent<TweenPosition>().to = new Vector3(0.5f,75-i*height,0);
				// The row's name holds its reward id, which rewardTap parses back into an int.
				reward.name=(string)row ["reward_id"];
				// Only the top row keeps its collider, so rewards are claimed in order.
				// rewardCreditGiftTap re-enables the next one.
				if (i > 0) {
					reward.collider.enabled=false;
				}
				reward.SetActive(true);
			}
		}
		// Any rewards flag the reward button to stay visible across restarts, and the button shows
		// the count of grid rows.
		if (rewardsDetailList.Count > 0) {
			PlayerPrefs.SetInt ("ShowReward", 1);
			mainScreenRewardButton.SetActive(true);
			mainScreenRewardButton.transform.Find("Reward_counter").Find("Label").GetComponent<UILabel>().text=rewardScreen.transform.Find("Center").Find("Scroll View").Find("Grid").childCount.ToString();
		}
		queryState = QueryState.none;
		yield break;
	}
	/// <summary>
	/// Claims the gift opened by rewardTap. It saves the reward id as the last claimed one, adds
	/// the amount shown on the gift pack, hides the pack and dimmer, and re-enables Back. The next
	/// row then becomes tappable. With none left, the reward flag is cleared and the main screen
	/// returns.
	/// </summary>
	public void rewardCreditGiftTap() {
		PlayerPrefs.SetInt("LastRewardId",currRewardId);
		addCredit(int.Parse(rewardScreen.transform.Find("Center").Find("Scroll View").Find("GiftCreditPack").Find("Amount").gameObject.GetComponent<UILabel>().text));
		rewardScreen.transform.Find ("Center").Find ("Scroll View").Find("GiftCreditPack").gameObject.SetActive(false);
		rewardScreenBackButton.collider.enabled=true;
		rewardScreen.transform.Find ("Center").Find ("Scroll View").Find("BG").gameObject.SetActive(false);
		if (rewardScreen.transform.Find ("Center").Find ("Scroll View").Find("Grid").childCount > 0) {
			rewardScreen.transform.Find ("Center").Find ("Scroll View").Find("Grid").GetChild(0).collider.enabled=true;
		}else {
			PlayerPrefs.SetInt ("ShowReward", 0);
			mainScreenRewardButton.SetActive(false);
			rewardScreenSetActive(false);
			mainScreenSetActive(true);
		}
		mainScreenRewardButton.transform.Find("Reward_counter").Find("Label").GetComponent<UILabel>().text=rewardScreen.transform.Find("Center").Find("Scroll View").Find("Grid").childCount.ToString();
	}
	/// <summary>
	/// Opens the top reward. Back is disabled until the gift is claimed, the dimmer and gift pack
	/// are shown with the row's value, the row's id is kept, and the row is destroyed. The
	/// remaining rows then slide up one slot.
	/// </summary>
	public void rewardTap() {
		rewardScreenBackButton.collider.enabled=false;
		GameObject rewardGrid =rewardScreen.transform.Find("Center").Find("Scroll View").Find("Grid").gameObject;
		GameObject giftCreditPack = rewardScreen.transform.Find("Center").Find("Scroll View").Find("GiftCreditPack").gameObject;
		rewardScreen.transform.Find ("Center").Find ("Scroll View").Find("BG").gameObject.SetActive(true);
		giftCreditPack.GetComponent<TweenScale>().ResetToBeginning();
		giftCreditPack.GetComponent<TweenScale>().enabled=true;
		giftCreditPack.GetComponent<TweenAlpha>().ResetToBeginning();
		giftCreditPack.GetComponent<TweenAlpha>().enabled=true;
		giftCreditPack.transform.Find("Amount").GetComponent<UILabel>().text=rewardGrid.transform.GetChild(0).Find("Value").GetComponent<UILabel>().text;
		giftCreditPack.SetActive(true);
		currRewardId=int.Parse(rewardGrid.transform.GetChild(0).gameObject.name);
		Destroy (rewardGrid.transform.GetChild(0).gameObject);
		for(int i=0;i<rewardGrid.transform.childCount;i++) {
			GameObject reward=rewardGrid.transform.GetChild(i).gameObject;
			float height = reward.GetComponent<BoxCollider>().size.y;
			reward.GetComponent<TweenPosition>().from=reward.GetComponent<TweenPosition>().to;
			// Destroy only takes effect at the end of the frame, so the removed row is still child
			// 0 during this loop. The (i-1) offset moves child 1 to the top slot at y = 75, and
			// each row after it one height below.
			reward.GetComponent<TweenPosition>().to = new Vector3(0.5f,75-(i-1)*height,0);
			reward.GetComponent<TweenPosition>().ResetToBeginning();
			reward.GetComponent<TweenPosition>().enabled=true;
		}
	}
	/// <summary>
	/// Fills grid item "Item&lt;row&gt;" with a 1-based position and name, and the score, turning
	/// both yellow for the player's own row. Rows above index 9 show their arrow unless the rank is
	/// "1", and rows below index 5 show it unless the rank is "10".
	/// </summary>
	private void setUser(int row,string userName,string score,bool highlight, string rank) {
		arenaUserList.transform.Find ("Item" + row).GetChild (0).gameObject.GetComponent<UILabel>().text = (row + 1) +". "+userName;
		if (highlight) {
			arenaUserList.transform.Find ("Item" + row).GetChild (0).gameObject.GetComponent<UILabel>().color = Color.yellow;
		}
		arenaUserList.transform.Find ("Item" + row).GetChild (1).gameObject.GetComponent<UILabel>().text = score;
		if (highlight) {
			arenaUserList.transform.Find ("Item" + row).GetChild (1).gameObject.GetComponent<UILabel>().color = Color.yellow;
		}
		if (row > 9 ) {
			if (rank == "1") {
				arenaUserList.transform.Find ("Item" + row).Find ("arrow").gameObject.SetActive (false);
			} else {
				arenaUserList.transform.Find ("Item" + row).Find ("arrow").gameObject.SetActive (true);
			}
		}
		if (row < 5 ) {
			if (rank == "10") {
				arenaUserList.transform.Find ("Item" + row).Find ("arrow").gameObject.SetActive (false);
			} else {
				arenaUserList.transform.Find ("Item" + row).Find ("arrow").gameObject.SetActive (true);
			}
		}

	}

	/// <summary>
	/// Shows the user name at once. The rank is appended when GetArenaUpdate returns. The coroutine
	/// is started by name.
	/// </summary>
	private void enterArena() {
		UnityEngine.Debug.Log ("enterArena");
		arenaHeader.GetComponent<UILabel>().text=AppManager.user_name;
		StartCoroutine ("GetArenaUpdate");
	}

	/// <summary>
	/// Shows or hides the briefing for one mission and lights its page indicator. For a real part,
	/// it also moves the selection marker, shows Next and the saved high score. For part -1, it
	/// only hides Next. It then looks up the mission's energy cost and redraws the bars with it.
	/// </summary>
	private void setMission(int level,int part, bool value) {
		UnityEngine.Debug.Log ("setMission:" + level + "..." + part);
		if (part >= 0) {
			missionBriefing.transform.Find ("Level" + level + "Part" + part).gameObject.SetActive (value);
			levelSelectNextButton.SetActive (true);
			setSelected (level, part);
			int hscore = PlayerPrefs.GetInt ("HScore_" + level + "_" + part);
			highScoreLabel.GetComponent<UILabel> ().text = "HighScore : " + hscore;
		} else {
			levelSelectNextButton.SetActive (false);
		}
		levelSelect.transform.Find ("BottomCenter").Find ("PageIndicator" + level).Find ("PageIndicatorOn").gameObject.SetActive (value);
		// The key is built the same way as the energyCosts entries: level 1 part 2 gives
		// "level1part2", cost 2.
		foreach (energyCostType costEntry in energyCosts) {
			if (costEntry.scene == "level"+level+"part"+part) {
				energyCost = costEntry.energyCost;
				setupEnergy ();
			}
		}

	}

	/// <summary>
	/// Maps an item index to its PlayerPrefs key. Any index other than 0 to 2 gives an empty
	/// string.
	/// </summary>
	private string getItemName(int item) {
		string itemName=string.Empty;
		switch (item) {
		case 0:
			itemName="WeaponUpgrade";
			break;
		case 1:
			itemName="ArmorUpgrade";
			break;
		case 2:
			itemName="HealthUpgrade";
			break;
		}

		return itemName;
	}

	/// <summary>
	/// Shows or hides an item's details panel. When shown, it loads the item's saved level, lights
	/// that many of the five level marks, and sets the upgrade button to the next level's caption
	/// and price. At 5 it shows the last caption, "Maxed out", no glow and a grey button.
	/// </summary>
	private void setItem(int item,bool value) {
		upgradeableItems.transform.Find ("Item" + item).gameObject.SetActive (value);
		if (value) {
			string dbKey=getItemName(item);
			upgradeValue = PlayerPrefs.GetInt (dbKey);
			UnityEngine.Debug.Log ("upgdareValue:" +upgradeValue+"..."+Time.time);
			for (int i = 0; i < upgradeValue; i++) {
				NGUITools.SetActive(upgradeableItems.transform.Find ("Item"+item).Find("UpgradeLevel").Find("level"+(i+1)).gameObject,true);
			}
			for (int i = upgradeValue; i < 5; i++) {
				NGUITools.SetActive(upgradeableItems.transform.Find ("Item"+item).Find("UpgradeLevel").Find("level"+(i+1)).gameObject,false);
			}
			if (upgradeValue < 5) {
				upgradeScreen.transform.Find("Center").Find ("UpgradeButton").Find ("Label").GetComponent<UILabel> ().text = upgradeLabel [item, upgradeValue];
				upgradeScreen.transform.Find("Center").Find ("UpgradeButton").Find ("price").GetComponent<UILabel> ().text = "" + upgradeCost [item,upgradeValue];
				upgradeScreen.transform.Find("Center").Find ("UpgradeButton").gameObject.SetActive (true);
				upgradeScreen.transform.Find("Center").Find ("UpgradeButton").Find ("p_upgrade_glow_01").gameObject.SetActive (true);
				upgradeScreen.transform.Find ("Center").Find ("UpgradeButton").GetComponent<UISprite>().color=Color.white; 
			}else {
				upgradeScreen.transform.Find("Center").Find ("UpgradeButton").gameObject.SetActive (true);
				upgradeScreen.transform.Find("Center").Find ("UpgradeButton").Find ("Label").GetComponent<UILabel> ().text = upgradeLabel [item, upgradeValue-1];
				upgradeScreen.transform.Find("Center").Find ("UpgradeButton").Find ("price").GetComponent<UILabel> ().text ="Maxed out";
				upgradeScreen.transform.Find("Center").Find ("UpgradeButton").Find ("p_upgrade_glow_01").gameObject.SetActive (false);
				upgradeScreen.transform.Find ("Center").Find ("UpgradeButton").GetComponent<UISprite>().color=Color.gray; 

			}
		}
	}

	/// <summary>
	/// Starts a mission once, while menuState is none. It records the level and part for the
	/// post-mission Action handling, shows the loading screen with that level's artwork, and starts
	/// three coroutines together: the prefab bundle, the scene bundle, which waits for the prefabs,
	/// and LoadScene, which waits for the scene bundle.
	/// </summary>
	private void loadMission(int level, int part) {
		if (menuState == MenuState.none) {
			needPrefabProgressFade=false;
			PlayerPrefs.SetInt("LastLoadedLevel",level);
			PlayerPrefs.SetInt("LastLoadedLevelPart",part);
			menuState=MenuState.loading;
			upgradeScreenSetActive(false);
			missionLoading.SetActive(true);
			NGUITools.SetActive(missionLoading.transform.Find("Levels").Find ("Level"+level).gameObject,true);
			// Each campaign level and part maps to one scene name; level 0 part 0 loads
			// "Level_00_Scene". A level and part pair with no branch starts no download, and
			// menuState stays at loading.
			if (level == 0 && part == 0) {
				StartCoroutine (LoadAsset("Prefabs",downloadPrefabsProgressBarLabel,string.Empty));
				StartCoroutine (LoadAsset("Level_00_Scene",downloadProgressBarLabel,"Prefabs"));
				StartCoroutine (LoadScene("Level_00_Scene"));
				UnityEngine.Debug.Log("Loading Scene00");
			}
			if (level == 0 && part == 1) {
				StartCoroutine (LoadAsset("Prefabs",downloadPrefabsProgressBarLabel,string.Empty));
				StartCoroutine (LoadAsset("Level_01_001_Scene",downloadProgressBarLabel,"Prefabs"));
				StartCoroutine (LoadScene("Level_01_001_Scene"));
				UnityEngine.Debug.Log("Loading Scene01_001");
			}
			if (level == 0 && part == 2) {
				StartCoroutine (LoadAsset("Prefabs",downloadPrefabsProgressBarLabel,string.Empty));
				StartCoroutine (LoadAsset("Level_01_002_Scene",downloadProgressBarLabel,"Prefabs"));
				StartCoroutine (LoadScene("Level_01_002_Scene"));
				UnityEngine.Debug.Log("Loading Scene01_002");
			}
			if (level == 0 && part == 3) {
				StartCoroutine (LoadAsset("Prefabs",downloadPrefabsProgressBarLabel,string.Empty));
				StartCoroutine (LoadAsset("Level_01_003_Scene",downloadProgressBarLabel,"Prefabs"));
				StartCoroutine (LoadScene("Level_01_003_Scene"));
				UnityEngine.Debug.Log("Loading Scene01_003");
			}
			if (level == 0 && part == 4) {
				StartCoroutine (LoadAsset("Prefabs",downloadPrefabsProgressBarLabel,string.Empty));
				StartCoroutine (LoadAsset("Level_01_004_Scene",downloadProgressBarLabel,"Prefabs"));
				StartCoroutine (LoadScene("Level_01_004_Scene"));
				UnityEngine.Debug.Log("Loading Scene01_004");
			}
			
			if (level == 1 && part == 0) {
				StartCoroutine (LoadAsset("Prefabs",downloadPrefabsProgressBarLabel,string.Empty));
				StartCoroutine (LoadAsset("Level_02_001_Scene",downloadProgressBarLabel,"Prefabs"));
				StartCoroutine (LoadScene("Level_02_001_Scene"));
				UnityEngine.Debug.Log("Loading Scene02_001");
			}
			if (level == 1 && part == 1) {
				StartCoroutine (LoadAsset("Prefabs",downloadPrefabsProgressBarLabel,string.Empty));
				StartCoroutine (LoadAsset("Level_02_002_Scene",downloadProgressBarLabel,"Prefabs"));
				StartCoroutine (LoadScene("Level_02_002_Scene"));
				UnityEngine.Debug.Log("Loading Scene02_002");
			}
			if (level == 1 && part == 2) {
				StartCoroutine (LoadAsset("Prefabs",downloadPrefabsProgressBarLabel,string.Empty));
				StartCoroutine (LoadAsset("Level_02_003_Scene",downloadProgressBarLabel,"Prefabs"));
				StartCoroutine (LoadScene("Level_02_003_Scene"));
				UnityEngine.Debug.Log("Loading Scene02_003");
			}
			
			
			if (level == 2 && part == 0) {
				StartCoroutine (LoadAsset("Prefabs",downloadPrefabsProgressBarLabel,string.Empty));
				StartCoroutine (LoadAsset("Level_03_001_Scene",downloadProgressBarLabel,"Prefabs"));
				StartCoroutine (LoadScene("Level_03_001_Scene"));
				UnityEngine.Debug.Log("Loading Scene03_001");
			}
			if (level == 2 && part == 1) {
				StartCoroutine (LoadAsset("Prefabs",downloadPrefabsProgressBarLabel,string.Empty));
				StartCoroutine (LoadAsset("Level_03_002_Scene",downloadProgressBarLabel,"Prefabs"));
				StartCoroutine (LoadScene("Level_03_002_Scene"));
				UnityEngine.Debug.Log("Loading Scene03_002");
			}
			if (level == 2 && part == 2) {
				StartCoroutine (LoadAsset("Prefabs",downloadPrefabsProgressBarLabel,string.Empty));
				StartCoroutine (LoadAsset("Level_03_003_Scene",downloadProgressBarLabel,"Prefabs"));
				StartCoroutine (LoadScene("Level_03_003_Scene"));
				UnityEngine.Debug.Log("Loading Scene03_003");
			}
			
			if (level == 3 && part == 0) {
				StartCoroutine (LoadAsset("Prefabs",downloadPrefabsProgressBarLabel,string.Empty));
				StartCoroutine (LoadAsset("Level_04_001_Scene",downloadProgressBarLabel,"Prefabs"));
				StartCoroutine (LoadScene("Level_04_001_Scene"));
				UnityEngine.Debug.Log("Loading Scene04_001");
			}
			if (level == 3 && part == 1) {
				StartCoroutine (LoadAsset("Prefabs",downloadPrefabsProgressBarLabel,string.Empty));
				StartCoroutine (LoadAsset("Level_04_002_Scene",downloadProgressBarLabel,"Prefabs"));
				StartCoroutine (LoadScene("Level_04_002_Scene"));
				UnityEngine.Debug.Log("Loading Scene04_002");
			}
			
			// Level 666 is the value the ArenaNext handler passes for the arena.
			if (level == 666 && part == 0) {
				StartCoroutine (LoadAsset("Prefabs",downloadPrefabsProgressBarLabel,string.Empty));
				StartCoroutine (LoadAsset("Arena_01_Scene",downloadProgressBarLabel,"Prefabs"));
				StartCoroutine (LoadScene("Arena_01_Scene"));
				UnityEngine.Debug.Log("Loading Arena_01_Scene");
			}
		}
	}
}
