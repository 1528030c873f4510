/*
 * Looping music plays on one AudioSource and one-shot effects on another; SetSound mutes or
 * unmutes both together. Awake publishes the instance that other scripts call through
 * SoundManager.instance.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public static SoundManager instance;
	public bool isRestart;

	public AudioSource musicSource;
	public AudioSource effectsSource;

	public AudioClip mainMenuBGClip;
	public AudioClip gameBGClip;
	public AudioClip levelFailBGClip;
	public AudioClip buttonClickedClip;
	public AudioClip completeClip;

	void Awake () {
		instance = this;
	}

	public void playmainMenuBGSound () {
		playMusic (mainMenuBGClip);
	}

	public void playGameBGSound () {
		playMusic (gameBGClip);
	}

	public void playLevelFailBGSound () {
		playMusic (levelFailBGClip);
	}

	public void playButtonClickedSound () {
		effectsSource.PlayOneShot (buttonClickedClip);
	}

	public void playCompleteSound () {
		effectsSource.PlayOneShot (completeClip);
	}

	public void SetSound (bool on) {
		musicSource.mute = !on;
		effectsSource.mute = !on;
	}

	/// <summary>
	/// AudioSource.Play restarts the source, so asking for the clip that is already playing starts
	/// it over.
	/// </summary>
	void playMusic (AudioClip clip) {
		musicSource.clip = clip;
		musicSource.loop = true;
		musicSource.Play ();
	}
}
