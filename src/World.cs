/*
 * Runs one game level as a Unity component. Awake resets the shared static handlers, Start wires
 * the UI, loads the player and picks the difficulty, and LateUpdate turns touch, mouse and
 * keyboard input into player movement and shooting each frame. Two virtual sticks are tracked by
 * owner fields holding -2 for free, -1 for the mouse, or a finger id, and OnGUI draws each knob
 * from the positions LateUpdate stores. Difficulty and the WorldProperty reference are static, so
 * other code can read the HP, damage and score multipliers without a World instance. LateUpdate
 * also lowers or restores the quality level from a running frame-rate balance, and FixedUpdate
 * refreshes which sticks the player allows every half second.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class World : MonoBehaviour
{
    /// <summary>
    /// Copied from References in Start and used by refreshJoyPositions to place both stick centers.
    /// </summary>
    public static Vector2 scaledScreenSize;
    /// <summary>
    /// Stick centers in top-left-origin screen pixels; touch and mouse positions are flipped with
    /// Screen.height - y before being measured against them.
    /// </summary>
    private static Vector2 leftStickCircleCenter;
    private static Vector2 rightStickCircleCenter;

    private UISprite leftJoy;
    private UISprite rightJoy;

    private Vector2 screenScale;
    private Vector2 screenSize;

    /// <summary>
    /// Owner of the move stick: -2 means free, -1 the mouse, and zero or more the fingerId of the
    /// touch holding it; joyShootPush follows the same rule for the shoot stick.
    /// </summary>
    private int joyPush = -2;
    private int joyShootPush = -2;
    /// <summary>
    /// Last stick position in top-left-origin pixels; an x of 0 or less marks the stick as inactive
    /// for this frame.
    /// </summary>
    private Vector2 joyPos;
    private Vector2 joyShootPos;
    private Touch joyTouch;
    private Touch joyShootTouch;

    /// <summary>
    /// fps counts frames in the current window, while fpsWrite keeps the last finished count that
    /// the quality balancer reads.
    /// </summary>
    private int fps = 0;
    private int fpsWrite = 0;
	private float fpsTimer = 0f;

    /// <summary>
    /// Stick radius in pixels, 75 times the GUI screen scale; with a scale of (1, 1) a touch must
    /// land within 75 pixels of a center to claim that stick.
    /// </summary>
    private Vector2 scaledSize;

    private Camera guiCamera = null;

    public static CheckPointHandler checkPointHandler = null;

    int guiRepaintFrame = 0;

    /// <summary>
    /// Running balance read by LateUpdate; it starts at 0 with the better-quality flag set, so the
    /// first LateUpdate already drops to the lower level.
    /// </summary>
    private int qualifyBalancer = 0;
    private bool isBetterQualify = true;

    /// <summary>
    /// Time.time of the last controller check in FixedUpdate.
    /// </summary>
    float serviceTimer = 0f;

    /// <summary>
    /// Copied from the player's controller list every half second; while a flag is false, that
    /// stick's input is ignored and its knob hidden.
    /// </summary>
    bool shootEnabled = false;
    bool moveEnabled = false;

    public static float accountScore = 0f;

    public static int upgradeWeaponValue = 0;
    public static int upgradeArmorValue = 0;
    public static int upgradeHealthValue = 0;

    public enum Difficulty
    {
        Easy,
        Normal,
        Hard,
        Brutal,
        Custom,
    }
    /// <summary>
    /// Static so the multiplier getters can read it; setupDifficulty sets it from Start.
    /// </summary>
    static Difficulty difficulty = Difficulty.Normal;

    //// World starter stuff

    public void reset( bool full = false)
    {
        // With full false this prepares a level: objectives, camera and floating text are
        // initialized, and an existing checkpoint handler is reset. With full true the camera and
        // floating text are reset instead and the checkpoint handler is dropped. In both cases the
        // player is cleared and the other shared handlers are reset.
        Debug.Log("ResetGame");

        player = null;

        PoolHandler.reset(full);
        ObjectiveHandler.reset();
        // Objectives read their settings from the WorldProperty on this same GameObject.
        WorldProperty properties = this.gameObject.GetComponent<WorldProperty>();
        
        if (full == false)
        {
            ObjectiveHandler.init(properties);
        }

        if (full == false)
        {
            CameraHandler.init();
        }
        else
        {
            CameraHandler.reset();
        }

        InGameGuiHandler.reset();
        Teams.reset();
        WindManager.reset();
        
        if (full == false)
        {
            if (checkPointHandler != null)
            {
                checkPointHandler.reset();
            }
        }
        else
        {
            checkPointHandler = null;
        }

        MessageHandler.reset(full);

        SectorManager.reset();

        if (full == false)
        {
            FloatingText.init();
        }
        else
        {
            FloatingText.reset();
        }

        LootHandler.reset();

        // PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install starts with no
        // upgrades.
        upgradeWeaponValue = PlayerPrefs.GetInt("WeaponUpgrade");
        upgradeArmorValue = PlayerPrefs.GetInt("ArmorUpgrade");
        upgradeHealthValue = PlayerPrefs.GetInt("HealthUpgrade");
    }

    /// <summary>
    /// Hides the start fade-in sprite, found by its path under the UI Root panel.
    /// </summary>
    public void disableStartFadeIn()
    {
        GameObject.Find("UI Root").transform.Find("Panel").Find("LeftBottomAnchor").Find("Start_fadein").gameObject.SetActive(false);
    }

    void Awake()
    {
        Screen.sleepTimeout = 0;
        // Set first so the static multiplier getters have a source.
        worldProperty = this.gameObject.GetComponent<WorldProperty>();
        reset();
        Debug.Log("World.Awake");
        QualitySettings.SetQualityLevel(References.defaultQualitySettings);
        QualitySettings.vSyncCount = 0;
        // This 30 is replaced by 40 in Start, and the quality switch in the first LateUpdate sets
        // 30 again.
        Application.targetFrameRate = 30;
    }
    
    void Start()
    {
        Application.targetFrameRate = 40;
        scaledScreenSize = References.scaledScreenSize;
        // A step of 0.05 seconds gives 20 FixedUpdate calls per second.
        Time.fixedDeltaTime = 0.05f;
        guiCamera = GameObject.Find("UI Root").transform.Find("Camera").camera;
        leftJoy = GameObject.Find("UI Root").transform.Find("Panel").transform.Find("LeftJoy").GetComponent<UISprite>();
        rightJoy = GameObject.Find("UI Root").transform.Find("Panel").transform.Find("RightJoy").GetComponent<UISprite>();
        Debug.Log("SetSCreenSize:" + Screen.width + ".." + Screen.height);
        WindHandler.init();
        LootHandler.init();
        CameraHandler.init();

        // The data handler exists before the checkpoint handler's init receives it, and the
        // saved-data reset below runs before Load, so Load reads the cleared data.
        playerDataHandler = new PlayerDataHandler(worldProperty);
        InGameGuiHandler.setWorldProperty(worldProperty);

        checkPointHandler = GameObject.Find("CheckPoints").GetComponent<CheckPointHandler>();
        checkPointHandler.init(playerDataHandler);

        if(AppManager.GetResetSavedDataFlag())
        {
            Debug.Log("ResetSavedData");
            playerDataHandler.Reset();
            AppManager.SetResetSavedDataFlag(false);
        }
        // Load supplies the Player that all input in LateUpdate drives.
        player = playerDataHandler.Load();
        
        SectorManager.checkSector(player.gameObject.transform.position, 1000);
        screenScale = InGameGuiHandler.getScreenScale();
        screenSize = InGameGuiHandler.getScreenSize();
        scaledSize = 75f * screenScale;
        SoundControl.SetMusicVolume(PlayerPrefs.GetFloat("Music"));
        SoundControl.PlayAmbient(AmbientSFXName);
        setupDifficulty();
        ObjectiveHandler.postInit();
        InGameGuiHandler.energyUpdate();

        lightGameObject = GameObject.Find("Directional_light");

        CameraHandler.earOn();
        SoundControl.SetSoundVolume(1f);
        AudioListener.volume = 1f;
    }

    /// <summary>
    /// Arena worlds always use Custom and ignore the saved choice; otherwise the name stored under
    /// the Difficulty key picks the level, and a missing or unknown name gives Normal.
    /// </summary>
    void setupDifficulty()
    {
        if (worldProperty.worldType == WorldProperty.WorldType.Arena)
        {
            difficulty = Difficulty.Custom;
            return;
        }

        string difficultyName = PlayerPrefs.GetString("Difficulty");
        switch (difficultyName)
        {
            case "Easy" :
                difficulty = Difficulty.Easy;
                break;
            case "Hard":
                difficulty = Difficulty.Hard;
                break;
            case "Brutal":
                difficulty = Difficulty.Brutal;
                break;
            default:
                difficulty = Difficulty.Normal;
                break;
        }
    }

    /// <summary>
    /// Recomputes both stick centers from scaledScreenSize; WorldProperty.Start calls it.
    /// </summary>
    public static void refreshJoyPositions()
    {
        leftStickCircleCenter = InGameGuiHandler.getLeftStickCircleCenter(scaledScreenSize);
        rightStickCircleCenter = InGameGuiHandler.getRightStickCircleCenter(scaledScreenSize);
    }

    /// <summary>
    /// Claims a free stick for a touch within scaledSize.y of a fixed point set in by scaledSize
    /// from the bottom-left or bottom-right corner. It uses the same top-origin flip as LateUpdate,
    /// but it measures from these corner points rather than from the stick centers.
    /// </summary>
    void touchHandling(Touch touch)
    {
        if (joyPush == -2)
        {
            if (Vector2.Distance(new Vector2(scaledSize.x, Screen.height - scaledSize.y), new Vector2(touch.position.x, Screen.height - touch.position.y)) < scaledSize.y)
            {
                joyPush = touch.fingerId;
                joyTouch = touch;
            }
        }
        if (joyShootPush == -2)
        {
            if (Vector2.Distance(new Vector2(Screen.width - scaledSize.x, Screen.height - scaledSize.y), new Vector2(touch.position.x, Screen.height - touch.position.y)) < scaledSize.y)
            {
                joyShootPush = touch.fingerId;
                joyShootTouch = touch;
            }
        }
    }


    /// <summary>
    /// Casts a ray from the main camera through a bottom-origin screen point for up to 999 units
    /// and passes every object tagged Loot along it to LootHandler with the player, so all loot
    /// under one tap is touched.
    /// </summary>
    void CheckTap(Vector2 position)
    {
        if (Camera.main == null)
        {
            return;
        }
        Ray ray = Camera.main.ScreenPointToRay(new Vector3(position.x, position.y, 0f));
	    RaycastHit[] hits = Physics.RaycastAll(ray, 999);

        for (int i=0;i<hits.Length;i++)
	    {
            if (hits[i].transform.gameObject.tag.Equals("Loot"))
		    {
			    Debug.Log("Tapped:"+hits[i].transform.gameObject.name);
			    LootHandler.touched(player,hits[i].transform.gameObject);
		    }
	    }
    }

    /// <summary>
    /// Each getter maps the static difficulty to the matching field of the current WorldProperty;
    /// the default of 1 is reached only for a value outside the enum.
    /// </summary>
    public static float GetHPMultiplier()
    {
        switch (difficulty)
        {
            case Difficulty.Easy:
                return worldProperty.easyHPMultiplier;
            case Difficulty.Normal:
                return worldProperty.normalHPMultiplier;
            case Difficulty.Hard:
                return worldProperty.hardHPMultiplier;
            case Difficulty.Brutal:
                return worldProperty.brutalHPMultiplier;
            case Difficulty.Custom:
                return worldProperty.customHPMultiplier;

            default:
                return 1f;
        }
    }

    public static float GetDamageMultiplier()
    {
        switch (difficulty)
        {
            case Difficulty.Easy:
                return worldProperty.easyDamageMultiplier;
            case Difficulty.Normal:
                return worldProperty.normalDamageMultiplier;
            case Difficulty.Hard:
                return worldProperty.hardDamageMultiplier;
            case Difficulty.Brutal:
                return worldProperty.brutalDamageMultiplier;
            case Difficulty.Custom:
                return worldProperty.customDamageMultiplier;

            default:
                return 1f;
        }
    }

    public static float GetScoreMultiplier()
    {
        switch (difficulty)
        {
            case Difficulty.Easy:
                return worldProperty.easyScoreMultiplier;
            case Difficulty.Normal:
                return worldProperty.normalScoreMultiplier;
            case Difficulty.Hard:
                return worldProperty.hardScoreMultiplier;
            case Difficulty.Brutal:
                return worldProperty.brutalScoreMultiplier;
            case Difficulty.Custom:
                return worldProperty.customScoreMultiplier;

            default:
                return 1f;
        }
    }

    /// <summary>
    /// Static so the multiplier getters and other code can reach the level's properties; Awake
    /// assigns it.
    /// </summary>
    private static WorldProperty worldProperty;
    /// <summary>
    /// Shared player reference; LateUpdate replaces it with whatever Player.UpdateFrame returns.
    /// </summary>
    public static Player player;

    /// <summary>
    /// Runs after all Update calls. It measures the frame rate and adjusts quality, and while in
    /// game it turns input into player commands; then it lets cutscenes or the camera act and
    /// advances the player.
    /// </summary>
    void LateUpdate()
    {
        // Frames are counted over about one second; the checks below read the last full count.
        fps++;
        fpsTimer += Time.deltaTime;
        if (fpsTimer > 1f)
        {
            fpsWrite = fps;
            fpsTimer = 0f;
            fps = 0;
        }

        // Under 20 frames a second the balancer falls, at 30 or more it rises.
        if (fpsWrite < 20)
        {
            qualifyBalancer--;
        }
        if (fpsWrite >= 30)
        {
            qualifyBalancer++;
        }
        
        // The balance changes once per frame, not per second, and has no bound; frames at 20 to 29
        // fps leave it as it is. Starting from 0, it takes more than 100 net fast frames to pass
        // 100 and restore the default level, and a value of exactly 100 triggers neither switch.
        if (qualifyBalancer < 100 && isBetterQualify)
        {
            // The lower level is one below References.defaultQualitySettings.
            QualitySettings.SetQualityLevel(References.defaultQualitySettings-1);
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = 30;
            isBetterQualify = false;
        }
        if (qualifyBalancer > 100 && !isBetterQualify)
        {
            QualitySettings.SetQualityLevel(References.defaultQualitySettings);
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = 30;
            isBetterQualify = true;
        }

        if (InGameGuiHandler.getGameState() == InGameGuiHandler.GameState.inGame)
        {
            // Shooting is stopped first each frame, so it continues only on frames where a stick
            // or an arrow key fires again.
            player.stopShooting();

            // Clearing x marks both sticks inactive until an owner writes a position below.
            joyPos.x = 0f;
            joyShootPos.x = 0f;

            // For each touch, a free stick is claimed by a finger inside its circle, an owned
            // stick follows its matching fingerId, and every new touch is also tested as a tap on
            // loot.
            foreach (Touch t in Input.touches)
            {
                if (joyPush == -2)
                {
                    if (Vector2.Distance(leftStickCircleCenter, new Vector2(t.position.x, Screen.height - t.position.y)) < scaledSize.y)
                    {
                        joyPush = t.fingerId;
                        joyTouch = t;
                    }
                }
                if (joyShootPush == -2)
                {
                    if (Vector2.Distance(rightStickCircleCenter, new Vector2(t.position.x, Screen.height - t.position.y)) < scaledSize.y)
                    {
                        joyShootPush = t.fingerId;
                        joyShootTouch = t;
                    }
                }
                if (joyPush >= 0)
                {
                    if (t.fingerId == joyPush)
                    {
                        joyTouch = t;
                    }
                }
                if (joyShootPush >= 0)
                {
                    if (t.fingerId == joyShootPush)
                    {
                        joyShootTouch = t;
                    }
                }
                if (t.phase == TouchPhase.Began)
                {
                    CheckTap(t.position);
                }
            }
            // A stick whose finger is no longer in Input.touches goes back to -2.
            if (joyPush >= 0)
            {
                bool foundTouch = false;
                foreach (Touch t in Input.touches)
                {
                    if (t.fingerId == joyPush)
                    {
                        foundTouch = true;
                        break;
                    }
                }
                if (foundTouch == false)
                {
                    joyPush = -2;
                }
            }

            if (joyShootPush >= 0)
            {
                bool foundTouch = false;
                foreach (Touch t in Input.touches)
                {
                    if (t.fingerId == joyShootPush)
                    {
                        foundTouch = true;
                        break;
                    }
                }
                if (foundTouch == false)
                {
                    joyShootPush = -2;
                }
            }

            // While mouse button 0 is held, the mouse can claim either free stick as owner -1, and
            // CheckTap runs on every held frame, not only on the press.
            if (Input.GetMouseButton(0))
            {
                if (joyPush == -2)
                {
                    if (Vector2.Distance(leftStickCircleCenter, new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)) < scaledSize.y)
                    {
                        joyPush = -1;
                    }
                }
                if (joyShootPush == -2)
                {
                    if (Vector2.Distance(rightStickCircleCenter, new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)) < scaledSize.y)
                    {
                        joyShootPush = -1;
                    }
                }
                CheckTap(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
            }
            // With button 0 up, both owners return to -2 before positions are read, finger owners
            // included, so a stick position is taken this frame only while button 0 reads as held.
            if (Input.GetMouseButton(0) == false)
            {
                joyPush = -2;
                joyShootPush = -2;
            }
            if (joyPush == -1)
            {
                joyPos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            }
            if (joyPush >= 0)
            {
                joyPos = new Vector2(joyTouch.position.x, Screen.height - joyTouch.position.y);
            }

            if (joyShootPush == -1)
            {
                joyShootPos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            }
            if (joyShootPush >= 0)
            {
                joyShootPos = new Vector2(joyShootTouch.position.x, Screen.height - joyShootTouch.position.y);
            }

            // Direction is the offset from the stick center divided by scaledSize and is not
            // clamped: with a radius of 75, a finger 150 pixels right of the shoot center gives x
            // = 2. The shoot y is negated back to upward-positive, while the move y is passed in
            // top-origin form.
            if (joyShootPos.x > 0 && shootEnabled)
            {
                player.shotDirection(new Vector2((joyShootPos.x - rightStickCircleCenter.x) / scaledSize.x, -(joyShootPos.y - rightStickCircleCenter.y) / scaledSize.y), 1);
            }
            if (joyPos.x > 0 && moveEnabled)
            {
                player.stepDirection(new Vector2((joyPos.x - leftStickCircleCenter.x) / scaledSize.x, (joyPos.y - leftStickCircleCenter.y) / scaledSize.y), 1);
            }

            // These keys act once on release: J and L move the player to checkpoints chosen by
            // index, F1 to F5 set Time.timeScale to that factor, F10 pauses, and B sets 1000
            // bullets in weapon slots 0 to 2.
            if (Input.GetKeyUp(KeyCode.J))
            {
                player.setPosition3D(checkPointHandler.getCheckPoint(-1).gameObject.transform.position);
            }
            if (Input.GetKeyUp(KeyCode.L))
            {
                player.setPosition3D(checkPointHandler.getCheckPoint(checkPointHandler.getNOCheckPoint() - 2).gameObject.transform.position);
            }

            // W, A, S and D step, and the arrow keys shoot, on every held frame through GetKey.
            if (Input.GetKey(KeyCode.W))
            {
                player.stepForward(1);
            }
            if (Input.GetKey(KeyCode.S))
            {
                player.stepBackward(1);
            }
            if (Input.GetKey(KeyCode.A))
            {
                player.stepLeft(1);
            }
            if (Input.GetKey(KeyCode.D))
            {
                player.stepRight(1);
            }

            if (Input.GetKeyUp(KeyCode.F1))
            {
                Time.timeScale = 1f;
            }
            if (Input.GetKeyUp(KeyCode.F2))
            {
                Time.timeScale = 2f;
            }
            if (Input.GetKeyUp(KeyCode.F3))
            {
                Time.timeScale = 3f;
            }
            if (Input.GetKeyUp(KeyCode.F4))
            {
                Time.timeScale = 4f;
            }
            if (Input.GetKeyUp(KeyCode.F5))
            {
                Time.timeScale = 5f;
            }

            if (Input.GetKeyUp(KeyCode.F10))
            {
                InGameGuiHandler.OnPressPause(null);
            }

            if (Input.GetKeyUp(KeyCode.B))
            {
                player.setWeaponBullet(0, 1000);
                player.setWeaponBullet(1, 1000);
                player.setWeaponBullet(2, 1000);
            }
            if (Input.GetKey(KeyCode.UpArrow))
            {
                player.shotForward(1);
            }
            if (Input.GetKey(KeyCode.DownArrow))
            {
                player.shotBackward(1);
            }
            if (Input.GetKey(KeyCode.LeftArrow))
            {
                player.shotLeft(1);
            }
            if (Input.GetKey(KeyCode.RightArrow))
            {
                player.shotRight(1);
            }

            // The number keys also use GetKey, so an icon handler is called on each frame the key
            // is held.
            if (Input.GetKey(KeyCode.Alpha1))
            {
                InGameGuiHandler.OnPressIcon1(null);
            }
            if (Input.GetKey(KeyCode.Alpha2))
            {
                InGameGuiHandler.OnPressIcon2(null);
            }
            if (Input.GetKey(KeyCode.Alpha3))
            {
                InGameGuiHandler.OnPressIcon3(null);
            }

            MessageHandler.UpdateFrame();
            ObjectiveHandler.UpdateFrame();
        }
        // The camera follows the player only on frames where CutSceneHandler.UpdateFrame returns
        // false and the player asks for alignment.
        if (!CutSceneHandler.UpdateFrame())
        {
            if (player != null)
            {
                if (player.alignCamera)
                {
                    CameraHandler.alignPosition(player);
                }
            }
        }

        // The player's frame update returns the instance to keep; a null result clears the shared
        // reference and stops further player updates here.
        player = player != null ? player.UpdateFrame() : null;
    }
    
    /// <summary>
    /// Advances the GUI show timer and the sector check on every physics step, and every half
    /// second refreshes which sticks the player's controller list enables.
    /// </summary>
    void FixedUpdate()
    {
        InGameGuiHandler.stepShowTimer();

        if (player != null)
        {
            SectorManager.checkSector(player.gameObject.transform.position, 5);
        }
        
        // Runs once more than half a second has passed since serviceTimer; since serviceTimer
        // starts at 0, the first check comes once Time.time exceeds 0.5.
        if (serviceTimer < Time.time - 0.5f && player != null)
        {
			if (player.getControllers().Contains("RightJoy"))
			{
				shootEnabled = true;
			}
			else
			{
				shootEnabled = false;
			}
			if (player.getControllers().Contains("LeftJoy"))
			{
				moveEnabled = true;
			}
			else
			{
				moveEnabled = false;
			}
            serviceTimer = Time.time;
        }
    }

    public Player getPlayer()
    {
        return player;
    }

    /// <summary>
    /// Places the knob sprites from the stick positions LateUpdate stored; during pause it returns
    /// early, so the knobs stay where they were.
    /// </summary>
    private void OnGUI()
    {
        if(InGameGuiHandler.getGameState()==InGameGuiHandler.GameState.pause)
        {
            return;
        }
        bool started = InGameGuiHandler.getGameState() == InGameGuiHandler.GameState.inGame;
        if (started && joyPos.x > 0 && moveEnabled)
        {
            Vector2 testJoyPos = joyPos;

            // Outside the circle the knob is pulled back onto the rim; x and y are scaled by the
            // same distance.
            float joyDistance = Vector2.Distance(testJoyPos, new Vector2(leftStickCircleCenter.x, leftStickCircleCenter.y));
            // With a radius of 75 and a touch 150 pixels from the center, the offset is divided by
            // 2, so the knob sits 75 pixels out on the same line.
            if (joyDistance > scaledSize.y)
            {
                testJoyPos.x = leftStickCircleCenter.x + (testJoyPos.x - leftStickCircleCenter.x) / (joyDistance / scaledSize.y);
                testJoyPos.y = leftStickCircleCenter.y + (testJoyPos.y - leftStickCircleCenter.y) / (joyDistance / scaledSize.y);
            }
            // The stored position is flipped back to bottom-origin before the GUI camera converts
            // it to world space.
            leftJoy.transform.position = guiCamera.ScreenToWorldPoint(new Vector2(testJoyPos.x, Screen.height - testJoyPos.y));
        }
        else
        {
            if (leftJoy != null)
            {
                // An inactive or disabled stick is hidden by moving its knob far to the left in
                // local space.
                leftJoy.transform.localPosition = new Vector3(-1000, -2, -2);
            }
        }
        if (started && joyShootPos.x > 0 && shootEnabled)
        {
            Vector2 testJoyShootPos = joyShootPos;

            float joyShootDistance = Vector2.Distance(testJoyShootPos, new Vector2(rightStickCircleCenter.x, rightStickCircleCenter.y));
            if (joyShootDistance > scaledSize.y)
            {
                testJoyShootPos.x = rightStickCircleCenter.x + (testJoyShootPos.x - rightStickCircleCenter.x) / (joyShootDistance / scaledSize.y);
                testJoyShootPos.y = rightStickCircleCenter.y + (testJoyShootPos.y - rightStickCircleCenter.y) / (joyShootDistance / scaledSize.y);
            }
            rightJoy.transform.position = guiCamera.ScreenToWorldPoint(new Vector2(testJoyShootPos.x, Screen.height - testJoyShootPos.y));
        }
        else
        {
            if (rightJoy != null)
            {
                rightJoy.transform.localPosition = new Vector3(-1000, -2, -2);
            }
        }
    }

    private static Dictionary<string, int> pb;

    /// <summary>
    /// Built once and cached in version: major and minor are kept, the third part is turned into a
    /// date printed as year, two-digit month and day, and the fourth part is appended.
    /// </summary>
    public string Version
    {
        get
        {
            if (version == null)
            {
                // major.minor.builddate.versioncode
                version = Assembly.GetExecutingAssembly().GetName().Version.ToString().Split('.')[0] + "."
                    + Assembly.GetExecutingAssembly().GetName().Version.ToString().Split('.')[1] + "."+
                    getDate(Assembly.GetExecutingAssembly().GetName().Version.ToString().Split('.')[2]).Year +
                    getDate(Assembly.GetExecutingAssembly().GetName().Version.ToString().Split('.')[2]).Month.ToString().PadLeft(2,'0')
                    +getDate(Assembly.GetExecutingAssembly().GetName().Version.ToString().Split('.')[2]).Day
                    + "." + Assembly.GetExecutingAssembly().GetName().Version.ToString().Split('.')[3];
            }
            return version;
        }
    }

    /// <summary>
    /// The base is a default DateTime (year 1) moved forward 1999 years; the parsed number is then
    /// added as days, so 0 returns the base itself and 31 lands one month later. long.Parse throws
    /// on text that is not a number.
    /// </summary>
    public DateTime getDate(string timeStampS)
    {
        long timeStamp = long.Parse(timeStampS);

        DateTime dateTime = new DateTime();
        dateTime = dateTime.AddYears(1999);
        
        dateTime = dateTime.AddDays(timeStamp);

        return dateTime;
    }

    string version;

    GameObject lightGameObject;

    PlayerDataHandler playerDataHandler;

    /// <summary>
    /// Name of the ambient sound that Start plays through SoundControl.
    /// </summary>
    public string AmbientSFXName;
}
