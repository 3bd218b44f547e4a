/*
 * Runs the tutorial selection menu. Init greys out the images of tutorials whose PlayerPrefs flag
 * is 1 and gives controller users a focused button. Tutorials 0–3 stop the theme music, start the
 * game music and, once the loading-screen transition has finished, ask MessageManager to start
 * that tutorial. Tutorial 4 marks itself done and opens a video chosen by the current language,
 * behind the parental lock when one is enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TutorialMenuManager : zfMonoBehaviourSingleton<TutorialMenuManager> {
    public Image TutorialImage0;
    public Image TutorialImage1;
    public Image TutorialImage2;
    public Image TutorialImage3;
    public Image TutorialImage4;

    public Button FocusButton0;

	/// <summary>
	/// A missing key reads as 0, so an image stays at its own colour until its flag is set to 1. A
	/// flagged image is tinted to half grey.
	/// </summary>
	public void Init () {
		if(PlayerPrefs.GetInt("Tutorial0",0)==1){
			TutorialImage0.color = new Color(.5f,.5f,.5f);
		}
		if(PlayerPrefs.GetInt("Tutorial1",0)==1){
			TutorialImage1.color = new Color(.5f,.5f,.5f);
		}
		if(PlayerPrefs.GetInt("Tutorial2",0)==1){
			TutorialImage2.color = new Color(.5f,.5f,.5f);
		}
		if(PlayerPrefs.GetInt("Tutorial3",0)==1){
			TutorialImage3.color = new Color(.5f,.5f,.5f);
		}
		if(PlayerPrefs.GetInt("Tutorial4",0)==1){
			TutorialImage4.color = new Color(.5f,.5f,.5f);
		}

		// When any joystick is reported, FocusButton0 gets the selection so the menu can be
		// navigated without a pointer. A null FocusButton0 skips this.
		if (Input.GetJoystickNames().Length > 0 && FocusButton0 != null){
			EventSystem.current.GetComponent<EventSystem>().SetSelectedGameObject(FocusButton0.gameObject);
		}
	}

	public void StartTutorial0(){
		MonoBehaviourSingleton<SoundManager>.Instance.Stop("Theme");
		MonoBehaviourSingleton<SoundManager>.Instance.StartPlayingGameMusic();
		// The tutorial is started in the transition's completion callback, so it begins only after
		// the loading screen is reached.
		zfTransitionQueueManager.Instance.Play("ToLoadingScreen",()=>{
			MessageManager.Instance.DisplayStartTutorial(0);
		});
	}

	public void StartTutorial1(){
		MonoBehaviourSingleton<SoundManager>.Instance.Stop("Theme");
		MonoBehaviourSingleton<SoundManager>.Instance.StartPlayingGameMusic();
		zfTransitionQueueManager.Instance.Play("ToLoadingScreen",()=>{
			MessageManager.Instance.DisplayStartTutorial(1);
		});
	}

	public void StartTutorial2(){
		MonoBehaviourSingleton<SoundManager>.Instance.Stop("Theme");
		MonoBehaviourSingleton<SoundManager>.Instance.StartPlayingGameMusic();
		zfTransitionQueueManager.Instance.Play("ToLoadingScreen",()=>{
			MessageManager.Instance.DisplayStartTutorial(2);
		});
	}

	public void StartTutorial3(){
		MonoBehaviourSingleton<SoundManager>.Instance.Stop("Theme");
		MonoBehaviourSingleton<SoundManager>.Instance.StartPlayingGameMusic();
		zfTransitionQueueManager.Instance.Play("ToLoadingScreen",()=>{
			MessageManager.Instance.DisplayStartTutorial(3);
		});
	}

	public void StartTutorial4(){
        // The flag is set before the link opens, so the next Init greys this entry out even if the
        // video is never watched.
        System.Action unlock = () => {
			PlayerPrefs.SetInt("Tutorial4",1);
			if(I2.Loc.LocalizationManager.CurrentLanguage=="German (Germany)")
				Application.OpenURL("https://www.youtube.com/watch?v=oV1aE126fL8&t=5s");
			else
				Application.OpenURL("https://www.youtube.com/watch?v=X2CArqvmEqg");
		};

        // Both settings must be true for the action to go to ParentalLockManager.Init. Otherwise
        // it runs immediately.
        if (zfMonoBehaviourSingleton<ParameterHolder>.Instance.UseParentalLock && zfMonoBehaviourSingleton<ParameterHolder>.Instance.ParentalLockOn) {
            zfMonoBehaviourSingleton<ParentalLockManager>.Instance.Init(unlock);
        } else
            unlock();
    }
}
