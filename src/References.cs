/// <summary>
/// Holds game-wide settings: pool sizes, targeting limits, upgrade multipliers, layer indices,
/// screen size and per-asset foliage placement tables. Its static constructor runs once, on first
/// access to any member. It disables the main camera, looks up three layers by name, loads the
/// on-hit material through ResourceHandler, requests a resolution 1.3 times smaller in full screen,
/// stores a scaled screen size, applies the default quality level and re-enables the camera.
/// ResourceHandler.Load reads a stored asset bundle, so setResourceBundle must be called before
/// References is first touched. The three foliage tables use the same asset names as keys, so a new
/// asset needs an entry in each.
/// </summary>
public static class References
{
    public static int SpawnPoolCount = 20;
    /// <summary>
    /// SecondWeapon.init uses this count when the weapon's own bulletPoolCount is 0.
    /// </summary>
    public static int BulletPoolCount = 100;
    public static int MeshPoolCount = 20;
    public static bool FriendlyFire = false;
    public static float findTargetDistance = 30;
    public static float findTargetAngle = 10;
    public static float playerSpeechDeltaTime = 3;
    /// <summary>
    /// The static constructor sets this twice; the second assignment keeps Screen.width and
    /// Screen.height as read after SetResolution, each divided by 1.3 as a float.
    /// </summary>
    public static UnityEngine.Vector2 scaledScreenSize;
    public static UnityEngine.Vector2 grassScaleRange = new UnityEngine.Vector2(3.5f, 5);
    public static int noAffectedWindZone = 10;

    //weapons
    public static float[] upgradeWeaponModifer = {1, 1.15f, 1.3f, 1.45f, 1.6f, 1.75f};
    /// <summary>
    /// Index 0 leaves a stat unchanged, and each further level adds 0.15, so level 3 gives 1.45 and
    /// level 5 gives 1.75; an index above 5 is out of range.
    /// </summary>
    public static float[] upgradeArmorModifer = { 1, 1.15f, 1.3f, 1.45f, 1.6f, 1.75f };
    public static float[] upgradeHealthModifer = { 1, 1.15f, 1.3f, 1.45f, 1.6f, 1.75f };
    /// <summary>
    /// Loaded in the static constructor from
    /// Assets/Resources_Inline/Prefabs/Environments/p_onhitwhite.mat in the bundle; it stays null
    /// if the bundle has no such asset.
    /// </summary>
    public static UnityEngine.Material onHitMaterial;
    public static float onHitShowTime = 0.1f;

    public static int noEnemyIndicator = 8;

    /// <summary>
    /// Passed to QualitySettings.SetQualityLevel, so it is an index into the project's list of
    /// quality levels.
    /// </summary>
    public static int defaultQualitySettings = 2;
    //layers
    public static int terrainLayer;
    /// <summary>
    /// LayerMask.NameToLayer returns -1 when a layer name is not defined, so these fields can hold
    /// -1.
    /// </summary>
    public static int nonFunctionalLayer;
    public static int grassLayer;

    /// <summary>
    /// Keys are asset names and values are boxed floats, so readers must cast them; a missing key
    /// returns null instead of throwing. Every entry is currently 1.
    /// </summary>
    public static System.Collections.Hashtable FoliageScale = new System.Collections.Hashtable() 
	{ 
		{"vegetation_bush_01", 1f}, 
		{"vegetation_bush_02", 1f}, 
		{"vegetation_bush_03", 1f}, 
        {"vegetation_bush_04", 1f}, 
        {"vegetation_palm_01", 1f}, 
        {"vegetation_palm_02", 1f}, 
        {"vegetation_palm_03", 1f}, 
        {"vegetation_grass_01", 1f}, 
		{"vegetation_cactus_01", 1f}, 
		{"vegetation_cactus_02", 1f}, 
		{"vegetation_deadtree_01", 1f}, 
		{"vegetation_deadtree_02", 1f}, 
		{"vegetation_deadtree_03", 1f}, 
		{"vegetation_reed_01", 1f}, 
		{"vegetation_pine_01", 1f}, 
		{"vegetation_pine_02", 1f}, 
		{"vegetation_pine_03", 1f},
		{"vegetation_bush_01_skinned_converted", 1f}, 
		{"vegetation_bush_02_skinned_converted", 1f}, 
		{"veg_palm_01_skinned_converted", 1f}, 
		{"veg_palm_02_skinned_converted", 1f}, 
		{"veg_palm_03_skinned_converted", 1f}, 
        {"vegeation_grass_01_skinned_converted", 1f}, 
		{"veg_cactus_01_skinned_converted", 1f}, 
		{"veg_cactus_02_skinned_converted", 1f}, 
		{"veg_deadtree_01_skinned_converted", 1f}, 
		{"veg_deadtree_02_skinned_converted", 1f}, 
		{"vegetation_reed_01_skinned_converted", 1f}, 
		{"veg_pine_01_skinned_converted", 1f}, 
		{"veg_pine_02_skinned_converted", 1f}, 
		{"veg_pine_03_skinned_converted", 1f}, 
        {"vegetation_plantain_01", 1f},
	};

