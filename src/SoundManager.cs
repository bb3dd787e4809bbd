/*
 * Persistent audio singleton that stores the sound-effect volume in PlayerPrefs under "SE" and
 * applies both the volume and the mute state to all five sound-effect sources.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : AutoCreateSingletonMonoBehaviour<SoundManager>
{
	public AudioSource Kaze;
	public AudioSource Release;
	public AudioSource Success;
	public AudioSource GameClear;
	public AudioSource GetStar;

	void Awake()
	{
		// When CheckInstance returns true, Awake stops here and neither persists the object nor
		// applies the volume.
		if (CheckInstance()) return;

		DontDestroyOnLoad(gameObject);

		// Reading and writing the same property pushes the saved value, which defaults to 1, into
		// every AudioSource.
		SEVolume = SEVolume; // Set to the AudioSource
	}

	public float SEVolume
	{
		get { return PlayerPrefs.GetFloat("SE", 1f); }
		set
		{
			PlayerPrefs.SetFloat("SE", value);
			Kaze.volume = GetStar.volume = GameClear.volume = Success.volume = Release.volume = Kaze.volume = value;
		}
	}

	public bool Mute
	{
		// Reports only Kaze's flag; the setter keeps all five sources equal, so Kaze stands for
		// all of them.
		get { return Kaze.mute; }
		set
		{
			Kaze.mute = GetStar.mute = GameClear.mute = Success.mute = Release.mute = Kaze.mute = value;
		}
	}
}
