using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bar at the top of the screen: the menu bar or the in-game bar, and in tutorials the step
/// counter.
/// </summary>
public class TopPanelManager : zfMonoBehaviourSingleton<TopPanelManager>
{
    public GameObject MenuBar;
    public GameObject InGameBar;
    public Text TutorialState;

    public GameState State { get; private set; }

    public void ChangeState(GameState state)
    {
        State = state;
        MenuBar.SetActive(state == GameState.Menu);
        InGameBar.SetActive(state == GameState.InGame);
    }

    public void SetTutorialState(string text)
    {
        TutorialState.text = text;
    }
}
