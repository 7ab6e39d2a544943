using UnityEngine;

/// <summary>
/// Plays audioClip once, playTime seconds after its pooled object becomes used.
/// </summary>
public class AudioTimer_ : MonoBehaviour {
    public float playTime;
    protected Poolable poolable;
    protected float timer = 0f;
    public AudioClip audioClip;
    /// <summary>
    /// Never reset here, so a reused pooled object will not play again unless something else clears
    /// it.
    /// </summary>
    protected bool played = false;
    
	// Use this for initialization
	void Start () {
        this.poolable = this.gameObject.GetComponent<Poolable>();
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (!this.played && this.poolable.getUsed())	
        {
            this.timer += Time.deltaTime;
            if(this.timer >= this.playTime)
            {
                SoundControl.PlaySfx(this.audioClip, this.gameObject);
                this.played = true;
            }
        }
	}
}
