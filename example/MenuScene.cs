// The host's part: the menu scene (scene 0), built from path lists with only the objects, components and inspector values the menu scripts look up; art is blank placeholders.
using System.Collections.Generic;
using UnityEngine;

public static class MenuScene
{
	const string Panel = "UI Root/Panel/";

	/// The UI is laid out for this height; UI Root scales it to 2 world units, as NGUI does.
	const int UIHeight = 720;

	/// Panel children in hierarchy order: MainMenu.getActiveScreen takes the first active child, so the screens come before Header and Footer.
	static readonly string[] Screens = {
		"MainScreen", "LevelSelect", "UpgradeScreen", "ArenaScreen", "RewardScreen", "Shop", "Daily",
		"OptionScreen", "CreditsScreen", "CongratulationsScreen", "MissionLoading", "Header", "Footer"
	};

	/// Parts of each level on the level select (Level0..3).
	static readonly int[] Parts = { 5, 3, 3, 2 };

	/// Arena league rows (Item0..19): MainMenu scrolls by up to 10 rows around the player.
	const int ArenaRows = 20;

	/// The reward kinds the server hands out (assets/Server/rewards.csv): RewardScreen/Center/<type> is copied per reward.
	static readonly string[] RewardTypes = { "CreditGift" };

	const string Briefing = "LevelSelect/MissionBriefing/";
	const string Difficulty = Briefing + "Background/DifficultyRoot/";
	const string Details = "UpgradeScreen/Center/Details/";
	const string UpgradeGrid = "UpgradeScreen/Items/Center/Scroll View/Grid/";
	const string ShopItems = "Shop/Items/Center/Scroll View/";
	const string RewardView = "RewardScreen/Center/Scroll View/";
	const string Loading = "MissionLoading/";

	/// Tappable: a collider and a sprite each (the level parts, arena rows and rewards are added in loops).
	static readonly string[] Buttons = {
		"MainScreen/BottomRight/MainScreenNext", "MainScreen/BottomRight/MainScreenArena",
		"MainScreen/BottomRightReal/MainScreenOptions", "MainScreen/BottomLeftReal/MainScreenReward",
		"LevelSelect/TopLeft/LevelSelectBack", "LevelSelect/BottomRight/LevelSelectNext",
		Briefing + "Background/MissionInfoButton",
		Difficulty + "EasyDifficulty", Difficulty + "NormalDifficulty", Difficulty + "HardDifficulty", Difficulty + "BrutalDifficulty",
		"UpgradeScreen/TopLeft/UpgradeBack", "UpgradeScreen/BottomRight/UpgradeNext",
		"UpgradeScreen/Center/ResetSavedData", "UpgradeScreen/Center/UpgradeButton",
		UpgradeGrid + "UpgradeWeapon", UpgradeGrid + "UpgradeArmor", UpgradeGrid + "UpgradeHealth",
		"ArenaScreen/TopLeft/ArenaBack", "ArenaScreen/BottomRight/ArenaNext",
		"RewardScreen/TopLeft/RewardBack", RewardView + "GiftCreditPack",
		"Header/Top/Background/Shop",
		"Footer/Message/RefillButton", "Footer/Message/CloseButton", "Footer/Message/ShopButton", "Footer/Message/OkButton",
		"Shop/TopLeft/ShopBack", ShopItems + "SmallCreditPack", ShopItems + "MediumCreditPack", ShopItems + "LargeCreditPack",
		"OptionScreen/TopLeft/OptionsBack", "OptionScreen/Center/CreditsButton",
		"CreditsScreen/TopLeft/CreditsBack", "CongratulationsScreen/Center/CongratulationsExitButton"
	};

