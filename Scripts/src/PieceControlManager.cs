/*
 * Handles the piece the player is positioning on one of the current player's flowerbeds, keeping
 * the model piece and its on-screen TileGO in step. CurrentPiece, CurrentBed and CurrentCoordinate
 * must be set before Left, Right, Flip or Confirm is called. Each turn or flip changes the model
 * at once. When the tile's animation finishes, the placement is checked again through
 * FlowerbedController, and that check sets CanConfirm, the blink mode and the highlight. Confirm
 * sends the placement to MessageManager, sometimes after a pot-breaking effect, and clears the
 * selection; PlaceBack tweens the piece back to where it came from.
 */
using _GarvoVoLibs;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Model;
using Promises;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PieceControlManager : zfMonoBehaviourSingleton<PieceControlManager>
{
    /// <summary>
    /// Null when nothing is selected; Confirm and PlaceBack set it back to null. Left, Right, Flip
    /// and Confirm require a selected piece.
    /// </summary>
    public TileGO CurrentPiece = null;
    public Transform Origin;
    /// <summary>
    /// Used as an index into both the current player's FlowerbedsIds and
    /// MainGameScreenManager.FlowerBeds, so the two lists must be in the same order.
    /// </summary>
    public int CurrentBed;
    public Coordinate CurrentCoordinate;
    /// <summary>
    /// Gates Confirm. Here it is set true only after a placement check passes following a turn or
    /// flip; Confirm and PlaceBack clear it.
    /// </summary>
    public bool CanConfirm;

    /// <summary>
    /// Turn and flip buttons, shown or hidden together by SetOrientationControls.
    /// </summary>
    public List<GameObject> orientationControls;
    private TileGO tempPiece;

    /// <summary>
    /// Turns the model piece counter-clockwise immediately but checks the placement only when the
    /// tile's turn animation completes, so CanConfirm keeps its previous value until then.
    /// </summary>
    public void Left()
    {
        var game = GameHolder.Instance.GetCurrentGameData().Data;
        PieceController.TurnCounterClockwise(game.AllPieces[CurrentPiece.PieceIndex]);

        var drag = CurrentPiece.GetComponent<PuzzlePieceDragHandler>();

        CurrentPiece.TurnCounterClockwise().Done(() =>
        {
            // PlacePiece is called with true as its last argument, and its result alone decides
            // the outcome; a failure blocks Confirm, shows Error and clears the highlight.
            if (!FlowerbedController.PlacePiece(game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[CurrentBed]], game.AllPieces[CurrentPiece.PieceIndex], CurrentCoordinate, true))
            {
                CanConfirm = false;
                drag.SetBlinkMode(PuzzlePieceDragHandler.BlinkMode.Error);
                MainGameScreenManager.Instance.FlowerBeds[CurrentBed].ResetHighlight();
            }
            else
            {
                // The placement is valid but covers cells, the same cells whose pots Confirm later
                // breaks: show Warning and highlight them. Covering nothing gives Normal.
                if (FlowerbedController.GetCoveredCoordinates(game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[CurrentBed]], game.AllPieces[CurrentPiece.PieceIndex], CurrentCoordinate).Count > 0)
                {
                    drag.SetBlinkMode(PuzzlePieceDragHandler.BlinkMode.Warning);
                    MainGameScreenManager.Instance.FlowerBeds[CurrentBed].Highlight(FlowerbedController.GetCoveredCoordinates(game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[CurrentBed]], game.AllPieces[CurrentPiece.PieceIndex], CurrentCoordinate));
                }
                else
                {
                    drag.SetBlinkMode(PuzzlePieceDragHandler.BlinkMode.Normal);
                    MainGameScreenManager.Instance.FlowerBeds[CurrentBed].ResetHighlight();
                }
                CanConfirm = true;
            }
        });
    }

    /// <summary>
    /// Same steps as Left but turning clockwise; CanConfirm is set before the blink mode is chosen,
    /// which leaves the same end state.
    /// </summary>
    public void Right()
    {
        var game = GameHolder.Instance.GetCurrentGameData().Data;
        PieceController.TurnClockwise(game.AllPieces[CurrentPiece.PieceIndex]);

        var drag = CurrentPiece.GetComponent<PuzzlePieceDragHandler>();

        CurrentPiece.TurnClockwise().Done(() =>
        {
            if (!FlowerbedController.PlacePiece(game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[CurrentBed]], game.AllPieces[CurrentPiece.PieceIndex], CurrentCoordinate, true))
            {
                CanConfirm = false;
                drag.SetBlinkMode(PuzzlePieceDragHandler.BlinkMode.Error);
                MainGameScreenManager.Instance.FlowerBeds[CurrentBed].ResetHighlight();
            }
            else
            {
                CanConfirm = true;
                if (FlowerbedController.GetCoveredCoordinates(game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[CurrentBed]], game.AllPieces[CurrentPiece.PieceIndex], CurrentCoordinate).Count > 0)
                {
                    drag.SetBlinkMode(PuzzlePieceDragHandler.BlinkMode.Warning);
                    MainGameScreenManager.Instance.FlowerBeds[CurrentBed].Highlight(FlowerbedController.GetCoveredCoordinates(game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[CurrentBed]], game.AllPieces[CurrentPiece.PieceIndex], CurrentCoordinate));
                }
                else
                {
                    drag.SetBlinkMode(PuzzlePieceDragHandler.BlinkMode.Normal);
                    MainGameScreenManager.Instance.FlowerBeds[CurrentBed].ResetHighlight();
                }
            }
        });
    }

    /// <summary>
    /// Same steps as Left, but mirrors the piece with PieceController.Flip and TileGO.Flip.
    /// </summary>
    public void Flip()
    {
        var game = GameHolder.Instance.GetCurrentGameData().Data;
        PieceController.Flip(game.AllPieces[CurrentPiece.PieceIndex]);

        var drag = CurrentPiece.GetComponent<PuzzlePieceDragHandler>();

        CurrentPiece.Flip().Done(() =>
        {
            if (!FlowerbedController.PlacePiece(game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[CurrentBed]], game.AllPieces[CurrentPiece.PieceIndex], CurrentCoordinate, true))
            {
                CanConfirm = false;
                drag.SetBlinkMode(PuzzlePieceDragHandler.BlinkMode.Error);
                MainGameScreenManager.Instance.FlowerBeds[CurrentBed].ResetHighlight();
            }
            else
            {
                CanConfirm = true;
                if (FlowerbedController.GetCoveredCoordinates(game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[CurrentBed]], game.AllPieces[CurrentPiece.PieceIndex], CurrentCoordinate).Count > 0)
                {
                    drag.SetBlinkMode(PuzzlePieceDragHandler.BlinkMode.Warning);
                    MainGameScreenManager.Instance.FlowerBeds[CurrentBed].Highlight(FlowerbedController.GetCoveredCoordinates(game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[CurrentBed]], game.AllPieces[CurrentPiece.PieceIndex], CurrentCoordinate));
                }
                else
                {
                    drag.SetBlinkMode(PuzzlePieceDragHandler.BlinkMode.Normal);
                    MainGameScreenManager.Instance.FlowerBeds[CurrentBed].ResetHighlight();
                }
            }
        });
    }

    /// <summary>
    /// Commits the selected placement. It returns without effect when the last check failed, or
    /// when a tutorial is running and its step is not 9, 104, 106, 112 or 202.
    /// </summary>
    public void Confirm() 
    {
        if (!CanConfirm)
        {
            return;
        }

        if (MainGameScreenManager.Instance.InTutorial && !new int[] { 9, 104, 106, 112, 202 }.Contains(MainGameScreenManager.Instance.TutorialStep))
        {
            return;
        }

        // This test reads TutorialStep whether or not InTutorial is set. At step 202 only
        // coordinate (4,4) on bed 0 is accepted.
        if (MainGameScreenManager.Instance.TutorialStep == 202)
        {
            if (CurrentCoordinate.X != 4 || CurrentCoordinate.Y != 4 || CurrentBed != 0)
            {
                return;
            }
        }

        var game = GameHolder.Instance.GetCurrentGameData().Data;

        // Moves the tile to local (0,2,0), two units up its parent's Y axis.
        CurrentPiece.transform.localPosition = new Vector3(0, 2, 0);

        // Kept because CurrentPiece is cleared at the end of this method, before the pot-breaking
        // callbacks run; the callbacks read these locals, as the fields may hold the next move by then.
        tempPiece = CurrentPiece;
        var piece = CurrentPiece;
        var coordinate = CurrentCoordinate;
        var bed = CurrentBed;
        
        var drag = CurrentPiece.GetComponent<PuzzlePieceDragHandler>();
        // The null check lets tiles without a drag handler pass through.
        if (drag != null) { drag.Blink(false); }

        // Indices 0–35 are flower tiles. Only these spawn placement effects, one for each spot
        // GetPieceSpots returns for the piece's currentBB at CurrentCoordinate, and each effect is
        // removed after 1.45 seconds.
        if (CurrentPiece.PieceIndex < 36)
        {
            var effectArea = game.AllPieces[CurrentPiece.PieceIndex].currentBB(CurrentCoordinate);
            var spots = MainGameScreenManager.Instance.FlowerBeds[CurrentBed].GetPieceSpots(effectArea);
            for (var i = 0; i < spots.Count; i++ )
            {
                var fxObject = TrashMan.spawn(Prefabholder.Instance.GetPlacementFX());
                fxObject.transform.SetParent(MainGameScreenManager.Instance.FlowerBeds[CurrentBed].transform);
                fxObject.transform.position = spots[i];
                fxObject.transform.rotation = Quaternion.Euler(90, 0, 0);
                GameObject.Destroy(fxObject, 1.45f);
            }
        }

        SoundManager.Instance.Play("Placed");

        MainGameScreenManager.Instance.FlowerBeds[CurrentBed].ResetHighlight();

        if (CurrentPiece.PieceIndex < 36)
        {
            // Computed before the branch because both paths pass it to RequestPlaceFlowerTile.
            var flowerCoordinate = NurseryController.GetFlowerCoordinate(game.Nursery, CurrentPiece.PieceIndex);
            var brokenPots = FlowerbedController.GetCoveredCoordinates(game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[CurrentBed]], game.AllPieces[CurrentPiece.PieceIndex], CurrentCoordinate);
            // When there are pots to break, the request, the switch to the player info view and
            // the end-turn button wait for BreakPotsFX to finish; otherwise they run at once.
            if (brokenPots.Count > 0)
            {
                MainGameScreenManager.Instance.FlowerBeds[CurrentBed].BreakPotsFX(brokenPots, game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[CurrentBed]]).Done(() =>
                {
                    MessageManager.Instance.RequestPlaceFlowerTile(game.CurrentPlayer, piece.PieceIndex, piece.orientation, piece.flipped, coordinate, bed, flowerCoordinate);
                    MainGameScreenManager.Instance.ToPlayerInfoView();
                    EndTurnButton.Instance.Activate();
                });
            }
            else
            {
                // Runs synchronously, before the fields are cleared below, so reading
                // CurrentCoordinate and CurrentBed directly is still correct here.
                MessageManager.Instance.RequestPlaceFlowerTile(game.CurrentPlayer, tempPiece.PieceIndex, tempPiece.orientation, tempPiece.flipped, CurrentCoordinate, CurrentBed, flowerCoordinate);
                MainGameScreenManager.Instance.ToPlayerInfoView();
                EndTurnButton.Instance.Activate();
            }
        }
        else if (CurrentPiece.PieceIndex == 36) // Cat
        {
            // The cat and the flowerpot both use AllPieces[0] as the footprint for finding covered
            // cells.
            var brokenPots = FlowerbedController.GetCoveredCoordinates(game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[CurrentBed]], game.AllPieces[0], CurrentCoordinate);
            if (brokenPots.Count > 0)
            {
                MainGameScreenManager.Instance.FlowerBeds[CurrentBed].BreakPotsFX(brokenPots, game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[CurrentBed]]).Done(() =>
                {
                    MainGameScreenManager.Instance.ToPlayerInfoView();
                    MessageManager.Instance.RequestPlaceCat(game.CurrentPlayer, coordinate, bed);
                });
            }
            else
            {
                MainGameScreenManager.Instance.ToPlayerInfoView();
                // Neither cat path activates the end-turn button.
                MessageManager.Instance.RequestPlaceCat(game.CurrentPlayer, CurrentCoordinate, CurrentBed);
            }
        }
        else if (CurrentPiece.PieceIndex == 37) // Flowerpot
        {
            var brokenPots = FlowerbedController.GetCoveredCoordinates(game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[CurrentBed]], game.AllPieces[0], CurrentCoordinate);
            if (brokenPots.Count > 0)
            {
                MainGameScreenManager.Instance.FlowerBeds[CurrentBed].BreakPotsFX(brokenPots, game.AllFlowerbeds[game.Players[game.CurrentPlayer].FlowerbedsIds[CurrentBed]]).Done(() =>
                {
                    MainGameScreenManager.Instance.ToPlayerInfoView();
                    MessageManager.Instance.RequestPlaceFlowerpot(game.CurrentPlayer, coordinate, bed);
                    EndTurnButton.Instance.Activate();
                });
            }
            else
            {
                MainGameScreenManager.Instance.ToPlayerInfoView();
                MessageManager.Instance.RequestPlaceFlowerpot(game.CurrentPlayer, CurrentCoordinate, CurrentBed);
                // Without pots to break, the end-turn button stays inactive only while a
                // PlaceFlowerpot action is still to be completed and game.Placed is false.
                if (game.RoundDescription.ActionToComplete == null
                    || game.RoundDescription.ActionToComplete.Type != garvoVo.Logic.CXG.Model.Actions.ActionType.PlaceFlowerpot
                    || game.Placed)
                {
                    EndTurnButton.Instance.Activate();
                }
            }
        }

        // Cleared even while break effects are still pending; those callbacks use the captured
        // piece, coordinate, bed and game.
        CanConfirm = false;

        CurrentPiece = null;

        // Only steps 9, 104 and 106 advance the tutorial here; steps 112 and 202 pass the gate
        // above but are not advanced.
        if (MainGameScreenManager.Instance.InTutorial)
        {
            if (new int[] { 9, 104, 106 }.Contains(MainGameScreenManager.Instance.TutorialStep))
            {
                MainGameScreenManager.Instance.AdvanceTutorial();
            }
        }
    }

    /// <summary>
    /// Returns a promise that resolves when the selected piece is back in place, or at once when
    /// nothing is selected.
    /// </summary>
    public Promise PlaceBack(Transform newOrigin)
    {
        Db.Log("Place Back");

        var piece = CurrentPiece;
        if (piece != null)
        {
            Db.Log(piece.Origin.name + "!!!!!!!!!!");
        }
        var def = new Deferred();

        // Cleared before the null check, so even a call with no selection blocks Confirm.
        CanConfirm = false;

        if (piece == null)
        {
            def.Resolve();
            return def.Promise();
        }

        // This manager's own BoxColliders are disabled for the length of the tween and re-enabled
        // in onComplete.
        var colliders = gameObject.GetComponents<BoxCollider>();
        foreach (var collider in colliders)
        {
            collider.enabled = false;
        }

        piece.ResetOrientation();
        var game = GameHolder.Instance.GetCurrentGameData().Data;

        // Flower tiles reset their model orientation and return under their own Origin. Tokens
        // (index 36 and up) go under TokenOrigin and are destroyed when the tween ends.
        if (piece.PieceIndex < 36)
        {
            PieceController.ResetOrientation(game.AllPieces[piece.PieceIndex]);
            piece.transform.SetParent(piece.Origin);
        }
        else
        {
            piece.transform.SetParent(TokenOrigin.Instance.transform);
        }

        if (piece.GetComponent<PuzzlePieceDragHandler>() != null)
        {
            piece.GetComponent<PuzzlePieceDragHandler>().DragState = DragState.Waiting;
        }
        // Tweens to the new parent's origin at unit scale over GUIMovementDuration.
        Go.to(piece.transform, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig().localPosition(Vector3.zero).scale(new Vector3(1, 1, 1)).onComplete((tween) =>
        {
            foreach (var collider in colliders)
            {
                collider.enabled = true;
            }
            if (piece.PieceIndex > 35)
            {
                Destroy(piece.gameObject);
            }
            // Cleared only if no other piece was selected while the tween ran, so a newer
            // selection survives.
            if (CurrentPiece == piece)
            {
                CurrentPiece = null;
            }
            def.Resolve();
        }));

        return def.Promise();
    }

    /// <summary>
    /// Shows or hides every orientation control together.
    /// </summary>
    public void SetOrientationControls(bool show)
    {
        foreach (var obj in this.orientationControls)
        {
            obj.SetActive(show);
        }

    }
}
