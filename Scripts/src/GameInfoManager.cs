/*
 * Drives the in-game info panel: a preview of up to four upcoming garden path tiles, the central
 * flowerbed minimap, the beehive tokens still on offer and a round counter. UpdateContent rebuilds
 * all of this from the current game data held by GameHolder. RemovePiecesFromPathPreview and
 * AddPiecesToPathPreview animate tiles leaving and entering, and return promises that resolve
 * after their tweens. The hide and hideCount fields link the two. After a removal, a rebuild keeps
 * the last hideCount slots at zero scale until the add step clears hide. AddBeehiveToPlayer flies
 * a hive token to a player panel and then returns it, hidden, to its slot.
 */
using System.Collections.Generic;
using System.Linq;
using _GarvoVoLibs;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.CXG.Model;
using Promises;
using UnityEngine;
using UnityEngine.UI;

public class GameInfoManager : zfMonoBehaviourSingleton<GameInfoManager>
{
    public Text roundText;
    public Transform PathContent;

    public FlowerbedMinimap FlowerBedPreview;

    public Image BeeHive;
    public Image DoubleBeeHive;

    public CanvasGroup CanvasGroup;

    /// <summary>
    /// Set once a removal's tiles have started to shrink, and cleared by the add step; it makes
    /// UpdateContent spawn the trailing slots invisible.
    /// </summary>
    private bool hide;
    private int hideCount;
    /// <summary>
    /// Last round counter shown; it starts at 0, so the text only animates once the counter differs
    /// from 0.
    /// </summary>
    private int lastRound;

    /// <summary>
    /// Lays the tiles left to right from PathContent's left edge by width, then spreads the
    /// leftover width as equal gaps capped at 100. For width 400 and two 100-wide tiles the centres
    /// are -150 and -50, the leftover is 200, the gap is 100 and the result is -150 and 50. If the
    /// tiles overflow, the gap goes negative and pulls them together.
    /// </summary>
    Vector2[] GetPathPositions(List<Transform> children)
    {
        var posArray = new Vector2[children.Count];

        var contentWidth = PathContent.GetComponent<RectTransform>().sizeDelta.x;
        var startPos = contentWidth * -0.5f;
        for (int i = 0; i < children.Count; i++)
        {
            var rect = children[i].GetComponent<RectTransform>();
            startPos += rect.sizeDelta.x * 0.5f;
            posArray[i] = new Vector2(startPos, 15);
            startPos += rect.sizeDelta.x * 0.5f;
        }

        var remainSpace = (contentWidth * 0.5f) - startPos;
        var offset = Mathf.Min(remainSpace / (children.Count - 1), 100);
        for (int i = 0; i < children.Count; i++)
        {
            posArray[i].x += offset * i;
        }

        return posArray;
    }

    public void UpdateContent()
    {
        //Remove Old Path Content
        var children = new List<GameObject>();
        foreach (Transform child in PathContent)
            children.Add(child.gameObject);

        for (int i = 0; i < children.Count; i++)
        {
            TrashMan.despawn(children[i]);
        }

        //Create Path Content
        var game = GameHolder.Instance.GetCurrentGameData().Data;
        var nr = 0;

        var tmpTransforms = new List<Transform>();
        foreach (int p in game.GardenPath)
        {
            // The spawned prefab only carries the image: its first child is moved into PathContent
            // and the wrapper is despawned.
            var copy = TrashMan.spawn(Prefabholder._.GetTileImagePrefab(p));
            var child = copy.transform.GetChild(0);
            child.transform.SetParent(PathContent);
            tmpTransforms.Add(child);

            // With hide set and hideCount 2, slots 2 and 3 are spawned at zero scale so the add
            // step can grow them later.
            if (hide && nr >= 4 - hideCount)
            {
                Db.Log("HidePiece");
                child.transform.localScale = Vector3.zero;
            }
            else
            {
                Db.Log("ShowPiece");
                child.transform.localScale = Vector3.one;
            }
            
            child.transform.localRotation = Quaternion.identity;
            TrashMan.despawn(copy);
            nr++;
            // The preview never holds more than four tiles.
            if (nr >= 4) { break; }
        }
        for (int i = 0; i < tmpTransforms.Count; i++)
        {
            tmpTransforms[i].GetComponent<RectTransform>().anchoredPosition = GetPathPositions(tmpTransforms)[i];
        }

        //Update Flowerbed preview
        var currentFlowerbed = game.AllFlowerbeds[game.CentralFlowerBed];
        FlowerBedPreview.UpdateInfos(currentFlowerbed);

        // With 0 hives awarded both tokens show, with 1 only the single one, and with 2 or more
        // neither.
        DoubleBeeHive.gameObject.SetActive(game.BeehiveTokensAwarded == 0);
        BeeHive.gameObject.SetActive(game.BeehiveTokensAwarded < 2);

        if (lastRound != game.Nursery.GardnerCounter)
        {
            // The text swells by 15% per round, e.g. round 4 gives 1.6; at the peak the text and
            // colour change, then it shrinks back to 1.
            var scaleFactor = 1 + (game.Nursery.GardnerCounter * .15f);
            Go.to(roundText.transform, ParameterHolder.Instance.GUIMovementDuration * .5f, new GoTweenConfig().scale(scaleFactor).onComplete(a =>
            {
                roundText.text = game.Nursery.GardnerCounter + " / 6";
                // Rounds below 5 are white, round 5 is yellow and later rounds are red.
                if (game.Nursery.GardnerCounter < 5)
                {
                    roundText.color = Color.white;
                }
                else if (game.Nursery.GardnerCounter == 5)
                {
                    roundText.color = Color.yellow;
                }
                else
                {
                    roundText.color = Color.red;
                }
                Go.to(roundText.transform, ParameterHolder.Instance.GUIMovementDuration * .5f, new GoTweenConfig().scale(1f));
            }));

            // Set at once rather than in the callback, so another call during the tween does not
            // start it again.
            lastRound = game.Nursery.GardnerCounter;
        }
    }

