using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Animation controller of the hero's model. The model's clip events call the public On* methods,
/// which raise the static events Game listens to.
/// </summary>
public class PlayerModelController : MonoBehaviour
{
    private const string RunName = "Run";
    private const string RunWithItemName = "RunWithItem";
    private const string ThrowItemName = "ThrowItem";
    private const string FreefallName = "Freefall";
    private const string SwimName = "Swim";
    private const string SlideName = "Slide";
    private const string JumpName = "Jump";
    private const string CrouchBeginName = "CrouchBegin";
    private const string CrouchLoopName = "CrouchLoop";
    private const string CrouchEndName = "CrouchEnd";

    public static event Action LegOnGround;
    public static event Action DetachMagazine;
    public static event Action ThrowMagazine;
    public static event Action GetMagazine;
    public static event Action AttachMagazine;
    public static event Action Shot;

    /// <summary>
    /// Clip names of the crouch chosen by the last SetCrouchAnimations.
    /// </summary>
    public string CrouchBegin { get; private set; }
    public string CrouchLoop { get; private set; }
    public string CrouchEnd { get; private set; }

    private void Awake()
    {
        // Layers: the run cycles (0), the weapon-holding arms (1), the weapon actions and the
        // throw (2), the whole-body moves (3), so a higher move overrides the run under it.
        foreach (AnimationState state in animation)
        {
            string clip = state.name;
            if (clip == RunName || clip == RunWithItemName)
            {
                state.layer = 0;
            }
            else if (clip.StartsWith(RunName) && clip.EndsWith(RunName))
            {
                state.layer = 1;
            }
            else if (clip.StartsWith(RunName) || clip == ThrowItemName)
            {
                state.layer = 2;
            }
            else
            {
                state.layer = 3;
            }
        }
    }

    private string[] GetAnimations(string key)
    {
        return (from AnimationState state in animation
                where state.name.StartsWith(key, StringComparison.InvariantCultureIgnoreCase)
                select state.name).ToArray();
    }

    /// <summary>
    /// Picks one of the crouch sets (CrouchBegin, CrouchLoop, CrouchEnd, each with the same
    /// suffix) and returns the minimum crouch time: the begin clip and one loop.
    /// </summary>
    public float SetCrouchAnimations()
    {
        CrouchBegin = GetAnimations(CrouchBeginName).GetRandomItem();
        string suffix = CrouchBegin.Substring(CrouchBeginName.Length);
        CrouchLoop = CrouchLoopName + suffix;
        CrouchEnd = CrouchEndName + suffix;
        return animation[CrouchBegin].length + animation[CrouchLoop].length;
    }

    /// <summary>
    /// Plays a random Jump clip and returns its length.
    /// </summary>
    public float PlayRandomJump()
    {
        string jump = GetAnimations(JumpName).GetRandomItem();
        animation.Stop(jump);
        animation.CrossFade(jump);
        return animation[jump].length;
    }

    public void PlayFreefall(bool value)
    {
        PlayLoop(FreefallName, value);
    }

    public void PlaySwim(bool value)
    {
        PlayLoop(SwimName, value);
    }

    public void PlaySlide(bool value)
    {
        PlayLoop(SlideName, value);
    }

    public void PlayRunWithItem()
    {
        animation.CrossFade(RunWithItemName);
    }

    public void PlayThrowItem()
    {
        animation.CrossFade(ThrowItemName);
    }

    private void PlayLoop(string clip, bool value)
    {
        if (value)
        {
            animation.CrossFade(clip);
        }
        else
        {
            animation.Stop(clip);
        }
    }

    #region Animation events

    public void OnLegOnGround()
    {
        if (LegOnGround != null)
            LegOnGround();
    }

    public void OnDetachMagazine()
    {
        if (DetachMagazine != null)
            DetachMagazine();
    }

    public void OnThrowMagazine()
    {
        if (ThrowMagazine != null)
            ThrowMagazine();
    }

    public void OnGetMagazine()
    {
        if (GetMagazine != null)
            GetMagazine();
    }

    public void OnAttachMagazine()
    {
        if (AttachMagazine != null)
            AttachMagazine();
    }

    public void OnShot()
    {
        if (Shot != null)
            Shot();
    }

    #endregion
}
