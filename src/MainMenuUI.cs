/*
 * Keeps a static reference to the first MainMenuUI. On start it sets the menu windows to their
 * initial state: the main menu shown and the others hidden, all without animation.
 */
using UnityEngine;

public class MainMenuUI : MonoBehaviour
{
	public MainMenu MainMenuWindow;
	public StatsWindow StatsWindow;
	public GameCenterMenuWindow GameCenterMenuPanel;
	public StoreWindow Store;
	public OptionsMenu Options;
	public MessageBox MessageBox;

	public static MainMenuUI Instance;

	void Awake()
	{
	    if (Instance == null)
	    {
	        Instance = this;
	    }
	    else return;
	}
	
	/// <summary>
	/// Each window is activated before its zero-time Show or Hide, so its Awake has run first.
	/// </summary>
	void Start()
	{
		NGUITools.SetActive(MainMenuWindow.gameObject, true);
		MainMenuWindow.Show(0f);
		
		NGUITools.SetActive(StatsWindow.gameObject, true);
		StatsWindow.Hide(0f);
		
		NGUITools.SetActive(GameCenterMenuPanel.gameObject, true);
		GameCenterMenuPanel.Hide(0f);
		
		NGUITools.SetActive(Store.gameObject, true);
		Store.Hide(0f);
		
		NGUITools.SetActive(Options.gameObject, true);
		Options.Hide(0f);
		
		NGUITools.SetActive(MessageBox.gameObject, true);
		MessageBox.Hide(0f);
	}

	void OnDestroy()
	{
	    Instance = null;
	}
}
