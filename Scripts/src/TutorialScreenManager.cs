/*
 * Drives the in-game tutorial panel. Show clears every highlight animation, picks one of two
 * presenter objects, and swaps in the localized text for a step behind an exit/enter tween while
 * updating the step counter on the top panel. The Show…Animation methods then switch single
 * highlights on. Clicked advances the tutorial through MainGameScreenManager, with a one-second
 * debounce. ShowTooltip reuses Show with steps 400–404 as one-time hints kept in PlayerPrefs, and
 * clicks on those steps only hide the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.GameScreen;

public class TutorialScreenManager : zfMonoBehaviourSingleton<TutorialScreenManager> {
	/// <summary>
	/// Fetched in Awake before base.Awake, so it exists before any Show or Hide call.
	/// </summary>
	zfUGUITweener tweener;
	
	public GameObject Uwe;
	public GameObject Michael;
	public Text Content;
	public Text Content2;
	public GameObject Blocker;

	public bool Shown;

	public GameObject ExitButton;
	
	public Animator NurseryAnimator;
	public Animator PlantingFieldAnimator0;
	public Animator PlantingFieldAnimator1;
	public Animator GardnerAnimator;
	public Animator[] NurseryPlantsAnimators;
	public Animator CatTokenAnimator;
	public Animator FlowerPotTokenAnimator;
	public Animator[] NurseryFuturePlantsAnimators;
	public Animator WheelBarrowToken;
	public Animator WheelBarrowPreview;
	
	/// <summary>
	/// Set for one second after an accepted click, so quick repeated taps cannot skip several
	/// steps.
	/// </summary>
	private bool blockclick = false;
	/// <summary>
	/// Holds the inverse of Show's block argument: it is true when no Blocker is shown, and Clicked
	/// then ignores taps.
	/// </summary>
	private bool block = false;
	/// <summary>
	/// The last step shown. Clicked uses it to tell tooltips (400 and up) from tutorial steps.
	/// </summary>
	private int currentstep = 0;

	protected override void Awake() {
		tweener = GetComponent<zfUGUITweener>();
		
		base.Awake();
	}

	private void Start(){
		Blocker.SetActive(false);
	}
	
	/// <summary>
	/// Sets every highlight's "Animating" bool to false, including all animators under the two
	/// planting fields. Show calls it so that each step starts with no highlights.
	/// </summary>
	public void DisableAnims(){
		NurseryAnimator.SetBool("Animating", false);
		PlantingFieldAnimator0.SetBool("Animating", false);
		PlantingFieldAnimator1.SetBool("Animating", false);
		foreach(Animator a in PlantingFieldAnimator0.GetComponentsInChildren<Animator>()){
			a.SetBool("Animating", false);
		}
		foreach(Animator a in PlantingFieldAnimator1.GetComponentsInChildren<Animator>()){
			a.SetBool("Animating", false);
		}
		GardnerAnimator.SetBool("Animating", false);
		foreach(Animator a in NurseryPlantsAnimators){
			a.SetBool("Animating", false);
		}
		foreach(Animator a in NurseryFuturePlantsAnimators){
			a.SetBool("Animating", false);
		}
		CatTokenAnimator.SetBool("Animating", false);
		FlowerPotTokenAnimator.SetBool("Animating", false);
		WheelBarrowToken.SetBool("Animating", false);
		WheelBarrowPreview.SetBool("Animating", false);
	}

	/// <summary>
	/// The block parameter enables the full-screen Blocker. The field this.block stores its
	/// inverse, so Clicked ignores taps exactly when no blocker is shown. startstep offsets the
	/// step counter, and a transitionSuffix of "Hidden" loads the text without playing an enter
	/// transition.
	/// </summary>
	public void Show(int tutorialstep, int totalsteps,bool block, bool michael, int startstep=0, string transitionSuffix=""){
		this.block = !block;
		ExitButton.SetActive(true);
		Michael.SetActive(michael);
		Uwe.SetActive(!michael);
		DisableAnims();
		currentstep = tutorialstep;

		// Builds the localization key from the step padded to three digits: step 7 gives "tut007"
		// and step 402 gives "tut402".
		string s = "tut" + tutorialstep.ToString("000");

		// The blocker, text and counter change only after the Exit transition completes, so the
		// old text leaves before the new one arrives.
		tweener.StartTransition("Exit", ()=>{
			Blocker.SetActive(block);
			Content2.text = Content.text = I2.Loc.ScriptLocalization.Get(s);
			// Counts from startstep: step 5 of 10 with startstep 2 shows "4/8".
			zfMonoBehaviourSingleton<TopPanelManager>.Instance.SetTutorialState((tutorialstep + 1 - startstep).ToString() + "/" + (totalsteps - startstep).ToString());
			
			Shown = true;
			// "Hidden" loads the content but skips the enter tween. Any other suffix plays "Enter"
			// plus the suffix, and "" plays plain "Enter".
			if(transitionSuffix != "Hidden") {
				tweener.StartTransition("Enter" + transitionSuffix);
			}
		});
	}

	public void ExitClicked(){
		// Asks for confirmation first. Yes stops the highlights and returns to the main menu,
		// while the second, empty action makes No only close the dialog.
		zfMonoBehaviourSingleton<YesNoActionPanelManager>.Instance.Init(I2.Loc.ScriptLocalization.Get("EndTutorialText"), ()=>{
			DisableAnims();
			zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.ToMainMenuClicked();
		},()=>{
		},false,false,false,false);
	}

	/// <summary>
	/// Clears Shown and the Blocker before the exit tween starts.
	/// </summary>
	public void Hide(){
		Shown = false;
		Blocker.SetActive(false);
		tweener.StartTransition("Exit");
	}

	public void Clicked(){
		if(blockclick || block) return;
		blockclick = true;
		// Run.After clears the debounce flag after one second.
		Run.After(1f,()=>{
			blockclick=false;
		});

		// Steps 400 and up are the tooltips from ShowTooltip, so a click hides them rather than
		// advancing the tutorial.
		if(currentstep >= 400) {
			Hide();
		} else {
			zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.AdvanceTutorial();
		}
	}

	public void ShowNurseryAnimation(){
		NurseryAnimator.SetBool("Animating", true);
	}

	public void ShowPlantingFieldsAnimation(){
		PlantingFieldAnimator0.SetBool("Animating", true);
		PlantingFieldAnimator1.SetBool("Animating", true);
	}

	/// <summary>
	/// GetComponentsInChildren also returns the field's own animator, so the loop turns the field
	/// on as well. The two lines after it switch the fields back off, leaving only their child
	/// objects animating.
	/// </summary>
	public void ShowPlantingFieldObjectsAnimation(){
		foreach(Animator a in PlantingFieldAnimator0.GetComponentsInChildren<Animator>()){
			a.SetBool("Animating", true);
		}
		foreach(Animator a in PlantingFieldAnimator1.GetComponentsInChildren<Animator>()){
			a.SetBool("Animating", true);
		}
		PlantingFieldAnimator0.SetBool("Animating", false);
		PlantingFieldAnimator1.SetBool("Animating", false);
	}

	public void ShowGardnerAnimation(){
		GardnerAnimator.SetBool("Animating", true);
	}

	public void ShowNurseryPlantsAnimation(){
		foreach(Animator a in NurseryPlantsAnimators){
			a.SetBool("Animating", true);
		}
	}

	public void ShowNurseryFuturePlantsAnimation(){
		foreach(Animator a in NurseryFuturePlantsAnimators){
			a.SetBool("Animating", true);
		}
	}

	public void ShowCatTokenAnimation(){
		CatTokenAnimator.SetBool("Animating", true);
	}

	public void ShowFlowerPotTokenAnimation(){
		FlowerPotTokenAnimator.SetBool("Animating", true);
	}

	public void ShowWheelBarrowTokenAnimation() {
		WheelBarrowToken.SetBool("Animating", true);
	}

	public void ShowWheelBarrowPreviewAnimation() {
		WheelBarrowPreview.SetBool("Animating", true);
	}

	/// <summary>
	/// Does nothing while the tutorial runs or for an id outside 0–4.
	/// </summary>
	public void ShowTooltip(int tooltipID) {
		if(MainGameScreenManager.Instance.InTutorial)
			return;

		switch(tooltipID) {
			case (0):
				// Each tooltip uses the same pattern: a missing key is written as 0, the hint
				// shows only while the key is 0, and it is then set to 1, so it appears once per
				// installation. ExitButton is hidden again after Show because Show always turns it
				// on.
				if(!PlayerPrefs.HasKey("Tooltip_GainCat")){
					PlayerPrefs.SetInt("Tooltip_GainCat", 0);
				}
				if(PlayerPrefs.GetInt("Tooltip_GainCat") == 0) {
					Show(400,0,true,true,0,"TopRight");
					ExitButton.SetActive(false);
					PlayerPrefs.SetInt("Tooltip_GainCat",1);
				}
				break;
			case (1):
				if(!PlayerPrefs.HasKey("Tooltip_ExtraCat")){
					PlayerPrefs.SetInt("Tooltip_ExtraCat", 0);
				}
				if(PlayerPrefs.GetInt("Tooltip_ExtraCat") == 0) {
					Show(401,0,true,false,0,"BottomLeft");
					ExitButton.SetActive(false);
					PlayerPrefs.SetInt("Tooltip_ExtraCat",1);
				}
				break;
			case (2):
				if(!PlayerPrefs.HasKey("Tooltip_BeeHive")){
					PlayerPrefs.SetInt("Tooltip_BeeHive", 0);
				}
				
				if(PlayerPrefs.GetInt("Tooltip_BeeHive") == 0) {
					Show(402,0,true,true,0,"TopRight");
					ExitButton.SetActive(false);
					PlayerPrefs.SetInt("Tooltip_BeeHive",1);
				}
				break;
			case (3):
				if(!PlayerPrefs.HasKey("Tooltip_ExtraPot")){
					PlayerPrefs.SetInt("Tooltip_ExtraPot", 0);
				}
				
				if(PlayerPrefs.GetInt("Tooltip_ExtraPot") == 0) {
					Show(403,0,true,false,0,"BottomLeft");
					ExitButton.SetActive(false);
					PlayerPrefs.SetInt("Tooltip_ExtraPot",1);
				}
				break;
			case (4):
				if(!PlayerPrefs.HasKey("Tooltip_Retraction")){
					PlayerPrefs.SetInt("Tooltip_Retraction", 0);
				}
				
				if(PlayerPrefs.GetInt("Tooltip_Retraction") == 0) {
					Show(404,0,true,true,0,"TopRight");
					ExitButton.SetActive(false);
					PlayerPrefs.SetInt("Tooltip_Retraction",1);
				}
				break;
		}
	}

}