    /// <summary>
    /// Values are boxed Vector3s with one value per axis; several entries have 0 on y.
    /// </summary>
    public static System.Collections.Hashtable FoliageScaleRandomRange = new System.Collections.Hashtable() 
	{ 
		{"vegetation_bush_01", new UnityEngine.Vector3(.01f, .01f, .01f)}, 
		{"vegetation_bush_02", new UnityEngine.Vector3(.01f, 0f, .01f)}, 
		{"vegetation_bush_03", new UnityEngine.Vector3(.01f, 0f, .01f)}, 
        {"vegetation_bush_04", new UnityEngine.Vector3(.01f, 0f, .01f)}, 
        {"vegetation_palm_01", new UnityEngine.Vector3(.2f, .2f, .2f)}, 
        {"vegetation_palm_02", new UnityEngine.Vector3(.2f, .2f, .2f)}, 
        {"vegetation_palm_03", new UnityEngine.Vector3(.2f, .2f, .2f)}, 
        {"vegetation_grass_01", new UnityEngine.Vector3(.2f, .2f, .2f)}, 
		{"vegetation_cactus_01", new UnityEngine.Vector3(.2f, .2f, .2f)}, 
		{"vegetation_cactus_02", new UnityEngine.Vector3(.2f, .2f, .2f)}, 
		{"vegetation_deadtree_01", new UnityEngine.Vector3(.2f, .2f, .2f)}, 
		{"vegetation_deadtree_02", new UnityEngine.Vector3(.2f, .4f, .2f)}, 
		{"vegetation_deadtree_03", new UnityEngine.Vector3(.2f, .4f, .2f)}, 
		{"vegetation_reed_01", new UnityEngine.Vector3(.2f, .2f, .2f)}, 
		{"vegetation_pine_01", new UnityEngine.Vector3(.2f, .2f, .2f)}, 
		{"vegetation_pine_02", new UnityEngine.Vector3(.2f, .2f, .2f)}, 
		{"vegetation_pine_03", new UnityEngine.Vector3(.2f, .2f, .2f)},
		{"vegetation_bush_01_skinned_converted", new UnityEngine.Vector3(.01f, .01f, .01f)}, 
		{"vegetation_bush_02_skinned_converted", new UnityEngine.Vector3(.01f, 0f, .01f)}, 
		{"veg_palm_01_skinned_converted", new UnityEngine.Vector3(.2f, .2f, .2f)}, 
		{"veg_palm_02_skinned_converted", new UnityEngine.Vector3(.2f, .2f, .2f)}, 
		{"veg_palm_03_skinned_converted", new UnityEngine.Vector3(.2f, .2f, .2f)}, 
        {"vegeation_grass_01_skinned_converted", new UnityEngine.Vector3(.2f, .2f, .2f)}, 
		{"veg_cactus_01_skinned_converted", new UnityEngine.Vector3(.2f, .2f, .2f)}, 
		{"veg_cactus_02_skinned_converted", new UnityEngine.Vector3(.2f, .2f, .2f)}, 
		{"veg_deadtree_01_skinned_converted", new UnityEngine.Vector3(.2f, .2f, .2f)}, 
		{"veg_deadtree_02_skinned_converted", new UnityEngine.Vector3(.2f, .4f, .2f)}, 
		{"vegetation_reed_01_skinned_converted", new UnityEngine.Vector3(.2f, .2f, .2f)}, 
		{"veg_pine_01_skinned_converted", new UnityEngine.Vector3(.2f, .2f, .2f)}, 
		{"veg_pine_02_skinned_converted", new UnityEngine.Vector3(.2f, .2f, .2f)}, 
		{"veg_pine_03_skinned_converted", new UnityEngine.Vector3(.2f, .2f, .2f)}, 
        {"vegetation_plantain_01", new UnityEngine.Vector3(.2f, .2f, .2f)}, 
	};

