using UnityEngine;

/// <summary>
/// The background music, played from Start at the music setting.
/// </summary>
public class MusicManager : MonoBehaviour
{
	public static MusicManager instance;

	public AudioSource music;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		Turn(GameData.GetData().music);
		music.Play();
	}

	public void Turn(bool on)
	{
		music.volume = on ? 1 : 0;
	}
}
