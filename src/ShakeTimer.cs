using UnityEngine;

/// <summary>
/// Shakes the camera once, playTime seconds after its pooled object comes into use.
/// </summary>
public class ShakeTimer : MonoBehaviour {
    public float playTime = 0;

    protected Poolable poolable;
    protected float timer = 0;
    public float shakeOnDestroyValue = 0;
    protected bool played = false;
	// Use this for initialization
	void Start () {
        poolable = gameObject.GetComponent<Poolable>();
	}

	// A reused pooled object is enabled again: it shakes again.
	void OnEnable () {
        played = false;
        timer = 0;
	}
	
	// Update is called once per frame
	void Update () {
        if (!played && poolable.getUsed())
        {
            timer += Time.deltaTime;
            if (timer >= playTime)
            {
                CameraHandler.shakeCamera(shakeOnDestroyValue);
                played = true;

            }
        }
	}
}
