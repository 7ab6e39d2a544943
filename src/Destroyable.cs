using System.Collections;
using UnityEngine;

/// <summary>
/// abstract class for a general destroyable object
/// has hp (health point), can be destroyed, drop loot and counts for an objective
/// </summary>
public abstract class Destroyable : MonoBehaviour {
  public GameObject destroyedGameObject;
  public GameObject[] onHitHandlers;
  public GameObject[] onExplosionHandlers;
  public float explosionScale;
  public Vector3 explosionPosition = Vector3.zero;
  public LootHandler.DropType dropType;
  public bool destroyed;
  public string objectiveName;
  public float objectiveIndicatorSize;
  public float shakeOnDestroyValue;
  public float shakeDeltaTime;
  protected bool shakeWaiting;
  protected Poolable indicator;
  public AudioClip destroyedSound;
  public float score;
  protected Material origMaterial;

  // health point
  public float hp;

  // init the monobehaviour
  protected void init() {
    // save orig material
    if (renderer != null) {
      origMaterial = renderer.sharedMaterial;
    }
    // pool handlers
    if (onHitHandlers != null) {
      // Each handler prefab gets a pool of 10, so hits or explosions can fetch one without
      // creating it.
      for (int i = 0; i < onHitHandlers.Length; i++) {
        PoolHandler.PoolObject(onHitHandlers[i], 10);
      }
    }
    if (onExplosionHandlers != null) {
      for (int i = 0; i < onExplosionHandlers.Length; i++) {
        PoolHandler.PoolObject(onExplosionHandlers[i], 10);
      }
    }
    // init objective
    if (objectiveName.Length > 0) {
      if (indicator == null) {
        indicator = ObjectiveHandler.getIndicator(gameObject, objectiveIndicatorSize);
      }
    }
  }

  void Start() {
    init();
  }

  IEnumerator onHitChangeMaterial() {
    renderer.sharedMaterial = References.onHitMaterial;
    yield return new WaitForSeconds(References.onHitShowTime);
    renderer.sharedMaterial = origMaterial;
  }

  /// <summary>
  /// this is called if the destroyable is hit
  /// </summary>
  /// <param name="hit">
  /// A <see cref="System.Single"/> how much hit point
  /// </param>
  /// <param name="position">
  /// A <see cref="Vector3"/> position of hit
  /// </param>
  public void hit(float hit, Vector3 position, Player hitStarter) {
    // The flash runs only when init found a renderer, because onHitChangeMaterial restores
    // origMaterial afterwards.
    if (origMaterial != null) {
      StartCoroutine(onHitChangeMaterial());
    }
    // Damage is subtracted before the destroyed check, so hp keeps dropping below zero on later
    // hits while loot, score and speech fire only once.
    hp -= hit;
    playHit(position);
    // The destroyed flag guards loot and score; a subclass that sets destroyed without dropping
    // loot stops this branch from ever running.
    if (hp <= 0 && !destroyed) {
      LootHandler.drop(gameObject.transform.position,dropType);
      World.player.addScore(score, gameObject.transform.position, true);
      // Score and loot are handed out before changeToDestroyed, so they use the position before
      // any override moves or swaps the object.
      changeToDestroyed();
      if (hitStarter != null) {
        hitStarter.playSpeech();
      }
    }
  }

  public virtual void playHit(Vector3 position) {
    // get random onhit
    if (onHitHandlers != null && onHitHandlers.Length > 0) {
      OnHitHandler onHit = (OnHitHandler)PoolHandler.GetObject(onHitHandlers[Random.Range(0, onHitHandlers.Length)]);
      onHit.OnHit(position);
    }
  }

  /// <summary>
  /// Delays the camera shake by shakeDeltaTime so it lands after the explosion effect starts
  /// instead of on the hit frame.
  /// </summary>
  IEnumerator LateShake() {
    yield return new WaitForSeconds(shakeDeltaTime);
    CameraHandler.shakeCamera(shakeOnDestroyValue);
  }

  /// <summary>
  /// update gameobject to destroyed state and set destroyed to true! call super if you inherit!
  /// </summary>
  public virtual void changeToDestroyed() {
    // Calling this twice has no further effect, which keeps the objective counter from going up
    // more than once for one object.
    if (!destroyed) {
      destroyed = true;
      if (destroyedSound != null) {
        SoundControl.PlaySfx(destroyedSound,gameObject);
      }
      if (shakeOnDestroyValue > 0) {
        StartCoroutine(LateShake());
      }
      if (objectiveName.Length > 0) {
        ObjectiveHandler.incObjective(objectiveName);
        // The indicator from init goes back to the ObjectiveHandler here, so only objects with an
        // objectiveName ever hold one.
        ObjectiveHandler.freeIndicator(indicator);
      }
      // get random onexplosion
      if (onExplosionHandlers != null && onExplosionHandlers.Length > 0) {
        OnExplosionHandler explosion = (OnExplosionHandler)PoolHandler.GetObject(onExplosionHandlers[Random.Range(0, onExplosionHandlers.Length)]);
        explosion.onExplosion(gameObject.transform.position, explosionPosition, explosionScale);
      }
    }
  }
}
