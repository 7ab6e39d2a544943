using UnityEngine;

public static class FloatingText {
  static GameObject textPrefab;

  /// <summary>
  /// init and get gameobject for floating text
  /// </summary>
  public static void init() {
    // The 3DText template must be a child of "UI Root"; init has to run before showText, and reset
    // clears the template so init can be called again after a scene change.
    GameObject uiRoot = GameObject.Find("UI Root");
    textPrefab = uiRoot.transform.Find("3DText").gameObject;
    // pool 15
    PoolHandler.PoolObject(textPrefab, 15);
  }

  public static void reset() {
    textPrefab = null;
  }

  /// <summary>
  /// shows the given text up till it hides away
  /// </summary>
  /// <param name="text">
  /// A <see cref="System.String"/> text to show
  /// </param>
  /// <param name="position">
  /// A <see cref="Vector3"/> position to show
  /// </param>
  /// <param name="color">
  /// A <see cref="Color"/> color of the text
  /// </param>
  /// <param name="size">
  /// A <see cref="System.Int32"/> size of the text
  /// </param>
  public static void showText(string text, Vector3 position, Color color, int size, int duration) {
    // Texts come from a pool of 15 made in init.
    Text3DHandler text3d = (Text3DHandler)PoolHandler.GetObject(textPrefab);
    text3d.gameObject.transform.position = position;
    // Matches the camera's x tilt so the text faces a camera looking down at it.
    text3d.gameObject.transform.localEulerAngles = new Vector3(CameraHandler.mainCamera.transform.localEulerAngles.x, 0, 0);
    text3d.setup(text, color, size, duration);
  }
}
