/*
 * Plays music on the component's own AudioSource and plays named sound effects. Stores the sound
 * and music switches in PlayerPrefs as boolean strings. Awake loads the switches, and Load calls
 * Setup to apply them and write them back. Music is switched by playing or pausing the source,
 * while sound is muted through the global listener volume.
 */
using UnityEngine;
using System.Collections;

public class Sound : MonoBehaviour {

	// params
	public SoundType[] sounds;
	public static AudioListener audioListener;
	public static Sound instance;
	
	public static bool soundEnabled = true;
	public static bool musicEnabled = true;
	
	// Script initialization
	void Awake () {
		
		instance = this;
		
		audioListener = Camera.mainCamera.GetComponent<AudioListener>();
		
		Load ();
	}
	
	public static void Setup () {
		
		if (musicEnabled)
			instance.audio.Play ();
		else instance.audio.Pause();
		
		if (soundEnabled)
			AudioListener.volume = 1;
		else AudioListener.volume = 0;	
		
		Save ();
	}
	
	public static void PlayMusic (AudioClip music) {		
		instance.audio.clip = music;
		instance.audio.Play();
	}
	
	public static void PlaySound (string soundName, float delay=0) {
		foreach (SoundType st in instance.sounds) {
			// Only the first sound with a matching name plays; an unknown name does nothing.
			if (st.name == soundName) {
				if (st.clip != null) {
					instance.StartCoroutine (PlayLoopClip (st.clip, delay));
				}
				return;
			}
		}
	}
	
	public static IEnumerator PlayLoopClip (AudioClip clip, float delay=0) {
		
		float timer = delay;
		// The delay is a total duration: the clip repeats back to back until it is used up, and
		// zero means one play. Example: a delay of 5 with a 2-second clip leaves 5, 3 and 1 before
		// each play, so the clip plays three times.
		if (timer == 0) timer = clip.length;
		
		while (timer > 0) {
			instance.audio.PlayOneShot (clip);			
			timer -= clip.length;
			
			yield return new WaitForSeconds (clip.length);
		}
	}
	
	public static void Load () {
		// bool.Parse throws if a stored value is anything other than true or false text.
		soundEnabled = bool.Parse (PlayerPrefs.GetString ("sound", "true"));
		musicEnabled = bool.Parse (PlayerPrefs.GetString ("music", "true"));
		Setup ();
	}
	
	public static void Save () {
		PlayerPrefs.SetString ("sound", soundEnabled.ToString ());
		PlayerPrefs.SetString ("music", musicEnabled.ToString ());
	}
}
