using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Blocks the screen with a loading text while something loads; with a cancel text the cancel
/// button shows and runs the given action.
/// </summary>
public class LoadingBlockerManager : zfMonoBehaviourSingleton<LoadingBlockerManager>
{
    public GameObject Blocker;
    public Text Text;
    public Button CancelButton;
    public Text CancelText;

    private Action onCancel;

    private void Start()
    {
        CancelButton.onClick.AddListener(CancelClicked);
    }

    public void ShowBlock(string text)
    {
        Show(text, null, null);
    }

    public void ShowBlock(string text, string cancelText, Action onCancel)
    {
        Show(text, cancelText, onCancel);
    }

    public void HideBlock()
    {
        Blocker.SetActive(false);
        onCancel = null;
    }

    public void CancelClicked()
    {
        if (onCancel != null)
            onCancel();
    }

    private void Show(string text, string cancelText, Action onCancel)
    {
        Text.text = text;
        CancelText.text = cancelText;
        CancelButton.gameObject.SetActive(onCancel != null);
        this.onCancel = onCancel;
        Blocker.SetActive(true);
    }
}
