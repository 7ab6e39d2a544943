/*
 * Pooled hit effect. OnHit emits one particle from the root and one from the first child, and
 * sometimes plays a random hit sound. LateUpdate frees the effect once the root system is no
 * longer alive.
 */
using UnityEngine;

public class OnHitHandler : Poolable {

    public AudioClip[] hitSounds;
    public int soundChance = 10;
	
	public void OnHit (Vector3 position) 
    {
		gameObject.transform.position = position;
        gameObject.particleSystem.Emit(1);

        gameObject.transform.GetChild(0).particleSystem.Emit(1);
        // The integer Range returns 0 to 99, so soundChance 10 plays a sound on 10 hits in 100.
        if ((hitSounds.Length > 0) && (Random.Range(0,100) < soundChance)) 
        {
            SoundControl.PlaySfx(hitSounds[Random.Range(0, hitSounds.Length)], gameObject);
        }
	}
	
	void Start () 
    {
        gameObject.SetActive(false);
	}
	
	void LateUpdate () 
    {
		if (getUsed() && (!gameObject.particleSystem.IsAlive()))
        {
            PoolHandler.FreeObject(gameObject);
        }
	}
	

}
