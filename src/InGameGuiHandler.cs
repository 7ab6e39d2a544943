/*
 * Drives the in-game NGUI HUD and its menus from static state. init looks up the UI hierarchy once
 * and creates weapon icons for each player into the shared icons and labels lists, recording each
 * player's run of entries in a PlayerIconIdx. Pause, game over, mission, statistics and score
 * calls mostly queue Action entries through addAction rather than changing objects at once. Each
 * call to stepShowTimer moves every queued action one step and also eases the HP bar, score
 * counter, blood overlay, message, feeling icon and extra-weapon cooldown. Energy, credit,
 * completion and high scores persist through PlayerPrefs, and reset clears the static state so
 * init can build it again.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class InGameGuiHandler
{
	/// <summary>
	/// Found in init; its width and height are the UI-space size used for screenScale, screenSize
	/// and the stick-circle centre conversions.
	/// </summary>
	private static UIPanel uiPanel;

	/// <summary>
	/// Weapon icons of every registered player in one flat list; a player's icons occupy
	/// consecutive entries starting at that player's PlayerIconIdx.idx.
	/// </summary>
	public static List<GameObject> icons = new List<GameObject>();
	private static List<Weapon> playerWeapons = new List<Weapon>();
	/// <summary>
	/// Parallel to icons: entry i is the first child UILabel of icons[i], which setLabel writes
	/// bullet counts into.
	/// </summary>
	public static List<UILabel> labels = new List<UILabel>();
	/// <summary>
	/// One entry per player passed to init; init returns early for a player already listed, so
	/// icons are never created twice for the same player.
	/// </summary>
	private static List<PlayerIconIdx> playerIconIdxs = new List<PlayerIconIdx>();

	/// <summary>
	/// Parent of the selected weapon icon after ChangeIcons; Icon actions compare an icon's parent
	/// with it to choose vertical or horizontal sliding.
	/// </summary>
	private static GameObject rightBottomAnchor;
	/// <summary>
	/// Parent of the non-selected weapon icons after ChangeIcons.
	/// </summary>
	private static GameObject rightTopAnchor;

	private static Player player;
	public static UISprite hpBar;
	public static UISprite armorBar;

	private static Vector2 leftStickCircleCenter;
	private static Vector2 rightStickCircleCenter;
	/// <summary>
	/// Camera pixels per UI unit on each axis, set once in init.
	/// </summary>
	private static Vector2 screenScale;

	public static UISprite leftCircle;
	public static UISprite rightCircle;
	public static GameObject hpBarBG;
	public static GameObject pause;
	private static GameObject menuBG;

	/// <summary>
	/// Player slice that was current before the last findPlayerStatus; setupPlayer uses its idx for
	/// the old player's icon actions.
	/// </summary>
	private static PlayerIconIdx prevPlayerIconIdx;
	/// <summary>
	/// Player slice that most icon, label and action calls index through, so it has to be set
	/// before those calls.
	/// </summary>
	private static PlayerIconIdx currPlayerIconIdx;
	private static float delay;
	/// <summary>
	/// UIRoot pixel-size adjustment for the camera height at init time, exposed through
	/// GetPixelSizeAdjustment.
	/// </summary>
	private static float pixelSizeAdjustment;
	public static Camera nGUICamera;
	private static Texture gameScreenSave;
	private static GameObject footer;
	/// <summary>
	/// Set by an AdditionalRPG SHOW step and cleared by a HIDE step; while set, stepShowTimer
	/// refreshes its child sprite's cooldown fill.
	/// </summary>
	private static GameObject additionalWeapon;
	/// <summary>
	/// Guards the one-time UI lookups and layout offsets in init; reset sets it back to false.
	/// </summary>
	private static bool initialized = false;
	/// <summary>
	/// Pool of enemy indicator clones built in init and handed out by getEnemyIndicator.
	/// </summary>
	private static GameObject[] enemyIndicators = new GameObject[References.noEnemyIndicator];

	/// <summary>
	/// One queued animation step sequence: timer starts at 0, grows by speed after each
	/// stepShowTimer pass, and the action is removed when timer equals 90, so speed 1 lasts 90
	/// passes, speed 3 lasts 30 and speed 6 lasts 15.
	/// </summary>
	public class Action
	{
		public string item;
		public int timer = 0;
		public ActionType actionType;
		public int playerIdx;
		public int speed = 1;
	}

	/// <summary>
	/// Gives the sign of each step: SHOW moves by +speed and HIDE by -speed.
	/// </summary>
	public enum ActionType: int
	{
		HIDE = 0,
		SHOW = 1
	}

	/// <summary>
	/// NORMAL has no icon of its own; the other values each switch one head sprite.
	/// </summary>
	public enum FeelingType : int
	{
		NORMAL = 0,
		AGONY = 1,
		INTENT = 2,
		BLOODY = 3,
		
	}

	/// <summary>
	/// Current phase; the activate methods ignore repeated calls for a phase already set.
	/// </summary>
	public enum GameState : int
	{
		inGame = 0,
		pause = 1,
		gameOver = 2,
		missionComplete = 3,
		missionFailed = 4							
	}
	
	/// <summary>
	/// Last menu choice handled; OnPressMenu checks it so a repeated press of the same button does
	/// not run its branch twice.
	/// </summary>
	public enum MenuState : int
	{
		none = 0,
		pause = 1,
		statistics = 2,
		restart = 3,
		score = 4,
		sceneExit = 5
	}

	/// <summary>
	/// Seconds left before the current feeling reverts to NORMAL; stepShowTimer counts it down.
	/// </summary>
	private static float feelingIconTimer = 0F;
	private static FeelingType feeling = FeelingType.NORMAL;

	/// <summary>
	/// Destroys all instantiated icons and clears the shared lists, queued actions, player and
	/// blood textures so the next init redoes its one-time setup.
	/// </summary>
	public static void reset()
	{
		foreach (GameObject icon in icons) 
		{
			// Each icon and its children are made active before Tools.DestroyThis and
			// Object.Destroy run on them.
			if (icon!=null) {
				NGUITools.SetActive(icon, true);
				Tools.SetActive(icon.transform, true);
				Tools.DestroyThis(icon.transform);
				UnityEngine.Object.Destroy(icon);
			}
		}
		icons.Clear ();
		labels.Clear ();
		playerWeapons.Clear ();
		playerIconIdxs.Clear ();
		actionList.Clear ();
		initialized = false;
		nextGameState = GameState.inGame;
		menuState = MenuState.none;
		controlsActivated = true;
		player = null;

		bloodTopRight=null;
		bloodTopLeft=null;
		bloodBottomRight=null;
		bloodBottomLeft=null;
		blood = 0f;
		medal_index = 0;
		
		// Only the references are dropped here; init fills the pool again with new clones.
		for (int i = 0; i < enemyIndicators.Length; i++) {
			enemyIndicators[i]=null;
		}
	}

	/// <summary>
	/// Turns the new icon on first, then, only when the value changed, turns the old one off, so
	/// passing the same value twice leaves its icon on; AGONY to BLOODY shows the bloody head and
	/// hides the agony head, and BLOODY to NORMAL only hides the bloody head.
	/// </summary>
	private static void setFeelingIcon(FeelingType value, FeelingType oldValue)
	{
		// turn on the icon
		switch(value)
		{
		case FeelingType.AGONY:
			NGUITools.SetActive(feelingIconAgony, true);
			break;
		case FeelingType.INTENT:
			NGUITools.SetActive(feelingIconIntent, true);
			break;
		case FeelingType.BLOODY:
			NGUITools.SetActive(feelingIconBloody, true);
			break;
		}

		if (value == oldValue) return;

		// turn off the old icon
		switch(oldValue)
		{
		case FeelingType.AGONY:
			NGUITools.SetActive(feelingIconAgony, false);
			break;
		case FeelingType.INTENT:
			NGUITools.SetActive(feelingIconIntent, false);
			break;
		case FeelingType.BLOODY:
			NGUITools.SetActive(feelingIconBloody, false);
			break;
		}
	}

	/// <summary>
	/// An INTENT feeling is not replaced by AGONY; any other accepted call swaps the icon and
	/// restarts the 2-second countdown after which stepShowTimer calls setFeeling(NORMAL).
	/// </summary>
	public static void setFeeling(FeelingType value)
	{
		if (feeling == FeelingType.INTENT && value == FeelingType.AGONY) return;

		setFeelingIcon (value, feeling);

		feeling = value;
		feelingIconTimer = 2.0F;
	}

	/// <summary>
	/// Registers a player's icons and, on the first call after reset, finds and lays out the whole
	/// GUI; setWorldProperty must already have been called because the head sprite comes from
	/// worldProperty.headType.
	/// </summary>
	public static void init(Player inputPlayer, Vector2 cameraScreenSize)
	{
		Debug.Log("InGameGuiHandler.init("+inputPlayer.name+")");
		Weapon[] tempWeapons = inputPlayer.getWeapons();	
		// Cleared first, so a repeated init for an already registered player returns with no
		// current slice.
		currPlayerIconIdx = null;
		foreach (PlayerIconIdx idx in playerIconIdxs) {
			if (idx.player == inputPlayer)
			{
				return;			
			}
		}
		
		// Always reached with a null value, because a match above has already returned.
		if (currPlayerIconIdx == null)
		{
			PlayerIconIdx newIconIdx = new PlayerIconIdx();
			newIconIdx.player = inputPlayer;
			// The slice starts where icons ends: a first player with 3 weapons gets idx 0 and, if
			// its icons were created, the next player gets idx 3; count is recorded even when no
			// icons are made.
			newIconIdx.idx = icons.Count;
			newIconIdx.count = tempWeapons.Length;
			playerIconIdxs.Add(newIconIdx);
			currPlayerIconIdx = newIconIdx;		
		}		

		// Icons are created only for players whose controllers include "Icon1".
		if(inputPlayer.getControllers().Contains("Icon1"))
		{
			for (int i=0; i<tempWeapons.Length; i++)
			{
				GameObject icon = (GameObject) GameObject.Instantiate(tempWeapons[i].icon);
				icon.name = (tempWeapons[i].icon.gameObject.name + "_" + inputPlayer.gameObject.name);
				icons.Add(icon);
				// Each label is the first child of its icon and is raised one depth step so it
				// draws over the icon sprite.
				labels.Add(icons[currPlayerIconIdx.idx+i].transform.GetChild(0).GetComponent<UILabel>());
				labels[currPlayerIconIdx.idx+i].depth = labels[currPlayerIconIdx.idx+i].depth + 1;
				// setLabel indexes through currPlayerIconIdx, which is why the new slice is made
				// current before this loop.
				setLabel(i, tempWeapons[i].getBulletCount().ToString());
				playerWeapons.Add(tempWeapons[i]);
			}
		}
				
		// One-time setup: every lookup below follows fixed child names under "UI Root" and will
		// fail on a missing child.
		if (!initialized)
		{
			initialized = true;

			rightTopAnchor = GameObject.Find("UI Root").
				transform.Find("Panel").	//1
					transform.Find("RightTopAnchor").gameObject;

			rightBottomAnchor = GameObject.Find("UI Root").
				transform.Find("Panel").
					transform.Find("RightBottomAnchor").gameObject;

			pause = GameObject.Find("UI Root").
				transform.Find("Panel").	//1
					transform.Find("RightTopAnchor").		//2
						transform.Find("Pause").gameObject;	//3

			skipTutorial = GameObject.Find("UI Root").
				transform.Find("Panel").	//1
					transform.Find("RightTopAnchor").		//2
						transform.Find("SkipTutorial").gameObject;	//3

			showedScoreLabel = GameObject.Find("UI Root").
				transform.Find("Panel").	//1
					transform.Find("RightTopAnchor").		//2
						transform.Find("Score").gameObject.GetComponent<UILabel>(); //3

			menuBG = GameObject.Find("UI Root").
				transform.Find("Panel").	//1
					transform.Find("MenuBG").gameObject;

			header = GameObject.Find("UI Root").
				transform.Find("Header_ingame").gameObject;

			hpBarBG = GameObject.Find("UI Root").
				transform.Find("Panel").
					transform.Find("LeftTopAnchor"). 
						transform.Find("HpBarBG").gameObject;
			hpBar = hpBarBG.transform.Find("HpBar").gameObject.GetComponent<UISprite>();					
			armorBar = hpBarBG.transform.Find("ArmourBar").gameObject.GetComponent<UISprite>();	
			
			// Only the head named by the world's headType is activated, and the three feeling
			// sprites are taken from inside it.
			GameObject head = hpBarBG.transform.Find(worldProperty.headType).gameObject;
			head.SetActive(true);
			feelingIconAgony = head.transform.Find("head_03").gameObject;
			feelingIconIntent = head.transform.Find("head_04").gameObject;
			feelingIconBloody = head.transform.Find("head_02").gameObject;

			objective=	GameObject.Find("UI Root").
				transform.Find("Panel").	//1
					transform.Find("LeftTopAnchor").	//2
						transform.Find("Objectives").gameObject;		//3

			uiPanel= GameObject.Find("UI Root").
				transform.Find("Panel").GetComponent<UIPanel>();

			leftCircle= GameObject.Find("UI Root").
				transform.Find("Panel").
					transform.Find("LeftBottomAnchor"). 
						transform.Find("Circle").GetComponent<UISprite>();		

			rightCircle= GameObject.Find("UI Root").
				transform.Find("Panel").
					transform.Find("RightBottomAnchor"). 
						transform.Find("Circle").GetComponent<UISprite>();	

			additionalRPG= GameObject.Find("UI Root").
				transform.Find("Panel").
					transform.Find("LeftBottomAnchor"). 
						transform.Find("AdditionalRPG").GetComponent<UISprite>();	

			// Example: a 1920×1080 camera over a 960×540 panel gives a scale of 2 on both axes.
			screenScale.x = cameraScreenSize.x/uiPanel.width;
			screenScale.y = cameraScreenSize.y/uiPanel.height;

			screenSize.x = uiPanel.width;
			screenSize.y = uiPanel.height;

			pixelSizeAdjustment = GameObject.Find("UI Root").GetComponent<UIRoot>().GetPixelSizeAdjustment((int)cameraScreenSize.y);

			Debug.Log("uiPanel:"+uiPanel.width+","+uiPanel.height);

			nGUICamera = GameObject.Find("UI Root").transform.Find("Camera").camera;

			// References.noEnemyIndicator clones of a template are added under EnemyIndicators and
			// left inactive until handed out.
			GameObject refInd = uiPanel.transform.Find("EnemyIndicator_prefab").gameObject;
			for (int i = 0; i < enemyIndicators.Length; i++) {
				enemyIndicators[i] = NGUITools.AddChild( uiPanel.transform.Find("EnemyIndicators").gameObject, refInd);
				enemyIndicators[i].SetActive(false);
			}
			
			pauseMenu = GameObject.Find("UI Root").
				transform.Find("PauseMenu").gameObject;
			gameOverMenu = GameObject.Find("UI Root").
				transform.Find("GameOverMenu").gameObject;
			missionCompleteMenu = GameObject.Find("UI Root").
				transform.Find("MissionCompleteMenu").gameObject;
			missionFailedMenu = GameObject.Find("UI Root").
				transform.Find("MissionFailedMenu").gameObject;
			scoreMenu = GameObject.Find("UI Root").
				transform.Find("ScoreMenu").gameObject;
			energyBars = header.transform.Find("Top").Find("Background").Find("EnergyBars").gameObject;
			creditLabel = header.transform.Find("Top").Find("Background").Find("Credit").gameObject.GetComponent<UILabel>();
			
			footer = GameObject.Find("UI Root").transform.Find("Footer").gameObject;
			returnButton = pauseMenu.transform.Find("Center").transform.Find("Return").gameObject;
			restartButton = pauseMenu.transform.Find("Center").transform.Find("Restart").gameObject;
			restartGOButton = gameOverMenu.transform.Find("Center").transform.Find("Restart").gameObject;
			exitButton = pauseMenu.transform.Find("Center").transform.Find("Exit").gameObject;
			tryAgainButton = gameOverMenu.transform.Find("Center").transform.Find("TryAgain").gameObject;
			restartGOButton = gameOverMenu.transform.Find("Center").transform.Find("Restart").gameObject;
			exitGOButton = gameOverMenu.transform.Find("Center").transform.Find("Exit").gameObject;
				
			missionComplete = missionCompleteMenu.transform.Find("Center").transform.Find("MissionComplete").gameObject;
			missionFailed = missionFailedMenu.transform.Find("Center").transform.Find("MissionFailed").gameObject;
			fullScreenMCButton = missionCompleteMenu.transform.Find("Center").transform.Find("FullScreenMCButton").gameObject;
			fullScreenMFButton = missionFailedMenu.transform.Find("Center").transform.Find("FullScreenMFButton").gameObject;
				
			timeProgress = scoreMenu.transform.Find("Center").transform.Find("TimeProgress").gameObject;

			// The arena objects exist only in some scenes, so each use of them below is
			// null-checked.
			arenaFinish = GameObject.Find("ArenaFinish");
			arenaScoreMenu = GameObject.Find("ArenaScoreMenu");

			if (arenaFinish != null) {
				arenaFinishButton = arenaFinish.transform.Find("Center").transform.Find("ArenaButton").gameObject;
			}
			if (arenaScoreMenu != null) {
				arenaScoreButton = arenaScoreMenu.transform.Find("Center").transform.Find("ArenaScoreButton").gameObject;
			}
			
			if (arenaFinish != null) {
				arenaFinish.SetActive (false);
			}
			if (arenaScoreMenu != null) {
				arenaScoreMenu.SetActive (false);
			}
			
			goldMedal=	scoreMenu.transform.Find("Center").transform.Find("GoldMedal").gameObject;
			silverMedal=	scoreMenu.transform.Find("Center").transform.Find("SilverMedal").gameObject;
			bronzeMedal=	scoreMenu.transform.Find("Center").transform.Find("BronzeMedal").gameObject;
			scoreButton=	scoreMenu.transform.Find("Center").transform.Find("ScoreButton").gameObject;

			bloodTopRight = GameObject.Find("UI Root").
				transform.Find("Panel").
					Find("Blood").
						Find("BloodTopRight").GetComponent<UITexture>();
			bloodTopLeft = GameObject.Find("UI Root").
				transform.Find("Panel").
					Find("Blood").
						Find("BloodTopLeft").GetComponent<UITexture>();
			bloodBottomRight = GameObject.Find("UI Root").
				transform.Find("Panel").
					Find("Blood").
						Find("BloodBottomRight").GetComponent<UITexture>();
			bloodBottomLeft = GameObject.Find("UI Root").
				transform.Find("Panel").
					Find("Blood").
						Find("BloodBottomLeft").GetComponent<UITexture>();

			bloodTopLeft.enabled = false;
			bloodTopRight.enabled = false;
			bloodBottomLeft.enabled = false;
			bloodBottomRight.enabled = false;

			// Energy and credit labels start from the stored PlayerPrefs values, which are 0 when
			// the keys were never set.
			int energy = PlayerPrefs.GetInt("Energy");
			setupEnergy(energy);

			int credit = PlayerPrefs.GetInt("Credit");
			setupCredit(credit);

			// Shifted down 2.7 units; the ScoreButton action at speed 1 lifts it 0.03 per step for
			// 90 steps, 2.7 in total, back into place.
			scoreButton.transform.position= new Vector3(scoreButton.transform.position.x,
			                                            scoreButton.transform.position.y - 2.7f,
			                                            scoreButton.transform.position.z);
			if (arenaScoreButton != null) {
				arenaScoreButton.transform.position = new Vector3(arenaScoreButton.transform.position.x,
				                                                  arenaScoreButton.transform.position.y - 2.7f,
				                                                  arenaScoreButton.transform.position.z);
			}
			
			missionComplete.GetComponent<UISprite>().alpha = 0.0F;
			missionFailed.GetComponent<UISprite>().alpha = 0.0F;
			
			timeProgress.GetComponent<UISprite>().fillAmount = 0.0F;
			
			// Both stick circles and the extra-weapon button start rotated off screen by 120
			// degrees; LeftJoy, RightJoy and AdditionalRPG SHOW actions turn them back by
			// 1.3×speed degrees per step.
			leftCircle.transform.RotateAround( 
				new Vector3(leftCircle.transform.position.x, 
				            leftCircle.transform.position.y, 
				            leftCircle.transform.position.z),
				new Vector3(0.0F,0.0F,0.9F),
				120);		
						
			rightCircle.transform.RotateAround(
				new Vector3(rightCircle.transform.position.x,
				            rightCircle.transform.position.y,
				            rightCircle.transform.position.z),
				new Vector3(0.0F,0.0F,0.9F),
				-120);		
						
			additionalRPG.transform.RotateAround(
				new Vector3(additionalRPG.transform.position.x,
				            additionalRPG.transform.position.y,
				            additionalRPG.transform.position.z),
				new Vector3(0.0F,0.0F,0.9F),
				120);

			// Starts 1.3 units to the left; an HpBar SHOW action moves it right by 0.015×speed per
			// step.
			hpBarBG.transform.position= new Vector3(hpBarBG.transform.position.x - 1.3F,
			                                        hpBarBG.transform.position.y,
			                                        (hpBarBG.transform.position.z));		
						
			// Starts 1.3 units up; a Pause SHOW action moves it down by 0.015×speed per step.
			pause.transform.position= new Vector3(pause.transform.position.x,
			                                      pause.transform.position.y + 1.3F,
			                                      pause.transform.position.z);				
						
			// Fully dimmed at start; the MenuBG HIDE queued at the end of this block takes 0.03
			// off per step for 30 steps, reaching 0.
			menuBG.GetComponent<UISprite>().alpha = 0.9F;

			// The pause buttons are moved 2.7 units apart and the menu left inactive; a
			// PauseMenuButtons SHOW at speed 6 moves them 0.18 per step for 15 steps, 2.7 in
			// total, back together.
			pauseMenu.SetActive(true);	
			returnButton.transform.position= new Vector3(returnButton.transform.position.x - 2.7F,
			                                      returnButton.transform.position.y,
			                                      returnButton.transform.position.z);				
			restartButton.transform.position= new Vector3(restartButton.transform.position.x - 2.7F,
			                                      restartButton.transform.position.y,
			                                      restartButton.transform.position.z);				
			exitButton.transform.position= new Vector3(exitButton.transform.position.x + 2.7F,
			                                      exitButton.transform.position.y,
			                                      exitButton.transform.position.z);				
						
			pauseMenu.SetActive(false);	
			
			// Same layout offset for the game over buttons; GameOverMenuButtons SHOW at speed 3
			// moves them 0.09 per step for 30 steps, again 2.7.
			gameOverMenu.SetActive(true);	
			tryAgainButton.transform.position= new Vector3(tryAgainButton.transform.position.x - 2.7F,
			                                      tryAgainButton.transform.position.y,
			                                      tryAgainButton.transform.position.z);				
			restartGOButton.transform.position= new Vector3(restartGOButton.transform.position.x - 2.7F,
			                                      restartGOButton.transform.position.y,
			                                      restartGOButton.transform.position.z);				
			exitGOButton.transform.position= new Vector3(exitGOButton.transform.position.x + 2.7F,
			                                      exitGOButton.transform.position.y,
			                                      exitGOButton.transform.position.z);				
			
			gameOverMenu.SetActive(false);			
						
			// Button Events
			UIEventListener.Get (GameObject.Find("UI Root").
				transform.Find("Panel").
					transform.Find("RightTopAnchor").
						transform.Find("Pause").gameObject).onClick += OnPressPause;
			// All menu buttons share OnPressMenu, which picks the branch from the pressed object's
			// name.
			UIEventListener.Get (returnButton).onClick += OnPressMenu;	
			UIEventListener.Get (restartButton).onClick += OnPressMenu;	
			UIEventListener.Get (restartGOButton).onClick += OnPressMenu;	
			UIEventListener.Get (tryAgainButton).onClick += OnPressMenu;	
			UIEventListener.Get (fullScreenMCButton).onClick += OnPressMenu;	
			UIEventListener.Get (fullScreenMFButton).onClick += OnPressMenu;	
			UIEventListener.Get (scoreButton).onClick += OnPressMenu;	
			UIEventListener.Get (exitButton).onClick += OnPressMenu;	
			UIEventListener.Get (exitGOButton).onClick += OnPressMenu;
			UIEventListener.Get (additionalRPG.gameObject).onClick += OnPressAdditionalIcon;
			UIEventListener.Get (skipTutorial).onClick += OnPressMenu;

			if (arenaFinishButton != null) {
				UIEventListener.Get (arenaFinishButton).onClick += OnPressMenu;	
			}
			if (arenaScoreButton != null) {
				UIEventListener.Get (arenaScoreButton).onClick += OnPressMenu;	
			}
			
			gameState = GameState.inGame;
			player = inputPlayer;
			hp = player.getHP();
						
			// Queued with the slice just created, so the background fades out on the following
			// stepShowTimer calls.
			addAction("MenuBG", ActionType.HIDE, currPlayerIconIdx.idx, 3);
		}
		
					
		// Reset to -1 so ChangeIcons(0) is not skipped by its same-index check.
		prevWeaponIdx = -1;
		if(tempWeapons.Length > 0)
		{
			ChangeIcons(0);		
		}
	
		
		// Icons are nudged off their places, the first down 0.9 and the rest right 0.9, and Icon
		// SHOW actions at speed 3 slide them 0.9 back; click handlers exist only for the first
		// three weapons.
		if(inputPlayer.getControllers().Contains("Icon1"))
		for (int i=0; i<tempWeapons.Length; i++)
		{
			Debug.Log("player icon igazitas:"+inputPlayer.gameObject.name+"_"+i);
			GameObject icon = icons[currPlayerIconIdx.idx+i];

			if (i == 0)
			{
				icon.transform.position= new Vector3(icon.transform.position.x,
				                                     icon.transform.position.y -0.9F,
				                                     icon.transform.position.z);				
			}
			else
			{
				icon.transform.position= new Vector3(icon.transform.position.x + 0.9F,
				                                     icon.transform.position.y,
				                                     icon.transform.position.z);		
			}
			
			if (i == 0)
			{
				UIEventListener.Get (icon).onClick += OnPressIcon1;
			}
			if (i == 1)
			{
				UIEventListener.Get (icon).onClick += OnPressIcon2;
			}
			if (i == 2)
			{
				UIEventListener.Get (icon).onClick += OnPressIcon3;
			}
		}			
	}

	/// <summary>
	/// Cleared by controlInactivate and set by controlActivate and reset.
	/// </summary>
	private static bool controlsActivated =true;
	/// <summary>
	/// gameState is the phase the activate methods and getGameState use; nextGameState only tracks
	/// the pause toggle between OnPressPause and the Return button.
	/// </summary>
	private static GameState gameState; 
	private static GameState nextGameState;
	private static MenuState menuState;

	private static float showTimer = 0.0F;

	private static GameObject missionComplete;
	private static GameObject missionFailed;
	private static GameObject pauseMenu; 
	private static GameObject gameOverMenu;           
	private static GameObject missionCompleteMenu;
	private static GameObject missionFailedMenu;
	private static GameObject scoreMenu;
	private static GameObject scoreHeader;
	private static GameObject statisticsMenu;
	private static GameObject returnButton;
	private static GameObject statisticsButton;
	private static GameObject tryAgainButton;
	private static GameObject restartButton;
	private static GameObject restartGOButton;
	private static GameObject statisticsMenuButton;
	private static GameObject exitButton;
	private static GameObject exitGOButton;
	private static GameObject fullScreenMCButton;
	private static GameObject fullScreenMFButton;
	
	private static GameObject timeProgress;
	public static GameObject objective;
	
	private static GameObject goldMedal;
	private static GameObject silverMedal;
	private static GameObject bronzeMedal;
	private static GameObject goldDynamite;
	private static GameObject silverDynamite;
	private static GameObject bronzeDynamite;
	private static GameObject scoreButton;     

	private static GameObject arenaScoreButton;

	private static GameObject feelingIconAgony;
	private static GameObject feelingIconBloody;
	private static GameObject feelingIconIntent;
	private static GameObject energyBars;

	private static GameObject arenaFinish;
	private static GameObject arenaScoreMenu;
	private static GameObject arenaFinishButton;

	public static GameObject skipTutorial;


	private static GameObject header;
	private static UISprite additionalRPG;
	private static UILabel creditLabel;
	private static UITexture bloodTopRight;
	private static UITexture bloodTopLeft;
	private static UITexture bloodBottomRight;
	private static UITexture bloodBottomLeft;
	
	private static int[] iconOrders = {1,0,1};
	
	private static float iconDistance = 80.0F;
	private static float startPosition = -100.0F;
	
	/// <summary>
	/// Target fill values; stepShowTimer eases hpBar toward hp and copies armor straight to
	/// armorBar.
	/// </summary>
	private static float hp = 0.0F;
	private static float armor = 0.0F;
		
	/// <summary>
	/// Looks the anchor up by name on every call and returns its position relative to the panel.
	/// </summary>
	public static Vector2 getLeftAncher()
	{
		GameObject leftBottomAnchor= GameObject.Find("UI Root").
										transform.Find("Panel").	//1
											transform.Find("LeftBottomAnchor").gameObject;	//2
											
		return leftBottomAnchor.transform.localPosition;
	}
	
	private static WorldProperty worldProperty;
	
	/// <summary>
	/// Needed before init and before any call reading the world type, medal credits, credit
	/// divider, first-win bonus or scene name.
	/// </summary>
	public static void setWorldProperty(WorldProperty worldProperty)
	{
		InGameGuiHandler.worldProperty = worldProperty;
	}
	
	public static WorldProperty.WorldType getWorldType()
	{
		return worldProperty.worldType; 
	}

	/// <summary>
	/// Index of the selected weapon within the current player's slice, or -1 when none has been
	/// placed yet.
	/// </summary>
	private static int prevWeaponIdx = -1;
	private static Vector2 screenSize;
	
	/// <summary>
	/// While true, OnPressPause ignores presses.
	/// </summary>
	public static bool pauseBlocked = false;

	/// <summary>
	/// prev always takes the old current slice; current changes only when a matching player is
	/// found, otherwise it stays as it was.
	/// </summary>
	public static void findPlayerStatus(Player currPlayer) {
		prevPlayerIconIdx = currPlayerIconIdx;
		foreach (PlayerIconIdx idx in playerIconIdxs) {
			if (idx.player == currPlayer)
			{
				currPlayerIconIdx = idx;
			}
		}
	}

	public static float GetPixelSizeAdjustment ()
	{
		return pixelSizeAdjustment;
	}

	/// <summary>
	/// Rewrites every weapon label of the current player; setLabel interprets the indices relative
	/// to currPlayerIconIdx.
	/// </summary>
	public static void refreshBulletLabes()
	{
		Weapon[] tempWeapons = player.getWeapons();	
		for (int i=0; i<tempWeapons.Length; i++)
		{
			setLabel(i, tempWeapons[i].getBulletCount().ToString());
		}
	}

	/// <summary>
	/// findPlayerStatus runs first so setupPlayer can use both the new slice and the previous one.
	/// </summary>
	public static void showPlayerControlls(Player currPlayer) {
		findPlayerStatus (currPlayer);
		setupPlayer (currPlayer, ActionType.SHOW, ActionType.HIDE);
		if (currPlayerIconIdx != null) {
			refreshBulletLabes ();
		}
	}

	/// <summary>
	/// With the same player still current, setupPlayer queues a HIDE for every one of that player's
	/// controllers.
	/// </summary>
	public static void hidePlayerControlls(Player currPlayer) {
		setupPlayer (currPlayer, ActionType.HIDE, ActionType.SHOW);
	}

	public static void hideObjective()
	{
		objective.SetActive(false);
	}

	public static void showObjective()
	{
		objective.SetActive(true);
	}

	/// <summary>
	/// Enables multi-line text and NGUI markup before setting the text, so the text can carry its
	/// own formatting codes.
	/// </summary>
	public static void refreshObjective(string text)
	{
		UILabel label = objective.GetComponent<UILabel>();
		label.multiLine = true;
		label.supportEncoding = true;
		label.text = text;
	}

	public static void setCurrentPlayer(Player player) {
		InGameGuiHandler.player = player;
	}
	
	/// <summary>
	/// Queues show or hide actions for on-screen controls when the current player changes; activate
	/// actions use the current slice and deactivate actions the previous one, so findPlayerStatus
	/// must already have run.
	/// </summary>
	private static void setupPlayer(Player currPlayer, ActionType activateActionType, ActionType deactivateActionType)
	{
		Player oldPlayer = player;
		player = currPlayer;
		prevWeaponIdx = -1;
		List<string> activeControllers = null, inactiveControllers = null;
		// With no earlier player, or the same one, every controller of that player gets the
		// activate action and nothing is deactivated.
		if (oldPlayer==null || oldPlayer == player) {
			//set all controller for the first time
			activeControllers = currPlayer.getControllers();
			inactiveControllers = null;
		} else {
			// Non-icon controls the new player also uses are dropped, so they stay put; icons are
			// always kept because each player has their own. Example: old {HpBar, Icon1} and new
			// {HpBar, Icon1, RightJoy} give inactive {Icon1} and active {Icon1, RightJoy}.
			inactiveControllers = new List<string>(oldPlayer.getControllers());
			foreach (string s in currPlayer.getControllers()) {
				//Keep only the icons in the inactive controllers from the older one
				if (!s.StartsWith("Icon")) {
					inactiveControllers.Remove(s);
				}
			}
			activeControllers = new List<string>(currPlayer.getControllers());
			//Keep only the icons in the active controlls from the new one
			foreach (string s in oldPlayer.getControllers()) {
				if (!s.StartsWith("Icon")) {
					activeControllers.Remove(s);
				}
			}
		}
		if (activeControllers != null) {
			foreach (string s in activeControllers) {
				addAction(s, activateActionType, currPlayerIconIdx.idx, 3);
			}
		}
		if (null != inactiveControllers) {
			foreach (string s in inactiveControllers) {
				addAction(s, deactivateActionType, prevPlayerIconIdx.idx, 3);
			}
		}
	}

	public static GameState getGameState()
	{
		return gameState;
	}	
		
	/// <summary>
	/// Converts the anchor's panel-local position (origin at the panel centre, y up) to screen
	/// pixels from the top-left (y down). Example: panel 960×640, camera 1920×1280, anchor at
	/// (-400, -250) gives (160, 1140); both centres are refreshed on each call.
	/// </summary>
	public  static Vector2 getLeftStickCircleCenter(Vector2 cameraScreenSize)
	{
		GameObject leftBottomAnchor= GameObject.Find("UI Root").
										transform.Find("Panel").	//1
											transform.Find("LeftBottomAnchor").gameObject;	//2
											
		GameObject rightBottomAnchor= GameObject.Find("UI Root").
										transform.Find("Panel").	//1
											transform.Find("RightBottomAnchor").gameObject;	//2
		
		leftStickCircleCenter.x = (uiPanel.width/2F + leftBottomAnchor.transform.localPosition.x)/(uiPanel.width/cameraScreenSize.x);		
		leftStickCircleCenter.y = (uiPanel.height/2F - leftBottomAnchor.transform.localPosition.y)/(uiPanel.height/cameraScreenSize.y);		
		rightStickCircleCenter.x = (uiPanel.width/2F + rightBottomAnchor.transform.localPosition.x)/(uiPanel.width/cameraScreenSize.x);		
		rightStickCircleCenter.y = (uiPanel.height/2F - rightBottomAnchor.transform.localPosition.y)/(uiPanel.height/cameraScreenSize.y);
						
		return leftStickCircleCenter;
	}
	
	/// <summary>
	/// Same computation as getLeftStickCircleCenter, returning the right-hand centre.
	/// </summary>
	public  static Vector2 getRightStickCircleCenter(Vector2 cameraScreenSize)
	{	
		GameObject leftBottomAnchor= GameObject.Find("UI Root").
										transform.Find("Panel").	//1
											transform.Find("LeftBottomAnchor").gameObject;	//2
											
		GameObject rightBottomAnchor= GameObject.Find("UI Root").
										transform.Find("Panel").	//1
											transform.Find("RightBottomAnchor").gameObject;	//2
		
		leftStickCircleCenter.x = (uiPanel.width/2F + leftBottomAnchor.transform.localPosition.x)/(uiPanel.width/cameraScreenSize.x);		
		leftStickCircleCenter.y = (uiPanel.height/2F - leftBottomAnchor.transform.localPosition.y)/(uiPanel.height/cameraScreenSize.y);		
		rightStickCircleCenter.x = (uiPanel.width/2F + rightBottomAnchor.transform.localPosition.x)/(uiPanel.width/cameraScreenSize.x);		
		rightStickCircleCenter.y = (uiPanel.height/2F - rightBottomAnchor.transform.localPosition.y)/(uiPanel.height/cameraScreenSize.y);

		
		return rightStickCircleCenter;
	}
	
	public  static Vector2 getScreenScale()
	{
		return screenScale;
	}
	
	public static Vector2 getScreenSize()
	{
		return screenSize;
	}
	
	/// <summary>
	/// Blood grows only when the value drops, by hit/100 capped at 1; a drop with hit 30 adds 0.3
	/// to the overlay strength.
	/// </summary>
	public static void setHPBar(float percentage, float hit=0)
	{
		if(percentage<hp){
			blood+=hit/100.0f;
			if(blood>1.0f)blood=1.0f;
		}
		hp = percentage;	
	}
	
	public static void setArmorBar(float percentage)
	{
		armor = percentage;
	}
	
	
	/// <summary>
	/// The icon handlers act on whichever player is current at click time.
	/// </summary>
	public static void OnPressAdditionalIcon(GameObject button)
	{
		player.shotAdditionalWeapon();
	}
	
	public static void OnPressIcon1(GameObject button)
	{
		player.setCurrentWeapon(0);
	}
	
	public static void OnPressIcon2(GameObject button)
	{
		player.setCurrentWeapon(1);
	}
	
	public static void OnPressIcon3(GameObject button)
	{
		player.setCurrentWeapon(2);
	}
	
	/// <summary>
	/// Runs only when not already paused and not blocked; the selected weapon index is saved for
	/// Return to restore, the pause screen is built, the background fades in and the controls slide
	/// out.
	/// </summary>
	public static void OnPressPause(GameObject button)
	{
		if (nextGameState != GameState.pause && !pauseBlocked)
		{			
			nextGameState = GameState.pause;
			menuState = MenuState.pause;
			lastPrevWeaponIdx = prevWeaponIdx;
			pauseActivate();
			addAction("MenuBG", ActionType.SHOW, currPlayerIconIdx.idx, 3);						
			controlInactivate();
		}
	}

	/// <summary>
	/// Shows the footer message at full alpha; stepShowTimer lowers it by 0.01 per call and hides
	/// it once below 0, about 100 calls later.
	/// </summary>
	private static void setMessage(string text)
	{
		message = footer.transform.Find("Message").gameObject;
		message.GetComponent<UILabel>().text = text;
		message.GetComponent<UILabel>().alpha = 1.0f;
		NGUITools.SetActive(message, true);
	}

	/// <summary>
	/// Seconds since a fixed local reference time, rounded to whole seconds; used only for energy
	/// refill timing.
	/// </summary>
	private static int getCurrTimeStamp()
	{
		DateTime TimeStart = new DateTime(2015, 1, 1, 0, 0, 0, 0).ToLocalTime();
		TimeSpan  Span = (System.DateTime.Now) - TimeStart;
		return (int)Math.Round(Span.TotalSeconds);
	}

	private static void setupCredit(int credit)
	{
		creditLabel.text = credit.ToString();
	}

	/// <summary>
	/// Shows bars Bar0 up to Bar(energy-1) and hides the rest of the ten; energy 4 shows Bar0–Bar3
	/// and hides Bar4–Bar9.
	/// </summary>
	private static void setupEnergy(int energy)
	{
		for (int i = 0; i < energy; i++) 
		{
			NGUITools.SetActive(energyBars.transform.Find("Bar"+i).gameObject, true);
			energyBars.transform.Find("Bar"+i).gameObject.GetComponent<UISprite>().alpha = 1.0f;
			energyBars.transform.Find("Bar"+i).gameObject.GetComponent<UISprite>().enabled = true;
		}
		for (int i = energy; i < 10; i++) 
		{
			NGUITools.SetActive(energyBars.transform.Find("Bar"+i).gameObject, false);
		}
	}

	/// <summary>
	/// Fails without changing anything when energy is short; otherwise deducts and stamps
	/// EnergyFillTime with now, so the refill cycle in energyUpdate restarts from this moment.
	/// </summary>
	private static bool EnergyDec(int value)
	{
		int energy = PlayerPrefs.GetInt("Energy");
		if (energy < value) {
			return false;
		}
		else {
			energy = energy - value;
			int currTimeStamp = getCurrTimeStamp();
			PlayerPrefs.SetInt("EnergyFillTime", currTimeStamp);
			PlayerPrefs.SetInt("Energy", energy);
			return true;
		}
	}

	/// <summary>
	/// Dispatches on the pressed object's name; both the pause and game over menus have buttons
	/// named "Restart" and "Exit", so both reach the same branches.
	/// </summary>
	public static void OnPressMenu(GameObject button)
	{
		if (button.name.Equals("Return")&&nextGameState!=GameState.inGame)
		{
			nextGameState = GameState.inGame;
			controlActivate();
			pauseInactivate();	
			prevWeaponIdx = lastPrevWeaponIdx;		
		}
		
		if (button.name.Equals("Statistics") && menuState!=MenuState.statistics)
		{
			pauseInactivate();
			statisticsActivate();
			menuState = MenuState.statistics;
		}
		
		if (button.name.Equals("Restart") && menuState!=MenuState.restart)
		{
			// Costs one energy; a restart also sets the reset flag and tears down the GUI through
			// beforeReset before reloading the scene.
			if(EnergyDec (1))
			{
			menuState = MenuState.restart;
			Debug.Log("Scene.Restart");
			AppManager.SetResetSavedDataFlag(true);
			SoundControl.beforeReset();
			beforeReset();
			Application.LoadLevel(Application.loadedLevelName);
			}
			else {
				Debug.Log ("Scene.Restart - not enough energy");
				setMessage("Not enough energy");				
			}
		}	
				
		// Costs one energy like Restart, but reloads the scene without the reset flag or
		// beforeReset.
		if (button.name.Equals("TryAgain") && menuState!=MenuState.restart)
		{
			if(EnergyDec (1))
			{
			menuState = MenuState.restart;
			Debug.Log("Scene.Restart by last checkpoint");
			SoundControl.beforeReset();	
			Application.LoadLevel(Application.loadedLevelName);
			}
			else {
				Debug.Log ("Scene.Restart by last checkpoint - not enough energy");
				setMessage("Not enough energy");				
			}
		}	
		
		if (button.name.Equals("FullScreenMCButton") && menuState!=MenuState.score)
		{
			menuState = MenuState.score;
			missionCompleteMenu.SetActive(false);
			scoreActivate();
		}
		
		// A failed mission moves on to the game over menu rather than the score screen.
		if (button.name.Equals("FullScreenMFButton") && menuState!=MenuState.score)
		{		
			menuState = MenuState.score;
			missionFailedMenu.SetActive(false);	
			addAction("MenuBG", ActionType.SHOW, currPlayerIconIdx.idx, 3);						
			gameOverActivate();
		}	
		
		if (button.name.Equals("ArenaButton") && menuState!=MenuState.score)
		{
			menuState = MenuState.score;
			arenaFinish.SetActive(false);	
			addAction("MenuBG", ActionType.SHOW, currPlayerIconIdx.idx, 3);
			arenaOverActivate();
		}
		
		// A normal world records the action "Fail"; an arena also stores the current score as
		// LastScore and records "ArenaFail".
		if (button.name.Equals("Exit") && menuState!=MenuState.sceneExit)
		{
			string action = "";

			if (worldProperty.worldType == WorldProperty.WorldType.Normal) {
				action = "Fail";
			} else {
				PlayerPrefs.SetInt("LastScore", (int)score);
				action = "ArenaFail";
			}

			menuState = MenuState.sceneExit;
			PlayerPrefs.SetString("Action", action);
			SceneExit();
		}
		
		// The score screen's final TimeProgress step has already written the Action and scores, so
		// this branch only leaves the scene.
		if ((button.name.Equals("ScoreButton")||button.name.Equals("ArenaScoreButton")) && menuState!= MenuState.sceneExit)
		{
			menuState = MenuState.sceneExit;
			SceneExit();
		}	

		// Needs an object named "Tutorial" in the scene.
		if (button.name.Equals("SkipTutorial")) {
			GameObject.Find("Tutorial").SendMessage ("SkipTutorial");
		}
	}
		
	/// <summary>
	/// Resets the World, then copies the UI camera into a new camera before UI Root is destroyed,
	/// so the loading texture can still be drawn after the GUI is gone.
	/// </summary>
	public static void beforeReset()
	{
		gameState = GameState.pause;
		Debug.Log("SceneExit.");
		SoundControl.beforeReset();
		GameObject.Find("World").gameObject.GetComponent<World>().reset(true);
		GameObject uiRoot = GameObject.Find("UI Root").gameObject;
		GameObject loadingCamObj = new GameObject("LoadingCameraObject");
		loadingCamObj.AddComponent<Camera>();
		loadingCamObj.camera.CopyFrom(GameObject.Find("UI Root").transform.Find("Camera").GetComponent<Camera>());
		NGUITools.SetActive(uiRoot, true);
		Tools.SetActive(uiRoot.transform, true);
		Tools.DestroyThis(uiRoot.transform);
		UnityEngine.Object.Destroy(uiRoot);
		UnityEngine.Object.Destroy(fakeScreen);
		UnityEngine.Texture gameScreenSave = (Texture) ResourceHandler.Load("Textures/loading/gui_loading_01", "tga");
		fakeScreen = Tools.DrawTexture(loadingCamObj.camera, gameScreenSave);
	}

	/// <summary>
	/// Destroys the Pool and World objects, and Trees when the scene has one, then frees assets
	/// nothing references any more.
	/// </summary>
	public static void destroyScene()
	{
		Debug.Log("DestoryPool");
		GameObject pool = GameObject.Find("Pool").gameObject;
		UnityEngine.Object.Destroy(pool);
		
		pool = GameObject.Find("World").gameObject;
		UnityEngine.Object.Destroy(pool);	
		
		if(GameObject.Find("Trees") !=null)
		{
			pool = GameObject.Find("Trees").gameObject;
			if(pool!=null)
			UnityEngine.Object.Destroy(pool);
		}
		
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Tears down the GUI and scene objects, then loads the scene at build index 0.
	/// </summary>
	public static void SceneExit()
	{
		beforeReset();
		destroyScene();
		Debug.Log("LoadLevel0");
		Application.LoadLevel(0);
	}

	/// <summary>
	/// Switches back from statistics to the pause menu, once per visit.
	/// </summary>
	public static void OnPressStatisticsMenu(GameObject button)
	{
		if (button.name.Equals("Return")&&menuState!=MenuState.pause)
		{
			statisticsInactivate();
			pauseActivate();			
			menuState = MenuState.pause;
		}
	}
	
	/// <summary>
	/// A count of "-1" is shown as the infinity sign; idx is relative to the current player's
	/// slice.
	/// </summary>
	public static void setLabel(int idx, string value)
	{		
		if (value == "-1")
		{
			labels[currPlayerIconIdx.idx+idx].text = ("∞");		
		}
		else 
		{
			labels[currPlayerIconIdx.idx+idx].text = (value);					
		}		
	}
	
	/// <summary>
	/// Maps a player to the first index of its entries in icons and labels (idx) and its weapon
	/// count (count).
	/// </summary>
	public class PlayerIconIdx
	{
		public Player player;
		public int idx;
		public int count;
	}

	/// <summary>
	/// Shot and hit totals for one weapon name, summed over every registered weapon with that name.
	/// </summary>
	public class WeaponStatistics
	{
		public int noShot;
		public int noHit;
		public string name;
	}
	
	/// <summary>
	/// Reparents, scales and places one of the current player's icons; an index at or above the
	/// player's weapon count is ignored, so a two-weapon player skips slot 2.
	/// </summary>
	private static void show(int idx, Transform parent, Vector3 position, float scale = 1.0F)
	{
		if (idx < currPlayerIconIdx.count)
		{
			icons[currPlayerIconIdx.idx+idx].transform.parent = parent;
		}
		
		if (idx < currPlayerIconIdx.count)
		{
			icons[currPlayerIconIdx.idx+idx].transform.localScale = (new Vector3(scale, scale, scale));
		}	
		
		if (idx < currPlayerIconIdx.count)
		{
			icons[currPlayerIconIdx.idx+idx].transform.localPosition= (position);
		}
	}
	
	/// <summary>
	/// Moves the chosen weapon's icon to the bottom-right slot at 0.7 scale and the others into the
	/// two top-right slots. Example: index 2 puts icon 2 below, icon 1 at y -120 and icon 0 at y
	/// -190.
	/// </summary>
	public static void ChangeIcons(int currentWeaponIdx)
	{	
		if (prevWeaponIdx==currentWeaponIdx)
		{
			return;
		}
		
		if(!player.getControllers().Contains("Icon1")) 
		{
			return;
		}
		
		if (prevWeaponIdx > -1)
		{
			// The chosen icon's collider is disabled so it cannot be pressed again, and the
			// previous one's is enabled again.
			icons[currPlayerIconIdx.idx+prevWeaponIdx].collider .enabled = true;
		}
		
		icons[currPlayerIconIdx.idx+currentWeaponIdx].collider .enabled = false;		
				
		prevWeaponIdx = currentWeaponIdx;
		
		switch (currentWeaponIdx)
		{
			case 0: 
				show(0, rightBottomAnchor.transform, new Vector3(-100.0F, -30.0F, 0.0F), 0.7F);
				show(1, rightTopAnchor.transform, new Vector3(-30.0F, -120.0F, 0.0F));				
				show(2, rightTopAnchor.transform, new Vector3(-30.0F, -190.0F, 0.0F));											
				break;		
			case 1: 
				show(1, rightBottomAnchor.transform, new Vector3(-100.0F, -30.0F, 0.0F), 0.7F);
				show(0, rightTopAnchor.transform, new Vector3(-30.0F, -120.0F, 0.0F));		
				show(2, rightTopAnchor.transform, new Vector3(-30.0F, -190.0F, 0.0F));								
				break;		
			case 2: 
				show(2, rightBottomAnchor.transform, new Vector3(-100.0F, -30.0F, 0.0F), 0.7F);
				show(1, rightTopAnchor.transform, new Vector3(-30.0F, -120.0F, 0.0F));				
				show(0, rightTopAnchor.transform, new Vector3(-30.0F, -190.0F, 0.0F));						
				break;		
		}
	}
	
	/// <summary>
	/// Hides every player's icons, not only the current player's.
	/// </summary>
	public static void InitIcons()
	{
		foreach (GameObject icon in icons)
		{
			icon.SetActive(false);
		}
	}
	
	/// <summary>
	/// Re-shows the player's icons and repeats init's offsets (chosen one down 0.9, others right
	/// 0.9) without reparenting them; prevWeaponIdx is set so a following ChangeIcons with the same
	/// index does nothing.
	/// </summary>
	public static void ResetIcons(Player inputPlayer, int currentWeaponIdx)
	{
		Weapon[] tempWeapons = inputPlayer.getWeapons();	
		for (int i=0; i<tempWeapons.Length; i++)
		{
			GameObject icon = icons[currPlayerIconIdx.idx+i];
			icon.SetActive(true);
			
			if (i == currentWeaponIdx)
			{
				icon.transform.position= new Vector3(icon.transform.position.x,
				                                     icon.transform.position.y-0.9F,
				                                     icon.transform.position.z);
				prevWeaponIdx = currentWeaponIdx;
			}
			else
			{
				icon.transform.position= new Vector3(icon.transform.position.x + 0.9F,
				                              icon.transform.position.y,
				                              icon.transform.position.z);				
				icon.collider.enabled = true;
			}
		
		}
	}
	
	
	/// <summary>
	/// Time scale saved by controlInactivate and restored by controlActivate.
	/// </summary>
	static private float gameTimeScale = 0.0F;

	public static void controlInactivate()
	{
		gameTimeScale = Time.timeScale;		
		controlsActivated = false;
		hidePlayerControlls(player);
	}
	public static void controlActivate()
	{
		// Fades the menu background out, slides the controls back in and restores the saved time
		// scale.
		addAction("MenuBG", ActionType.HIDE, currPlayerIconIdx.idx, 3);
		showPlayerControlls(player);

		Time.timeScale = gameTimeScale;
		controlsActivated = true;
		gameState = GameState.inGame;
	}
	
	/// <summary>
	/// The buttons slide apart at speed 6 and the menu itself is hidden on that HIDE's final step;
	/// the live camera comes back and the frozen frame is destroyed.
	/// </summary>
	public static void pauseInactivate()
	{
		addAction("PauseMenuButtons", ActionType.HIDE, currPlayerIconIdx.idx, 6);
		addAction("PauseMenu", ActionType.HIDE, currPlayerIconIdx.idx, 6);
		
		CameraHandler.mainCamera.enabled = true;
		UnityEngine.Object.Destroy(fakeScreen);
		header.SetActive(false);
	}
	
	/// <summary>
	/// A screenshot of the game is drawn through the UI camera and the main camera is turned off,
	/// so the frozen frame sits behind the pause menu.
	/// </summary>
	public static void pauseActivate()
	{
		gameState = GameState.pause;
		pauseMenu.SetActive(true);
		header.SetActive(true);
		gameScreenSave = Tools.createGameScreenSave();
		fakeScreen = Tools.DrawTexture(
			GameObject.Find("UI Root").transform.Find("Camera").GetComponent<Camera>(), 
			gameScreenSave);
		
		CameraHandler.mainCamera.enabled = false;		
		addAction("PauseMenuButtons", ActionType.SHOW, currPlayerIconIdx.idx, 6);	
	}

	public static void disableControls()
	{
		gameState = GameState.pause;	
	}
		
	public static void setInGameState()
	{	
		gameState = GameState.inGame;
	}
	
	/// <summary>
	/// Ignored when already in gameOver; otherwise opens the game over menu and slides its buttons
	/// in.
	/// </summary>
	public static void gameOverActivate()
	{
		if (gameState==GameState.gameOver){}
		else
		{
			gameState = GameState.gameOver;	
			gameOverMenu.SetActive(true);		
			addAction("GameOverMenuButtons", ActionType.SHOW, currPlayerIconIdx.idx, 3);	
			header.SetActive(true);
		}
	}

	/// <summary>
	/// Shares the gameOver state with gameOverActivate, so only the first of them takes effect.
	/// Counts up score, wave and time at speed 1 over 90 steps; the wave is the number of completed
	/// objectives plus one.
	/// </summary>
	public static void arenaOverActivate()
	{
		if (gameState==GameState.gameOver){}
		else
		{
			gameState = GameState.gameOver;	
			arenaScoreMenu.SetActive(true);		
			final_score = score;
			final_wave = ObjectiveHandler.NoCompletedObjective() + 1;
			final_time = time;
			addAction("ArenaOverMenu", ActionType.SHOW, currPlayerIconIdx.idx, 1);
			addAction("MenuBG", ActionType.SHOW, currPlayerIconIdx.idx, 3);	
			addAction("ArenaScoreButton", ActionType.SHOW, currPlayerIconIdx.idx, 1);	
			header.SetActive(true);
		}
	}
	
	/// <summary>
	/// In an arena, missionComplete is pointed at arenaFinish, so the MissionComplete action fades
	/// arenaFinish's sprite instead.
	/// </summary>
	public static void missionCompleteActivate()
	{
		if (gameState==GameState.missionComplete){}
		else
		{	
			gameState = GameState.missionComplete;	
			if (worldProperty.worldType == WorldProperty.WorldType.Arena) {
				arenaFinish.SetActive(true);
				missionComplete = arenaFinish;
			} else {
				missionCompleteMenu.SetActive(true);				
			}
			addAction("MissionComplete", ActionType.SHOW, currPlayerIconIdx.idx, 3);	
			
			header.SetActive(true);
		}
	}	

	/// <summary>
	/// Swaps the failure tips shown on the mission-failed menu.
	/// </summary>
	public static void setMineTips()
	{
		missionFailedMenu.transform.Find("Center").Find("NormalTips").gameObject.SetActive(false);
		missionFailedMenu.transform.Find("Center").Find("MineTips").gameObject.SetActive(true);
	}
	
	/// <summary>
	/// In an arena, the restart button is hidden and the fade targets the ArenaFinish sprite under
	/// arenaFinish.
	/// </summary>
	public static void missionFailedActivate()
	{
		if (gameState==GameState.missionFailed){}
		else
		{
			gameState = GameState.missionFailed;		
			if (worldProperty.worldType == WorldProperty.WorldType.Arena) {
				restartGOButton.SetActive(false);
			}
			if (worldProperty.worldType == WorldProperty.WorldType.Arena) {
				arenaFinish.SetActive(true);
				missionFailed = arenaFinish.transform.Find("Center").Find("ArenaFinish").gameObject;
			} else {
				missionFailedMenu.SetActive(true);	
			}
			addAction("MissionFailed", ActionType.SHOW, currPlayerIconIdx.idx, 3);		
		}
	}
	
	/// <summary>
	/// Running score from setScore; showedScore trails it in stepShowTimer and is what the HUD
	/// label shows.
	/// </summary>
	private static float score = 0;
	private static float showedScore = 0;
	private static UILabel showedScoreLabel;
	
	/// <summary>
	/// Snapshots the score screen counts toward; final_credit is the score divided by the world's
	/// credit divider, rounded.
	/// </summary>
	private static float final_score;
	private static float showed_credit = 0;
	private static int firstWinBonus = 0;
	private static float final_credit;

	/// <summary>
	/// time grows only while in game and is the arena's final time; wave is only set during the
	/// arena count-up.
	/// </summary>
	private static float wave = 0;
	private static float time = 0;
	private static float final_wave;
	private static float final_time;
	
	/// <summary>
	/// Medals awarded on the current score screen, 0 to 3 for none, bronze, silver, gold; saved as
	/// the scene's completion value.
	/// </summary>
	private static int medal_index = 0;
	
	/// <summary>
	/// Places the medal markers along the progress bar and computes what its 90 TimeProgress steps
	/// will count and fill.
	/// </summary>
	public static void scoreActivate()
	{
		scoreMenu.SetActive(true);	
		showedScoreLabel.gameObject.SetActive(false);
		goldDynamite = scoreMenu.transform.Find("Center").transform.Find("GoldDynamite").gameObject;
		silverDynamite = scoreMenu.transform.Find("Center").transform.Find("SilverDynamite").gameObject;
		bronzeDynamite = scoreMenu.transform.Find("Center").transform.Find("BronzeDynamite").gameObject;

		goldMedal.transform.position = new Vector3(1.1f,0.2f,0);		
		goldMedal.SetActive(false);
		goldDynamite.transform.position = new Vector3(1.1f,-0.05f,0);		

		// Silver sits between bronze at -1.1 and gold at 1.1 in proportion to its credit; silver
		// 600 and gold 1000 give x 0.22.
		float silverX = 2.2f*((float)worldProperty.silverCredit/(float)worldProperty.goldCredit)-1.1f;

		silverMedal.transform.position = new Vector3(silverX,0.2f,0);
		silverMedal.SetActive(false);
		silverDynamite.transform.position = new Vector3(silverX,-0.05f,0);
		
		bronzeMedal.transform.position = new Vector3(-1.1f,0.2f,0);
		bronzeMedal.SetActive(false);
		bronzeDynamite.transform.position = new Vector3(-1.1f,-0.05f,0);

		float raw_score = score;
		final_score = raw_score;
		final_credit = Mathf.Round(final_score/worldProperty.creditDivider);

		int prevCompleted = PlayerPrefs.GetInt(worldProperty.SceneName+"_Completed");
		Debug.Log ("prevCompleted:"+prevCompleted);
		// The first-win bonus applies while the scene's stored completion is 0, which is also what
		// a medal-less finish stores.
		if (prevCompleted == 0) {
			firstWinBonus = worldProperty.firstWinBonus;
			Debug.Log ("firstWinBonus:"+firstWinBonus);
		} else {
			firstWinBonus = 0;
		}
		showed_credit = 0;
		// The score counter now runs down from final_score to 0 while credit counts up.
		score = 0;
	
		float ratio = 0;
		if (raw_score >= worldProperty.goldCredit){
			ratio = 1;
		}else{
			ratio = raw_score/worldProperty.goldCredit;
		}

		// Fill per step so 90 steps reach the score's share of gold, capped at a full bar; score
		// 750 with gold 1000 gives 0.75/90 per step.
		timeProgressScale = ratio/90;

		addAction("MenuBG", ActionType.SHOW, currPlayerIconIdx.idx, 3);							
		addAction("ScoreBackGround", ActionType.SHOW, currPlayerIconIdx.idx, 3);	                       
		addAction("TimeProgress", ActionType.SHOW, currPlayerIconIdx.idx, 1);		

		addAction("ScoreButton", ActionType.SHOW, currPlayerIconIdx.idx, 1);	
	}
	
	private static float timeProgressScale;

	/// <summary>
	/// Sums shots and hits by weapon name, then shows one row per name under the statistics scroll
	/// view, stacked 0.7 apart. Example: 7 hits out of 20 shots shows accuracy 35.
	/// </summary>
	public static void statisticsActivate()
	{
		statisticsMenu.SetActive(true);	
		
		Hashtable ht = new Hashtable();
		for (int i=0;i<playerWeapons.Count;i++)
		{
			string weaponName = playerWeapons[i].name;
			int noShot = playerWeapons[i].getNoShot();
			int noHit = playerWeapons[i].getNoHit();
			
			WeaponStatistics weapon = (WeaponStatistics) ht[weaponName];
			
			if (weapon == null)
			{
				WeaponStatistics newWeapon = new WeaponStatistics();
				newWeapon.noShot = noShot;
				newWeapon.noHit = noHit;
				newWeapon.name = weaponName;
				ht.Add(weaponName, newWeapon);			
			}		
			else
			{
				weapon.noShot = weapon.noShot + noShot;
				weapon.noHit = weapon.noHit + noHit;
			}	
		}
		
		float offset = 0.0F;
		
		foreach (WeaponStatistics weapon in ht.Values)
		{		
			GameObject weaponStatistics = statisticsMenu.transform.Find("Center").transform.Find("Scroll View").transform.Find(weapon.name).gameObject;
			// Weapons that never fired are hidden, which also keeps the accuracy division from
			// dividing by zero.
			if (weapon.noShot > 0)
			{
				weaponStatistics.SetActive(true);	
				
				weaponStatistics.transform.position= new Vector3(0,offset,0);
				offset -= 0.7F;
				
				weaponStatistics.transform.Find("Accuracy").gameObject.GetComponent<UILabel>().text = ("Accuracy : " + Mathf.Round((float)weapon.noHit/(float)weapon.noShot*100.0F));
				weaponStatistics.transform.Find("Hits").gameObject.GetComponent<UILabel>().text = ("Hits/Shots : "+weapon.noHit+"/"+weapon.noShot);				
			}
			else
			{
				weaponStatistics.SetActive(false);					
			}
		}	
		addAction("Statistics", InGameGuiHandler.ActionType.SHOW, currPlayerIconIdx.idx, 3);	
	}
	
	public static void statisticsInactivate()
	{	
		addAction("Statistics", InGameGuiHandler.ActionType.HIDE, currPlayerIconIdx.idx, 3);						
	}
	
	/// <summary>
	/// Appends without replacing; actions on the same item run side by side and their steps add up.
	/// playerIdx is the base index that Icon actions use in icons.
	/// </summary>
	public static void addAction(string item, ActionType actionType, int playerIdx, int speed = 3)
	{				
		Action action = new Action();
		action.item = item;
		action.timer = 0;
		action.actionType = actionType;
		action.playerIdx = playerIdx;
		action.speed = speed;
		actionList.Add(action);		
	}

	public static void removeAction(Action action)
	{
		actionList.Remove(action);		
	}

	private static List<Action> actionList = new List<Action>();	
			
	/// <summary>
	/// Puts the particle and its direct children on sorting layer and order 4000 and plays them, so
	/// the effect draws above the GUI.
	/// </summary>
	static private void particleInGui(GameObject particle)
	{
		particle.SetActive(true);
		particle.renderer.sortingLayerID = 4000;
		particle.renderer.sortingOrder = 4000;
		particle.particleSystem.Play();

		for ( int i = 0; i < particle.transform.childCount; i++)
		{	
			particle.transform.GetChild(i).renderer.sortingLayerID = 4000;
			particle.transform.GetChild(i).renderer.sortingOrder = 4000;
			particle.transform.GetChild(i).particleSystem.Play();
		}
	}

	static void AddBronzeCredit()
	{
		int credit = PlayerPrefs.GetInt("Credit");
		credit += worldProperty.bronzeCredit;
		setupCredit(credit);
		PlayerPrefs.SetInt("Credit", credit);
	}

	static void AddSilverCredit()
	{
		int credit = PlayerPrefs.GetInt("Credit");
		credit += worldProperty.silverCredit;
		setupCredit(credit);
		PlayerPrefs.SetInt("Credit", credit);
	}

	static void AddGoldCredit()
	{
		int credit = PlayerPrefs.GetInt("Credit");
		credit += worldProperty.goldCredit;
		setupCredit(credit);
		PlayerPrefs.SetInt("Credit", credit);
	}
	
	/// <summary>
	/// Adds to the stored credit, refreshes the label, then saves.
	/// </summary>
	static void AddCredit(int value)
	{
		int credit = PlayerPrefs.GetInt("Credit");
		credit += value;
		setupCredit(credit);
		PlayerPrefs.SetInt("Credit", credit);
	}
	
	/// <summary>
	/// One energy comes back per full 300 seconds since EnergyFillTime, up to 10. Example: stamp
	/// 1000, now 1700 gives 2 refills and a new stamp 1600, so the extra 100 seconds count toward
	/// the next one; the stamp advances even when the cap cuts the gain.
	/// </summary>
	public static void energyUpdate()
	{
		int timeStamp = PlayerPrefs.GetInt("EnergyFillTime");
		int energy = PlayerPrefs.GetInt("Energy");
		
		int currTimeStamp = getCurrTimeStamp();
		int fillCycle = 300;
		// Exactly 300 seconds is not yet enough, because the comparison is strict.
		if (currTimeStamp > (timeStamp + fillCycle)) {
			energy = energy + Mathf.FloorToInt ((currTimeStamp - timeStamp) / fillCycle);
			if (energy > 10) {
				energy = 10;		
			}
			
			timeStamp = timeStamp + Mathf.FloorToInt ((currTimeStamp - timeStamp) / fillCycle) * fillCycle;
			PlayerPrefs.SetInt ("EnergyFillTime", timeStamp);
			PlayerPrefs.SetInt ("Energy", energy);
		}
		
		setupEnergy(energy);
	}	


	
	public static void resetTime()
	{
		time=0;
	}
	
	/// <summary>
	/// Full-screen image drawn by pauseActivate and beforeReset; destroyed when the pause ends or
	/// before a new one is drawn.
	/// </summary>
	private static GameObject fakeScreen;

	//interface for menu
	public static void stepShowTimer() {
		// Removal is deferred to a second list because removing from actionList inside its foreach
		// would throw.
		List<Action> deletetableActions = new List<Action>();
		float speed = 0.0F;
		
		foreach (Action action in actionList)
		{	
			// speed holds ±action.speed for this pass; every item's step below scales with it.
			if (action.actionType == ActionType.SHOW)
			{
				speed = 1*action.speed;
			}
		
			if (action.actionType == ActionType.HIDE)
			{
				speed = -1*action.speed;
			}
			
			// The score label fades by speed/90 per step, a full 0 to 1 over one action at any
			// speed.
			if (action.item == "Score")
			{				
				showedScoreLabel.alpha = showedScoreLabel.alpha+(speed/90.0F);
			}	
			else if (action.item == "Objective")
			{				
				ObjectiveHandler.incAlpha(speed/90.0F);
			}	
			else if (action.item == "LeftJoy")
			{				
				// Rotates by 1.3×speed degrees per step about the circle's own position; at speed
				// 3 that is 117 degrees over 30 steps.
				leftCircle.transform.RotateAround( 
					new Vector3(leftCircle.transform.position.x, 
					            leftCircle.transform.position.y, 
					            leftCircle.transform.position.z),
					new Vector3(0.0F,0.0F,1.0F),
					-1.3F*speed);				
			}			
			else if (action.item == "AdditionalRPG")
			{				
				additionalRPG.transform.RotateAround( 
				new Vector3(additionalRPG.transform.position.x, 
				            additionalRPG.transform.position.y, 
				            additionalRPG.transform.position.z),
				new Vector3(0.0F,0.0F,1.0F),
				-1.3F*speed);	

				if(speed>0) {
					additionalWeapon = additionalRPG.gameObject;}
				else {
					additionalWeapon = null;
				}
			}			
			else if (action.item == "RightJoy")
			{				
				rightCircle.transform.RotateAround( 
				new Vector3(rightCircle.transform.position.x, 
				            rightCircle.transform.position.y, 
				            rightCircle.transform.position.z),
				new Vector3(0.0F,0.0F,1.0F),
				1.3F*speed);			
			}			
			else if (action.item == "HpBar")
			{
				hpBarBG.transform.position= new Vector3(hpBarBG.transform.position.x + 0.015F*speed,
				                                      hpBarBG.transform.position.y,
				                                      hpBarBG.transform.position.z);							
			}			
			else if (action.item == "Pause")
			{
				pause.transform.position= new Vector3(pause.transform.position.x,
				                                    pause.transform.position.y - 0.015F*speed,
				                                    pause.transform.position.z);			
			}			
			else if(action.item == "Icon1" || action.item == "Icon2" || action.item == "Icon3")
			{
				// Icon1–Icon3 take the first three entries from the slice starting at playerIdx.
				GameObject icon = null;
				if (action.item == "Icon1")				
					icon = icons[action.playerIdx];
				
				if (action.item == "Icon2")				
					icon = icons[action.playerIdx+1];					
				
				if (action.item == "Icon3")				
					icon = icons[action.playerIdx+2];

				// The selected icon under the bottom anchor slides vertically and the others
				// horizontally, 0.01×speed per step; speed 3 over 30 steps moves 0.9, matching the
				// offsets set in init and ResetIcons.
				if (icon.transform.parent == rightBottomAnchor.transform)
				{
					icon.transform.position= new Vector3(icon.transform.position.x,
					                                         icon.transform.position.y+0.01F*speed,
					                                         icon.transform.position.z);
				}
				else
				{
					icon.transform.position= new Vector3(icon.transform.position.x- 0.01F*speed,
					                                icon.transform.position.y,
					                                icon.transform.position.z);
				}
			}			
			else if(action.item == "MenuBG")
			{
				// Alpha changes 0.01×speed per step, 0.9 over a speed-3 action; the object is
				// active only while alpha is above 0.1.
				menuBG.GetComponent<UISprite>().alpha = menuBG.GetComponent<UISprite>().alpha + 0.01F*speed;
		
				// The last step of the action, whatever its speed (timer values 0, 3, ..., 87 at speed 3).
				if (action.timer + action.speed >= 90)
				{
					energyUpdate();
				}

				if(menuBG.GetComponent<UISprite>().alpha>0.1F)
				{
					menuBG.SetActive(true);					
				}
				else
				{					
					menuBG.SetActive(false);					
				}
			}			
			else if(action.item == "PauseMenu")
			{
				// The pause menu is only switched off on the last step of a HIDE; at speed 6 that
				// is the step with timer 84.
				if (action.timer + action.speed >= 90 && action.actionType == ActionType.HIDE)
				{
					pauseMenu.SetActive(false);
				}
			}					
			else if(action.item == "PauseMenuButtons")
			{		
				returnButton.transform.position= new Vector3(returnButton.transform.position.x + 0.03f*speed,
				                                      returnButton.transform.position.y,
				                                      returnButton.transform.position.z);		
				restartButton.transform.position= new Vector3(restartButton.transform.position.x + 0.03f*speed,
				                                      restartButton.transform.position.y,
				                                      restartButton.transform.position.z);		
				exitButton.transform.position= new Vector3(exitButton.transform.position.x - 0.03f*speed,
				                                      exitButton.transform.position.y,
				                                      exitButton.transform.position.z);		
							
			}			
			else if(action.item == "GameOverMenuButtons")
			{		
				tryAgainButton.transform.position= new Vector3(tryAgainButton.transform.position.x + 0.03f*speed,
				                                      tryAgainButton.transform.position.y,
				                                      tryAgainButton.transform.position.z);		
				restartGOButton.transform.position= new Vector3(restartGOButton.transform.position.x + 0.03f*speed,
				                                      restartGOButton.transform.position.y,
				                                      restartGOButton.transform.position.z);		
				exitGOButton.transform.position= new Vector3(exitGOButton.transform.position.x - 0.03f*speed,
				                                      exitGOButton.transform.position.y,
				                                      exitGOButton.transform.position.z);									
			}			
			else if(action.item == "Statistics")
			{
				statisticsMenu.GetComponent<UIPanel>().alpha = statisticsMenu.GetComponent<UIPanel>().alpha + 0.01F*speed;			
				statisticsMenuButton.transform.position= new Vector3(statisticsMenuButton.transform.position.x,
				                                      statisticsMenuButton.transform.position.y + 0.01f*speed,
				                                      statisticsMenuButton.transform.position.z);								
				if(action.timer == 89 && action.actionType == ActionType.HIDE)
				{
					statisticsMenu.SetActive(false);	
				}
			}		
			else if(action.item == "MissionComplete")
			{
				missionComplete.GetComponent<UISprite>().alpha = missionComplete.GetComponent<UISprite>().alpha + 0.01F*speed;					
			}	
			else if(action.item == "MissionFailed")
			{
				missionFailed.GetComponent<UISprite>().alpha = missionFailed.GetComponent<UISprite>().alpha + 0.01F*speed;					
			}	
			else if(action.item == "ScoreBackGround")
			{
				scoreMenu.GetComponent<UIPanel>().alpha = scoreMenu.GetComponent<UIPanel>().alpha + 0.01F*speed;					
			}	
			else if(action.item == "ScoreButton")
			{				
				scoreButton.transform.position= new Vector3(scoreButton.transform.position.x,
				                                            scoreButton.transform.position.y+0.03F*speed,
				                                            scoreButton.transform.position.z);				
				// At speed 1 the last step has timer 89, so the button becomes clickable only when
				// it has finished rising.
				if(action.timer == 89)				
				{
					scoreButton.GetComponent<Collider>().enabled = true;
				}	
				else		
				{
					scoreButton.GetComponent<Collider>().enabled = false;
				}				
			}			
			else if(action.item == "ArenaScoreButton")
			{				
				arenaScoreButton.transform.position= new Vector3(arenaScoreButton.transform.position.x,
				                                            arenaScoreButton.transform.position.y+0.03F*speed,
				                                            arenaScoreButton.transform.position.z);				
				if(action.timer == 89)			
				{
					arenaScoreButton.GetComponent<Collider>().enabled = true;
				}	
				else	
				{
					arenaScoreButton.GetComponent<Collider>().enabled = false;
				}				
			}
			else if (action.item == "ArenaOverMenu") {
				// At speed 1, the step with timer k shows (k+1)/90 of each final value; the last
				// step sets the exact values and saves ArenaContinue and the final score.
				score = (action.timer+1)*(final_score/90.0F);
				wave = (action.timer+1)*(final_wave/90.0F);
				time = (action.timer+1)*(final_time/90.0F);				
				if(action.timer == 89)
				{
					score = final_score;
					wave = final_wave;
					time = final_time;
				}

				arenaScoreMenu.transform.Find("Center").transform.Find("Score").GetComponent<UILabel>().text = "Score : "+Mathf.Round(score).ToString();
				arenaScoreMenu.transform.Find("Center").transform.Find("Wave").GetComponent<UILabel>().text = "Wave : "+Mathf.Round(wave).ToString();
				arenaScoreMenu.transform.Find("Center").transform.Find("Time").GetComponent<UILabel>().text = "Time : "+Mathf.Round(time).ToString()+" sec";

				if (action.timer == 89) {
					PlayerPrefs.SetString("Action", "ArenaContinue");
					PlayerPrefs.SetInt("LastScore", (int)final_score);
				}
			}	
			else if(action.item == "TimeProgress")
			{	

				GameObject uiRoot = GameObject.Find("UI Root").gameObject;
				// Offsets the UI camera by the current shake vector so medal shakes move the score
				// screen too.
				uiRoot.transform.Find("Camera").transform.position = new Vector3(CameraHandler.shakeVector.x/20.0f,CameraHandler.shakeVector.y/20.0f,0.0f);
				
				UISprite timeBar = timeProgress.GetComponent<UISprite>();
				timeBar.fillAmount = (timeBar.fillAmount + timeProgressScale);
						
				if (action.timer == 0)
				{
					particleInGui(timeProgress.transform.Find("p_gui_sparks_01").gameObject);	
				}					
				
				timeProgress.transform.Find("p_gui_sparks_01").transform.localPosition= new Vector3(timeBar.fillAmount*74-37, -2, 0);				
				// Score falls and credit rises by a ninetieth of their finals per step, landing on
				// 0 and final_credit at timer 89.
				score = final_score - (action.timer+1)*(final_score/90.0F);
				showed_credit = (action.timer+1)*(final_credit/90.0F);
				
				if(firstWinBonus>0) {
					scoreMenu.transform.Find("Center").transform.Find("FirstWinBonus").GetComponent<UILabel>().text = "First Win\nBonus : "+firstWinBonus+" Credit";
					scoreMenu.transform.Find("Center").transform.Find("FirstWinBonus").GetComponent<UILabel>().alpha += 0.05f;
				}

				
				if(action.timer == 89)
				{
					score = 0;
					showed_credit = final_credit;		

					timeProgress.transform.Find("p_gui_sparks_01").gameObject.SetActive(false);	
				}	
				
				scoreMenu.transform.Find("Center").transform.Find("Score").GetComponent<UILabel>().text ="Score : "+ Mathf.Round(score).ToString();
				
				scoreMenu.transform.Find("Center").transform.Find("Credit").GetComponent<UILabel>().text = Mathf.Round(showed_credit).ToString() + " Credit";
				
				// Medal thresholds are on the fill scaled to 10000: bronze as soon as the bar
				// shows any fill, silver at silverCredit/goldCredit (6000 for 600 and 1000), gold
				// at a full bar; medal_index makes them award in order and once each.
				if (Mathf.Round(timeProgress.GetComponent<UISprite>().fillAmount*10000.0F) >= 1.0F && medal_index == 0) {
					medal_index = 1;
					bronzeMedal.SetActive(true);
					
					particleInGui(bronzeDynamite.transform.Find("p_gui_explosion_01").gameObject);					
					bronzeDynamite.GetComponent<UISprite>().alpha = 0.0F;
					
					CameraHandler.shakeCamera(0.3f);
				}
				
				if (Mathf.Round(timeProgress.GetComponent<UISprite>().fillAmount*10000.0F) >= 10000*((float)worldProperty.silverCredit/(float)worldProperty.goldCredit) && medal_index == 1) {
					medal_index = 2;
					silverMedal.SetActive(true);
					
					particleInGui(silverDynamite.transform.Find("p_gui_explosion_01").gameObject);						
					silverDynamite.GetComponent<UISprite>().alpha = 0.0F;

					CameraHandler.shakeCamera(0.3f);
				}
				if (Mathf.Round(timeProgress.GetComponent<UISprite>().fillAmount*10000.0F) >= 10000.0F && medal_index == 2) {
					medal_index = 3;
					goldMedal.SetActive(true);
					
					particleInGui(goldDynamite.transform.Find("p_gui_explosion_01").gameObject);						
					goldDynamite.GetComponent<UISprite>().alpha = 0.0F;

					CameraHandler.shakeCamera(0.3f);
				}

				// On the last step the credits plus any first-win bonus are added, the medal count
				// stored as completion, and the high score for the last loaded level and part
				// replaced only when beaten.
				if (action.timer == 89) {
					AddCredit (Mathf.RoundToInt(final_credit)+firstWinBonus);

					PlayerPrefs.SetInt (worldProperty.SceneName + "_Completed", medal_index);
					if (worldProperty.worldType == WorldProperty.WorldType.Normal) {
						PlayerPrefs.SetString("Action", "Continue");
					} else {
						PlayerPrefs.SetString("Action", "ArenaContinue");
					}
					PlayerPrefs.SetInt("LastScore", (int)final_score);
					int ll = PlayerPrefs.GetInt("LastLoadedLevel");
					int llPart = PlayerPrefs.GetInt("LastLoadedLevelPart");
					int prevScore = PlayerPrefs.GetInt ("HScore_" + ll + "_" + llPart);
					if ((int)final_score > prevScore)
					{
						PlayerPrefs.SetInt ("HScore_" + ll + "_" + llPart, (int)final_score);
					}
				}
			}			
			
			// The timer moves after the step is applied, so the last step runs with timer 90 minus
			// speed, and the action is collected when timer reaches exactly 90.
			action.timer += action.speed;
			if (action.timer == 90)
			{
				deletetableActions.Add(action);
			}
		}	
		
		foreach (Action action in deletetableActions)
		{
			actionList.Remove(action);									
		}	
		
		// The HP bar eases toward hp by a fixed step each frame instead of jumping there. A gap
		// above a tenth of the bar uses the faster step.
		if (hpBar.fillAmount!=hp)
		{
			float barSpeed;
			if (Mathf.Abs(hpBar.fillAmount-hp)>0.1f)
			{
				barSpeed = 0.036F;
			}
			else
			{
				barSpeed = 0.015F;
			}
			
			if (hpBar.fillAmount>hp)
			{
				hpBar.fillAmount -= barSpeed;
			}
			
			if (hpBar.fillAmount<hp)
			{
				hpBar.fillAmount += barSpeed;
			}
		}		
		
		if (armorBar.fillAmount!=armor)
		{
			// Armor jumps to its target with no easing.
			armorBar.fillAmount = armor;
		}
		if (score != showedScore)
		{
			// The step is ceil(|gap|/10): a gap of 55 moves 6, a gap of 3 moves 1, so the counter
			// slows near the target and always ends on it.
			if (score > showedScore)
			{
				showedScore += Mathf.CeilToInt(Mathf.Clamp(Mathf.Abs(score-showedScore), 0.0f, Mathf.Abs(showedScore-score)/10.0f)) ;
			}
			else
			{
				showedScore -= Mathf.CeilToInt(Mathf.Clamp(Mathf.Abs(score-showedScore), 0.0f, Mathf.Abs(showedScore-score)/10.0f)) ;
			}	
			
			showedScoreLabel.text = Mathf.RoundToInt(showedScore).ToString();
		}

		// The overlay keeps updating for up to 0.5 s after blood last was positive, so it is
		// switched off once blood hits 0; blood itself drops 0.02 per call, so 0.3 fades in 15
		// calls.
		if (lastBloodAction>0.0f){
			lastBloodAction-=Time.deltaTime;

			if(blood<=0.0f) {
				bloodTopLeft.enabled = false;
				bloodTopRight.enabled = false;
				bloodBottomLeft.enabled = false;
				bloodBottomRight.enabled = false;
			}else{
				bloodTopLeft.alpha = blood;
				bloodTopRight.alpha = blood;
				bloodBottomLeft.alpha = blood;
				bloodBottomRight.alpha = blood;

				bloodTopLeft.enabled = true;
				bloodTopRight.enabled = true;
				bloodBottomLeft.enabled = true;
				bloodBottomRight.enabled = true;				
			}
			blood = Mathf.Max(blood-0.02f, 0.0f);
		}
				

		if(blood>0.0f){
			lastBloodAction = 0.5f;
		}

		
		// Fades the footer message set by setMessage and drops the reference once alpha falls
		// below 0.
		if (message != null) {
			Debug.Log ("messagevan");
			float alpha = message.GetComponent<UILabel>().alpha;
			alpha -= 0.01f;
			message.GetComponent<UILabel>().alpha = alpha;
			
			if (alpha < 0.0f)
			{
				NGUITools.SetActive(message, false);
				message = null;
			}
		}
		
		if(feeling != FeelingType.NORMAL && feelingIconTimer > 0F){
			feelingIconTimer -= Time.deltaTime;
			if(feelingIconTimer <= 0F){
				setFeeling(FeelingType.NORMAL);
			}
		}

		// The extra weapon's cooldown fill refreshes at most once every 0.05 seconds of game time.
		if (additionalWeapon != null && serviceTimer < (Time.time-0.05f))
		{
			additionalWeapon.transform.GetChild(0).GetComponent<UISprite>().fillAmount = player.GetAdditionalWeapon().getNextShotPercent();
			serviceTimer = Time.time;
		}

		// Only in-game time is counted, so paused or menu time is left out of the arena time.
		if (gameState == GameState.inGame) {
			time += Time.deltaTime;
		}

	}

	/// <summary>
	/// Time.time of the last cooldown fill refresh.
	/// </summary>
	static float serviceTimer = 0.0f;
	/// <summary>
	/// Weapon index saved when pausing and restored by the Return button.
	/// </summary>
	private static int lastPrevWeaponIdx;

	/// <summary>
	/// Returns the first indicator not active in the hierarchy, or null when all are in use.
	/// </summary>
	public static GameObject getEnemyIndicator()
	{
		for (int i = 0; i < enemyIndicators.Length; i++) {
			if (!enemyIndicators[i].activeInHierarchy) {
				return enemyIndicators[i];
			}
		}
		return null;
	}
	
	public static void setScore(float score)
	{
		InGameGuiHandler.score = score;		
	}

	
	
	//--------------------------------------------------------------------------
	// BLOOD
	//--------------------------------------------------------------------------
	static float blood = 0.0f;
	
	/// <summary>
	/// Seconds the blood overlay keeps updating; reset to 0.5 on each call while blood is above 0.
	/// </summary>
	static float lastBloodAction = 0.0f;
	
	/// <summary>
	/// Footer message label object currently fading, or null when none is shown.
	/// </summary>
	static GameObject message = null;
	

}
