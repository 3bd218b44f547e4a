/*
 * Draws a small preview of one flowerbed: a background chosen by side, a 5x5 grid of markers for
 * pots, covers and cats, and scaled, rotated tile images for the placed pieces. UpdateInfos
 * despawns every current child and rebuilds from scratch through TrashMan, filling the tokens and
 * pieces collections. ClearTokens and ClearPiece read those collections, so they need at least one
 * earlier UpdateInfos with a non-null flowerbed, or they meet null. DiscardFlowerbed grows a
 * covering block over the preview and despawns the older children only when that tween ends,
 * resolving its promise at the same moment.
 */
using System.Collections.Generic;
using _GarvoVoLibs;
using garvoVo.Logic.CXG;
using garvoVo.Logic.CXG.Model;
using Promises;
using UnityEngine;
using UnityEngine.UI;

public class FlowerbedMinimap : MonoBehaviour
{
    [SerializeField]
    Image _background;

    /// <summary>
    /// Every object spawned by the last UpdateInfos, both grid markers and piece images.
    /// </summary>
    List<GameObject> tokens;
    /// <summary>
    /// Piece images keyed by piece id; a repeated PieceId within one flowerbed would make Add
    /// throw.
    /// </summary>
    Dictionary<int, GameObject> pieces;

    // Use this for initialization
    void Start()
    {
        // Replaces whatever was assigned in the inspector with the Image on this same object.
        _background = GetComponent<Image>();
    }

    public void UpdateInfos(Flowerbed flowerbed)
    {
        if (flowerbed == null)
        {
            Db.Log("Flowerbed is NULL!!!");
            // The discard block becomes a child itself, so repeated null updates add no further
            // blocks.
            if (transform.childCount == 0)
            {
                DiscardFlowerbed();
            }
            return;
        }

        // The children are gathered into a list first, so the despawn loop works over a fixed set.
        var children = new List<GameObject>();
        foreach (Transform child in transform)
            children.Add(child.gameObject);

        for (var i = 0; i < children.Count; i++)
        {
            var icon = children[i].GetComponent<MinimapIcon>();
            if (icon != null)
            {
                // Icons are switched off before despawn; pieces switch theirs back on after being
                // spawned again.
                icon.ShowIcon(false);
            }
            TrashMan.despawn(children[i]);
        }
        tokens = new List<GameObject>();
        pieces = new Dictionary<int, GameObject>();

        //set darkside/lightside
        _background.sprite = Prefabholder.Instance.GetMinimapBg(flowerbed.Darkside);

        // Only the base pots and covers depend on the side; placed pots and cats are shared.
        var basePots = flowerbed.Darkside ? flowerbed.DarkSideBaseFlowerpotsBB : flowerbed.LightSideBaseFlowerpotsBB;
        var baseCovers = flowerbed.Darkside ? flowerbed.DarkSideBasePlantCoversBB : flowerbed.LightSideBasePlantCoversBB;
        var placedPots = flowerbed.PlacedFlowerpotsBB;
        var placedCats = flowerbed.PlacedCatsBB;

        //display token (cats/pots/covers)
        for (int x = 0; x < 5; x++)
        {
            for (int y = 0; y < 5; y++)
            {
                // Later checks overwrite earlier ones, so a cat (3) beats a cover (2), which beats
                // a pot (1); 0 leaves the square empty.
                int tokenNumber = 0;
                if (BB5x5.SquareOn(basePots, x, y) || BB5x5.SquareOn(placedPots, x, y))
                {
                    tokenNumber = 1;
                }
                if (BB5x5.SquareOn(baseCovers, x, y))
                {
                    tokenNumber = 2;
                }
                if (BB5x5.SquareOn(placedCats, x, y))
                {
                    tokenNumber = 3;
                }

                if (tokenNumber != 0)
                {
                    var token = TrashMan.spawn(Prefabholder.Instance.GetMinimapToken(tokenNumber));
                    token.transform.SetParent(transform);
                    // Squares are 17 units apart across and 16.5 down the grid, e.g. x=2, y=3
                    // gives (38, -19.5).
                    token.GetComponent<RectTransform>().anchoredPosition = new Vector2(4 + x * 17, -69 + y * 16.5f);
                    token.transform.localScale = Vector3.one;

                    tokens.Add(token);
                }
            }
        }

        //Display pieces
        foreach (var tuple in flowerbed.PieceTuples)
        {
            var piece = TrashMan.spawn(Prefabholder.Instance.GetTileImagePrefab(tuple.PieceId));
            piece.transform.SetParent(transform);
            // With a zero pivot the anchored position places the tile's corner, e.g. coordinate
            // (1, 2) lands at (-16, 0).
            piece.GetComponent<RectTransform>().pivot = Vector2.zero;
            piece.GetComponent<RectTransform>().anchoredPosition = new Vector2(-33 + tuple.Coordinate.X * 17, -33 + tuple.Coordinate.Y * 16.5f);

            // Each orientation step is a quarter turn clockwise, e.g. orientation 3 gives -270
            // degrees.
            var angle = tuple.Orientation * -90;
            piece.transform.localEulerAngles = Vector3.forward * angle;

            // C# keeps the sign in %, so -90 % 180 is -90 and mirrors on y, while orientation 2
            // gives -180 % 180 = 0 and mirrors on x.
            var flipVector = tuple.Flipped ? ((angle % 180 == 0) ? new Vector3(-1, 1, 1) : new Vector3(1, -1, 1)) : Vector3.one;

            // Tiles are drawn at 17% size, and the flip sign rides along in the scale.
            piece.transform.localScale = flipVector * .17f;

            pieces.Add(tuple.PieceId, piece);
            // Pieces also go into tokens, so ClearTokens removes them along with the grid markers.
            tokens.Add(piece);

            var icon = piece.GetComponent<MinimapIcon>();
            if (icon != null)
            {
                icon.ShowIcon(true);
            }
        }


    }

    public Promise DiscardFlowerbed()
    {
        var def = new Deferred();

        // The snapshot is taken before the block is added, so the cleanup leaves the block in
        // place covering the preview.
        var children = new List<GameObject>();
        foreach (Transform child in transform)
            children.Add(child.gameObject);

        var block = TrashMan.spawn(Prefabholder.Instance.GetMinimapBlock());
        block.transform.SetParent(transform);
        block.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        // The block starts at zero scale and the tween grows it to full size over the GUI movement
        // duration.
        block.transform.localScale = Vector3.zero;
        Db.Log("Discard Flowerbed!!!!");
        Go.to(block.transform, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig().scale(1f).onComplete(
            a =>
            {
                for (int i = 0; i < children.Count; i++)
                {
                    TrashMan.despawn(children[i]);
                }
                def.Resolve();

            })
        );

        return def.Promise();
    }

    public void ClearTokens()
    {
        // Despawns in reverse order; the list keeps its entries until the next UpdateInfos
        // replaces it.
        for (int i = tokens.Count - 1; i >= 0; i--)
        {
            TrashMan.despawn(tokens[i]);
        }
    }

    public void ClearPiece(int pieceIndex)
    {
        // Unknown ids are ignored; a found piece shrinks to zero, then is despawned, and its
        // dictionary entry stays.
        if (pieces.ContainsKey(pieceIndex))
        {
            var go = pieces[pieceIndex];
            Go.to(go.transform, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig().scale(0).setEaseType(GoEaseType.ExpoInOut).onComplete(
                _ => TrashMan.despawn(go)
            ));
        }
    }
}
