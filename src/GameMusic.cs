/// <summary>
/// Very simple music manager that switches between menu and game music only if the clip isn't already set.
/// </summary>
using UnityEngine;

public class GameMusic : MonoBehaviour 
{
	public AudioClip menuMusic;
	public AudioClip gameMusic;
	
	protected AudioSource audioSrc;

	// Prefs
	public bool  Mute
	{
		set 
		{ 
			audioSrc.mute = value; 
			// Saved under "mute" as 1 or 0, which Awake reads back. Unmuted is the default.
			PlayerPrefs.SetInt("mute", value ? 1 : 0);
		}
		get { return audioSrc.mute; }
	}

	
	void Awake()
	{
		audioSrc = GetComponent<AudioSource>();
		audioSrc.clip = menuMusic;

		audioSrc.mute = PlayerPrefs.GetInt("mute", 0) == 1;
	}

	public void SetMenuMusic()
	{
		// A new clip restarts playback. Asking for the current clip leaves it playing.
		if (audioSrc.clip != menuMusic)
		{
			audioSrc.clip = menuMusic;
			audioSrc.Play();
		}
	}
	
	public void SetGameMusic()
	{
		if (audioSrc.clip != gameMusic)
		{
			audioSrc.clip = gameMusic;
			audioSrc.Play();
		}
	}
}
