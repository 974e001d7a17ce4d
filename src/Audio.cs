using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Plays music and sounds through AudioSources on a hidden object that outlives scene loads (made
/// again if it is destroyed), at the volumes of the options.
/// </summary>
public static class Audio
{
	private static AudioSource _music;
	private static bool _isMusicStopped;
	private static readonly List<AudioSource> _voices = new List<AudioSource>();
	private static readonly List<AudioSource> _pausedVoices = new List<AudioSource>();

	/// <summary>
	/// Raised by StopSounds and PlaySounds for the sources that play on their own (ThreeDSound).
	/// </summary>
	public static event Action PauseSound;
	public static event Action ResumeSound;

	/// <summary>
	/// The music volume option; setting it also changes the music that is playing.
	/// </summary>
	public static float MusicVolume
	{
		get { return OptionsStorage.MusicVolume; }
		set
		{
			OptionsStorage.MusicVolume = value;
			if (_music != null && !_isMusicStopped)
			{
				HOTween.Kill(_music);
				_music.volume = OptionsStorage.MusicVolume;
			}
		}
	}

	public static float SoundVolume
	{
		get { return OptionsStorage.SoundVolume; }
	}

	private static AudioSource Music
	{
		get
		{
			if (_music == null)
			{
				var root = new GameObject("Audio");
				Object.DontDestroyOnLoad(root);
				_music = root.AddComponent<AudioSource>();
				_music.loop = true;
				_isMusicStopped = false;
				_voices.Clear();
				_pausedVoices.Clear();
			}
			return _music;
		}
	}

	/// <summary>
	/// A source for the clip: with overlap, an idle one (or a new one), so the clip may sound
	/// several times at once; without, the one that last played this clip, so it restarts.
	/// </summary>
	private static AudioSource GetVoice(AudioClip clip, bool overlap)
	{
		var root = Music.gameObject;
		AudioSource idle = null;
		foreach (var voice in _voices)
		{
			if (!overlap && voice.clip == clip)
			{
				return voice;
			}
			if (idle == null && !voice.isPlaying && !_pausedVoices.Contains(voice))
			{
				idle = voice;
			}
		}
		if (idle == null)
		{
			idle = root.AddComponent<AudioSource>();
			_voices.Add(idle);
		}
		return idle;
	}

	/// <summary>
	/// Plays a sound at the sound volume times volume. Every caller passes no delay (0).
	/// </summary>
	public static void PlaySoundAudioClip(AudioClip clip, bool overlap = true, float delay = 0f, float volume = 1f)
	{
		if (clip == null)
		{
			return;
		}
		var voice = GetVoice(clip, overlap);
		_pausedVoices.Remove(voice);
		voice.clip = clip;
		voice.volume = SoundVolume * volume;
		voice.Play();
	}

	public static bool IsPlaying(AudioClip clip)
	{
		foreach (var voice in _voices)
		{
			if (voice != null && voice.clip == clip && voice.isPlaying)
			{
				return true;
			}
		}
		return false;
	}

	public static void PlayButtonClick()
	{
		if (AudioContainer.Instance != null)
		{
			PlaySoundAudioClip(AudioContainer.Instance.ButtonClick, false);
		}
	}

	public static void PlayPainSound()
	{
		if (AudioContainer.Instance != null)
		{
			PlaySoundAudioClip(AudioContainer.Instance.Pains.GetRandomItem(), false);
		}
	}

	public static void PlayRandomStep()
	{
		if (AudioContainer.Instance != null)
		{
			PlaySoundAudioClip(AudioContainer.Instance.Steps.GetRandomItem());
		}
	}

	public static void PlayRandomAmmoPickup()
	{
		if (AudioContainer.Instance != null)
		{
			PlaySoundAudioClip(AudioContainer.Instance.AmmoPickups.GetRandomItem());
		}
	}

	/// <summary>
	/// Pauses the sounds that are playing until PlaySounds. Sounds started meanwhile play.
	/// </summary>
	public static void StopSounds()
	{
		foreach (var voice in _voices)
		{
			if (voice != null && voice.isPlaying)
			{
				voice.Pause();
				_pausedVoices.Add(voice);
			}
		}
		if (PauseSound != null)
			PauseSound();
	}

	public static void PlaySounds()
	{
		foreach (var voice in _pausedVoices)
		{
			if (voice != null)
			{
				voice.Play();
			}
		}
		_pausedVoices.Clear();
		if (ResumeSound != null)
			ResumeSound();
	}

	/// <summary>
	/// Plays the clip as music, looped; the same clip already playing goes on.
	/// </summary>
	public static void PlayMusicAudioClip(AudioClip clip)
	{
		if (clip == null)
		{
			return;
		}
		var music = Music;
		HOTween.Kill(music);
		_isMusicStopped = false;
		music.volume = MusicVolume;
		if (music.clip != clip)
		{
			music.clip = clip;
			music.Play();
		}
		else if (!music.isPlaying)
		{
			music.Play();
		}
	}

	/// <summary>
	/// Resumes the music stopped by StopMusic, fading it in over fadeTime seconds of real time.
	/// </summary>
	public static void PlayMusic(float fadeTime = 0)
	{
		var music = Music;
		if (music.clip == null)
		{
			return;
		}
		HOTween.Kill(music);
		_isMusicStopped = false;
		if (!music.isPlaying)
		{
			music.volume = 0;
			music.Play();
		}
		Fade(music, MusicVolume, fadeTime, false);
	}

	/// <summary>
	/// Fades the music out over fadeTime seconds of real time and pauses it.
	/// </summary>
	public static void StopMusic(float fadeTime = 0)
	{
		var music = Music;
		HOTween.Kill(music);
		_isMusicStopped = true;
		Fade(music, 0, fadeTime, true);
	}

	private static void Fade(AudioSource source, float volume, float time, bool pause)
	{
		if (Mathf.Approximately(time, 0))
		{
			source.volume = volume;
			if (pause)
				source.Pause();
		}
		else
		{
			// Real time, so the fade also ends while the game is paused by timeScale.
			HOTween.To(source, time, new TweenParms().Prop("volume", volume)
				.UpdateType(UpdateType.TimeScaleIndependentUpdate)
				.OnComplete(() =>
				{
					if (pause)
						source.Pause();
				}));
		}
	}
}
