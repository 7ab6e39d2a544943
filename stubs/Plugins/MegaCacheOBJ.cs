// Stand-in for the MegaCache plug-in: MegaCacheOBJ, a mesh animation (wreck collapse) played frame by frame.
using UnityEngine;

public class MegaCacheOBJ : MonoBehaviour {
	public bool animate;
	// Frames in the cache and the playback rate (set by the host with the wreck).
	public int framecount;
	public float fps = 25f;
	public int frame;

	private float mTime;

	// Playback time in seconds; setting it moves to that frame.
	public float time {
		get { return mTime; }
		set {
			mTime = value;
			frame = FrameAt(mTime);
		}
	}

	// While animating, time runs on in game time and the frame follows, stopping at the last frame.
	void Update() {
		if (!animate)
			return;
		mTime += Time.deltaTime;
		frame = FrameAt(mTime);
	}

	private int FrameAt(float t) {
		int last = framecount > 0 ? framecount - 1 : 0;
		int f = Mathf.FloorToInt(t * fps);
		return f < 0 ? 0 : (f > last ? last : f);
	}
}
