/*
 * Lets the player drag a piece or token onto a flowerbed, or drop token 36 on the nursery.
 * OnBeginDrag checks the game and tutorial gates, makes this instance the static draggedObject and
 * starts blinking. OnDrag waits until the pointer passes a distance threshold along an allowed
 * axis. It then projects the pointer onto the ground plane and raycasts down from the piece to
 * test placement. The results of OnDrag (found, ramble, fieldindex) decide the outcome in
 * OnEndDrag. DragState returns to Waiting only after the release animation finishes, and
 * OnBeginDrag refuses a new drag until it does.
 */
using garvoVo.Logic.CXG.Controller;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.CXG.Model;
using garvoVo.Logic.CXG.Model.Actions;
using UnityEngine;
using UnityEngine.EventSystems;

//erlaubt es dem Spieler, ein puzzleteil am Bildschirm auf die beete zu schieben
public class PuzzlePieceDragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

    /// <summary>
    /// Shared by every instance, so only one piece is dragged at a time. The reference stays set
    /// after a drag ends, and its DragState is what lets the next OnBeginDrag through.
    /// </summary>
    public static PuzzlePieceDragHandler draggedObject = null;
    private Vector3 startMousePosition;

    /// <summary>
    /// With the default None, OnDrag never leaves the trigger phase and the piece cannot actually
    /// be moved.
    /// </summary>
    public DragTriggerDir DragTriggerDir = DragTriggerDir.None;

    [HideInInspector]
    public DragState DragState;

    //die Richtung, in der man das Objekt per Drag ziehen kann. Eine Richtung muss auf None gesetzt werden, falls das Objekt
    //nicht in dieser Richtung gezogen werden kann.

    private string currentPlaceTransition;

    /// <summary>
    /// -1 means the last OnDrag probe hit no Board field. OnEndDrag treats that as a drop onto
    /// nothing and sends the piece back.
    /// </summary>
    private int fieldindex = -1;

    /// <summary>
    /// restColor is plain white, the colour the sprite fades back to. blinkColor is replaced by
    /// SetBlinkMode once a placement has been tested.
    /// </summary>
    private Color restColor = new Color(1, 1, 1, 1);
    private Color blinkColor = new Color(204f / 255f, 204f / 255f, 204f / 255f, 255f / 255f);

    /// <summary>
    /// These carry the result of the last OnDrag frame to OnEndDrag. found means a valid placement
    /// on a bed, and ramble means token 36 is over the nursery.
    /// </summary>
    private bool found = false;
    private bool ramble = false;

    private SpriteRenderer spriteRenderer;
    private bool isActive = false;

    public void OnBeginDrag(PointerEventData eventData)
    {

        // A drag that is still in progress or animating, whether on this piece or another, blocks
        // a new one.
        if (draggedObject != null && draggedObject.DragState != DragState.Waiting)
        {
            return;
        }

        if (zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.BlockDragDrop)
        {
            return;
        }

        // During the tutorial, dragging is allowed only at step 9.
        if (zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.InTutorial && zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.TutorialStep != 9) return;

        if (zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.InTutorial)
        {
            zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Hide();
        }

        Game g = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data;

        // A pending action other than a tile placement blocks dragging.
        if (g.RoundDescription.ActionToComplete != null && g.RoundDescription.ActionToComplete.Type != ActionType.PlacePiece)
        {
            return;
        }

        // Once a piece has been placed this round, only piece 36, or piece 37 during the pot
        // phase, can still be dragged.
        if (g.Placed && GetComponent<TileGO>().PieceIndex != 36 && !(GetComponent<TileGO>().PieceIndex == 37 && zfMonoBehaviourSingleton<TokenManager>.Instance.IsPotPhase)) return;

        this.startMousePosition = Input.mousePosition;

        this.DragState = DragState.TriggerDist;

        draggedObject = this;

        Blink(true);
        NurseryManager nursery = zfMonoBehaviourSingleton<NurseryManager>.Instance;
        // In the nursery, setting the local yaw to 360 minus the parent's yaw cancels the parent's
        // rotation. For example, a parent at 90 degrees gives a local 270, so the total is 360,
        // which equals 0.
        if (nursery.IsInNursery(transform.parent))
        {
            float angle = transform.localEulerAngles.y;
            float parentAngle = transform.parent.localEulerAngles.y;
            transform.localEulerAngles = Vector3.up * (360f - parentAngle);
            Debug.Log("<<<<<<<<<< Angle: " + angle + " | " + parentAngle);
        }


        // With no allowed direction, this returns before found is reset. OnEndDrag will simply set
        // Waiting.
        if (DragTriggerDir == DragTriggerDir.None)
        {
            return;
        }
        found = false;
    }

  

    public void OnDrag(PointerEventData eventData)
    {

        if (draggedObject != this)
        {
            return;
        }

        if (DragState == DragState.TriggerDist)
        {
            Vector3 distance = Input.mousePosition - startMousePosition;

            // Horizontal is tested first. If x passes the threshold but only Vertical is allowed,
            // the y test is skipped that frame. For example, with a threshold of 20, an offset of
            // (25, 40) on a Vertical-only piece does not start dragging.
            if (Math.Abs(distance.x) >= zfMonoBehaviourSingleton<ParameterHolder>.Instance.DragTriggerDist)
            {
                if (DragTriggerDir == DragTriggerDir.Both || DragTriggerDir == DragTriggerDir.Horizontal)
                {
                    StartDragging();
                    this.DragState = DragState.Dragging;
                }


            }
            else if (Math.Abs(distance.y) >= zfMonoBehaviourSingleton<ParameterHolder>.Instance.DragTriggerDist)
            {
                if (DragTriggerDir == DragTriggerDir.Both || DragTriggerDir == DragTriggerDir.Vertical)
                {
                    StartDragging();
                    this.DragState = DragState.Dragging;
                }


            }
            // The piece is not moved while the threshold has not been reached.
            return;
        }

        if (DragState == DragState.Dragging)
        {
            //eigentliches Draggen

            Vector3 mousePos;
            // Desktop players use the raw pointer. Other platforms shift it by DragDisplacement as
            // a fraction of the screen size. For example, a y displacement of 0.1 on a screen 1080
            // pixels high adds 108 pixels.
            if (Application.platform == RuntimePlatform.WSAPlayerX86 || Application.platform == RuntimePlatform.WSAPlayerX64 || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                mousePos = Input.mousePosition;
            }
            else
            {
                mousePos = new Vector3(Input.mousePosition.x + Screen.width * zfMonoBehaviourSingleton<ParameterHolder>.Instance.DragDisplacement.x, Input.mousePosition.y + zfMonoBehaviourSingleton<ParameterHolder>.Instance.DragDisplacement.y * Screen.height, Input.mousePosition.z);
            }

            Ray cameraRay = Camera.main.ScreenPointToRay(mousePos);
            float hitDist;

            TileGO tg = draggedObject.GetComponent<TileGO>();

            if (zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.GroundPlane.Raycast(cameraRay, out hitDist))
            {
                // The piece sits 4 units back along the camera ray from the ground hit, toward the
                // camera. If the ray misses the plane, the piece keeps its last position.
                draggedObject.transform.position = cameraRay.GetPoint(hitDist - 4.0f);
     
            }

            // The placement probe points down the piece's local up axis, reversed for flipped
            // tiles. It reaches 5 units and hits only the Board layer.
            Vector3 dir = -draggedObject.transform.up;

            if (tg.flipped)
                dir *= -1.0f;

            Ray ray = new Ray(draggedObject.transform.position, dir);

            Debug.DrawRay(ray.origin, ray.direction * 3.0f);

            RaycastHit hit;

            // NameToLayer gives a layer number, and shifting 1 by it builds the single-layer
            // bitmask that Physics.Raycast expects.
            int layerMask = 1 << LayerMask.NameToLayer("Board");
            int layerMaskNursery = 1 << LayerMask.NameToLayer("Nursery");

            // ramble is cleared every frame. It is set again only when piece 36 misses the Board
            // but hits the Nursery layer.
            ramble = false;
            if (Physics.Raycast(ray, out hit, 5.0f, layerMask))
            {

                Game g = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data;

                PlantingFieldCollider plantingFieldCollider = hit.transform.GetComponent<PlantingFieldCollider>();

                Coordinate c = new Coordinate()
                {
                    X = plantingFieldCollider.X,
                    Y = plantingFieldCollider.Y
                };



                int index = draggedObject.GetComponent<TileGO>().PieceIndex;
                // An index that is missing from AllPieces is tested as piece 0, so the dictionary
                // lookup below cannot throw.
                if (!g.AllPieces.ContainsKey(index))
                    index = 0;

                fieldindex = plantingFieldCollider.FieldIndex;
                // The collider's FieldIndex picks which of the current player's flowerbed IDs to
                // use. An ID missing from AllFlowerbeds gives null and takes the error branch.
                if (GetFlowerBed(g.Players[g.CurrentPlayer].FlowerbedsIds[plantingFieldCollider.FieldIndex]) != null)
                {
                    // On success, the bed and coordinate are stored in PieceControlManager, and
                    // the piece snaps under the hit field at local height 2.
                    if (FlowerbedController.PlacePiece(GetFlowerBed(g.Players[g.CurrentPlayer].FlowerbedsIds[plantingFieldCollider.FieldIndex]), g.AllPieces[index], c, true))
                    {
                        zfMonoBehaviourSingleton<PieceControlManager>.Instance.CurrentBed = plantingFieldCollider.FieldIndex;
                        zfMonoBehaviourSingleton<PieceControlManager>.Instance.CurrentCoordinate = c;
                        draggedObject.transform.SetParent(hit.transform);
                        draggedObject.transform.localScale = Vector3.one;
                        draggedObject.transform.localPosition = new Vector3(0, 2,0);
                        found = true;
                        // A non-empty list of covered coordinates switches to a warning blink and
                        // highlights those cells. An empty list gives a normal blink and clears
                        // the highlights on both beds.
                        if (FlowerbedController.GetCoveredCoordinates(GetFlowerBed(g.Players[g.CurrentPlayer].FlowerbedsIds[plantingFieldCollider.FieldIndex]), g.AllPieces[index], c).Count > 0)
                        {
                            SetBlinkMode(BlinkMode.Warning);
                            zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.FlowerBeds[plantingFieldCollider.FieldIndex].Highlight(FlowerbedController.GetCoveredCoordinates(GetFlowerBed(g.Players[g.CurrentPlayer].FlowerbedsIds[plantingFieldCollider.FieldIndex]), g.AllPieces[index], c));
                        }
                        else
                        {
                            SetBlinkMode(BlinkMode.Normal);
                            zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.FlowerBeds[0].ResetHighlight();
                            zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.FlowerBeds[1].ResetHighlight();
                        }

                    }
                    else
                    {
                        // A rejected placement parks the piece under spot 0 of bed 0 and shows the
                        // error blink.
                        draggedObject.transform.SetParent(zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.FlowerBeds[0].FieldSpots[0]);
                        draggedObject.transform.localScale = Vector3.one;
                        SetBlinkMode(BlinkMode.Error);
                        zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.FlowerBeds[0].ResetHighlight();
                        zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.FlowerBeds[1].ResetHighlight();
                        found = false;
                    }
                }
                else
                {
                    draggedObject.transform.SetParent(zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.FlowerBeds[0].FieldSpots[0]);
                    draggedObject.transform.localScale = Vector3.one;
                    found = false;
                    SetBlinkMode(BlinkMode.Error);
                    zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.FlowerBeds[0].ResetHighlight();
                    zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.FlowerBeds[1].ResetHighlight();
                }


                
            }
            else
            {
                if (draggedObject.GetComponent<TileGO>().PieceIndex == 36 && Physics.Raycast(ray, out hit, 5.0f, layerMaskNursery))
                {
                    ramble = true;
                }

                fieldindex = -1;
                draggedObject.transform.SetParent(zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.FlowerBeds[0].FieldSpots[0]);
                draggedObject.transform.localScale = Vector3.one;
                found = false;
                SetBlinkMode(BlinkMode.Error);
                zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.FlowerBeds[0].ResetHighlight();
                zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.FlowerBeds[1].ResetHighlight();
            }



        }

        
    }

    /// <summary>
    /// Returns null instead of throwing when the ID is not in AllFlowerbeds. OnDrag relies on that
    /// to show the error state.
    /// </summary>
    private Flowerbed GetFlowerBed(int index) {
        Game g = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data;
        if (g.AllFlowerbeds.ContainsKey(index)) {
            return g.AllFlowerbeds[index];
        }

        return null;
    }

    /// <summary>
    /// Runs once, when the threshold is crossed. It switches the UI into the control view before
    /// the piece starts moving.
    /// </summary>
    private void StartDragging()
    {

        if (draggedObject != this)
        {
            return;
        }


        zfMonoBehaviourSingleton<MiceAnimator>.Instance.Escape();
        zfMonoBehaviourSingleton<GameInfoManager>.Instance.Hide();
        zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.ToControlView();

        // Orientation controls are enabled only for piece indices up to 35, so tokens 36 and above
        // get none.
        zfMonoBehaviourSingleton<PieceControlManager>.Instance.SetOrientationControls(draggedObject.GetComponent<TileGO>().PieceIndex <= 35);
        Game g = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data;
        if (zfMonoBehaviourSingleton<PieceControlManager>.Instance.CurrentPiece != draggedObject.GetComponent<TileGO>())
        {
            zfMonoBehaviourSingleton<PieceControlManager>.Instance.PlaceBack(draggedObject.transform.parent);
            
        }

        // Dragging token 36 after a placement turns off the end-turn button. OnEndDrag turns it
        // back on when the token is dropped on nothing and the player has at most 2 cats.
        if (draggedObject.GetComponent<TileGO>().PieceIndex == 36 && g.Placed)
        {
            zfMonoBehaviourSingleton<EndTurnButton>.Instance.Deactivate();
        }

        MonoBehaviourSingleton<SoundManager>.Instance.Play("TilePutDown");
        draggedObject.transform.localScale = Vector3.one;
        // All box colliders on the piece are switched off while it moves. The found branch and the
        // anchor branch of OnEndDrag switch them back on.
        BoxCollider[] cols = draggedObject.GetComponentsInChildren<BoxCollider>();
        foreach (BoxCollider col in cols)
        {
            col.enabled = false;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {

        // Each early return puts the piece back to Waiting, so a later OnBeginDrag is not blocked.
        if (draggedObject != this)
        {
            DragState = DragState.Waiting;
            return;
        }

        if (DragTriggerDir == DragTriggerDir.None)
        {
            DragState = DragState.Waiting;
            return;
        }

        if (this.DragState == DragState.TriggerDist)
        {
            DragState = DragState.Waiting;
            return;
        }

        // In the tutorial, a nursery drop counts only at step 114. At any other step it is
        // cancelled and handled as an ordinary drop.
        if (ramble && zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.InTutorial && zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.TutorialStep != 114)
        {
            ramble = false;
        }

        

        // Resets the state to Waiting, plays the release sound and restores the info panel. The
        // found, ramble and waiting branches run it at once. The other branches run it only after
        // their movement completes, so new drags stay blocked during the animation.
        Action aftermovement = () =>
        {
            DragState = DragState.Waiting;
            MonoBehaviourSingleton<SoundManager>.Instance.Play("ReleaseTile");
            
            zfMonoBehaviourSingleton<GameInfoManager>.Instance.Show();
        };

        zfMonoBehaviourSingleton<PieceControlManager>.Instance.CurrentPiece = draggedObject.GetComponent<TileGO>();
        Game g = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data;
        // This branch is reached when this piece is still draggedObject from an earlier drag, but
        // OnBeginDrag returned before setting TriggerDist. Only the colliders are restored, and
        // nothing moves.
        if (DragState == DragState.Waiting)
        {
            // bad dragging, equalize to normal click
            BoxCollider[] cols = draggedObject.GetComponentsInChildren<BoxCollider>();
            foreach (BoxCollider col in cols)
            {
                col.enabled = true;
            }

            aftermovement();
        }
        else
        {
            // proper dragging

            BoxCollider[] cols = draggedObject.GetComponentsInChildren<BoxCollider>(); 
            if (found)
            {
                // A tested valid spot can be confirmed straight away, and the piece stays where
                // OnDrag snapped it.
                zfMonoBehaviourSingleton<PieceControlManager>.Instance.CanConfirm = true;
                foreach (BoxCollider col in cols)
                {
                    col.enabled = true;
                }
           

                aftermovement();
            }
            else if (ramble && !g.Rambled && !g.Placed && g.GardenPath.Count > 0)
            {
                
                TrashMan.despawn(draggedObject.gameObject);
                zfMonoBehaviourSingleton<MessageManager>.Instance.RequestRamble(g.CurrentPlayer);
                zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.ToPlayerInfoView();

                if (zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.InTutorial)
                {
                    zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.AdvanceTutorial();
                }
                Blink(false);
                aftermovement();
            }
            else if (fieldindex == -1)
            {
                // Pieces below 36 are returned with PlaceBack(null), and tokens go to the
                // TokenOrigin transform. aftermovement runs once PlaceBack is done.
                if (draggedObject.GetComponent<TileGO>().PieceIndex < 36)
                {
                    zfMonoBehaviourSingleton<PieceControlManager>.Instance.PlaceBack(null).Done(aftermovement);
                }
                else
                {
                    zfMonoBehaviourSingleton<PieceControlManager>.Instance.PlaceBack(zfMonoBehaviourSingleton<TokenOrigin>.Instance.transform).Done(aftermovement);
                }

                if (draggedObject.GetComponent<TileGO>().PieceIndex == 36 && g.Placed && g.Players[g.CurrentPlayer].Cats <= 2)
                {
                    zfMonoBehaviourSingleton<EndTurnButton>.Instance.Activate();
                }
                    Blink(false);

                zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.ToPlayerInfoView();

            }
            else
            {
                foreach (BoxCollider col in cols)
                {
                    col.enabled = true;
                }
                // Spot 12 of the target bed is used as the anchor, and the piece eases to 3 units
                // above it; the piece controls test it there, and it is not confirmable until they do.
                draggedObject.transform.SetParent(zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.FlowerBeds[fieldindex].FieldSpots[12]);
                zfMonoBehaviourSingleton<PieceControlManager>.Instance.CurrentBed = fieldindex;
                // The coordinate (2, 2) is stored for the spot-12 anchor, and aftermovement waits
                // until the tween of GUIMovementDuration completes.
                zfMonoBehaviourSingleton<PieceControlManager>.Instance.CurrentCoordinate = new Coordinate() { X = 2, Y = 2 };
                zfMonoBehaviourSingleton<PieceControlManager>.Instance.CanConfirm = false;
                draggedObject.transform.localScale = Vector3.one;
                Go.to(draggedObject.transform, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, new GoTweenConfig().localPosition(new Vector3(0, 3, 0)).onComplete(tween =>
                {
                    aftermovement();
                }));
            }
        }
        
    }

    public enum BlinkMode
    {
        Normal,
        Warning,
        Error
    }

    /// <summary>
    /// A coroutine starts only on the change from inactive to active, so repeated activate calls do
    /// not stack loops. Deactivating only clears the flag, and the running routine then fades
    /// itself out.
    /// </summary>
    public void Blink(bool activate)
    {
        if (activate && !isActive)
        {
            isActive = true;
            StartCoroutine(BlinkRoutine());
        }
        else if (!activate && isActive)
        {
            isActive = false;
        }
    }

    /// <summary>
    /// The running blink loop reads blinkColor every frame, so a mode change shows up in the middle
    /// of a pulse. Normal is light grey at alpha 0.8, Warning is slightly darker grey, and Error is
    /// red at alpha 0.7.
    /// </summary>
    public void SetBlinkMode(BlinkMode mode)
    {
        switch (mode)
        {
            case BlinkMode.Normal:
                blinkColor = new Color(0.9f, 0.9f, 0.9f, 204f / 255f);
                break;
            case BlinkMode.Warning:
                blinkColor = new Color(204f / 255f,204f/255f,204f/255f, 204f/255f);
                break;
            case BlinkMode.Error:
                blinkColor = new Color(204f / 255f, 51f / 255f, 51f / 255f, 0.7f);
                break;
        }
    }

    /// <summary>
    /// Each half-pulse advances timer by deltaTime times 2, which takes about half a second. At 60
    /// fps that is about 0.033 per frame, or roughly 30 frames. The direction flips after every
    /// half-pulse. When the routine is stopped, it fades from the current colour to restColor in
    /// about a sixth of a second.
    /// </summary>
    IEnumerator BlinkRoutine()
    {
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        bool blinkToNormal = false;
        float timer = 0.0f;

        while (isActive)
        {
            while (timer < 1 && isActive)
            {
                // timer can pass 1 on the last frame. Vector3.Lerp and Mathf.Lerp clamp t to the
                // range 0 to 1, so the colour never overshoots.
                timer += Time.deltaTime * 2;
                if (blinkToNormal)
                    spriteRenderer.color = LerpColor(blinkColor, restColor, timer);
                else
                    spriteRenderer.color = LerpColor(restColor, blinkColor, timer);


                yield return 0;
            }
            blinkToNormal = !blinkToNormal;
            timer = 0.0f;
        }

        Color currentColor = spriteRenderer.color;
        timer = 0.0f;
        while (timer < 1)
        {
            timer += Time.deltaTime *6;
            spriteRenderer.color = LerpColor(currentColor, restColor, timer);
            yield return 0;
        }
    }


    /// <summary>
    /// RGB is interpolated as a Vector3, and alpha separately with Mathf.Lerp. Both clamp t, so t
    /// at or above 1 returns exactly c2.
    /// </summary>
    Color LerpColor(Color c1, Color c2, float t)
    {
        Vector3 v1 = new Vector3(c1.r, c1.g, c1.b);
        Vector3 v2 = new Vector3(c2.r, c2.g, c2.b);
        Vector3 vResult = Vector3.Lerp(v1, v2, t);
        return new Color(vResult.x, vResult.y, vResult.z, Mathf.Lerp(c1.a, c2.a, t));
    }
}
