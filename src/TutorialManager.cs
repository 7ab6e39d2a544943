/*
 * Runs the in-game tutorial as a numbered phase machine that Update advances every frame. init
 * picks phase -2 (tutorial) or -3 (none) from the start checkpoint's first objective. Phases -2
 * and -1 hide HUD parts and wait for startTime, then save the player and camera positions. In the
 * phases from 0 to 16, the even ones wait for Triggered, which child triggers call by SendMessage.
 * Triggered moves to the next odd phase, and Update then activates the next wave child and moves
 * the pulsing TweenScale and glow to the next control. Phase 16 restores the game and fades back
 * to 17, and SkipTutorial jumps straight to 16.
 */
using UnityEngine;
using System.Collections;

public class TutorialManager : MonoBehaviour {

	public class Multitype {
		public string objectiveName;
		public GameObject gameObject;
	}

	private Camera tutorialCamera;
	/// <summary>
	/// -3 means no tutorial, -2 hides the HUD, -1 waits for startTime, 0 to 16 are the steps and 17
	/// means finished; the camera follows the player only for 0 to 16.
	/// </summary>
	private int phase = -2;
	private ScreenWipe screenWipe;
	public float startTime;
	private bool firstTime = true;
	/// <summary>
	/// Phase that Update jumps to once Time.timeSinceLevelLoad passes startTime.
	/// </summary>
	public int startPhase;
	/// <summary>
	/// Set while a camera crossfade runs, so repeated DoFade or BackFade calls return at once.
	/// </summary>
	private bool inProgress;
	/// <summary>
	/// Both positions are saved when the tutorial starts and restored in phase 16.
	/// </summary>
	private Vector3 playerPrevPosition;
	private Vector3 cameraPrevPosition;
	/// <summary>
	/// Only one control pulses at a time; each step destroys the old tween before or while adding
	/// the next one.
	/// </summary>
	private TweenScale tweenScale;
	/// <summary>
	/// Absolute Time.time at which phase 16 may finish; it stays 0 unless phase 15 ran, so a skip
	/// before then finishes on the next frame.
	/// </summary>
	private float delay;
	private CheckPoint startCheckPoint;
	private GameObject backGround;
	private int tutorialDone;
	private GameObject glow;
	
	void Start(){
		init();
	}
	
	private void SkipTutorial(){
		InGameGuiHandler.rightCircle.gameObject.SetActive(true);
		InGameGuiHandler.leftCircle.gameObject.SetActive(true);
		InGameGuiHandler.objective.SetActive(true);
		InGameGuiHandler.hpBar.gameObject.SetActive(true);
		InGameGuiHandler.hpBarBG.gameObject.SetActive(true);
		InGameGuiHandler.pause.SetActive(true);
		for(int i=0;i<	InGameGuiHandler.icons.Count;i++){
			InGameGuiHandler.icons[i].SetActive(true);
			InGameGuiHandler.labels[i].gameObject.SetActive(true);
		}
		InGameGuiHandler.setInGameState();
		ObjectiveHandler.inactiavateAllObjective();
		glow.SetActive(true);
		
		if(tweenScale!=null){
			Destroy(tweenScale);
		}
		// A skip during the first fade stops it, so its end does not start the steps again.
		StopAllCoroutines();
		inProgress = false;
		// Phase 16 runs the same restore as a normal finish, with the wait taken from delay.
		phase = 16;
	}
	public void init(){
		screenWipe = GetComponent<ScreenWipe>();
		tutorialCamera = GameObject.Find("Tutorial Camera").camera;
		startCheckPoint = World.checkPointHandler.getCheckPoint(-1).GetComponent<CheckPoint>();
		backGround = transform.gameObject.transform.FindChild("BG").gameObject; 
		// PlayerPrefs returns 0 when the key was never saved, so the skip button stays hidden on a
		// first run.
		tutorialDone = PlayerPrefs.GetInt("TutorialDone");
		glow = GameObject.Find("UI Root").transform.Find("Panel").Find("LeftBottomAnchor").Find("Circle").Find("p_tutorial_glow_01").gameObject;	
		glow.SetActive(true);
		// The tutorial runs only when the start checkpoint activates one of these two objectives
		// first; an empty list also leads to -3.
		if(startCheckPoint.activateObjectives.Length>0&&(startCheckPoint.activateObjectives[0].Equals("objective01_tutorial01")||startCheckPoint.activateObjectives[0].Equals("objective02_01"))){
			Debug.Log("Lesz tutorial");
			phase = -2;
		}else{
			phase = -3;
		}
	}
	
	
	