    public Promise AddBeehiveToPlayer(System.Guid playerId, int Amount)
    {
        var def = new Deferred();
        var playerInfo = MainGameScreenManager.Instance.GetPlayerInfo(playerId);
        // An Amount of 2 flies the double token; any other amount flies the single one.
        var hiveToken = (Amount == 2) ? DoubleBeeHive.rectTransform : BeeHive.rectTransform;
        var layout = hiveToken.parent.GetComponent<VerticalLayoutGroup>();
        // The layout group is switched off while the token leaves its parent; the parent and
        // sibling index are saved so the callback can put it back in the same slot.
        layout.enabled = false;
        var target = playerInfo.GetBeehive();
        var siblingIndex = hiveToken.GetSiblingIndex();
        var tokenParent = hiveToken.parent;
        // Moved under the movement layer so it can travel across the screen outside its panel.
        hiveToken.SetParent(MovementLayerManager.Instance.transform);

        var config = new GoTweenConfig().scale(0).position(target.position).onComplete(
            a =>
            {
                playerInfo.AddBeehive(Amount);
                // The token comes back hidden at full scale, so a later UpdateContent can simply
                // reactivate it.
                hiveToken.gameObject.SetActive(false);
                hiveToken.localScale = Vector3.one;
                hiveToken.SetParent(tokenParent);
                hiveToken.SetSiblingIndex(siblingIndex);
                layout.enabled = true;
                def.Resolve();
            });

        Go.to(hiveToken, ParameterHolder.Instance.GUIMovementDuration, config);

        if (Amount == 2)
        {
            // With the layout group off, the single token is slid to a fixed anchored position as
            // the double one leaves.
            Go.to(BeeHive.rectTransform, ParameterHolder.Instance.GUIMovementDuration * .5f, new GoTweenConfig().vector2Prop("anchoredPosition", new Vector2(5, -41)));
        }

        return def.Promise();
    }

    public void Hide()
    {
        Go.to(CanvasGroup, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig().floatProp("alpha", 0));
    }
    public void Show()
    {
        Go.to(CanvasGroup, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig().floatProp("alpha", 1));
    }

