using UnityEngine;

public class CollisionSoundPlayer : MonoBehaviour {
	protected int counter;

	private AudioSource sound1;
	private AudioSource sound2;

	void Start () {
		AudioSource[] audio = gameObject.GetComponents<AudioSource>();
		foreach (AudioSource au in audio) {
			// Matching is by clip name, so if two sources share a name, the later one in the
			// component list wins.
			if (au.clip.name == "konzerv1"){
				sound1 = au;
			}
			
			if (au.clip.name == "konzerv2"){
				sound2 = au;
			}	
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	//Call when something enters into collision area
	void OnCollisionEnter(){
		
		// The first hit plays the clip named "konzerv2" and every later hit plays "konzerv1",
		// since counter stops changing once it is 1.
		if (counter == 0) {
			sound2.Play ();
			counter += 1;
		} else {
			sound1.Play ();
		}
	}
}
