/*
 * Plays the assigned clip through GameManager on start or on PlaySound, and skips a null clip.
 */
using UnityEngine;

public class PlayAudio : MonoBehaviour {
	public AudioClip clip;
	public float volume = 1.0f;

	// Use this for initialization
	void Start () {
		PlaySound();
	}

	public void PlaySound() {
		if(clip != null) {
			GameManager.PlaySound(clip, volume);
		}
	}

	void OnDestroy()
	{
		clip = null;
	}
}
