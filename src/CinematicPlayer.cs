/*
 * A Player that plays a cutscene through its Animator. init hides the object, silences its audio
 * and keeps the Animator off, while activatePlayer turns them all on and can swap in a cutscene
 * camera. Each frame, UpdateFrame adds elapsed time, and once spawnDelay seconds have passed it
 * triggers the current checkpoint through the world's CheckPointHandler. LateUpdate deactivates
 * the object when the state on the first animation layer has played through. It ignores weapon
 * changes and reports no controllers.
 */
using UnityEngine;

public class CinematicPlayer : Player
{
    private bool controlEnabled;
    /// <summary>
    /// The timer is never reset, so once this many seconds have passed the checkpoint trigger is
    /// called again on every later frame.
    /// </summary>
    public float spawnDelay = 10;
    private Animator animator;
    private float timer;
    private GameObject humanPlayerChildObject;
    /// <summary>
    /// Holds the main camera Animator's enabled state from activation so that deactivation can
    /// restore it.
    /// </summary>
    private bool mainCameraAnimatorEnabled;

    public GameObject playerCamera;

    public CinematicPlayer()
        : base()
    {
    }

    public override void init()
    {
        // init expects a child named "Player01_start"; deactivatePlayer later switches that child
        // off.
        humanPlayerChildObject = gameObject.transform.Find("Player01_start").gameObject;
        animator = gameObject.GetComponent<Animator>();
        animator.enabled = false;
        Tools.SetRendering(gameObject.transform, false);
        Tools.SetAudioSource(gameObject.transform, false);

        loadAvatar(string.Empty);

        timer = 0;
    }

    public override void activatePlayer(GameObject spawnPosition)
    {
        if (playerCamera != null)
        {
            // Swaps the main camera for the cutscene camera and moves the audio listener with it;
            // the main camera's Animator is off till deactivatePlayer turns it back as it was.
            CameraHandler.mainCamera.enabled = false;
            mainCameraAnimatorEnabled = CameraHandler.mainCamera.gameObject.GetComponent<Animator>().enabled;
            CameraHandler.mainCamera.gameObject.GetComponent<Animator>().enabled = false;
            playerCamera.GetComponent<Camera>().enabled = true;
            playerCamera.GetComponent<Animator>().enabled = true;
            CameraHandler.attachEar(playerCamera.gameObject);
        }
        gameObject.SetActive(true);
        Tools.SetRendering(gameObject.transform, true);
        Tools.SetAudioSource(gameObject.transform, true);
        animator.enabled = true;
        // Passes null because this player has no spawn point; it plays where it stands.
        base.activatePlayer(null);
    }

    public override void deactivatePlayer(Player nextPlayer)
    {
        if (playerCamera != null)
        {
            CameraHandler.mainCamera.enabled = true;
            CameraHandler.mainCamera.gameObject.GetComponent<Animator>().enabled = mainCameraAnimatorEnabled;
            playerCamera.GetComponent<Camera>().enabled = false;
            playerCamera.GetComponent<Animator>().enabled = false;
            CameraHandler.attachEar(CameraHandler.mainCamera.gameObject);
        }
        // The next player starts at this object's current position.
        nextPlayer.setPosition3D(this.gameObject.transform.position);
        humanPlayerChildObject.SetActive(false);
        base.deactivatePlayer(nextPlayer);
    }

    public override Player UpdateFrame()
    {
        timer += Time.deltaTime;
        if (timer >= spawnDelay)
        {
            World.checkPointHandler.TriggerCurrCheckpoint();
        }
        return base.UpdateFrame();
    }

    private void LateUpdate()
    {
        // A normalizedTime of 1 or more means the current state on layer 0 has played through at
        // least once.
        if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
        {
            gameObject.SetActive(false);
        }
    }

    public override void setCurrentWeapon(int id)
    {
    }

    public override System.Collections.Generic.List<string> getControllers()
    {
        return new System.Collections.Generic.List<string>();
    }
}
