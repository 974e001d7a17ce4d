/*
 * Links this object's AudioSource to the global Audio settings. It pauses and resumes the source
 * on Audio's events, and every half second it copies a changed Audio.SoundVolume into the source.
 */
using UnityEngine;
using System.Collections;

public class ThreeDSound : MonoBehaviour
{
	AudioSource _audio;
	float _oldVolume = 1;
	bool _wasPlaying;
	private void Awake()
	{
		_audio = GetComponent<AudioSource>();

		Audio.PauseSound += AudioOnPauseSound;
		Audio.ResumeSound += AudioOnResumeSound;
	}

	void OnEnable()
	{
		StartCoroutine(VolumeRegulator());
	}

	void OnDestroy()
	{
		Audio.PauseSound -= AudioOnPauseSound;
		Audio.ResumeSound -= AudioOnResumeSound;
	}

	void AudioOnResumeSound()
	{
		if(gameObject.activeInHierarchy && _wasPlaying)
		{
			_audio.Play();
		}
		_wasPlaying = false;
	}

	private void AudioOnPauseSound()
	{
		// OR-ing keeps the flag true across repeated pauses, because the second pause would find
		// the source already stopped.
		_wasPlaying |= _audio.isPlaying;
		_audio.Pause();
	}

	IEnumerator VolumeRegulator()
	{
		while(true)
		{
			if(!Mathf.Approximately(Audio.SoundVolume, _oldVolume))
			{
				_audio.volume = Audio.SoundVolume;
				_oldVolume = Audio.SoundVolume;
			}

			yield return new WaitForSeconds(0.5f);
		}
	}
}
