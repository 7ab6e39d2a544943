/*
 * Runs the lift ride. Start finds the lift, its cabin and both door colliders by name. setUsed
 * starts the lift animation and enables the front door collider. FixedUpdate then keeps the player
 * on the cabin until the animation ends.
 */
using UnityEngine;

/// <summary>
/// controlls the elevator animation in story mode 1
/// </summary>
public class Elevator01 : Spawnable {

  private GameObject liftGameObject;

  private GameObject cabinGameObject;

  private GameObject frontDoorColliderGameObject;

  private GameObject backDoorColliderGameObject;

  void init() {
    liftGameObject = GameObject.Find("Buildings_Elevator_01");
    cabinGameObject = liftGameObject.transform.FindChild("lift").gameObject;
    frontDoorColliderGameObject = cabinGameObject.transform.FindChild("FrontDoorCollider").gameObject;
    backDoorColliderGameObject = cabinGameObject.transform.FindChild("BackDoorCollider").gameObject;
  }

  void Start() {
    init();
  }

  /// <summary>
  /// Must only run after Start, because the lift references it uses are filled there.
  /// </summary>
  public override void setUsed() {
    liftGameObject.animation.Play();
    frontDoorColliderGameObject.SetActive(true);
    base.setUsed();
  }

  void FixedUpdate() {
    if (InGameGuiHandler.getGameState() == InGameGuiHandler.GameState.inGame && getUsed()) {
      Vector3 pos = World.player.gameObject.transform.position;
      // Only the height follows the cabin, 0.3 above its origin; the player's x and z stay their
      // own.
      pos.y = cabinGameObject.transform.position.y+0.3f;
      World.player.setPosition3D(pos);
      // When the animation stops, the back door collider is disabled and the elevator is freed.
      if (!liftGameObject.animation.isPlaying) {
        backDoorColliderGameObject.SetActive(false);
        FreeSpawnable();
      }

    }
  }
}