    /// <summary>
    /// After 0.1 s it shrinks the first pieceCount tiles in turn, each starting half a duration
    /// after the last, and despawns each at its end. With duration 1 and two tiles the starts are 0
    /// and 0.5 and the promise resolves at 2. pieceCount must not exceed the tiles shown.
    /// </summary>
    public Promise RemovePiecesFromPathPreview(int pieceCount)
    {
        var def = new Deferred();
        var delay = 0f;

        Run.After(.1f, () =>
        {
            for (int i = 0; i < pieceCount; i++)
            {
                var child = PathContent.GetChild(i);

                Go.to(child, ParameterHolder.instance.GUIMovementDuration, new GoTweenConfig().scale(0).setDelay(delay).onIterationStart(tween =>
                {
                    MonoBehaviourSingleton<SoundManager>.Instance.Play("TileExit");

                }).onComplete(tween => TrashMan.despawn(child.gameObject)));

                delay += ParameterHolder.instance.GUIMovementDuration * .5f;
            }

            Run.After(ParameterHolder.instance.GUIMovementDuration + delay, () => { Db.Log("Removed Pieces from path preview " + PathContent.childCount); def.Resolve(); });
            // The hide flags are set inside the delayed callback, so an UpdateContent in the first
            // 0.1 s still shows every slot.
            hide = true;
            hideCount = pieceCount;
        });
        return def.Promise();
    }

    public Promise AddPiecesToPathPreview(int pieceCount)
    {
        var def = new Deferred();
        //Create Path Content
        var game = GameHolder.Instance.GetCurrentGameData().Data;
        int nr = 0;

        // Never asks for more new tiles than the path holds.
        if (game.GardenPath.Count < pieceCount)
        {
            pieceCount = game.GardenPath.Count;
        }
        var tmpTransforms = new List<Transform>();
        Db.Log("Addpieces: " + PathContent.childCount + " + " + pieceCount);
        foreach (int p in game.GardenPath)
        {
            // The trailing pieceCount slots get fresh zero-scale tiles; earlier slots reuse the
            // existing children by index. With pieceCount 2, slots 0 and 1 reuse children and
            // slots 2 and 3 are new.
            if (nr >= 4 - pieceCount)
            {
                Db.Log("HidePiece");
                var copy = TrashMan.spawn(Prefabholder._.GetTileImagePrefab(p));
                var child = copy.transform.GetChild(0);
                child.transform.SetParent(PathContent);
                tmpTransforms.Add(child);

                child.transform.localScale = Vector3.zero;
                child.transform.localRotation = Quaternion.identity;
                TrashMan.despawn(copy);
            }
            else if (nr < PathContent.childCount)
            {
                tmpTransforms.Add(PathContent.GetChild(nr));
            }

            nr++;
            if (nr >= 4) { break; }
        }


        var delay = 0f;

        for (int i = 0; i < tmpTransforms.Count; i++)
        {
            var targetPos = GetPathPositions(tmpTransforms)[i];
            var tmpChild = tmpTransforms[i];
            // New tiles are placed straight at their target; kept tiles slide there, each starting
            // a quarter duration after the previous.
            if (i >= 4 - pieceCount)
            {
                tmpTransforms[i].GetComponent<RectTransform>().anchoredPosition = targetPos;
            }
            else
            {
                Go.to(tmpChild.GetComponent<RectTransform>(), ParameterHolder.instance.GUIMovementDuration * .5f, new GoTweenConfig().vector2Prop("anchoredPosition", targetPos).setDelay(delay));
                delay += ParameterHolder.instance.GUIMovementDuration * .25f;
            }
        }

        // Once the slides have been scheduled, the last pieceCount of the first four children grow
        // with a bounce, one every half duration. The promise resolves after the final start plus
        // one duration.
        Run.After(delay, () =>
        {
            var pieceAmount = Mathf.Min(4, PathContent.childCount);
            delay = 0f;

            Db.Log("Check Path: " + PathContent.childCount + " " + pieceCount);
            // For four children and pieceCount 2 this visits 2 and 3; the bounds check skips
            // negative indices when fewer tiles exist than were requested.
            for (int i = pieceAmount - pieceCount; i < pieceAmount; i++)
            {
                if (i < PathContent.childCount && i >= 0)
                {
                    Db.Log("PieceEnter " + i);
                    var child = PathContent.GetChild(i);
                    child.localScale = Vector3.zero;
                    Go.to(child, ParameterHolder.instance.GUIMovementDuration, new GoTweenConfig().scale(1f).setEaseType(GoEaseType.BounceOut).setDelay(delay).onIterationStart(tween =>
                    {
                        MonoBehaviourSingleton<SoundManager>.Instance.Play("TileEnter");

                    }));

                    delay += ParameterHolder.instance.GUIMovementDuration * .5f;
                }
            }
            Run.After(delay + ParameterHolder.instance.GUIMovementDuration, () => { Db.Log("Added pieces to path " + pieceCount); def.Resolve(); });
            hide = false;
        });

        return def.Promise();
    }
}
