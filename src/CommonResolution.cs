/*
 * Resizes and repositions menu, stats, store, options and in-level UI elements for one fixed
 * screen layout by writing hard-coded scales, local positions and UIAnchor relative offsets. Each
 * static method receives the elements a screen has collected and picks its targets out of the
 * lists by exact GameObject name. It changes only the targets it finds, so a missing element is
 * skipped rather than reported. Nothing is stored between calls, so the methods can run in any
 * order, and every one of them returns true.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Holds no fields; all of its members are static.
/// </summary>
public class CommonResolution : MonoBehaviour {
	
	
	#region Functions
	/// <summary>
	/// The filters skip null entries, and only the first button with each exact name is changed, so
	/// any duplicates after the first keep their old transforms. The stats button also has its
	/// anchor offset rewritten, which expects a UIAnchor on that button's GameObject.
	/// </summary>
	public static bool SetBlackBerryQ10MainMenuResolution ( List<UIImageButton> buttons){
		
		List<UIImageButton> playButton		= buttons.Where( b => b != null && b.name == "1ButtonPlay").ToList();
		List<UIImageButton> OptionButton	= buttons.Where( b => b != null && b.name == "2ButtonOptions").ToList();
		List<UIImageButton> StoreButton		= buttons.Where( b => b != null && b.name == "3ButtonStore").ToList();
		List<UIImageButton> StatisticButton	= buttons.Where( b => b != null && b.name == "4ButtonStats").ToList();
		
		if (StatisticButton.Any()){
			// The two-argument Vector3 constructor leaves z at 0, unlike the uniform 0.65 scale
			// given to the other buttons.
			StatisticButton.First().gameObject.transform.localScale	= new Vector3(0.45f, 0.45f);
			UIAnchor anchor = StatisticButton.First().gameObject.GetComponent<UIAnchor>();
			anchor.relativeOffset.y		= 0.07f;
		}
		
		if(playButton.Any()){
			// This moves the play button's parent rather than the button itself, so every object
			// under that parent shifts with it. The button is then shrunk separately.
			playButton.First().gameObject.transform.parent.transform.localPosition  = new Vector3(-100f, 45f, 0f);
			playButton.First().gameObject.transform.localScale		= new Vector3(0.65f,0.65f,0.65f);
		}
		
		if ( OptionButton.Any()) {
			OptionButton.First().gameObject.transform.localScale	= new Vector3(0.65f,0.65f,0.65f);
		}
		
		if ( StoreButton.Any()) {
			StoreButton.First().gameObject.transform.localScale		= new Vector3(0.65f,0.65f,0.65f);
		}
		
		return true;
	}
	
	/// <summary>
	/// The title label is scaled to 65 and each stat line to 35, while the reset and back buttons
	/// get fractional scales and new anchor offsets. A null reset or back button is skipped, and
	/// any label name not found leaves that label unchanged.
	/// </summary>
	public static bool SetBlackBerryQ10StatsResolution (BackButton backButton, UIImageButton resetButton, List<UILabel> labels) {
		
		
		List<UILabel> TitleStats		=  labels.Where( b => b != null && b.name == "TitleStats").ToList(); 
        List<UILabel> StatMax1MaxRun	=  labels.Where( b => b != null && b.name == "1.1.MaxRun").ToList();
        List<UILabel> StatMax1EnemiesKilled	=  labels.Where( b => b != null && b.name == "1.2.MaxKilled").ToList();
        List<UILabel> StatTotal1Distance	=  labels.Where( b => b != null && b.name == "2.1.TotalRunDistance").ToList();
        List<UILabel> StatTotal2Killed	=  labels.Where( b => b != null && b.name == "2.2.TotalKilled").ToList();
        List<UILabel> StatTotal3RunsCount	=  labels.Where( b => b != null && b.name == "2.3.TotalRunsCount").ToList();
        List<UILabel> StatTotal4Rubies	=  labels.Where( b => b != null && b.name == "2.4.TotalRubiesCollected").ToList();
		
		
		if (TitleStats.Any()){
			TitleStats.First().gameObject.transform.localScale	= new Vector3(65, 65, 1);
		}
		
		if (StatMax1MaxRun.Any()){
			StatMax1MaxRun.First().gameObject.transform.localScale	= new Vector3(35, 35, 1);
		}
		if (StatMax1EnemiesKilled.Any()){
			StatMax1EnemiesKilled.First().gameObject.transform.localScale	= new Vector3(35, 35, 1);
		}
		if (StatTotal1Distance.Any()){
			StatTotal1Distance.First().gameObject.transform.localScale	= new Vector3(35, 35, 1);
		}
		if (StatTotal2Killed.Any()){
			StatTotal2Killed.First().gameObject.transform.localScale	= new Vector3(35, 35, 1);
		}
		if (StatTotal3RunsCount.Any()){
			StatTotal3RunsCount.First().gameObject.transform.localScale	= new Vector3(35, 35, 1);
		}
		if (StatTotal4Rubies.Any()){
			StatTotal4Rubies.First().gameObject.transform.localScale	= new Vector3(35, 35, 1);
		}
		
		if (resetButton != null) {
			resetButton.gameObject.transform.localScale	= new Vector3(0.45f, 0.45f, 0.45f);
			UIAnchor anchor = resetButton.gameObject.GetComponent<UIAnchor>();
			anchor.relativeOffset.y		= -0.06f;
		}
		
		if (backButton != null){
			// The back button is squashed vertically, with a y scale of 0.38 against 0.45 for x
			// and z.
			backButton.gameObject.transform.localScale	= new Vector3(0.45f, 0.38f, 0.45f);
			UIAnchor anchor = backButton.gameObject.GetComponent<UIAnchor>();
			anchor.relativeOffset.y		= -0.062f;
			anchor.relativeOffset.x		= 0.11f;
		}
		return true;
	}
	
	
	/// <summary>
	/// Arranges the store screen: the title, the in-app store button, the back button, the anchors
	/// of the two paging buttons, a row of counters and the Purchases object. Purchases is matched
	/// among plain GameObjects, so its transform is used directly.
	/// </summary>
	public static bool SetBlackBerryQ10StoreResolution (BackButton backButton, List<UIImageButton> buttons, List<UILabel> labels, List<Transform> counters, List<GameObject> gameObjects) {
		
        List<UIImageButton> InAppStoreBtnButton	=  buttons.Where( b => b != null && b.name == "InAppStoreBtn").ToList();
        List<UIImageButton> PurchasesLeftBtn	=  buttons.Where( b => b != null && b.name == "PurchasesLeftBtn").ToList();
        List<UIImageButton> PurchasesRightBtn	=  buttons.Where( b => b != null && b.name == "PurchasesRightBtn").ToList();
        List<GameObject> Purchases				=  gameObjects.Where( p => p != null && p.name == "Purchases").ToList();
        List<UILabel> Storetitle				=  labels.Where( b => b != null && b.name == "StoreTitle").ToList();
		
		if (Storetitle.Any()){
			Storetitle.First().gameObject.transform.localScale	= new Vector3(65, 65, 1);
		}
		
		
		if (InAppStoreBtnButton.Any()){
			InAppStoreBtnButton.First().gameObject.transform.localScale		= new Vector3(0.45f, 0.38f, 0.45f);
			UIAnchor anchor = InAppStoreBtnButton.First().gameObject.GetComponent<UIAnchor>();
			anchor.relativeOffset.y		= -0.056f;
			anchor.relativeOffset.x		= -0.246f;
		}
		
		if (backButton != null){
			backButton.gameObject.transform.localScale	= new Vector3(0.45f, 0.38f, 0.45f);
			UIAnchor anchor = backButton.gameObject.GetComponent<UIAnchor>();
			anchor.relativeOffset.y		= -0.06f;
			anchor.relativeOffset.x		= 0.01f;
		}
		
		// The left and right paging buttons get mirrored offsets: the same y of 0.2, with x at
		// 0.115 and -0.115.
		if (PurchasesLeftBtn.Any()){
			UIAnchor anchor = PurchasesLeftBtn.First().gameObject.GetComponent<UIAnchor>();
			anchor.relativeOffset.y		= 0.2f;
			anchor.relativeOffset.x		= 0.115f;
		}
		
		if (PurchasesRightBtn.Any()){
			UIAnchor anchor = PurchasesRightBtn.First().gameObject.GetComponent<UIAnchor>();
			anchor.relativeOffset.y		= 0.2f;
			anchor.relativeOffset.x		= -0.115f;
		}
		
		// Lays the counters out in a row 92 units apart starting at x -160, all at y -200. For
		// example, index 0 lands at -160, 1 at -68, 2 at 24 and 3 at 116. Null entries are skipped
		// but still keep their slot, so the counters after them hold their positions.
		for (int i = 0; i < counters.Count; i++) {
			if (counters[i] != null) {
				counters[i].localPosition	= new Vector3(-160f + i*92f, -200, 0);
			}
		}
		
		// Purchases is both shrunk to 0.7 and moved to a fixed local position.
		if (Purchases.Any()){
			Purchases.First().transform.localScale	= new Vector3(0.7f, 0.7f, 0.7f);
			Purchases.First().transform.localPosition	= new Vector3(-340f, 140, 0);
		}
		return true;
	}
	
	/// <summary>
	/// Follows the store layout without the counters and the in-app button. Here the title also
	/// gets a fixed local position of (50, 182), and Purchases is scaled but not moved.
	/// </summary>
	public static bool SetBlackBerryQ10InAppStoreResolution (BackButton backButton, List<UIImageButton> buttons, List<UILabel> labels, List<GameObject> gameObjects) {
		
        List<UILabel> Storetitle				=  labels.Where( b => b != null && b.name == "StoreTitle").ToList();
        List<UIImageButton> PurchasesLeftBtn	=  buttons.Where( b => b != null && b.name == "PurchasesLeftBtn").ToList();
        List<UIImageButton> PurchasesRightBtn	=  buttons.Where( b => b != null && b.name == "PurchasesRightBtn").ToList();
        List<GameObject> Purchases				=  gameObjects.Where( p => p != null && p.name == "Purchases").ToList();
		
		if (Storetitle.Any()){
			Storetitle.First().gameObject.transform.localScale	= new Vector3(65, 65, 1);
			Storetitle.First().gameObject.transform.localPosition	= new Vector3(50, 182, 0);
		}if (backButton != null){
			backButton.gameObject.transform.localScale	= new Vector3(0.45f, 0.38f, 0.45f);
			UIAnchor anchor = backButton.gameObject.GetComponent<UIAnchor>();
			anchor.relativeOffset.y		= -0.06f;
			anchor.relativeOffset.x		= 0.01f;
		}
		
		if (PurchasesLeftBtn.Any()){
			UIAnchor anchor = PurchasesLeftBtn.First().gameObject.GetComponent<UIAnchor>();
			anchor.relativeOffset.y		= 0.2f;
			anchor.relativeOffset.x		= 0.115f;
		}
		
		if (PurchasesRightBtn.Any()){
			UIAnchor anchor = PurchasesRightBtn.First().gameObject.GetComponent<UIAnchor>();
			anchor.relativeOffset.y		= 0.2f;
			anchor.relativeOffset.x		= -0.115f;
		}
		
		
		if (Purchases.Any()){
			Purchases.First().transform.localScale	= new Vector3(0.7f, 0.7f, 0.7f);
		}
		return true;
	}
	
	/// <summary>
	/// The options title is matched among GameObjects and given a large non-uniform scale and a new
	/// anchor offset. The Controls group is scaled to 0.8 and repositioned, and the back button is
	/// only scaled.
	/// </summary>
	public static bool SetBlackBerryQ10OptionResolution(BackButton backButton, List<GameObject> gameObjects) {
		
		List<GameObject> Options	=  gameObjects.Where( b => b != null && b.name == "OptionTitle").ToList();
        List<GameObject> Controls	=  gameObjects.Where( b => b != null && b.name == "Controls").ToList();
		
		if (Options.Any()){
			Options.First().gameObject.transform.localScale	= new Vector3(321, 92, 1);
			UIAnchor anchor = Options.First().gameObject.GetComponent<UIAnchor>();
			anchor.relativeOffset.y		= -0.04f;
			anchor.relativeOffset.x		= 0.01f;
		}
		if (Controls.Any()){
			Controls.First().gameObject.transform.localScale	= new Vector3(0.8f, 0.8f, 0.8f);
			Controls.First().gameObject.transform.localPosition	= new Vector3(-175f, 110f, 0f);
		}
		if (backButton != null) {
			backButton.gameObject.transform.localScale	= new Vector3(0.4f, 0.4f, 0.4f);
		}
		return true;
	}
	
	
	/// <summary>
	/// Handles one object at a time and chooses changes by its name. Names starting with
	/// EndGameDialog, PauseDialog or IntroMovie get a scale of 0.8, and names starting with
	/// Tutorial get 0.55. Names containing HUD anywhere have their anchored children adjusted. A
	/// name that passes more than one test receives each change in turn.
	/// </summary>
	public static bool SetBlackBerryQ10LevelResolution (GameObject child)
	{
				
		// IndexOf(...) == 0 with ordinal comparison is a case-sensitive prefix test, so
		// "PauseDialog(Clone)" matches but "MyPauseDialog" does not.
		if (child!=null && (child.name.IndexOf("EndGameDialog", System.StringComparison.Ordinal)==0 || child.name.IndexOf("PauseDialog", System.StringComparison.Ordinal)==0 || child.name.IndexOf("IntroMovie", System.StringComparison.Ordinal)==0)){
			child.transform.localScale	= new Vector3(0.8f, 0.8f, 0.8f);
		}
		
		if (child!=null && child.name.IndexOf("Tutorial", System.StringComparison.Ordinal)==0){
			child.transform.localScale	= new Vector3(0.55f, 0.55f, 0.55f);
		}
		
		if (child != null && child.name.Contains("HUD")) {
			
			// Transform.Find with a plain name looks only at direct children, so an AnchorTopLeft
			// nested deeper in the HUD is not found.
			Transform anchorTopLeft = child.transform.Find("AnchorTopLeft");
			if (anchorTopLeft != null) {
				UIAnchor anchor = anchorTopLeft.gameObject.GetComponent<UIAnchor>();
				anchorTopLeft.gameObject.transform.localScale	= new Vector3(0.8f, 0.8f, 0.8f);
				anchor.relativeOffset.y		= 0f;
				anchor.relativeOffset.x		= 0.05f;
			}
			
			Transform toolbar = child.transform.Find("WeaponsToolbar");
			if (toolbar != null) {
				UIAnchor anchor = toolbar.gameObject.GetComponent<UIAnchor>();
				toolbar.gameObject.transform.localScale	= new Vector3(0.8f, 0.8f, 0.8f);
				anchor.relativeOffset.y		= -0.07f;
				anchor.relativeOffset.x		= -0.15f;
			}
			
		}
        return true;
    }
	#endregion


}
