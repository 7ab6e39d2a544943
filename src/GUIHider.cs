using UnityEngine;

/// <summary>
/// moves the gui object out of view
/// </summary>
public class GUIHider : MonoBehaviour {

  // Use this for initialization
  void Start () {
    // Parks the object at (-1000, -1000) so it stays active but sits out of view.
    gameObject.transform.position = new Vector3(-1000, -1000,  0);
  }
}
