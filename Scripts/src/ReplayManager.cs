using UnityEngine;

/// <summary>
/// The replay bar shown while a recorded game plays back: pausing and its controls.
/// </summary>
public class ReplayManager : zfMonoBehaviourSingleton<ReplayManager>
{
    public GameObject Controls;

    public bool Paused { get; private set; }

    public void Pause()
    {
        Paused = true;
    }

    public void ToggleControls(bool on)
    {
        Controls.SetActive(on);
    }
}
