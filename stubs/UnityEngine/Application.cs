// Stand-in for the Unity engine: Application's scene loading (scenes are registered by the host).
namespace UnityEngine
{
	public static partial class Application
	{
		public static string loadedLevelName {
			get { return Engine.loadedName; }
		}

		public static int loadedLevel {
			get { return Engine.loadedIndex; }
		}

		/// The level loads at the end of the frame, as in Unity.
		public static void LoadLevel(string name)
		{
			Engine.RequestLoad(name);
		}

		public static void LoadLevel(int index)
		{
			Engine.RequestLoad(index);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			return Engine.RequestLoad(name);
		}

		public static AsyncOperation LoadLevelAsync(int index)
		{
			return Engine.RequestLoad(index);
		}
	}
}
