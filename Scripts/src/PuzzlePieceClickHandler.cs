using Assets.Scripts.GameScreen;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Tapping a placed piece takes it back off the flowerbed; the blocked flag makes this one-shot per
/// Setup.
/// </summary>
public class PuzzlePieceClickHandler : MonoBehaviour, IPointerClickHandler {

    private int fieldIndex;
    private bool blocked;
    private PlayerInfo info;
    private FlowerBedGO flowerBed;

    

    /// <summary>
    /// Setup also clears blocked, so a reused piece can be removed again after being set up for a
    /// new field.
    /// </summary>
    public void Setup(int id, PlayerInfo info, FlowerBedGO flowerbed)
    {
        fieldIndex = id;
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

        // Field 0 or 1 gives fly type 2; fields 2, 3 or 24 give 1; every other field keeps 0.
        int flyType = 0;
        if (fieldIndex == 0 || fieldIndex == 1)
            flyType = 2;
        else if (fieldIndex == 2 || fieldIndex == 3 || fieldIndex == 24)
            flyType = 1;


        flowerBed.RemovePiece(transform.parent, 0, info, flyType);
        // The player's piece data is cleaned up only halfway through the GUI movement, after the
        // visual removal has begun.
        Run.After(zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 0.5f, () =>
        {
            info.CleanUpPiece(fieldIndex);
        });
    }

    

}
