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
    /// Cleared with the timer each time the pooled object is taken into use again (OnEnable).
    /// </summary>
    protected bool played = false;
    
	// Use this for initialization
	void Start () {
        this.poolable = this.gameObject.GetComponent<Poolable>();
	}

	void OnEnable () {
        this.played = false;
        this.timer = 0f;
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
