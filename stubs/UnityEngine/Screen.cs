// Stand-in for the Unity engine: Screen, quality and platform settings, layers, Debug, Gizmos and attributes.
using System;

namespace UnityEngine
{
	public static class Screen
	{
		// The host sets the size (default 1280x720); SetResolution changes it at the end of the frame.
		public static int width = 1280;
		public static int height = 720;
		public static float dpi = 160f;
		public static bool fullScreen = true;

		// Stored only: 0 and SleepTimeout.NeverSleep both keep the screen awake.
		public static int sleepTimeout = SleepTimeout.SystemSetting;

		// As in Unity, a new resolution takes effect at the end of the frame; until then width and height
		// report the old size (References relies on it).
		static int pendingWidth, pendingHeight;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			pendingWidth = width;
			pendingHeight = height;
			fullScreen = fullscreen;
		}

		internal static void EndFrame()
		{
			if (pendingWidth > 0) {
				width = pendingWidth;
				height = pendingHeight;
				pendingWidth = pendingHeight = 0;
			}
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class QualitySettings
	{
		static int level = 3;

		public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int vSyncCount = 1;

		public static int GetQualityLevel()
		{
			return level;
		}

		public static void SetQualityLevel(int index)
		{
			level = Mathf.Clamp(index, 0, names.Length - 1);
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			SetQualityLevel(index);
		}
	}

	public static class Resources
	{
		// Nothing to free here: the operation is done at once.
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.isDone = true;
			op.progress = 1f;
			return op;
		}
	}

	public struct LayerMask
	{
		// The project's layer table; unnamed indices answer "" and unknown names -1.
		static readonly string[] layers = new string[32];

		static LayerMask()
		{
			layers[0] = "Default";
			layers[1] = "TransparentFX";
			layers[2] = "Ignore Raycast";
			layers[4] = "Water";
			layers[5] = "UI";
			layers[8] = "Terrain";
			layers[9] = "NonFunctional";
			layers[10] = "Grass";
			layers[11] = "Soldier";
			layers[12] = "Boss01Hitter";
			layers[13] = "Bullet";
			layers[14] = "CheckPoint";
		}

		int mask;

		public int value {
			get { return mask; }
			set { mask = value; }
		}

		public static implicit operator int(LayerMask m)
		{
			return m.mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask m = new LayerMask();
			m.mask = intVal;
			return m;
		}

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < layers.Length; i++)
				if (layers[i] != null && layers[i] == layerName)
					return i;
			return -1;
		}

		public static string LayerToName(int layer)
		{
			if (layer < 0 || layer >= layers.Length)
				return "";
			return layers[layer] ?? "";
		}

		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (string n in layerNames) {
				int l = NameToLayer(n);
				if (l >= 0)
					m |= 1 << l;
			}
			return m;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void Log(object message, Object context)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		public static void LogException(Exception exception)
		{
			Console.WriteLine("Exception: " + exception);
		}

		public static void LogException(Exception exception, Object context)
		{
			LogException(exception);
		}
	}

	// Editor drawing: nothing is drawn here.
	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) {}
		public static void DrawSphere(Vector3 center, float radius) {}
		public static void DrawWireSphere(Vector3 center, float radius) {}
		public static void DrawIcon(Vector3 center, string name) {}
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) {}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	public class PropertyAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2,
		High = 4
	}

	public static partial class Application
	{
		// The game's target: MainMenu and the billing code branch on it.
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static int targetFrameRate = -1;
		public static bool runInBackground;

		public static bool isEditor {
			get { return false; }
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
		}
	}
}