	IEnumerator DoFade(int nextPhase) {
		// Update keeps calling this every frame while phase 0 lasts, so this guard makes every
		// call after the first end at once; phase changes only when the running fade completes.
		if (inProgress) yield break;
		inProgress = true;
		yield return StartCoroutine(screenWipe.CrossFadePro(CameraHandler.mainCamera, tutorialCamera, 1.0f));
		inProgress = false;  
		phase = nextPhase;
	}
	
	IEnumerator BackFade(int nextPhase) {
		if (inProgress) yield break;
		inProgress = true;
		yield return StartCoroutine(screenWipe.CrossFadePro(tutorialCamera,CameraHandler.mainCamera, 1.0f));
		inProgress = false;
		phase = nextPhase;
	}
	
	/// <summary>
	/// param holds the objective name, the trigger's parent name (the wave child) and the name of
	/// the collider that hit it.
	/// </summary>
	private void Triggered(string[] param){
		Debug.Log("param:"+param[0]+".."+param[1]+".."+param[2]);
		
		// Each branch needs both the objective and the waiting even phase, so repeated or
		// out-of-order messages are ignored.
		if(param[0].Equals("objective01_tutorial01") && phase == 2){
			phase = 3;
			ObjectiveHandler.incObjective(param[0]);
			ObjectiveHandler.activateObjective("objective01_tutorial02");
			// Hiding the wave child also disables its trigger, which has already sent its message,
			// so no second call follows.
			gameObject.transform.FindChild(param[1]).gameObject.SetActive(false);
		}
		if(param[0].Equals("objective01_tutorial02") && phase == 4){
			phase = 5;
			ObjectiveHandler.incObjective(param[0]);
			ObjectiveHandler.activateObjective("objective01_tutorial03");
			Destroy(tweenScale);
			gameObject.transform.FindChild(param[1]).gameObject.SetActive(false);
		}
		if(param[0].Equals("objective01_tutorial03") && phase == 6){
			phase = 7;
			ObjectiveHandler.incObjective(param[0]);
			ObjectiveHandler.activateObjective("objective01_tutorial04");
			Destroy(tweenScale);
			gameObject.transform.FindChild("Wave_03_Kill_Soldier_Single").gameObject.SetActive(false);
		}
		if(param[0].Equals("objective01_tutorial04") && phase == 8){
			phase = 9;
			ObjectiveHandler.incObjective(param[0]);
			ObjectiveHandler.activateObjective("objective01_tutorial05");
			Destroy(tweenScale);
		}
		if(param[0].Equals("objective01_tutorial05") && phase == 10){
			ObjectiveHandler.incObjective(param[0]);
			// The group wave sends one message per kill; the step advances only when
			// checkObjective reports the count is complete.
			bool complete = ObjectiveHandler.checkObjective(param[0]);
			Debug.Log("Completed:"+complete+"..."+Time.frameCount);
			if(complete){
				phase = 11;
				ObjectiveHandler.activateObjective("objective01_tutorial06");
				Destroy(tweenScale);
				gameObject.transform.FindChild("Wave_05_Kill_Soldier_Group").gameObject.SetActive(false);
			}
		}
		if(param[0].Equals("objective01_tutorial06") && phase == 12){
			phase = 13;
			ObjectiveHandler.incObjective(param[0]);
			ObjectiveHandler.activateObjective("objective01_tutorial07");
		}
		if(param[0].Equals("objective01_tutorial07") && phase == 14){
			phase = 15;
			Destroy(tweenScale);
			ObjectiveHandler.incObjective(param[0]);
			gameObject.transform.FindChild("Wave_07_Destroy_Jeep_RPG").gameObject.SetActive(false);
		}
	}