	/// Labels, empty: the scripts fill them.
	static readonly string[] Labels = {
		"MainScreen/BottomLeftReal/MainScreenReward/Reward_counter/Label",
		Difficulty + "HighScore",
		"UpgradeScreen/Center/UpgradeButton/Label", "UpgradeScreen/Center/UpgradeButton/price",
		"ArenaScreen/Header", RewardView + "GiftCreditPack/Amount",
		"Header/Top/Background/Credit", "Footer/Message/MessageText",
		ShopItems + "SmallCreditPack/Label", ShopItems + "MediumCreditPack/Label", ShopItems + "LargeCreditPack/Label",
		"Daily/GiftCreditPack/Amount",
		Loading + "Progress", Loading + "DownloadProgressBar", Loading + "DownloadPrefabsProgressBar", Loading + "LoadProgressBar",
		Loading + "Background/PrefabProgressBG/Label", Loading + "Tips"
	};

	/// Sprites the scripts fade, fill or re-parent.
	static readonly string[] Sprites = {
		"LevelSelect/Levels/Center/Selected",
		Loading + "Background/PrefabProgress", Loading + "Background/PrefabProgressBG",
		Loading + "Background/SceneProgress", Loading + "Background/SceneProgressBG"
	};

	/// Hidden at the start: MainMenu shows the main screen first; the header comes with the level select
	/// (every way back to the main screen hides it); the rest appear when the scripts show them.
	static readonly string[] Hidden = {
		"LevelSelect", "UpgradeScreen", "ArenaScreen", "RewardScreen", "Shop", "Daily", "OptionScreen",
		"CreditsScreen", "CongratulationsScreen", "MissionLoading", "Header",
		"Footer/Message", "Footer/Message/RefillButton", "Footer/Message/CloseButton",
		"Footer/Message/ShopButton", "Footer/Message/OkButton",
		"MainScreen/BottomLeftReal/MainScreenReward", "MainScreen/BottomRight/MainScreenNext/p_button_explosion_01",
		"LevelSelect/Stars", "LevelSelect/Stars/bronze", "LevelSelect/Stars/silver", "LevelSelect/Stars/gold",
		"UpgradeScreen/Center/UpgradeButton/p_upgrade_glow_01",
		RewardView + "GiftCreditPack", RewardView + "BG", "Daily/GiftCreditPack"
	};

	const string NoServer = "127.0.0.1:9";

	static readonly string[] PackPrices = { "$0.99", "$1.99", "$4.99" };

	/// The upgrade items (0 weapon, 1 armor, 2 health) and the hero clips that show each.
	static readonly string[] UpgradeItems = { "UpgradeWeapon", "UpgradeArmor", "UpgradeHealth" };
	static readonly string[] Upgrades = { "weapon", "armour", "hp" };

	static readonly string[] Tips = {
		"Upgrade your weapon, armor and health\\nbefore the harder missions.",
		"Energy refills by one bar every five minutes.",
		"Come back every day for a gift.",
		"Pick up ammo and health chests on the way."
	};