    /// <summary>
    /// Values are boxed Vector3s with 360 on y for every entry and 10 or 15 on x and z.
    /// </summary>
    public static System.Collections.Hashtable FoliageRotateRandomRange = new System.Collections.Hashtable() 
	{ 
		{"vegetation_bush_01", new UnityEngine.Vector3(10, 360, 10)}, 
		{"vegetation_bush_02", new UnityEngine.Vector3(10, 360, 10)}, 
		{"vegetation_bush_03", new UnityEngine.Vector3(10, 360, 10)}, 
        {"vegetation_bush_04", new UnityEngine.Vector3(10, 360, 10)}, 
        {"vegetation_palm_01", new UnityEngine.Vector3(15, 360, 15)}, 
        {"vegetation_palm_02", new UnityEngine.Vector3(15, 360, 15)}, 
        {"vegetation_palm_03", new UnityEngine.Vector3(15, 360, 15)}, 
        {"vegetation_grass_01", new UnityEngine.Vector3(15, 360, 15)}, 
		{"vegetation_cactus_01", new UnityEngine.Vector3(15, 360, 15)}, 
		{"vegetation_cactus_02", new UnityEngine.Vector3(15, 360, 15)}, 
		{"vegetation_deadtree_01", new UnityEngine.Vector3(15, 360, 15)}, 
		{"vegetation_deadtree_02", new UnityEngine.Vector3(15, 360, 15)}, 
		{"vegetation_deadtree_03", new UnityEngine.Vector3(15, 360, 15)}, 
		{"vegetation_reed_01", new UnityEngine.Vector3(15, 360, 15)}, 
		{"vegetation_pine_01", new UnityEngine.Vector3(15, 360, 15)}, 
		{"vegetation_pine_02", new UnityEngine.Vector3(15, 360, 15)}, 
		{"vegetation_pine_03", new UnityEngine.Vector3(15, 360, 15)},
		{"vegetation_bush_01_skinned_converted", new UnityEngine.Vector3(10, 360, 10)}, 
		{"vegetation_bush_02_skinned_converted", new UnityEngine.Vector3(10, 360, 10)}, 
		{"veg_palm_01_skinned_converted", new UnityEngine.Vector3(15, 360, 15)}, 
		{"veg_palm_02_skinned_converted", new UnityEngine.Vector3(15, 360, 15)}, 
		{"veg_palm_03_skinned_converted", new UnityEngine.Vector3(15, 360, 15)}, 
        {"vegeation_grass_01_skinned_converted", new UnityEngine.Vector3(15, 360, 15)}, 
		{"veg_cactus_01_skinned_converted", new UnityEngine.Vector3(15, 360, 15)}, 
		{"veg_cactus_02_skinned_converted", new UnityEngine.Vector3(15, 360, 15)}, 
		{"veg_deadtree_01_skinned_converted", new UnityEngine.Vector3(15, 360, 15)}, 
		{"veg_deadtree_02_skinned_converted", new UnityEngine.Vector3(15, 360, 15)}, 
		{"vegetation_reed_01_skinned_converted", new UnityEngine.Vector3(15, 360, 15)}, 
		{"veg_pine_01_skinned_converted", new UnityEngine.Vector3(15, 360, 15)}, 
		{"veg_pine_02_skinned_converted", new UnityEngine.Vector3(15, 360, 15)}, 
		{"veg_pine_03_skinned_converted", new UnityEngine.Vector3(15, 360, 15)},
        {"vegetation_plantain_01", new UnityEngine.Vector3(15, 360, 15)}, 
	};

    /// <summary>
    /// Steps run in order, and the material load relies on a bundle already set in ResourceHandler.
    /// </summary>
    static References()
    {
        // The camera is kept in a local, because Camera.main returns only an enabled camera and so
        // cannot find it again for re-enabling.
        UnityEngine.Camera camera = UnityEngine.Camera.main;
        UnityEngine.Camera.main.enabled = false;
        terrainLayer = UnityEngine.LayerMask.NameToLayer("Terrain");
        nonFunctionalLayer = UnityEngine.LayerMask.NameToLayer("NonFunctional");
        grassLayer = UnityEngine.LayerMask.NameToLayer("Grass");
        // These first values are overwritten after SetResolution below.
        scaledScreenSize.x = UnityEngine.Screen.width;
        scaledScreenSize.y = UnityEngine.Screen.height;
        onHitMaterial = (UnityEngine.Material)ResourceHandler.Load("Prefabs/Environments/p_onhitwhite", "mat");
        // Example: a 1920x1080 screen requests 1476x830, because 1920/1.3 = 1476.9 and 1080/1.3 =
        // 830.8 are truncated to int.
        UnityEngine.Screen.SetResolution((int)(UnityEngine.Screen.width/1.3f), (int)(UnityEngine.Screen.height/1.3f), true);
        // Unlike the SetResolution arguments, these values are not truncated.
        scaledScreenSize.x = UnityEngine.Screen.width/1.3f;
        scaledScreenSize.y = UnityEngine.Screen.height/1.3f;
        UnityEngine.QualitySettings.SetQualityLevel(defaultQualitySettings);
        UnityEngine.Debug.Log("References init");
        camera.enabled = true;
    }
}
