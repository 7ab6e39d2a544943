/*
 * Spawnable that lives as long as its first child's particle system. Spawn copies the parent's
 * rotation and plays spawnSound; setUsed turns the children on. FixedUpdate frees the object once
 * that system has died, but only in the in-game state.
 */
using UnityEngine;

public class ParticleSpawner : Spawnable {

    ParticleSystem particleSystem;
    public AudioClip spawnSound;

    void Start()
    {
        particleSystem = gameObject.transform.GetChild(0).GetComponent<ParticleSystem>();

        init();

        gameObject.SetActive(false);
    }

    public override void Spawn(GameObject parent, Path path, Vector3 localPosition, string objectiveName, bool sound, bool needFeedBackOnDie = false)
    {
        // Passes false for sound and feedback whatever the caller asked, then plays its own
        // spawnSound.
        base.Spawn(parent, path, localPosition, objectiveName, false, false);

        gameObject.transform.rotation = parent.transform.rotation;

        SoundControl.PlaySfx(spawnSound,gameObject);
    }

    public override void setUsed()
    {
        base.setUsed();

        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            gameObject.transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    public override void FreeSpawnable()
    {
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            gameObject.transform.GetChild(i).gameObject.SetActive(false);
        }

        // Parked far off-scene with a random height, after the children are switched off and
        // before the base release.
        gameObjectInstance.transform.position = new Vector3(1000, (1000 + Random.Range(0, 1000)), 1000);

        base.FreeSpawnable();
    }

    void FixedUpdate()
    {
	    if (InGameGuiHandler.getGameState() == InGameGuiHandler.GameState.inGame && getUsed() && (!particleSystem.IsAlive()) )
        {
            FreeSpawnable();
        }
    }

}
