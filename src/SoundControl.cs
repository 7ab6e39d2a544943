/*
 * Static front over SoundManager for level music, ambient loops, volumes and effects. PlayOnce
 * plays the level's first sound a single time and records the current sound connection; its
 * callback then loops that connection's first sound as background music.
 */
using UnityEngine;

public static class SoundControl {
	/// <summary>
	/// Stays null until the first PlayOnce, and so also acts as its once-only guard; playBackMusic
	/// needs it to be set.
	/// </summary>
	private static SoundConnection currentSoundControl = null;

	public static void beforeReset() {
		SoundManager.Stop();
	}

	public static void playBackMusic() {
		if (currentSoundControl.soundsToPlay[0] != null) {
			SoundManager.Play(currentSoundControl.soundsToPlay[0], true);
		}
	}

	public static void PlayOnce(string soundConnectionLevel) {
		if (currentSoundControl == null) {
			currentSoundControl = SoundManager.GetCurrentSoundConnection();
			
			SoundManager.Play(SoundManager.GetSoundConnectionForThisLevel(soundConnectionLevel).soundsToPlay[0], false, new SoundManager.SongCallBack(playBackMusic));
		}
	}

	public static void PlayAmbient(string ambientName) {
		for (int i = 0; i < SoundManager.Instance.storedSFXs.Count; i++) {
			if (SoundManager.Instance.storedSFXs[i].name == ambientName) {
				SoundManager.PlaySFXLoop (CameraHandler.mainCamera.gameObject, SoundManager.Instance.storedSFXs[i]);
			}
		}
	}

	public static void SetMusicVolume(float volume) {
		SoundManager.SetVolumeMusic(volume);
	}

	public static void SetVolume(float volume) {
		SoundManager.SetVolume(volume);
	}
	
	public static void SetSoundVolume(float volume) {
		SoundManager.SetVolumeSFX(volume);
	}

	public static void PlaySfx(AudioClip audioClip, GameObject parent) {
		// Plays at the object's position with random values drawn from 0.6–1 and 0.85–1.
		SoundManager.PlaySFX(audioClip, Random.Range(0.6f,1f), Random.Range(0.85f, 1f), parent.transform.position);
	}

	public static void PlaySfx(AudioClip audioClip, GameObject parent, float volume) {
		// This overload plays a capped effect and makes no use of parent.
		SoundManager.PlayCappedSFX(audioClip, "asd", volume);
	}

	/// <summary>
	/// One timer shared by all clips: once a clip starts, later calls are dropped until its length
	/// has passed.
	/// </summary>
	private static float channeledSoundTimer;

	public static void PlayChanneledSfx(AudioClip audioClip, GameObject parent) {
		if (Time.time > channeledSoundTimer) {
			PlaySfx(audioClip, parent);
			channeledSoundTimer = Time.time + audioClip.length;
		}
	}
}
