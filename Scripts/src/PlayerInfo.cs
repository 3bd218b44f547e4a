/*
 * Shows one player's score panel: pot and cover scoring tracks with their markers, beehives, cat
 * count, profile picture and two flowerbed minimaps. UpdateInfo rebuilds the display from the
 * player model. The Interaction methods pop up per-track buttons, and AdvanceCube then moves the
 * chosen marker with a flying pooled copy, updates the shown totals and reports the choice through
 * MessageManager. AdvanceRemoteCube replays a move the model already holds. State shared across
 * these calls includes playerId, scorePot, retract, animating, the pending potPoints/coverPoints
 * and the running tempTotal. A static counter shared by every panel darkens the screen while any
 * panel is shown.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.CXG.Model;
using Promises;
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfo : MonoBehaviour {

	[SerializeField] private RawImage profileImage;

	[SerializeField] private GameObject localPlayer;

    [SerializeField] private GameObject remotePlayer;

    [SerializeField] private GameObject aiPlayer;

    [SerializeField] private Animator aiAnimator;

	[SerializeField] private Text potScore;

    [SerializeField] private Text coverScore;

    [SerializeField] private Text catCount;

    /// <summary>
    /// Shows the flowerbed whose id is FlowerbedsIds[1]; CleanUp treats field index 1 as this side.
    /// </summary>
    [SerializeField] private FlowerbedMinimap leftFlowerBedMap;

    /// <summary>
    /// Shows the flowerbed whose id is FlowerbedsIds[0]; DiscardFlowerBed and CleanUp treat index 0
    /// as this side.
    /// </summary>
    [SerializeField] private FlowerbedMinimap rightFlowerBedMap;

    /// <summary>
    /// One space per step of the pot track; a scorer value is used directly as an index here, and
    /// the last index scores a flat 20.
    /// </summary>
    [SerializeField] private Transform[] potTransforms;

    /// <summary>
    /// One space per step of the cover track; the last index scores a flat 20, others score twice
    /// their index.
    /// </summary>
    [SerializeField] private Transform[] coverTransforms;

    /// <summary>
    /// One marker per pot scorer (three are used), reparented under the space its scorer sits on.
    /// </summary>
    [SerializeField] private Transform[] potMarkers;

    [SerializeField] private Transform[] coverMarkers;

    /// <summary>
    /// Per-scorer pick buttons, hidden by default and shown only while the local player chooses a
    /// track to move.
    /// </summary>
    [SerializeField] private Button[] potButtons;

    [SerializeField] private Button[] coverButtons;

    [SerializeField] private zfUGUITweener tweener;

    [SerializeField] private Image DoubleBeeHive;

    [SerializeField] private Image BeeHive;

    [SerializeField] private GameObject currentIndicator;

    [SerializeField] private GameObject notCurrentIndicator;

    [SerializeField]
    private Text totalScore;

    [SerializeField]
    private GameObject potCounter;

    [SerializeField]
    private Text potCounterText;

    /// <summary>
    /// Pot steps collected by AddPotPoints and spent as the step size in AdvanceCube; zero hides
    /// nothing but means no move is pending.
    /// </summary>
    private int potPoints;

    [SerializeField]
    private GameObject coverCounter;

    [SerializeField]
    private Text coverCounterText;

    /// <summary>
    /// Cover steps collected by AddCoverPoints; while above zero, a pot move keeps the panel open
    /// for a cover move.
    /// </summary>
    private int coverPoints;

    /// <summary>
    /// Cat count shown during scoring; zero means it has not yet been seeded from the model this
    /// round.
    /// </summary>
    private int catPoints;

    [SerializeField]
    private CanvasGroup subInfo;

    private bool shown;

    private Guid playerId;

    /// <summary>
    /// 1 selects the left minimap, any other value the right one.
    /// </summary>
    private int cleanupFieldIndex;

    /// <summary>
    /// Sized from the CleanUp input and filled in call order by CleanUpPiece.
    /// </summary>
    private int[] cleanupPieces;

    private int cleanupIndex;

    private Deferred cleanupDef;

    /// <summary>
    /// Set by CleanUp and cleared when scoring finishes; while set, UpdateInfo keeps the pending
    /// point counters.
    /// </summary>
    private bool waitForScoring;

    /// <summary>
    /// Chooses which track AdvanceCube moves: true for pots, false for covers.
    /// </summary>
    private bool scorePot;

    /// <summary>
    /// Blocks AdvanceCube from starting a second move until the current one has reported back.
    /// </summary>
    private bool animating;

    /// <summary>
    /// Buttons shown for the current choice, in the order they pop in and later shrink out.
    /// </summary>
    private List<Button> animButtons;

    /// <summary>
    /// Running total shown in totalScore; moves and beehives add to it without a model refresh.
    /// </summary>
    private int tempTotal;

    private int potScoreValue;

    private int coverScoreValue;

    private int beeScoreValue;

    private int beeHivesAwarded;

    /// <summary>
    /// Makes the next move go backwards by a fixed step and skip spending pending points; cleared
    /// when the move ends.
    /// </summary>
    private bool retract;

    /// <summary>
    /// When set, finishing a retract also reports which track was picked.
    /// </summary>
    private bool selectTrack;

    /// <summary>
    /// Shared by every panel: counts how many are shown so the darkening overlay fades in on the
    /// first Show and out on the last Hide.
    /// </summary>
    private static int shownindex = 0;

    public Image DarkeningImage;

    private bool setanimate = false;

    private bool stopanimate = false;

    /// <summary>
    /// Rebuilds the whole panel from the model. Pending point counters are cleared only when no
    /// cleanup scoring is in progress.
    /// </summary>
    public void UpdateInfo(Player player, bool iscurrent) {
        if (!this.waitForScoring) {
            this.potCounter.SetActive(false);
            this.potPoints = 0;
            this.coverCounter.SetActive(false);
            this.coverPoints = 0;
            this.catPoints = 0;
        }
        // Exactly one of the three player-type badges is active: local players first, then AI,
        // otherwise remote.
        if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().LocalPlayers.Contains(player.Id)) {
            localPlayer.SetActive(true);
            remotePlayer.SetActive(false);
            aiPlayer.SetActive(false);
        } else if (player.IsAI) {
            localPlayer.SetActive(false);
            remotePlayer.SetActive(false);
            this.aiPlayer.SetActive(true);
        } else {
            localPlayer.SetActive(false);
            remotePlayer.SetActive(true);
            aiPlayer.SetActive(false);
        }
        // The picture loads asynchronously; the texture is replaced when the load completes.
        zfMonoBehaviourSingleton<ProfilePicsRepo>.Instance.GetProfilePic(player.ImageUrl).Done(delegate(zfTuple<string, Texture2D> tuple) {
            this.profileImage.texture = tuple.Item2;
        });
        this.currentIndicator.SetActive(iscurrent);
        this.notCurrentIndicator.SetActive(!iscurrent);
        this.catCount.text = player.Cats + string.Empty;
        // One beehive shows the single image, two the double image, any other count shows neither.
        this.BeeHive.gameObject.SetActive(player.Beehives == 1);
        this.DoubleBeeHive.gameObject.SetActive(player.Beehives == 2);
        this.potScoreValue = 0;
        this.coverScoreValue = 0;
        this.beeScoreValue = player.Beehives;
        // Scores match GetPoints: pot scorers at 3, 5 and the last space give 3+5+20 = 28; cover
        // scorers at 2, 0 and 4 give 4+0+8 = 12.
        for (int index = 0; index < 3; index++) {
            if (player.FlowerpotsScorers[index] == this.potTransforms.Length - 1) {
                this.potScoreValue += 20;
            }
            else {
                this.potScoreValue += player.FlowerpotsScorers[index];
            }
            if (player.PlantCoversScorers[index] == this.coverTransforms.Length - 1) {
                this.coverScoreValue += 20;
            }
            else {
                this.coverScoreValue += player.PlantCoversScorers[index] * 2;
            }
            // Reparenting places each marker inside the space its scorer value points to.
            this.potMarkers[index].SetParent(this.potTransforms[player.FlowerpotsScorers[index]]);
            this.coverMarkers[index].SetParent(this.coverTransforms[player.PlantCoversScorers[index]]);
            this.potButtons[index].gameObject.SetActive(false);
            this.coverButtons[index].gameObject.SetActive(false);
        }
        this.potScore.text = this.potScoreValue + string.Empty;
        this.coverScore.text = this.coverScoreValue + string.Empty;
        this.tempTotal = this.potScoreValue + this.coverScoreValue + this.beeScoreValue;
        this.totalScore.text = this.tempTotal + string.Empty;
        var data = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data;
        this.beeHivesAwarded = data.BeehiveTokensAwarded;
        // Index 1 feeds the left map and index 0 the right one, matching DiscardFlowerBed and
        // CleanUp.
        this.leftFlowerBedMap.UpdateInfos(this.GetFlowerBed(player.FlowerbedsIds[1]));
        this.rightFlowerBedMap.UpdateInfos(this.GetFlowerBed(player.FlowerbedsIds[0]));
    }

    /// <summary>
    /// Index 0 discards from the right map; any other index from the left one.
    /// </summary>
    public Promise DiscardFlowerBed(int flowerbedIndex) {
        return flowerbedIndex == 0 ? rightFlowerBedMap.DiscardFlowerbed() : leftFlowerBedMap.DiscardFlowerbed();
    }

    /// <summary>
    /// Returns null when the id is not in AllFlowerbeds.
    /// </summary>
    private Flowerbed GetFlowerBed(int index) {
        var data = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data;
        return data.AllFlowerbeds.ContainsKey(index) ? data.AllFlowerbeds[index] : null;
    }

    public void ToggleShow()
    {
        if (this.shown)
        {
            this.Hide();
        }
        else
        {
            this.Show();
        }
    }

    /// <summary>
    /// Resolves immediately when already shown, so repeated calls do not raise the shared counter
    /// twice; otherwise resolves when the "Enter" transition finishes.
    /// </summary>
    public Promise Show()
	{
        Deferred def = new Deferred();
        if (shown)
        {
            def.Resolve();
            return def.Promise();
        }
        shownindex++;
        // Only the first panel to open darkens the overlay.
        if (shownindex == 1)
        {
            Go.to(DarkeningImage, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig().colorProp("color", new Color(0f, 0f, 0f, 0.470588249f), false));
        }
        this.shown = true;
        tweener.StartTransition("Enter", () => {
            def.Resolve();
        });
        return def.Promise();
    }

	/// <summary>
	/// Mirror of Show: a no-op when hidden, otherwise decrements the shared counter and resolves
	/// after the "Exit" transition.
	/// </summary>
	public Promise Hide() {
        Deferred def = new Deferred();
        if (!shown)
        {
            def.Resolve();
            return def.Promise();
        }
        shownindex--;
        if (shownindex == 0)
        {
            Go.to(DarkeningImage, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig().colorProp("color", new Color(0f, 0f, 0f, 0f), false));
        }
        this.shown = false;
        this.tweener.StartTransition("Exit", () => {
            def.Resolve();
        });
        return def.Promise();
    }

    /// <summary>
    /// Prepares a backward move. For a local player, pot buttons appear only for scorers above 1
    /// and cover buttons for scorers above 0, each starting at zero scale and disabled. The retract
    /// flag and playerId are set for all players, so a remote retract reuses them in
    /// AdvanceRemoteCube.
    /// </summary>
    public Promise InteractionRetractScoringCube(bool isLocal, Player player, bool select) {
        Deferred def = new Deferred();
        animating = false;
        animButtons = new List<Button>();
        if (isLocal) {
            for (int index = 0; index < 3; index++) {
                potButtons[index].gameObject.SetActive(player.FlowerpotsScorers[index] > 1);
                coverButtons[index].gameObject.SetActive(player.PlantCoversScorers[index] > 0);
                if (player.FlowerpotsScorers[index] > 1) {
                    potButtons[index].enabled = false;
                    potButtons[index].transform.localScale = Vector3.zero;
                    animButtons.Add(potButtons[index]);
                }
                if (player.PlantCoversScorers[index] > 0) {
                    coverButtons[index].enabled = false;
                    coverButtons[index].transform.localScale = Vector3.zero;
                    animButtons.Add(coverButtons[index]);
                }
            }
            selectTrack = select;
            Debug.Log("Select Track: " + selectTrack);
            // Starts on the pot track; AdvanceCoverCube switches to covers when a cover button is
            // pressed.
            scorePot = true;
        }
        retract = true;
        playerId = player.Id;
        // After the panel is in, buttons grow back. With duration D the first waits D, the second
        // 0.5D, the third starts at once. Each is enabled only when its tween ends.
        this.Show().Done(() => {
            float delay = ParameterHolder.Instance.GUIMovementDuration * 0.5f;
            for (int index = 0; index < animButtons.Count; index++) {
                Button b = animButtons[index];
                Go.to(b.transform, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig().scale(1f, false).setEaseType(GoEaseType.ExpoInOut).setDelay(ParameterHolder.Instance.GUIMovementDuration * (1f - index * 0.5f)).onComplete(_ => {
                    b.enabled = true;
                }));
                // The resolve wait grows by 0.5D per button: with three buttons it is 0.5D + 1.5D
                // + 0.5D = 2.5D.
                delay += ParameterHolder.Instance.GUIMovementDuration * 0.5f;
            }
            delay += ParameterHolder.Instance.GUIMovementDuration * 0.5f;
            Run.After(delay, () => {
                if (isLocal) {
                    zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowTooltip(4);
                }
                def.Resolve();
            });
        });
        return def.Promise();
    }

    /// <summary>
    /// Prepares a forward move on one track only. Pot buttons appear for scorers below 16 and cover
    /// buttons for scorers below 8; the other track's buttons are hidden. The amount argument is
    /// not used; the step comes from potPoints or coverPoints.
    /// </summary>
    public Promise InteractionAdvanceScoringCube(bool flowerpot, int amount, Player player) {
        Debug.Log("Setup Scoring " + flowerpot + potPoints + " / " + coverPoints);
        animating = false;
        scorePot = flowerpot;
        animButtons = new List<Button>();
        Deferred def = new Deferred();
        if (flowerpot) {
            for (int index = 0; index < 3; index++) {
                potButtons[index].gameObject.SetActive(player.FlowerpotsScorers[index] < 16);
                coverButtons[index].gameObject.SetActive(false);
                if (player.FlowerpotsScorers[index] < 16) {
                    potButtons[index].enabled = false;
                    potButtons[index].transform.localScale = Vector3.zero;
                    animButtons.Add(potButtons[index]);
                }
            }
        } else {
            for (int index = 0; index < 3; index++) {
                coverButtons[index].gameObject.SetActive(player.PlantCoversScorers[index] < 8);
                potButtons[index].gameObject.SetActive(false);
                if (player.PlantCoversScorers[index] < 8) {
                    coverButtons[index].enabled = false;
                    coverButtons[index].transform.localScale = Vector3.zero;
                    animButtons.Add(coverButtons[index]);
                }
            }
        }
        playerId = player.Id;
        // Buttons grow in with the same staggered delays as the retract setup; the promise
        // resolves a fixed 2D after the panel is shown.
        Show().Done(() => {
            for (int i = 0; i < animButtons.Count; i++) {
                Button b = animButtons[i];
                Go.to(b.transform, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig().scale(1f, false).setEaseType(GoEaseType.ExpoInOut).setDelay(ParameterHolder.Instance.GUIMovementDuration * (1f - i * 0.5f)).onComplete(_ => {
                    b.enabled = true;
                }));
            }
            Run.After(ParameterHolder.Instance.GUIMovementDuration * 2f, () => {
                def.Resolve();
            });
        });
        return def.Promise();
    }

    /// <summary>
    /// Cover buttons call this so the move goes on the cover track; pot buttons presumably call
    /// AdvanceCube directly with scorePot as set up.
    /// </summary>
    public void AdvanceCoverCube(int index) {
        scorePot = false;
        this.AdvanceCube(index);
    }

    /// <summary>
    /// Moves the marker of scorer index by the pending points, or back by 2 pots / 1 cover when
    /// retracting, clamped to the track. It then animates, updates the shown scores and reports
    /// through MessageManager.
    /// </summary>
    public void AdvanceCube(int index) {
        if (animating) {
            return;
        }
        // During the tutorial only step 212 accepts a move.
        if (MainGameScreenManager.Instance.InTutorial && MainGameScreenManager.Instance.TutorialStep != 212) {
            return;
        }
        if (MainGameScreenManager.Instance.InTutorial)
        {
            zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.Hide();
        }
        Game data = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data;
        Player player = data.Players[playerId];
        // The model is read before the move, so oldParentIndex is the current space and
        // parentIndex is computed here.
        int oldParentIndex = scorePot ? player.FlowerpotsScorers[index] : player.PlantCoversScorers[index];
        int maxIndex = scorePot ? potTransforms.Length - 1 : coverTransforms.Length - 1;
        int step = scorePot ? potPoints : coverPoints;
        if (retract) {
            step = scorePot ? -2 : -1;
        }
        int catThreshold = scorePot ? 7 : 4;
        // Example: pot marker at 5 with 3 pending points moves to 8. Retracting from 1 would give
        // -1, which the clamp turns into 0.
        int parentIndex = Mathf.Clamp(oldParentIndex + step, 0, maxIndex);
        Debug.Log("Move Cube " + index + " ScorePot: " + scorePot + " from " + oldParentIndex + " to " + parentIndex);
        Transform marker = scorePot ? potMarkers[index] : coverMarkers[index];
        Transform target = scorePot ? potTransforms[parentIndex] : coverTransforms[parentIndex];
        Image markerImg = marker.GetComponent<Image>();
        // The layout is switched off so reparenting the marker does not reflow its old space while
        // the copy is still flying from there.
        HorizontalLayoutGroup layout = marker.parent.GetComponent<HorizontalLayoutGroup>();
        layout.enabled = false;
        // A pooled copy stands in at the old position while the real marker is already moved and
        // hidden at its new space.
        GameObject flyingMarker = TrashMan.spawn(marker.gameObject, new Vector3(), new Quaternion());
        flyingMarker.transform.SetParent(marker.parent);
        flyingMarker.transform.localPosition = marker.localPosition;
        flyingMarker.transform.localScale = marker.localScale;
        marker.SetParent(target);
        // Keeps markers in scorer order inside a space without exceeding its child count.
        marker.SetSiblingIndex(Mathf.Min(index, target.childCount - 1));
        markerImg.enabled = false;
        animating = true;
        // All pick buttons are disabled at once and shrink away in order, 0.5D apart.
        for (int i = 0; i < animButtons.Count; i++) {
            Button button = animButtons[i];
            button.enabled = false;
            Go.to(button.transform, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig().scale(0f, false).setEaseType(GoEaseType.ExpoInOut).setDelay(ParameterHolder.Instance.GUIMovementDuration * (i * 0.5f)));
        }
        Run.After(0.1f, () => {
            // A forward move spends the pending points; a retract leaves them.
            if (!retract) {
                if (scorePot) {
                    UsePotPoints();
                } else {
                    UseCoverPoints();
                }
            }
            if (scorePot) {
                MonoBehaviourSingleton<SoundManager>.Instance.Play("MarkerOrange");
            } else {
                MonoBehaviourSingleton<SoundManager>.Instance.Play("MarkerBlue");
            }
            // The copy flies to the marker's new world position, then the real marker reappears
            // and the copy returns to the pool.
            Go.to(flyingMarker.transform, ParameterHolder.Instance.GUIMovementDuration, new GoTweenConfig().position(marker.position, false).setEaseType(GoEaseType.ExpoInOut).onComplete(_ => {
                markerImg.enabled = true;
                TrashMan.despawn(flyingMarker);
                layout.enabled = true;
                // A cat is awarded only when the move crosses the threshold upward: 7 on pots, 4
                // on covers.
                if (oldParentIndex < catThreshold && parentIndex >= catThreshold) {
                    AddCat();
                }
                // Change is counted in track steps. Reaching the last space adds 4 (pots) or 2
                // (covers, doubled later), and leaving it subtracts the same. If the last pot
                // index is 16, 13→16 gives 3+4 = 7, matching 13→20 points.
                int change = parentIndex - oldParentIndex;
                if (retract) {
                    if (oldParentIndex == maxIndex) {
                        change = scorePot ? change - 4 : change - 2;
                    }
                } else if (parentIndex == maxIndex) {
                    change = scorePot ? change + 4 : change + 2;
                }
                int[] points = GetPoints(player);
                // Runs after the scoring display settles: refreshes the total, reports the chosen
                // track on a selecting retract, reports the moved index and unlocks the next move.
                Action afteranim = () => {
                    totalScore.text = tempTotal + string.Empty;
                    Debug.Log("Retract " + retract + "   " + selectTrack);
                    if (retract && selectTrack) {
                        MessageManager.Instance.RequestCompleteBoolean(this.playerId, scorePot);
                        selectTrack = false;
                    }
                    if (!retract && data.Placed) {
                        zfMonoBehaviourSingleton<EndTurnButton>.Instance.Activate();
                    }
                    retract = false;
                    MessageManager.Instance.RequestCompleteInteger(this.playerId, index);
                    animating = false;
                };
                if (scorePot) {
                    // points comes from the model before the move, so change is added on top of it.
                    tempTotal = points[0] + points[1] + points[2] + change;
                    potScore.text = points[0] + change + string.Empty;
                    // With no cover points pending, scoring ends: after 2D the panel hides and the
                    // HUD refreshes before afteranim reports. Otherwise the panel stays open for
                    // the cover move.
                    if (coverPoints <= 0) {
                        Run.After(ParameterHolder.Instance.GUIMovementDuration * 2f, () => {
                            MainGameScreenManager.Instance.ScoringDone();
                            waitForScoring = false;
                            Hide().Done(() => {
                                if (!retract && data.Placed) {
                                    zfMonoBehaviourSingleton<EndTurnButton>.Instance.Activate();
                                }
                                MainGameScreenManager.Instance.UpdateHUDInfos(false);
                                afteranim();
                            });
                        });
                    }
                    else {
                        afteranim();
                    }
                } else {
                    // Cover spaces score twice their step, so a 1-step cover move adds 2 to the
                    // total.
                    change *= 2;
                    tempTotal += change;
                    coverScore.text = points[1] + change + string.Empty;
                    Run.After(ParameterHolder.Instance.GUIMovementDuration * 2f, () => {
                        MainGameScreenManager.Instance.ScoringDone();
                        waitForScoring = false;
                        Hide().Done(() => {
                            if (!retract && data.Placed) {
                                zfMonoBehaviourSingleton<EndTurnButton>.Instance.Activate();
                            }
                            MainGameScreenManager.Instance.UpdateHUDInfos(false);
                            afteranim();
                        });
                    });
                }
            }));
        });
    }

    /// <summary>
    /// Hides all pick buttons because a remote player's choice arrives by message; only records
    /// playerId and shows the panel.
    /// </summary>
    public Promise SetupRemoteScoring(Player player) {
        Debug.Log("<<<<<<< Remote Scoring!");
        Deferred deferred = new Deferred();
        for (int i = 0; i < 3; i++) {
            this.potButtons[i].gameObject.SetActive(false);
            this.coverButtons[i].gameObject.SetActive(false);
        }
        this.playerId = player.Id;
        this.Show().Done(delegate {
            deferred.Resolve();
        });
        return deferred.Promise();
    }

    /// <summary>
    /// Replays a move the model already contains: the scorer's current value is the destination and
    /// the origin is that value minus amount. The steps mirror AdvanceCube, with a tween twice as
    /// long and no MessageManager reports.
    /// </summary>
    public Promise AdvanceRemoteCube(int index, int amount, bool flowerPot) {
        Debug.Log("<<<<<<< Advance Remote Cube " + index + " by " + amount);
        Promises.Deferred deferred = new Deferred();
        Game data = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data;
        Player player = data.Players[this.playerId];
        int parentIndex = flowerPot ? player.FlowerpotsScorers[index] : player.PlantCoversScorers[index];
        // Example: scorer now at 9 with amount 3 flew from 6.
        int oldParentIndex = parentIndex - amount;
        int maxIndex = flowerPot ? (this.potTransforms.Length - 1) : (this.coverTransforms.Length - 1);
        int catThreshold = flowerPot ? 7 : 4;
        Debug.Log(string.Concat(new object[]
        {
            "Move Cube ",
            index,
            " ScorePot: ",
            flowerPot.ToString(),
            " from ",
            oldParentIndex,
            " to ",
            parentIndex
        }));
        Transform marker = flowerPot ? this.potMarkers[index] : this.coverMarkers[index];
        Transform target = flowerPot ? this.potTransforms[parentIndex] : this.coverTransforms[parentIndex];
        Image markerImg = marker.GetComponent<Image>();
        HorizontalLayoutGroup layout = marker.parent.GetComponent<HorizontalLayoutGroup>();
        layout.enabled = false;
        GameObject flyingMarker = TrashMan.spawn(marker.gameObject, default(Vector3), default(Quaternion));
        flyingMarker.transform.SetParent(marker.parent);
        flyingMarker.transform.localPosition = marker.localPosition;
        flyingMarker.transform.localScale = marker.localScale;
        marker.SetParent(target);
        marker.SetSiblingIndex(Mathf.Min(index, target.childCount - 1));
        markerImg.enabled = false;
        this.animating = true;
        Run.After(0.1f, delegate
        {
            if (!this.retract)
            {
                if (flowerPot)
                {
                    this.UsePotPoints();
                }
                else
                {
                    this.UseCoverPoints();
                }
            }
            if (flowerPot)
            {
                MonoBehaviourSingleton<SoundManager>.Instance.Play("MarkerOrange");
            }
            else
            {
                MonoBehaviourSingleton<SoundManager>.Instance.Play("MarkerBlue");
            }
            Go.to(flyingMarker.transform, ParameterHolder.Instance.GUIMovementDuration * 2f, new GoTweenConfig().position(marker.position, false).setEaseType(GoEaseType.ExpoInOut).onComplete(delegate(AbstractGoTween a)
            {
                markerImg.enabled = true;
                TrashMan.despawn(flyingMarker);
                layout.enabled = true;
                if (oldParentIndex < catThreshold && parentIndex >= catThreshold)
                {
                    this.AddCat();
                }
                // Starts from the given amount rather than the index difference. The same
                // last-space bonus or penalty applies.
                int change = amount;
                if (this.retract)
                {
                    if (oldParentIndex == maxIndex)
                    {
                        change = (flowerPot ? (change - 4) : (change - 2));
                    }
                }
                else if (parentIndex == maxIndex)
                {
                    change = (flowerPot ? (change + 4) : (change + 2));
                }
                if (flowerPot)
                {
                    this.tempTotal += change;
                    // The shown pot score builds on the value saved by the last UpdateInfo, not on
                    // a fresh model read.
                    this.potScore.text = this.potScoreValue + change + string.Empty;
                    // As in AdvanceCube, the panel closes after a pot move only when no cover
                    // points are pending. In the other case the promise resolves at once.
                    if (this.coverPoints <= 0)
                    {
                        MainGameScreenManager.Instance.UpdateHUDInfos(true);
                        Run.After(ParameterHolder.Instance.GUIMovementDuration * 2f, delegate
                        {
                            MainGameScreenManager.Instance.ScoringDone();
                            this.waitForScoring = false;
                            this.Hide().Done(delegate
                            {
                                deferred.Resolve();
                            });
                        });
                    }
                    else
                    {
                        deferred.Resolve();
                    }
                }
                else
                {
                    change *= 2;
                    this.tempTotal += change;
                    this.coverScore.text = this.coverScoreValue + change + string.Empty;
                    MainGameScreenManager.Instance.UpdateHUDInfos(true);
                    Run.After(ParameterHolder.Instance.GUIMovementDuration * 2f, delegate
                    {
                        MainGameScreenManager.Instance.ScoringDone();
                        this.waitForScoring = false;
                        this.Hide().Done(delegate
                        {
                            deferred.Resolve();
                        });
                    });
                }
                this.totalScore.text = this.tempTotal + string.Empty;
                // Cleared here because the model already reflects the move and the next remote
                // move starts fresh.
                this.retract = false;
            }));
        });
        return deferred.Promise();
    }

    /// <summary>
    /// Returns {pot score, cover score, beehive count} using the same rules as UpdateInfo: last
    /// space 20, pots one point per step, covers two.
    /// </summary>
    private int[] GetPoints(Player player) {
        int pots = 0;
        int covers = 0;
        int playerBeehives = player.Beehives;
        for (int index = 0; index < 3; index++) {
            if (player.FlowerpotsScorers[index] == potTransforms.Length - 1) {
                pots += 20;
            } else {
                pots += player.FlowerpotsScorers[index];
            }
            if (player.PlantCoversScorers[index] == coverTransforms.Length - 1) {
                covers += 20;
            } else {
                covers += player.PlantCoversScorers[index] * 2;
            }
        }
        return new []{pots, covers, playerBeehives};
    }

    /// <summary>
    /// On first use this round the counter is seeded from the model's cat count, then each call
    /// adds one. A tooltip appears only for a local, non-AI player.
    /// </summary>
    private void AddCat() {
        var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
        var data = gameData.Data;
        var player = data.Players[playerId];
        if (catPoints == 0) {
            catPoints = player.Cats;
        }
        catPoints++;
        catCount.text = catPoints + string.Empty;
        zfMonoBehaviourSingleton<TokenManager>.Instance.catCounterText.text = catPoints + string.Empty;
        if (gameData.LocalPlayers.Contains(playerId) && !gameData.AiPlayers.Contains(playerId)) {
            zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowTooltip(0);
        }
        // A punch tween on the counter's parent gives a short bump without leaving it scaled.
        GoTweenConfig c = new GoTweenConfig().scale(0f, false).setEaseType(GoEaseType.Punch);
        Go.to(catCount.transform.parent, ParameterHolder.Instance.GUIMovementDuration * 0.5f, c);
    }

    /// <summary>
    /// An amount of 1 pops the single hive, any other amount the double one. The total rises by
    /// amount even if a hive image was already shown.
    /// </summary>
    public void AddBeehive(int amount) { 
        var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
        Image beeHive = amount == 1 ? BeeHive : DoubleBeeHive;
        beeHive.gameObject.SetActive(true);
        beeHive.transform.localScale = Vector3.zero;
        tempTotal += amount;
        totalScore.text = tempTotal + string.Empty;
        if (gameData.LocalPlayers.Contains(playerId) && !gameData.AiPlayers.Contains(playerId)) {
            zfMonoBehaviourSingleton<TutorialScreenManager>.Instance.ShowTooltip(2);
        }
        GoTweenConfig c = new GoTweenConfig().scale(1f, false);
        Go.to(beeHive.transform, ParameterHolder.Instance.GUIMovementDuration * 0.5f, c);
    }

    public RectTransform GetBeehive() {
        return this.BeeHive.rectTransform;
    }

    /// <summary>
    /// The counter appears with the first point; each point bumps it with a punch tween.
    /// </summary>
    public void AddPotPoints() {
        if (this.potPoints == 0) {
            this.potCounter.SetActive(true);
        }
        this.potPoints++;
        this.potCounterText.text = this.potPoints + string.Empty;
        GoTweenConfig c = new GoTweenConfig().scale(0f, false).setEaseType(GoEaseType.Punch);
        Go.to(this.potCounter.transform, ParameterHolder.Instance.GUIMovementDuration * 0.5f, c);
    }

    /// <summary>
    /// Zeroes the pending pot steps after AdvanceCube or AdvanceRemoteCube spends them; the counter
    /// stays active.
    /// </summary>
    public void UsePotPoints() {
        this.potPoints = 0;
        this.potCounterText.text = this.potPoints + string.Empty;
        GoTweenConfig c = new GoTweenConfig().scale(0f, false).setEaseType(GoEaseType.Punch);
        Go.to(this.potCounter.transform, ParameterHolder.Instance.GUIMovementDuration * 0.5f, c);
    }

    public void AddCoverPoints() {
        if (this.coverPoints == 0) {
            this.coverCounter.SetActive(true);
        }
        this.coverPoints++;
        this.coverCounterText.text = this.coverPoints + string.Empty;
        GoTweenConfig c = new GoTweenConfig().scale(2f, false).setEaseType(GoEaseType.Punch);
        Go.to(this.coverCounter.transform, ParameterHolder.Instance.GUIMovementDuration * 0.5f, c);
    }

    public void UseCoverPoints() {
        Debug.Log("Use Cover Points");
        this.coverPoints = 0;
        this.coverCounterText.text = this.coverPoints + string.Empty;
        GoTweenConfig c = new GoTweenConfig().scale(2f, false).setEaseType(GoEaseType.Punch);
        Go.to(this.coverCounter.transform, ParameterHolder.Instance.GUIMovementDuration * 0.5f, c);
    }

    /// <summary>
    /// Clears both counters without animation or hiding them.
    /// </summary>
    public void ResetPoints() {
        this.coverPoints = 0;
        this.coverCounterText.text = this.coverPoints + string.Empty;
        this.potPoints = 0;
        this.potCounterText.text = this.potPoints + string.Empty;
    }

    /// <summary>
    /// Starts collecting cleaned-up pieces for one field. The promise resolves at once for an empty
    /// list, otherwise after CleanUpPiece has been called pieceIds.Length times. Setting
    /// waitForScoring keeps pending counters across UpdateInfo until scoring ends.
    /// </summary>
    public Promise CleanUp(int[] pieceIds, int fieldIndex) {
        this.cleanupDef = new Deferred();
        this.cleanupFieldIndex = fieldIndex;
        // Only the length of pieceIds is used; the stored values come from CleanUpPiece.
        this.cleanupPieces = new int[pieceIds.Length];
        this.cleanupIndex = 0;
        this.waitForScoring = true;
        if (this.cleanupFieldIndex == 1) {
            this.leftFlowerBedMap.ClearTokens();
        } else {
            this.rightFlowerBedMap.ClearTokens();
        }
        if (pieceIds.Length == 0) {
            this.cleanupDef.Resolve();
        }
        return this.cleanupDef.Promise();
    }

    /// <summary>
    /// Records one piece in call order and hands it to the garden path. Calls beyond the CleanUp
    /// count run past the end of the array.
    /// </summary>
    public void CleanUpPiece(int pieceIndex) {
        this.cleanupPieces[this.cleanupIndex] = pieceIndex;
        this.cleanupIndex++;
        zfMonoBehaviourSingleton<GardenPathManager>.Instance.AddPiece(pieceIndex);
        if (this.cleanupIndex >= this.cleanupPieces.Length) {
            this.cleanupDef.Resolve();
        }
    }

    /// <summary>
    /// Returns the collected array; slots not yet filled hold 0.
    /// </summary>
    public int[] GetCleanUp() {
        return this.cleanupPieces;
    }

    /// <summary>
    /// Input is blocked at once, before the fade starts.
    /// </summary>
    public void HideSubInfo() {
        this.subInfo.interactable = false;
        GoTweenConfig c = new GoTweenConfig().floatProp("alpha", 0f, false).setEaseType(GoEaseType.Linear);

        Go.to(this.subInfo, ParameterHolder.Instance.GUIMovementDuration, c);
        
    }

    /// <summary>
    /// Input returns only after the fade to full alpha completes.
    /// </summary>
    public void ShowSubInfo() {
        GoTweenConfig b = new GoTweenConfig().floatProp("alpha", 1f, false).setEaseType(GoEaseType.Linear).onComplete(delegate(AbstractGoTween a) {
            this.subInfo.interactable = true;
        });
        Go.to(this.subInfo, ParameterHolder.Instance.GUIMovementDuration, b);
    }

    /// <summary>
    /// Drives the AI badge's Animator through its "Animating" bool; StopAIAnimation clears it.
    /// </summary>
    public void StartAIAnimation() {
        aiAnimator.SetBool("Animating", true);
    }

    public void StopAIAnimation() {
        aiAnimator.SetBool("Animating", false);
    }
}
