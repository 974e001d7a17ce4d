/*
 * Plays a slideshow of textures in one frame widget. Each advance slides the current image out to
 * the left anchor, snaps the frame back to the right anchor, swaps in the next image and slides it
 * to the panel centre. Play starts the music, resets the sequence through Show and shows the first
 * image, and the Next button advances it. Show and the coroutine share _currentIndex, so Show must
 * run before the first advance.
 */
using System;
using System.Collections;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;

public class Movie : PanelWindow
{
    public Texture2D[] Images;
    public UITexture Frame;
    public Transform LeftPosition;
    public Transform RightPosition;
    public UIButtonOffset NextButton;

    public event Action<Texture2D> FrameShowed;
    public event Action<Movie> MovieEnded;

    private int _currentIndex;

    private void Awake()
    {
        UIEventListener.Get(NextButton.gameObject).onClick += go => ShowNextFrame();
        Hide(0f);
    }

    public override void Show(float time = 0.5f)
    {
        base.Show(0f);
        Frame.transform.localPosition = RightPosition.localPosition;

        // -1 means nothing is shown yet, so the next advance skips the slide-out and loads image
        // 0.
        _currentIndex = -1;
    }

    public void ShowNextFrame()
    {
        StartCoroutine(ShowNextFrameCoroutine());
    }

    public void Play()
    {
        Audio.PlayMusicAudioClip(AudioContainer.Instance.IntroMovieMusic);
        Show();
        if ("720*720" == string.Format("{0}*{1}", Screen.width, Screen.height))
        {
            CommonResolution.SetBlackBerryQ10LevelResolution(gameObject);
        }
        StartCoroutine("ShowNextFrameCoroutine");
    }

    private IEnumerator ShowNextFrameCoroutine()
    {
        if (_currentIndex >= 0 && _currentIndex < Images.Count())
        {
            yield return StartCoroutine(HOTween.To(Frame.transform, 0.2f, "localPosition", LeftPosition.localPosition).WaitForCompletion());
            // The check compares textures, so an earlier slot that holds the same texture as the
            // last one also raises MovieEnded.
            if (Images[_currentIndex] == Images.Last())
                DoMovieEnded();
        }
        _currentIndex++;

        if (_currentIndex < Images.Count())
        {
            Frame.transform.localPosition = RightPosition.localPosition;
            Frame.mainTexture = Images[_currentIndex];
            DoFrameShowed(Images[_currentIndex]);

            yield return StartCoroutine(HOTween.To(Frame.transform, 0.2f, "localPosition", Vector3.zero).WaitForCompletion());
        }
    }

    private void DoFrameShowed(Texture2D frame)
    {
        if (FrameShowed != null) FrameShowed(frame);
    }

    private void DoMovieEnded()
    {
        if (MovieEnded != null) MovieEnded(this);
    }
}