	void Update () {
		// An exit or restart has dropped the player (World.reset) while the next scene loads.
		if(World.player == null) return;
		if(phase == -2){
			// The HUD parts are hidden once, but the icons stay hidden each frame until the player
			// object carries this name.
			if(firstTime){
				InGameGuiHandler.rightCircle.gameObject.SetActive(false);
				InGameGuiHandler.leftCircle.gameObject.SetActive(false);
				InGameGuiHandler.objective.SetActive(false);
				InGameGuiHandler.hpBar.gameObject.SetActive(false);
				InGameGuiHandler.hpBarBG.gameObject.SetActive(false);
				
				firstTime = false;
			}	
			if(World.player.gameObject.name.Equals("Player01")){
				for(int i=0;i<	InGameGuiHandler.icons.Count;i++){
					InGameGuiHandler.icons[i].SetActive(false);
					InGameGuiHandler.labels[i].gameObject.SetActive(false);
				}
				phase = -1;
			}
		}
		if(phase == -1){
			if(Time.timeSinceLevelLoad>startTime){
				Debug.Log("Start Tutorial");
				if(tutorialDone>0){
					InGameGuiHandler.skipTutorial.SetActive(true);
				}
				
				phase = startPhase;
				// Saved before any teleport, because phase 1 moves the player and phase 16 puts
				// them back here.
				playerPrevPosition = World.player.getPosition3D();
				cameraPrevPosition = CameraHandler.mainCamera.transform.position;
				tutorialCamera.enabled = true;
				tutorialCamera.transform.position = CameraHandler.mainCamera.transform.position;
				tutorialCamera.fieldOfView = 50;
				
				World.player.setWeaponBullet(0,-1);
				World.player.setWeaponBullet(1,-1);
				World.player.setWeaponBullet(2,-1);
			}
		}
		
		// Odd phases set up a step and increment at once; even phases 2, 10 and 14 do per-frame
		// work, while 4, 6, 8 and 12 simply wait for Triggered.
		switch (phase) {
		case -1:
			InGameGuiHandler.nGUICamera.enabled = true;
			break;
		case 0:
			CameraHandler.attachEar(tutorialCamera.gameObject);
					// The background sits 19 units below and 15 ahead of the tutorial camera;
					// these calls repeat each frame until the fade finishes.
					backGround.transform.position = new Vector3(tutorialCamera.transform.position.x,tutorialCamera.transform.position.y-19,tutorialCamera.transform.position.z+15);
					StartCoroutine(DoFade(phase+1));
					CameraHandler.setXRotation(50);
					CameraHandler.setYDelta(19);
			InGameGuiHandler.disableControls();
			break;
		case 1:
			Debug.Log("Tutorial indul");
			World.player.setPosition3D(new UnityEngine.Vector3(204,20,220));
			
			// Moving the camera by the player's displacement keeps their relative framing
			// unchanged after the teleport.
			tutorialCamera.transform.position += World.player.getPosition3D() - playerPrevPosition; 
			backGround.transform.position = new Vector3(tutorialCamera.transform.position.x,tutorialCamera.transform.position.y-19,tutorialCamera.transform.position.z+15);
				
			InGameGuiHandler.leftCircle.gameObject.SetActive(true);
			tweenScale = InGameGuiHandler.leftCircle.gameObject.AddComponent<TweenScale>();
			tweenScale.to.x = 1.11f;
			tweenScale.to.y = 1.11f;
			tweenScale.to.z = 1.11f;
			tweenScale.style = UITweener.Style.PingPong;
			
			glow.transform.parent = InGameGuiHandler.leftCircle.gameObject.transform;
			// The glow goes to the sprite's top-left corner, e.g. a 200×160 circle gives (-100,
			// 80); the right circle uses +width/2 instead.
			glow.transform.localPosition = new Vector3(-glow.transform.parent.GetComponent<UISprite>().width/2,glow.transform.parent.GetComponent<UISprite>().height/2);
			InGameGuiHandler.objective.SetActive(true);
			InGameGuiHandler.setInGameState();
			phase++;
			break;
		case 2:
			// Only the height follows the camera here; x and z stay where phase 1 placed the
			// background.
			backGround.transform.position = new Vector3(backGround.transform.position.x,tutorialCamera.transform.position.y-19,backGround.transform.position.z);
			break;			
		case 3:
			gameObject.transform.Find("Wave_02_Move_Down").gameObject.SetActive(true);
			phase++;
			break;
		case 5:		
			gameObject.transform.Find("Wave_03_Kill_Soldier_Single").gameObject.SetActive(true);
			InGameGuiHandler.rightCircle.gameObject.SetActive(true);
			tweenScale = InGameGuiHandler.rightCircle.gameObject.AddComponent<TweenScale>();
			tweenScale.to.x = 1.11f;
			tweenScale.to.y = 1.11f;
			tweenScale.to.z = 1.11f;
			tweenScale.style = UITweener.Style.PingPong;
			
			glow.transform.parent = InGameGuiHandler.rightCircle.gameObject.transform;
			glow.transform.localPosition = new Vector3(glow.transform.parent.GetComponent<UISprite>().width/2,glow.transform.parent.GetComponent<UISprite>().height/2);
			phase++;
			break;	
		case 7:		
			World.player.setWeaponBullet(0,0);
			gameObject.transform.Find("Wave_04_Pick_Up_Shotgun").gameObject.SetActive(true);
			
			glow.transform.parent = InGameGuiHandler.leftCircle.gameObject.transform;
			glow.transform.localPosition = new Vector3(-glow.transform.parent.GetComponent<UISprite>().width/2,glow.transform.parent.GetComponent<UISprite>().height/2);
			phase++;
			break;	
		case 9:
			gameObject.transform.Find("Wave_05_Kill_Soldier_Group").gameObject.SetActive(true);
			
			
			InGameGuiHandler.icons[0].SetActive(true);
			InGameGuiHandler.icons[2].SetActive(true);
			tweenScale = InGameGuiHandler.icons[2].AddComponent<TweenScale>();
			tweenScale.to.x = 1.11f;
			tweenScale.to.y = 1.11f;
			tweenScale.to.z = 1.11f;
			tweenScale.style = UITweener.Style.PingPong;
			glow.transform.parent = InGameGuiHandler.icons[2].gameObject.transform;
			glow.transform.localPosition = Vector3.zero;
			phase++;
			break;	
		case 10:
			// Once the player picks weapon 2, the icon is left at 0.7 scale and the glow moves to
			// the right circle. Because a destroyed tween compares equal to null, switching away
			// later creates a new pulse.
			if(World.player.getCurrentWeapon()==2){
				if(tweenScale!=null){
					tweenScale.gameObject.transform.localScale =new Vector3(0.7f,0.7f,0.7f);
				}
				Destroy(tweenScale);
				glow.transform.parent = InGameGuiHandler.rightCircle.gameObject.transform;
				glow.transform.localPosition = new Vector3(glow.transform.parent.GetComponent<UISprite>().width/2,glow.transform.parent.GetComponent<UISprite>().height/2);
			}else if(tweenScale==null){		
				tweenScale = InGameGuiHandler.icons[2].AddComponent<TweenScale>();
				tweenScale.to.x = 1.11f;
				tweenScale.to.y = 1.11f;
				tweenScale.to.z = 1.11f;
				tweenScale.style = UITweener.Style.PingPong;
				glow.transform.parent = InGameGuiHandler.icons[2].gameObject.transform;
				glow.transform.localPosition = Vector3.zero;
			}
			break;	
		case 11:
			World.player.setWeaponBullet(2,0);
			gameObject.transform.Find("Wave_06_Pick_Up_RPG").gameObject.SetActive(true);
			
			glow.transform.parent = InGameGuiHandler.leftCircle.gameObject.transform;
			glow.transform.localPosition = new Vector3(-glow.transform.parent.GetComponent<UISprite>().width/2,(glow.transform.parent.GetComponent<UISprite>().height/2));
			phase++;
			break;	
		case 13:
			gameObject.transform.Find("Wave_07_Destroy_Jeep_RPG").gameObject.SetActive(true);
				
			InGameGuiHandler.icons[1].SetActive(true);
			tweenScale = InGameGuiHandler.icons[1].AddComponent<TweenScale>();
			tweenScale.to.x = 1.11f;
			tweenScale.to.y = 1.11f;
			tweenScale.to.z = 1.11f;
			tweenScale.style = UITweener.Style.PingPong;
			glow.transform.parent = InGameGuiHandler.icons[1].gameObject.transform;
			glow.transform.localPosition = Vector3.zero;
			phase++;
			break;	
		case 14:
			if(World.player.getCurrentWeapon()==1){
				if(tweenScale!=null){
					tweenScale.gameObject.transform.localScale =new Vector3(0.7f,0.7f,0.7f);
				}
				Destroy(tweenScale);
				glow.transform.parent = InGameGuiHandler.rightCircle.gameObject.transform;
				glow.transform.localPosition = new Vector3(glow.transform.parent.GetComponent<UISprite>().width/2,glow.transform.parent.GetComponent<UISprite>().height/2);
			}else if(tweenScale==null){		
				tweenScale = InGameGuiHandler.icons[1].AddComponent<TweenScale>();
				tweenScale.to.x = 1.11f;
				tweenScale.to.y = 1.11f;
				tweenScale.to.z = 1.11f;
				tweenScale.style = UITweener.Style.PingPong;
				glow.transform.parent = InGameGuiHandler.icons[1].gameObject.transform;
				glow.transform.localPosition = Vector3.zero;
			}
			break;	
		case 15:
			// Gives five seconds after the last objective before the game is restored.
			delay = Time.time+5;
			phase++;
			break;	
		case 16:
			if(delay<Time.time){
				// Marks the tutorial as done, so the skip button is shown on later runs.
				PlayerPrefs.SetInt("TutorialDone",1);
				InGameGuiHandler.skipTutorial.SetActive(false);
				
				gameObject.transform.Find("Wave_07_Destroy_Jeep_RPG").gameObject.SetActive(false);
				World.player.setWeaponBullet(0,-1);
				World.player.setWeaponBullet(1,10);
				World.player.setWeaponBullet(2,25);
				World.player.setCurrentWeapon(0);
				World.player.setPosition3D(playerPrevPosition);
				tutorialCamera.transform.position = cameraPrevPosition;
				InGameGuiHandler.hpBar.gameObject.SetActive(true);
                InGameGuiHandler.hpBarBG.gameObject.SetActive(true);
                InGameGuiHandler.pause.SetActive(true);
				InGameGuiHandler.nGUICamera.enabled = true;
				InGameGuiHandler.refreshBulletLabes();
				glow.SetActive(false);
				
				for(int i=0;i<InGameGuiHandler.icons.Count;i++){
					InGameGuiHandler.labels[i].gameObject.SetActive(true);
				}
				
				CameraHandler.attachEar(CameraHandler.mainCamera.gameObject);
				CameraHandler.setYDelta(18);
				CameraHandler.setXRotation(50);
				// Phase stays 16 until the fade back to the main camera ends and sets 17.
				StartCoroutine(BackFade(17));
			}
			break;	
		}	
		// Phases outside 0 to 16 leave the camera to normal play.
		if(phase>=0 && phase<17){
			CameraHandler.tutorialCameraAlignPosition(tutorialCamera,World.player);
		}
	}
}