	public static void Build()
	{
		MainMenu menu = BuildScripts();
		// The main camera and the UI: the UI camera at the centre of UI Root, orthographic as NGUI's.
		GameObject main = SceneBuilder.At("Main Camera");
		main.tag = "MainCamera";
		SceneBuilder.Add<Camera>(main);
		SceneBuilder.Add<AudioListener>(main);
		GameObject root = SceneBuilder.At("UI Root");
		SceneBuilder.Add<UIRoot>(root).manualHeight = UIHeight;
		Camera ui = SceneBuilder.Add<Camera>("UI Root/Camera");
		ui.orthographic = true;
		ui.orthographicSize = 1f;
		ui.nearClipPlane = -10f;
		ui.farClipPlane = 10f;
		SceneBuilder.Add<UIPanel>("UI Root/Panel");
		foreach (string s in Screens)
			SceneBuilder.At(Panel + s);

		foreach (string b in Buttons)
			SceneBuilder.Button(Panel + b);
		foreach (string l in Labels)
			SceneBuilder.Label(Panel + l, "");
		SceneBuilder.Many(Panel, Sprites, typeof(UISprite));
		SceneBuilder.At(Panel + "MainScreen/BottomRight/MainScreenNext/p_button_explosion_01");
		SceneBuilder.Add<UISlider>(Panel + "OptionScreen/Center/Slider");
		SliderDrag.Wire(SceneBuilder.At(Panel + "OptionScreen/Center/Slider"), menu, "MusicSlicerOnValueChange");
		SceneBuilder.Add<UITexture>(Panel + "CongratulationsScreen/MainSprite");
		SceneBuilder.Add<UIScrollView>(Panel + "UpgradeScreen/Items/Center/Scroll View");
		SceneBuilder.At(Panel + UpgradeGrid + "UpgradeSelected");
		SceneBuilder.At(Panel + "UpgradeScreen/Center/UpgradeButton/p_upgrade_glow_01");
		for (int i = 0; i < 10; i++)
			SceneBuilder.Add<UISprite>(Panel + "Header/Top/Background/EnergyBars/Bar" + i);
		// The selection glow moves to the tapped item's place.
		for (int i = 0; i < 3; i++)
			Place(UpgradeGrid + UpgradeItems[i], 0f, 120f - 120f * i);

		// Intro slides the scripts restart when the main screen and upgrade screen show.
		Slide("MainScreen/BottomRight/MainScreenNext", 520f, -280f, 400f);
		Slide("MainScreen/BottomRight/MainScreenArena", 520f, -160f, 400f);
		Slide("MainScreen/BottomRightReal/MainScreenOptions", 590f, 300f, 400f);
		Slide("MainScreen/BottomLeftReal/MainScreenReward", -560f, -280f, -400f);
		TweenPosition items = Tween<TweenPosition>("UpgradeScreen/Items/Center", 0.5f, true);
		items.from = new Vector3(0f, -500f, 0f);

		BuildLevelSelect(menu);
		BuildUpgradeDetails();
		BuildArena();
		BuildRewards(menu);
		BuildDaily();
		BuildLoading();

		foreach (string h in Hidden)
			SceneBuilder.At(Panel + h).SetActive(false);
		// Scaled last: objects parented later keep their world size, so children made before would shrink back.
		root.transform.localScale = Vector3.one * (2f / UIHeight);
	}

	static void BuildLevelSelect(MainMenu menu)
	{
		const string view = "LevelSelect/Levels/Center/Scroll View";
		SceneBuilder.Add<UIScrollView>(Panel + view);
		SceneBuilder.Add<UICenterOnChild>(Panel + view);
		SceneBuilder.Add<ScrollDrag>(Panel + view);
		// The star set copied onto each part, one star per difficulty medal won.
		foreach (string star in new[] { "bronze", "silver", "gold" })
			SceneBuilder.Add<UISprite>(Panel + "LevelSelect/Stars/" + star);
		SceneBuilder.At(Panel + Difficulty + "p_button_glow_02");
		// The page buttons beside the map call MainMenu's inspector callbacks.
		TapCall.Wire(SceneBuilder.Button(Panel + "LevelSelect/Levels/PrevLevel"), menu, "selectedLevelPrev");
		TapCall.Wire(SceneBuilder.Button(Panel + "LevelSelect/Levels/NextLevel"), menu, "selectedLevelNext");
		AudioClip spark = Clip("menu_spark_01", 0.5f);
		for (int l = 0; l < Parts.Length; l++) {
			// A page is 550 units wide: MainMenu scrolls by -550 per level.
			Place(view + "/Level" + l, 550f * l, 0f);
			GameObject page = SceneBuilder.At(Panel + "LevelSelect/BottomCenter/PageIndicator" + l + "/PageIndicatorOn");
			page.SetActive(false);
			for (int p = 0; p < Parts[l]; p++) {
				string part = view + "/Level" + l + "/Part" + p;
				SceneBuilder.Button(Panel + part);
				Place(part, -200f + 100f * p, 0f);
				_TweenAudio audio = SceneBuilder.Add<_TweenAudio>(Panel + part);
				audio.audioClip = spark;
				audio.delay = 0.2f * p;
				// The lock shown until the part before is completed (Level0/Part0 is always open).
				if (l > 0 || p > 0)
					Place(view + "/Level" + l + "/Part" + p + "_", -200f + 100f * p, 0f);
				string name = "Level" + l + "Part" + p;
				SceneBuilder.Label(Panel + Briefing + "TopRight/" + name, "Mission " + (l + 1) + "-" + (p + 1)).gameObject.SetActive(false);
				SceneBuilder.Add<StringComponent>(Panel + Briefing + "Background/MissionInfoButton/Info" + name).text =
					"Mission " + (l + 1) + "-" + (p + 1) + "\\nReach the end of the area\\nand complete the objectives.";
			}
		}
	}

