/*
 * While this object's animation plays, the player's height is pinned 0.3 above the lootcamp_lift
 * child; when it stops, the game time is reset and this component removes itself.
 */
using UnityEngine;

public class Elevator02 : Spawnable {

  void FixedUpdate() {
    if (InGameGuiHandler.getGameState() == InGameGuiHandler.GameState.inGame) {
      if (gameObject.animation.isPlaying) {
        Vector3 pos = World.player.gameObject.transform.position;
        pos.y = gameObject.transform.Find("lootcamp_lift").position.y + 0.3f;
        World.player.setPosition3D(pos);
      }else {
        InGameGuiHandler.resetTime();
        Destroy(this);
      }
    }
  }
}
