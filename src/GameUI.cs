/*
 * Central access point for the game's UI. A single active GameUI holds inspector links to each
 * window, and static properties expose them through the lazily found Instance. At startup the
 * background is made active but fully transparent, and every window is enabled and hidden at once,
 * except the camera effects layer, which is shown. The tutorial and intro movie are created from
 * prefabs under the UI anchor the first time they are requested.
 */
using Holoville.HOTween;
using System.Linq;
using UnityEngine;

public class GameUI : MonoBehaviour
{
    #region Prefabs which we must instantiate
    /// <summary>
    /// Визуальный помощник.
    /// </summary>
    public Tutorial TutorialPrefab;

    /// <summary>
    /// Вступительный ролик.
    /// </summary>
    public Movie IntroMoviePrefab;

    public UIPanel Background;
    public HUD HUDLink;
    public StoreWindow StoreWindowLink;
    public PauseDialog PauseDialogLink;
    public EndGameDialog GameOverLink;
    public CameraEffectsUI CameraEffectsUiLink;
    public DevOptionsWindow DevOptionsLink;
    public OptionsMenu OptionsLink;
    public MessageBox MessageBoxLink;
    public WeaponInfoTable WeaponInfoTableLink;
    public SaveMeDialog SaveMeLink;
    #endregion

    /// <summary>
    /// Caches the first UIAnchor among the children. Windows created at runtime are parented to it.
    /// </summary>
    private Transform _uiParent;
    /// <summary>
    /// Unity's null check treats a destroyed object as null, so a destroyed camera or instance is
    /// looked up again on the next access.
    /// </summary>
    private static Camera _camera;
    private static GameUI _instance;
    private Tutorial _tutorial;
    private Movie _introMovie;

    /// <summary>
    /// Возвращает родительский для окна элемент.
    /// </summary>
    public Transform UIParent {
        get
        {
            if (_uiParent == null)
            {
                _uiParent = GetComponentInChildren<UIAnchor>().transform;
            }
            return _uiParent;
        }
    }

    public static Camera Camera
    {
        get
        {
            if (_camera == null)
            {
                _camera = Instance.GetComponentInChildren<Camera>();
            }
            return _camera;
        }
    }

    public static GameUI Instance
    {
        get
        {
            if (_instance == null)
            {
                // Single throws unless exactly one active GameUI exists, so a missing or
                // duplicated UI root fails here.
                _instance = NGUITools.FindActive<GameUI>().Single();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        // The background is activated, then set to alpha 0 at once through the default zero time.
        // It starts hidden but ready to fade in.
        NGUITools.SetActive(Instance.Background.gameObject, true);
        HideBackground();
    }

    private void Start()
    {
        // Each window is enabled and then hidden with zero duration. Camera effects is the only
        // one shown.
        NGUITools.SetActive(CameraEffectsUI.gameObject, true);
        CameraEffectsUI.Show(0);

        NGUITools.SetActive(HUD.gameObject, true);
        HUD.Hide(0);

        NGUITools.SetActive(GameOverDialog.gameObject, true);
        GameOverDialog.Hide(0);

        NGUITools.SetActive(PauseDialog.gameObject, true);
        PauseDialog.Hide(0);

        NGUITools.SetActive(DevOptions.gameObject, true);
        DevOptions.Hide(0);

        NGUITools.SetActive(Options.gameObject, true);
        Options.Hide(0);

        NGUITools.SetActive(StoreWindow.gameObject, true);
        StoreWindow.Hide(0);

        NGUITools.SetActive(SaveMeDialog.gameObject, true);
        SaveMeDialog.Hide(0);
    }

    public static HUD HUD
    {
        get
        {
            return Instance.HUDLink;
        }
    }

    public static void ShowBackground(float time = 0.5f)
    {
        // Any running background tween is killed first, so a new fade never competes with an
        // unfinished one. A time near 0 sets alpha directly. Any other time tweens to full opacity
        // with time-scale-independent updates, so the fade still progresses when Time.timeScale is
        // 0 or slowed.
        HOTween.Kill(Instance.Background);
        if (Mathf.Approximately(time, 0))
        {
            Instance.Background.alpha = 1;
        }
        else
        {
            HOTween.To(Instance.Background, time, new TweenParms().Prop("alpha", 1).UpdateType(UpdateType.TimeScaleIndependentUpdate));
        }
    }
    
    public static void HideBackground(float time = 0)
    {
        // This mirrors ShowBackground, but the default time is 0, so a call without arguments
        // hides the background instantly.
        HOTween.Kill(Instance.Background);
        if (Mathf.Approximately(time, 0))
        {
            Instance.Background.alpha = 0;
        }
        else
        {
            HOTween.To(Instance.Background, time, new TweenParms().Prop("alpha", 0).UpdateType(UpdateType.TimeScaleIndependentUpdate));
        }
    }

    public static PauseDialog PauseDialog
    {
        get
        {
            return Instance.PauseDialogLink;
        }
    }

    public static WeaponInfoTable WeaponInfoTable
    {
        get
        {
            return Instance.WeaponInfoTableLink;
        }
    }

    public static DevOptionsWindow DevOptions
    {
        get
        {
            return Instance.DevOptionsLink;
        }
    }

    public static OptionsMenu Options
    {
        get
        {
            return Instance.OptionsLink;
        }
    }

    public static EndGameDialog GameOverDialog
    {
        get
        {
            return Instance.GameOverLink;
        }
    }

    public static SaveMeDialog SaveMeDialog
    {
        get
        {
            return Instance.SaveMeLink;
        }
    }

    public static CameraEffectsUI CameraEffectsUI
    {
        get
        {
            return Instance.CameraEffectsUiLink;
        }
    }

    public static StoreWindow StoreWindow
    {
        get
        {
            return Instance.StoreWindowLink;
        }
    }

    public static MessageBox MessageBox
    {
        get
        {
            return Instance.MessageBoxLink;
        }
    }

    public static Tutorial Tutorial
    {
        get
        {
            if (Instance._tutorial == null)
            {
                // The tutorial is created once from its prefab under UIParent, placed at z 30 and
                // left inactive. Callers have to activate it themselves.
                Instance._tutorial = NGUITools.AddChild(Instance.UIParent.gameObject, Instance.TutorialPrefab.gameObject).GetComponent<Tutorial>();
                Instance._tutorial.transform.localPosition = new Vector3(0, 0, 30);
                NGUITools.SetActive(Instance._tutorial.gameObject, false);
            }
            return Instance._tutorial;
        }
    }

    public static Movie IntroMovie
    {
        get
        {
            if (Instance._introMovie == null)
            {
                Instance._introMovie = NGUITools.AddChild(Instance.UIParent.gameObject, Instance.IntroMoviePrefab.gameObject).GetComponent<Movie>();
                // Unlike the tutorial, the movie is placed at z -10 and stays active after it is
                // created.
                Instance._introMovie.transform.localPosition = new Vector3(0, 0, -10);
            }
            return Instance._introMovie;
        }
    }
}
