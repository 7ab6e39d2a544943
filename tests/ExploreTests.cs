using UnityEngine;
using Xunit;
public class ExploreTests
{
	static void P(string what)
	{
		System.Console.WriteLine("t " + Time.time + " " + what + " player " + World.player.name + World.player.gameObject.transform.position + " armor " + World.player.getArmor() + " hp " + World.player.getHP());
		foreach (Spawnable k in GameObject.Find("Pool").GetComponentsInChildren<Spawnable>(true))
			if (k.getUsed()) System.Console.WriteLine("  " + k.name + " " + k.transform.position + " hp " + k.hp + " active " + k.gameObject.activeSelf + " anim " + (k.animation != null && k.animation.isPlaying ? (k.animation.IsPlaying("animals_chicken_idle_01") ? "idle" : k.animation.IsPlaying("animals_chicken_runningwild_01") ? "run" : "other") : "-"));
		foreach (Touchable b in GameObject.Find("Pool").GetComponentsInChildren<Touchable>(true))
			if (b.getUsed()) System.Console.WriteLine("  L " + b.name + " " + b.transform.position);
	}
	[Fact]
	public void Level0202()
	{
		TestHost.StartMenu(() => PlayerPrefs.SetInt("Level6_Completed", 1));
		TestHost.Tap("MainScreenNext"); TestHost.Tap("Level1/Part1"); TestHost.Tap("LevelSelectNext"); TestHost.Tap("UpgradeNext");
		Host.Run(3f);
		P("start");
		Input.PressKey(KeyCode.W); Host.Run(0.8f); Input.ReleaseKey(KeyCode.W); Host.Run(0.5f);
		P("at chicken");
		Vector2 c = InGameGuiHandler.getRightStickCircleCenter(World.scaledScreenSize);
		Input.SetMouse(new Vector3(c.x, Screen.height - c.y + 30, 0), true);
		for (int i = 0; i < 6; i++) { Host.Run(0.3f); P("fire"); }
		Input.SetMouse(new Vector3(c.x, Screen.height - c.y + 30, 0), false);
		Host.Run(2f); P("after");
		Input.PressKey(KeyCode.W); Host.Run(4.2f); Input.ReleaseKey(KeyCode.W);
		for (int i = 0; i < 5; i++) { Host.Run(0.3f); P("lift"); }
		Input.PressKey(KeyCode.W); Host.Run(4f); Input.ReleaseKey(KeyCode.W);
		Host.Run(3f);
		P("sentry");
		Input.SetMouse(new Vector3(c.x, Screen.height - c.y + 30, 0), true);
		for (int i = 0; i < 10; i++) { Host.Run(1f); P("sentry fire"); }
		Input.SetMouse(new Vector3(c.x, Screen.height - c.y + 30, 0), false);
		System.Console.WriteLine(Host.Show());
		foreach (var e in Engine.Errors) System.Console.WriteLine("ERR " + e);
	}
}
