using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A question panel with a yes and a no button; a click hides the panel and runs that answer's
/// action.
/// </summary>
public class YesNoActionPanelManager : zfMonoBehaviourSingleton<YesNoActionPanelManager>
{
    public GameObject Panel;
    public Text Text;
    public Button YesButton;
    public Button NoButton;

    private Action yes;
    private Action no;

    private void Start()
    {
        YesButton.onClick.AddListener(YesClicked);
        NoButton.onClick.AddListener(NoClicked);
    }

    public void Init(string text, Action yes, Action no)
    {
        Text.text = text;
        this.yes = yes;
        this.no = no;
        Panel.SetActive(true);
    }

    /// <summary>
    /// The four flags are the panel's display options; this panel has one look, so they change
    /// nothing.
    /// </summary>
    public void Init(string text, Action yes, Action no, bool option1, bool option2, bool option3, bool option4)
    {
        Init(text, yes, no);
    }

    public void Hide()
    {
        Panel.SetActive(false);
        yes = null;
        no = null;
    }

    public void YesClicked()
    {
        Answer(yes);
    }

    public void NoClicked()
    {
        Answer(no);
    }

    private void Answer(Action action)
    {
        Hide();
        if (action != null)
            action();
    }
}
