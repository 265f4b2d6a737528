/*
 * Plays shared sound effects and keeps registered AudioClients in step with the sound setting in
 * GameData.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class AudioManager : MonoSingleton<AudioManager> {

	public AudioSource[] _au;

	[HideInInspector]
	public List<AudioClient> audioClients = new List<AudioClient> ();

	public void Play(AudioListing audio)
	{
		if (GameData.GetData ().sound) {
			// The enum value is used as the array index, so _au must be ordered to match
			// AudioListing.
			_au [(int)audio].Play ();
		}

	}

	public void OnTurnAudio( bool on )
	{
		foreach (AudioClient source in audioClients) 
		{
			source.TurnAudio (on);
		}
	}

	public void AddAudioClient (AudioClient a)
	{
		// Duplicates are skipped, and the new client gets the current sound setting at once.
		if (!audioClients.Contains (a)) {
			audioClients.Add (a);
		}
		a.TurnAudio(GameData.GetData ().sound);
	}


	public void RemoveAudioClient (AudioClient a)
	{
		audioClients.Remove (a);
	}

}
