using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Overlays across the game screen; the turn overlay shows whose turn begins, with name and
/// picture, for TurnOverlayTime seconds.
/// </summary>
public class GameOverlaysManager : zfMonoBehaviourSingleton<GameOverlaysManager>
{
    public GameObject TurnOverlay;
    public Text PlayerName;
    public RawImage Picture;
    public float TurnOverlayTime = 1.5f;

    private float shownFor;

    public void DoTurnAnimation(string playerName, Texture2D picture)
    {
        PlayerName.text = playerName;
        Picture.texture = picture;
        TurnOverlay.SetActive(true);
        shownFor = 0;
    }

    private void Update()
    {
        if (!TurnOverlay.activeSelf)
            return;
        shownFor += Time.deltaTime;
        if (shownFor >= TurnOverlayTime)
            TurnOverlay.SetActive(false);
    }
}
