/*
 * Singleton end-turn button: Activate and Deactivate keep the Active flag, the button's
 * interactability and the Animator's "Animating" bool in step. EndTurn sends a request for the
 * current player only while the button is active.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.GameScreen;

public class EndTurnButton : zfMonoBehaviourSingleton<EndTurnButton> {

    [SerializeField]
    private Button button;

    public bool Active { get; set; }

    public void Activate() {
        Active = true;
        button.interactable = true;
        GetComponent<Animator>().SetBool("Animating", true);
    }

    public void Deactivate() {
        Active = false;
        button.interactable = false;
        GetComponent<Animator>().SetBool("Animating", false);
    }

    public void EndTurn() {
        if (!Active)
            return;

        // During the tutorial only steps 11, 111 and 112 allow ending the turn; step 11 also
        // advances the tutorial.
        if (MainGameScreenManager.Instance.InTutorial && MainGameScreenManager.Instance.TutorialStep != 11 && MainGameScreenManager.Instance.TutorialStep != 111 && MainGameScreenManager.Instance.TutorialStep != 112)
            return;

        if (MainGameScreenManager.Instance.InTutorial && MainGameScreenManager.Instance.TutorialStep == 11) {
            MainGameScreenManager.Instance.AdvanceTutorial();
        }

        MessageManager.Instance.RequestEndTurn(GameHolderBase<garvoVo.Logic.CXG.Model.Game, garvoVo.Logic.CXG.Model.Player, garvoVo.Logic.CXG.Model.Statistics>.Instance.GetCurrentGameData().Data.CurrentPlayer);
        // Deactivating after the request ignores further clicks until Activate runs again.
        Deactivate();
    }
}
