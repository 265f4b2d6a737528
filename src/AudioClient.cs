/*
 * Registers an AudioSource with AudioManager while enabled, so the global sound switch can set its
 * volume to 0 or 1.
 */
using UnityEngine;

public class AudioClient : MonoBehaviour {

	public AudioSource audio;

	void OnEnable()
	{
		AudioManager.instance.AddAudioClient (this);
	}
	void OnDisable()
	{
		AudioManager.instance.audioClients.Remove (this);
	}

	public void TurnAudio( bool on )
	{
		audio.volume = on ? 1 : 0;
	}

}