	static void BuildUpgradeDetails()
	{
		Animation hero = SceneBuilder.Add<Animation>(Panel + Details + "menu_character_hero_01");
		foreach (string item in Upgrades)
			foreach (string step in new[] { "put", "pull", "idle" }) {
				AnimationClip clip = new AnimationClip();
				clip.name = "menu_hero_01_" + item + "_" + step + "_01";
				if (step == "idle")
					clip.wrapMode = WrapMode.Loop;
				hero.AddClip(clip, clip.name);
			}
		for (int i = 0; i < 3; i++) {
			TweenScale grow = Tween<TweenScale>(Details + "Item" + i + "/UpgradeLevel", 0.4f, true);
			grow.from = new Vector3(0.1f, 0.1f, 1f);
			for (int n = 1; n <= 5; n++)
				SceneBuilder.Add<UISprite>(Panel + Details + "Item" + i + "/UpgradeLevel/level" + n).gameObject.SetActive(false);
			SceneBuilder.At(Panel + Details + "Item" + i).SetActive(false);
		}
	}

	static void BuildArena()
	{
		const string view = "ArenaScreen/Center/Scroll View";
		SceneBuilder.Add<UIScrollView>(Panel + view);
		SceneBuilder.Add<UIPanel>(Panel + view);
		for (int i = 0; i < ArenaRows; i++) {
			// Child 0 the name, child 1 the score, then the promotion/relegation arrow.
			string row = view + "/Grid/Item" + i;
			Place(row, 0f, -50f * i);
			SceneBuilder.Label(Panel + row + "/Name", "");
			SceneBuilder.Label(Panel + row + "/Score", "");
			SceneBuilder.Add<UISprite>(Panel + row + "/arrow").gameObject.SetActive(false);
		}
	}

	static void BuildRewards(MainMenu menu)
	{
		SceneBuilder.At(Panel + RewardView + "Grid");
		SceneBuilder.Add<UISprite>(Panel + RewardView + "BG");
		Pop(RewardView + "GiftCreditPack");
		TapCall.Wire(SceneBuilder.At(Panel + RewardView + "GiftCreditPack"), menu, "rewardCreditGiftTap");
		foreach (string type in RewardTypes) {
			// The row copied into the grid per reward: its collider's height spaces the rows.
			GameObject template = SceneBuilder.Button(Panel + "RewardScreen/Center/" + type);
			template.GetComponent<BoxCollider>().size = new Vector3(400f, 100f, 1f);
			Tween<TweenPosition>("RewardScreen/Center/" + type, 0.4f, false).from = new Vector3(0.5f, -400f, 0f);
			SceneBuilder.Label(Panel + "RewardScreen/Center/" + type + "/Desc", "");
			SceneBuilder.Label(Panel + "RewardScreen/Center/" + type + "/Value", "");
			TapCall.Wire(template, menu, "rewardTap");
			template.SetActive(false);
		}
	}

