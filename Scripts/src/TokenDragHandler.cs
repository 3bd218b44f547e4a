/*
 * Lets the player drag a copy of DragPrefab onto a 3D board, check where it would fit while it
 * moves, and decide on release what happens to it. OnBeginDrag checks tutorial, turn and rule
 * conditions, spawns the copy under the pointer and enters the TriggerDist state. OnDrag starts
 * the real drag once the pointer has moved far enough along an allowed axis. From then on it makes
 * the copy follow the pointer and casts a ray from it onto Board colliders to test placement,
 * which sets found and ramble. OnEndDrag reads those flags and leaves the piece for confirmation,
 * requests a ramble, or sends the piece back.
 */
using System;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Model;
using garvoVo.Logic.CXG.Model.Actions;
using UnityEngine;
using UnityEngine.EventSystems;

public class TokenDragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Axis the pointer must travel along before a press becomes a drag; with None the copy is
    /// spawned but never moves.
    /// </summary>
    public DragTriggerDir DragTriggerDir = DragTriggerDir.None;

    private Vector3 startMousePosition;
    [HideInInspector]
    public DragState DragState;

    public GameObject DragPrefab;

    /// <summary>
    /// Spawned copy of DragPrefab; while it is non-null, OnBeginDrag ignores new drags, so only one
    /// copy exists per handler.
    /// </summary>
    public PuzzlePieceDragHandler draggedObject;
    private string currentPlaceTransition;
    /// <summary>
    /// Whether the last OnDrag found a valid board placement; OnEndDrag reads it to keep the piece
    /// on the board.
    /// </summary>
    private bool found;
    /// <summary>
    /// Whether the last OnDrag saw piece index 36 over the Nursery layer instead of the board; it
    /// is recomputed on every drag event.
    /// </summary>
    private bool ramble;
    public Transform tokenParent;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (draggedObject != null) return;

        if (MainGameScreenManager.Instance.BlockDragDrop) return;
        

        if (MainGameScreenManager.Instance.InTutorial)
        {
            // Inside the tutorial, piece 37 may only be dragged at steps 104, 112 and 202, and
            // piece 36 only at steps 106 and 114; every other drag is refused.
            if ((MainGameScreenManager.Instance.TutorialStep != 104 && MainGameScreenManager.Instance.TutorialStep != 112 && MainGameScreenManager.Instance.TutorialStep != 202) || (DragPrefab.GetComponent<TileGO>().PieceIndex != 37))
            {
                if ((MainGameScreenManager.Instance.TutorialStep != 106 && MainGameScreenManager.Instance.TutorialStep != 114) || (DragPrefab.GetComponent<TileGO>().PieceIndex != 36))
                {
                    return;
                }
            }
        }

        // No drag is allowed while a Ramble or RefillGardenPath action is still waiting to be
        // completed.
        if (GameHolder.Instance.GetCurrentGameData().Data.RoundDescription.ActionToComplete != null)
        {
            if (GameHolder.Instance.GetCurrentGameData().Data.RoundDescription.ActionToComplete.Type == ActionType.Ramble ||
                GameHolder.Instance.GetCurrentGameData().Data.RoundDescription.ActionToComplete.Type == ActionType.RefillGardenPath)
            { return; }
        }

        if (MainGameScreenManager.Instance.InTutorial)
        {
            TutorialScreenManager.Instance.Hide();
        }
        GameData<Game,Player,Statistics> roundData = GameHolder.Instance.GetCurrentGameData();
        Player localPlayer = roundData.Data.Players[roundData.Data.CurrentPlayer];
        // Drags are refused unless the current player is local and not AI-controlled.
        if (!roundData.LocalPlayers.Contains(roundData.Data.CurrentPlayer) || roundData.AiPlayers.Contains(roundData.Data.CurrentPlayer)) return;

        if (DragPrefab.GetComponent<TileGO>().PieceIndex == 36 && localPlayer.Cats == 0) return;

        // Piece 37 can't be dragged after a placement this round unless TokenManager reports the
        // pot phase.
        if ((DragPrefab.GetComponent<TileGO>().PieceIndex == 37 && roundData.Data.Placed) && !TokenManager.Instance.IsPotPhase) return;

        startMousePosition = Input.mousePosition;

        DragState = DragState.TriggerDist;

        GameObject newToken = Instantiate(DragPrefab);
        draggedObject = newToken.GetComponent<PuzzlePieceDragHandler>();
        draggedObject.Blink(true);
        Vector3 screenTokensPosition;

        // Desktop players put the piece exactly under the mouse. Other platforms shift it by
        // DragDisplacement scaled to the screen; for example, y = 0.1 on a 1080-pixel-high screen
        // lifts the piece 108 pixels.
        if(Application.platform == RuntimePlatform.WSAPlayerX86 || Application.platform == RuntimePlatform.WSAPlayerX64 || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.LinuxPlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
        {
            screenTokensPosition = Input.mousePosition;
        }
        else
        {
            screenTokensPosition = new Vector3(Input.mousePosition.x + Screen.width * ParameterHolder.Instance.DragDisplacement.x, Input.mousePosition.y + ParameterHolder.Instance.DragDisplacement.y * Screen.height, Input.mousePosition.z);
        }

        Ray cameraRay = Camera.main.ScreenPointToRay(screenTokensPosition);

        float distance;
        if (MainGameScreenManager.Instance.GroundPlane.Raycast(cameraRay, out distance))
        {
            // Placing the piece 2 units short of the ground-plane hit along the ray keeps it
            // between the camera and the plane.
            draggedObject.transform.position = cameraRay.GetPoint((distance - 2));
        }

        if (DragTriggerDir == DragTriggerDir.None) return;

        found = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Only drags that OnBeginDrag accepted have a copy to move.
        if (draggedObject == null) return;

        if (DragState == DragState.TriggerDist)
        {
            Vector3 distance = Input.mousePosition - startMousePosition;

            // The horizontal and vertical checks are independent, so if both axes pass in the same
            // event, StartDragging runs twice.
            if (Math.Abs(distance.x) >= ParameterHolder.Instance.DragTriggerDist)
            {
                if (DragTriggerDir == DragTriggerDir.Both || DragTriggerDir == DragTriggerDir.Horizontal)
                {
                    StartDragging();
                    DragState = DragState.Dragging;
                }
            }

            if (Math.Abs(distance.y) >= ParameterHolder.Instance.DragTriggerDist)
            {
                if (DragTriggerDir == DragTriggerDir.Both || DragTriggerDir == DragTriggerDir.Vertical)
                {
                    StartDragging();
                    DragState = DragState.Dragging;
                }
            }
        }
        else if (DragState == DragState.Dragging)
        {
            Vector3 screenTokensPosition;
            if (Application.platform == RuntimePlatform.WSAPlayerX86 || Application.platform == RuntimePlatform.WSAPlayerX64 || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.LinuxPlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                screenTokensPosition = Input.mousePosition;
            }
            else
            {
                screenTokensPosition = new Vector3(Input.mousePosition.x + Screen.width * ParameterHolder.Instance.DragDisplacement.x,
                    Input.mousePosition.y + ParameterHolder.Instance.DragDisplacement.y * Screen.height, Input.mousePosition.z);
            }
            Ray cameraRay = Camera.main.ScreenPointToRay(screenTokensPosition);
            
            float distance;
            TileGO tile = draggedObject.GetComponent<TileGO>();
            // Records TokenOrigin as the tile's origin.
            tile.Origin = TokenOrigin.Instance.transform;
            if (MainGameScreenManager.Instance.GroundPlane.Raycast(cameraRay, out distance))
            {
                draggedObject.transform.position = cameraRay.GetPoint((distance - 2));
            }
            // The probe ray points along the piece's down axis, or the reverse when the tile is
            // flipped, so it still points toward the board.
            Vector3 direction =  -draggedObject.transform.up;
            if (tile.flipped) {
                direction *= -1;
            }
            Ray pieceRay = new Ray (draggedObject.transform.position, direction);

            // Draws only in the editor's scene view; its length of 3 matches the raycast range
            // below.
            Debug.DrawRay(pieceRay.origin, pieceRay.direction * 3);
            RaycastHit hit;

            // Converts the named layers into bit masks so each raycast only tests colliders on
            // that layer.
            int boardMask = 1 << LayerMask.NameToLayer("Board");
            int nurseryMask = 1 << LayerMask.NameToLayer("Nursery");

            int tokenIdx = draggedObject.GetComponent<TileGO>().PieceIndex;
            // Indices above 35 are checked with the shape of AllPieces[0]; for example, index 36
            // or 37 uses piece 0's footprint.
            if (draggedObject.GetComponent<TileGO>().PieceIndex > 35) tokenIdx = 0;
            ramble = false;
            if (Physics.Raycast(pieceRay, out hit, 3, boardMask))
            {
                Game game = GameHolder.Instance.GetCurrentGameData().Data;
                PlantingFieldCollider plantPosition = hit.transform.GetComponent<PlantingFieldCollider>();
                Coordinate tilePosition = new Coordinate() { X = plantPosition.X, Y = plantPosition.Y };
                // The hit cell's FieldIndex picks a flowerbed id from the current player's list;
                // an id missing from AllFlowerbeds counts as an invalid spot.
                if (GetFlowerBed(game.Players[game.CurrentPlayer].FlowerbedsIds[plantPosition.FieldIndex]) != null)
                {
                    if (FlowerbedController.PlacePiece(GetFlowerBed(game.Players[game.CurrentPlayer].FlowerbedsIds[plantPosition.FieldIndex]), game.AllPieces[tokenIdx], tilePosition, true))
                    {
                        // Stores the target bed and cell on PieceControlManager so code outside
                        // this handler can use the placement chosen here.
                        PieceControlManager.Instance.CurrentBed = plantPosition.FieldIndex;
                        PieceControlManager.Instance.CurrentCoordinate = tilePosition;
                        draggedObject.transform.SetParent(hit.transform);
                        draggedObject.transform.localScale = Vector3.one;
                        // Snaps the piece 2 local units above the cell it is parented to.
                        draggedObject.transform.localPosition = new Vector3(0, 2, 0);
                        found = true;
                        // A placement that PlacePiece accepts but that covers coordinates blinks
                        // as a warning and highlights those cells on the bed; otherwise it blinks
                        // normally.
                        if (FlowerbedController.GetCoveredCoordinates(GetFlowerBed(game.Players[game.CurrentPlayer].FlowerbedsIds[plantPosition.FieldIndex]), game.AllPieces[tokenIdx], tilePosition).Count > 0)
                        {
                            draggedObject.SetBlinkMode(PuzzlePieceDragHandler.BlinkMode.Warning);
                            MainGameScreenManager.Instance.FlowerBeds[plantPosition.FieldIndex].Highlight(FlowerbedController.GetCoveredCoordinates(GetFlowerBed(game.Players[game.CurrentPlayer].FlowerbedsIds[plantPosition.FieldIndex]), game.AllPieces[tokenIdx], tilePosition));
                        }
                        else
                        {
                            draggedObject.SetBlinkMode(PuzzlePieceDragHandler.BlinkMode.Normal);
                            // Highlights are cleared on both flowerbeds, the only two this handler
                            // addresses.
                            MainGameScreenManager.Instance.FlowerBeds[0].ResetHighlight();
                            MainGameScreenManager.Instance.FlowerBeds[1].ResetHighlight();
                        }
                    }
                    else
                    {
                        // When placement is refused, the piece is parented to the first spot of
                        // bed 0 and blinks as an error.
                        draggedObject.transform.SetParent(MainGameScreenManager.Instance.FlowerBeds[0].FieldSpots[0]);
                        draggedObject.transform.localScale = Vector3.one;
                        draggedObject.SetBlinkMode(PuzzlePieceDragHandler.BlinkMode.Error);
                        MainGameScreenManager.Instance.FlowerBeds[0].ResetHighlight();
                        MainGameScreenManager.Instance.FlowerBeds[1].ResetHighlight();
                        found = false;
                    }
                }
                else
                {
                    draggedObject.transform.SetParent(MainGameScreenManager.Instance.FlowerBeds[0].FieldSpots[0]);
                    draggedObject.transform.localScale = Vector3.one;
                    found = false;
                    draggedObject.SetBlinkMode(PuzzlePieceDragHandler.BlinkMode.Error);
                    MainGameScreenManager.Instance.FlowerBeds[0].ResetHighlight();
                    MainGameScreenManager.Instance.FlowerBeds[1].ResetHighlight();
                }
            }
            else
            {
                // Missing the board still allows piece 36 to mark a ramble if the same ray hits
                // the Nursery layer within 3 units.
                if (draggedObject.GetComponent<TileGO>().PieceIndex == 36 && Physics.Raycast(pieceRay, out hit, 3, nurseryMask))
                {
                    ramble = true;
                }
                draggedObject.transform.SetParent(MainGameScreenManager.Instance.FlowerBeds[0].FieldSpots[0]);
                draggedObject.transform.localScale = Vector3.one;
                found = false;
                draggedObject.SetBlinkMode(PuzzlePieceDragHandler.BlinkMode.Error);
                MainGameScreenManager.Instance.FlowerBeds[0].ResetHighlight();
                MainGameScreenManager.Instance.FlowerBeds[1].ResetHighlight();
            }
        }
    }

    /// <summary>
    /// Returns null rather than throwing when the id isn't in AllFlowerbeds.
    /// </summary>
    private Flowerbed GetFlowerBed(int index)
    {
        Game game = GameHolder.Instance.GetCurrentGameData().Data;
        return game.AllFlowerbeds.ContainsKey(index) ? game.AllFlowerbeds[index] : null;
    }

    /// <summary>
    /// Switches the screen into dragging mode: it hides the game info, moves to the control view
    /// and turns off the orientation controls.
    /// </summary>
    private void StartDragging()
    {
        if (draggedObject == null) return;
        MiceAnimator.Instance.Escape();
        GameInfoManager.Instance.Hide();
        MainGameScreenManager.Instance.ToControlView();
        PieceControlManager.Instance.SetOrientationControls(false);
        Game data = GameHolder.Instance.GetCurrentGameData().Data;
        // Any different piece that PieceControlManager currently holds is sent back before this
        // one takes over.
        if (PieceControlManager.Instance.CurrentPiece != draggedObject.GetComponent<TileGO>())
        {
            PieceControlManager.Instance.PlaceBack(draggedObject.transform.parent);
        }
        
        // Dragging piece 36 after a placement turns off the end-turn button; OnEndDrag turns it
        // back on only on the place-back path.
        if (draggedObject.GetComponent<TileGO>().PieceIndex == 36 && data.Placed)
        {
            EndTurnButton.Instance.Deactivate();
        }
        MonoBehaviourSingleton<SoundManager>.Instance.Play("TilePutDown");
       
        draggedObject.transform.localScale = Vector3.one;

        // The piece's box colliders stay off for the whole drag and are turned back on in
        // OnEndDrag only when the piece stays where it is.
        BoxCollider[] colliders = draggedObject.GetComponentsInChildren<BoxCollider>();
        foreach (BoxCollider col in colliders)
        {
            col.enabled = false;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (draggedObject == null)
        {
            DragState = DragState.Waiting;
            return;
        }

        // With no trigger axis, and with a press that never passed the trigger distance, the copy
        // never moved, so only the state is reset.
        if (DragTriggerDir == DragTriggerDir.None)
        {
            DragState = DragState.Waiting;
            return;
        }

        if (DragState == DragState.TriggerDist)
        {
            DragState = DragState.Waiting;
            return;
        }

        // In the tutorial a ramble is honoured only at step 114.
        if (ramble && MainGameScreenManager.Instance.InTutorial && MainGameScreenManager.Instance.TutorialStep != 114)
        {
            ramble = false;
        }

        // Shared ending for every outcome: it resets the state to Waiting, plays a release sound
        // chosen by piece index and shows the game info again.
        Action revert = () =>
        {
            DragState = DragState.Waiting;
            
            if (DragPrefab.GetComponent<TileGO>().PieceIndex == 36) {
                MonoBehaviourSingleton<SoundManager>.Instance.Play("Cat");
            } else {
                MonoBehaviourSingleton<SoundManager>.Instance.Play("ReleaseTile");
            }
            GameInfoManager.Instance.Show();
        };

        // The dragged copy becomes PieceControlManager's current piece before any branch runs, so
        // a later StartDragging compares against it.
        PieceControlManager.Instance.CurrentPiece = draggedObject.GetComponent<TileGO>();
        Game startData = GameHolder.Instance.GetCurrentGameData().Data;

        if (DragState == DragState.Waiting)
        {
            BoxCollider[] cols = draggedObject.GetComponentsInChildren<BoxCollider>();
            foreach (BoxCollider col in cols)
            {
                col.enabled = true;
            }
            revert();
        }
        else
        {
            BoxCollider[] cols = draggedObject.GetComponentsInChildren<BoxCollider>();
            // A valid placement leaves the piece on the board and allows confirmation, except at
            // tutorial step 114, which falls through to the ramble or place-back path.
            if (found && (!MainGameScreenManager.Instance.InTutorial || MainGameScreenManager.Instance.TutorialStep != 114))
            {
                PieceControlManager.Instance.CanConfirm = true;
                foreach (BoxCollider col in cols)
                {
                    col.enabled = true;
                }
                revert();
            }
            else
            {
                // A ramble needs a Nursery drop, no earlier ramble or placement this round, and a
                // garden path with at least one entry. The copy is despawned and the ramble is
                // requested for the current player.
                if (ramble && !startData.Rambled && !startData.Placed && startData.GardenPath.Count > 0)
                {
                    TrashMan.despawn(draggedObject.gameObject);
                    MessageManager.Instance.RequestRamble(startData.CurrentPlayer);
                    MainGameScreenManager.Instance.ToPlayerInfoView();
                    if (MainGameScreenManager.Instance.InTutorial)
                    {
                        MainGameScreenManager.Instance.AdvanceTutorial();
                    }
                    revert();
                }
                else
                {
                    // revert runs only when PlaceBack's result completes, so DragState stays
                    // Dragging until the piece is back at TokenOrigin.
                    PieceControlManager.Instance.PlaceBack(TokenOrigin.Instance.transform).Done(revert);

                    // The end-turn button is reactivated only when piece 36 is returned after a
                    // placement and the player has at most two cats.
                    if (draggedObject.GetComponent<TileGO>().PieceIndex == 36 && startData.Placed &&
                        startData.Players[startData.CurrentPlayer].Cats <= 2)
                    {
                        EndTurnButton.Instance.Activate();
                    }
                    MainGameScreenManager.Instance.ToPlayerInfoView();
                    draggedObject.Blink(false);
                }
            }
        }
    }
}
