using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's sound clips. Each scene has one; the last one woken is Instance.
/// </summary>
public class AudioContainer : MonoBehaviour
{
	public AudioClip ButtonClick;
	public AudioClip Cash;
	public AudioClip CaveCollapse;
	public AudioClip Crouch;
	public AudioClip Hit;
	public AudioClip HitTreshold;
	public AudioClip JumpBegin;
	public AudioClip JumpEnd;
	public AudioClip Reload;

	public AudioClip MainMenuMusic;
	public AudioClip GameMusic;
	public AudioClip IntroMovieMusic;

	/// <summary>
	/// Clips that Audio picks one of at random.
	/// </summary>
	public List<AudioClip> Pains;
	public List<AudioClip> Steps;
	public List<AudioClip> AmmoPickups;

	public static AudioContainer Instance { get; private set; }

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}
}