	static void BuildDaily()
	{
		// Five cans the player cuts with a tap (a raycast from the UI camera); they sit where the gift pack flies from.
		float[,] at = { { -150f, -100f }, { 0f, -100f }, { 150f, -100f }, { -75f, 50f }, { 75f, 50f } };
		for (int i = 0; i < 5; i++) {
			string can = "Daily/Daily_Tincan_0" + (i + 1);
			Place(can, at[i, 0], at[i, 1]);
			GameObject go = SceneBuilder.At(Panel + can);
			SceneBuilder.Add<BoxCollider>(go).size = new Vector3(100f, 100f, 100f);
			SceneBuilder.Add<Rigidbody>(go).useGravity = false;
			SceneBuilder.Add<MeshRenderer>(go);
			MegaCacheOBJ wreck = SceneBuilder.Add<MegaCacheOBJ>(Panel + can + "/destroyed");
			wreck.framecount = 25;
			wreck.gameObject.SetActive(false);
		}
		GameObject knife = SceneBuilder.At(Panel + "Daily/Daily_Knife_01");
		knife.transform.localScale = Vector3.one * 200f;
		SceneBuilder.Add<MeshRenderer>(knife);
		SceneBuilder.Add<AudioSource>(knife).clip = Clip("menu_knife_01", 0.5f);
		SceneBuilder.Add<UISprite>(Panel + "Daily/Center/BG").alpha = 0f;
		Tween<TweenPosition>("Daily/GiftCreditPack", 0.5f, false);
		Pop("Daily/GiftCreditPack");
	}

	static void BuildLoading()
	{
		// The picture of the level being loaded (666 = the arena).
		foreach (int level in new[] { 0, 1, 2, 3, 666 })
			SceneBuilder.Add<UITexture>(Panel + Loading + "Levels/Level" + level).gameObject.SetActive(false);
		foreach (string bar in new[] { "PrefabProgress", "PrefabProgressBG", "SceneProgress", "SceneProgressBG" })
			SceneBuilder.At(Panel + Loading + "Background/" + bar).SetActive(false);
		SceneBuilder.Add<LoadingTips>(Panel + Loading + "Tips").tips = Tips;
	}

	/// The scene scripts and their inspector values, made first: scripts wake in the order they were added,
	/// and MainMenu's Awake uses the sound manager and the billing controller.
	static MainMenu BuildScripts()
	{
		SoundManager sound = SceneBuilder.Add<SoundManager>("SoundManager");
		sound.soundConnections = new List<SoundConnection> {
			SoundManager.CreateSoundConnection(Scenes.Menu, new[] { Clip("menu_music_01", 60f) }),
			SoundManager.CreateSoundConnection("winer", new[] { Clip("winer", 3f) }),
			SoundManager.CreateSoundConnection("DangerousMusic", new[] { Clip("dangerous_music_01", 20f) })
		};
		// The credit packs as the store lists them (billing SKUs are the product ids plus a dot).
		for (int i = 0; i < 3; i++)
			AndroidInAppPurchaseManager.Prices["credit_pack_0" + (i + 1) + "."] = PackPrices[i];
		GameObject go = SceneBuilder.At("MainMenu");
		SceneBuilder.Add<InAppPurchaseController>(go).androidKey = "host-billing-key";
		SceneBuilder.Add<NorificatorManager>(go);
		MainMenu menu = SceneBuilder.Add<MainMenu>(go);
		menu.clickSound = Clip("menu_click_01", 0.2f);
		menu.slideSound = Clip("menu_slide_01", 0.3f);
		menu.weaponUpgradeSound = Clip("menu_upgrade_weapon_01", 1f);
		menu.armorUpgradeSound = Clip("menu_upgrade_armor_01", 1f);
		menu.hpUpgradeSound = Clip("menu_upgrade_hp_01", 1f);
		// Both addresses are the server stand-in; with none started, a loopback port nothing listens on, so the menu goes offline.
		menu.ipAddressBundle = Host.serverAddress ?? NoServer;
		menu.ipAddressDB = Host.serverAddress ?? NoServer;
		return menu;
	}

	// ---- helpers ----

	static void Place(string path, float x, float y)
	{
		SceneBuilder.At(Panel + path).transform.localPosition = new Vector3(x, y, 0f);
	}

	/// The object at (x, y), sliding in from dx to the side when its tween plays.
	static void Slide(string path, float x, float y, float dx)
	{
		Place(path, x, y);
		TweenPosition t = Tween<TweenPosition>(path, 0.4f, true);
		t.from = new Vector3(x + dx, y, 0f);
		t.to = new Vector3(x, y, 0f);
	}

