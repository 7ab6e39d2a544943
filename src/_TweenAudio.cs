/*
 * Plays audioClip once through SoundControl after delay seconds: Play starts timer at 0, Update
 * counts it up and fires once it reaches delay, and OnDisable rewinds it so a later Play works
 * again.
 */
using UnityEngine;

public class _TweenAudio : MonoBehaviour
{
	public float delay = 0f;
	public AudioClip audioClip;
    private UISprite sprite;
	
	protected bool played = false;
	protected float timer = -1f;

	void Start()
	{
	}
    void OnDisable()
    {
        this.played = false;
        this.timer = -1f;
    }
    public void Play()
    {
        timer = 0f;
    }
	void Update()
	{
		if (this.played==false && this.timer>=0)
		{
			this.timer+=Time.deltaTime;
			if (this.timer>=delay)
			{
				Debug.Log("timer>delay"+this.gameObject.name+"..."+Time.time);
				SoundControl.PlaySfx(audioClip, this.gameObject);
				this.played = true;
			}
		}
	}
}
