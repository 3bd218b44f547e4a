using Assets.Scripts.GameScreen;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Tapping a placed piece takes it back off the flowerbed; the blocked flag makes this one-shot per
/// Setup.
/// </summary>
public class PuzzlePieceClickHandler : MonoBehaviour, IPointerClickHandler {

    private int pieceId;
    private bool blocked;
    private PlayerInfo info;
    private FlowerBedGO flowerBed;

    

    /// <summary>
    /// Setup also clears blocked, so a reused piece can be removed again after being set up for a
    /// new piece.
    /// </summary>
    public void Setup(int pieceId, PlayerInfo info, FlowerBedGO flowerbed)
    {
        this.pieceId = pieceId;
        flowerBed = flowerbed;
        this.blocked = false;
        this.info = info;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        RemovePiece();
    }

    public void RemovePiece()
    {
        if (blocked) return;
        if (zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.InTutorial)
        {
            zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Hide();
        }
        // Set before the removal starts so repeated taps during the fly-out animation do nothing.
        blocked = true;

        // Piece 0 or 1 gives point type 2; pieces 2, 3 or 24 give 1; every other piece keeps 0.
        int pointType = 0;
        if (pieceId == 0 || pieceId == 1)
            pointType = 2;
        else if (pieceId == 2 || pieceId == 3 || pieceId == 24)
            pointType = 1;


        flowerBed.RemovePiece(transform.parent, 0, info, pointType);
        // The player's piece data is cleaned up only halfway through the GUI movement, after the
        // visual removal has begun.
        Run.After(zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 0.5f, () =>
        {
            info.CleanUpPiece(pieceId);
        });
    }

    

}