	/// A gift pack that grows and fades in when the scripts play it.
	static void Pop(string path)
	{
		SceneBuilder.Add<UISprite>(Panel + path);
		Tween<TweenScale>(path, 0.4f, false).from = new Vector3(0.2f, 0.2f, 1f);
		Tween<TweenAlpha>(path, 0.4f, false).from = 0f;
	}

	static T Tween<T>(string path, float duration, bool on) where T : UITweener
	{
		T t = SceneBuilder.Add<T>(Panel + path);
		t.duration = duration;
		t.enabled = on;
		return t;
	}

	static AudioClip Clip(string name, float length)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		clip.length = length;
		return clip;
	}
}

/// Stands in for an NGUI button's On Click list set in the inspector: a tap calls that method of the target script.
public class TapCall : MonoBehaviour
{
	public MonoBehaviour target;
	public string method;

	public static void Wire(GameObject go, MonoBehaviour target, string method)
	{
		TapCall call = SceneBuilder.Add<TapCall>(go);
		call.target = target;
		call.method = method;
	}

	void OnClick()
	{
		if (target != null)
			target.SendMessage(method);
	}
}

/// Stands in for NGUI's slider input and its On Value Change list set in the inspector: while the mouse is held
/// on the bar (400 by 40 UI units, centred on the slider), the value follows it and that method of the target is called.
public class SliderDrag : MonoBehaviour
{
	public MonoBehaviour target;
	public string method;

	public static void Wire(GameObject go, MonoBehaviour target, string method)
	{
		SliderDrag drag = SceneBuilder.Add<SliderDrag>(go);
		drag.target = target;
		drag.method = method;
	}

	void Update()
	{
		if (!Input.GetMouseButton(0))
			return;
		Camera ui = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
		Vector3 left = ui.WorldToScreenPoint(transform.TransformPoint(new Vector3(-200f, 0f, 0f)));
		Vector3 right = ui.WorldToScreenPoint(transform.TransformPoint(new Vector3(200f, 0f, 0f)));
		Vector3 mouse = Input.mousePosition;
		if (mouse.x < left.x || mouse.x > right.x || Mathf.Abs(mouse.y - left.y) > (right.x - left.x) / 20f)
			return;
		UISlider slider = GetComponent<UISlider>();
		float value = (mouse.x - left.x) / (right.x - left.x);
		if (value != slider.value) {
			slider.value = value;
			target.SendMessage(method);
		}
	}
}

/// Stands in for NGUI's dragging of a scroll view (UIDragScrollView on its items, centring on release): a mouse drag
/// that starts on the map (550 by 400 UI units around its centre) moves the view sideways as far; letting go centres
/// the nearest level.
public class ScrollDrag : MonoBehaviour
{
	bool dragging;
	Vector3 last;

	void Update()
	{
		Camera ui = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
		Transform centre = transform.parent;
		Vector3 mouse = Input.mousePosition;
		if (Input.GetMouseButtonDown(0)) {
			Vector3 a = ui.WorldToScreenPoint(centre.TransformPoint(new Vector3(-275f, -200f, 0f)));
			Vector3 b = ui.WorldToScreenPoint(centre.TransformPoint(new Vector3(275f, 200f, 0f)));
			dragging = mouse.x >= a.x && mouse.x <= b.x && mouse.y >= a.y && mouse.y <= b.y;
			last = mouse;
		}
		if (dragging && mouse.x != last.x) {
			float pixels = ui.WorldToScreenPoint(centre.TransformPoint(Vector3.right)).x - ui.WorldToScreenPoint(centre.position).x;
			GetComponent<UIScrollView>().MoveRelative(new Vector3((mouse.x - last.x) / pixels, 0f, 0f));
			last = mouse;
		}
		if (dragging && !Input.GetMouseButton(0)) {
			dragging = false;
			GetComponent<UICenterOnChild>().Recenter();
		}
	}
}
