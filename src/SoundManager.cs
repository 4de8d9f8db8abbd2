/*
 * Plays clips through this object's AudioSource when the player's sound is on, and pauses or
 * resumes that source.
 */
using UnityEngine;

public class SoundManager : MonoBehaviourSingleton<SoundManager> {
	
	public void Play(AudioClip ac) {		
		if( Player.Instance.SoundEnable == true ) {			
			GetComponent<AudioSource>().PlayOneShot(ac);
		}
	}
	
	public void Pause() {
		GetComponent<AudioSource>().Pause();
	}
	
	public void UnPause() { 
		GetComponent<AudioSource>().UnPause();
	}
}
