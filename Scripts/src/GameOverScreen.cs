/*
 * Shows the end-of-game panel. GameOver ranks players by a weighted total and plays a win or loss
 * sound depending on whether the top player is local. It then sets up one EndGamePlayerInfo row
 * per player and plays the Enter transition. Start wires the rate and quit buttons and plays Exit,
 * so the panel begins in its exit state. QuitClicked returns to the main menu, archives online and
 * local games, and drops the replay when its toggle is left off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.CXG.Model;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using Assets._GarvoVoLibs.Net;
using garvoVo.BaseLogic.BaseModel;

public class GameOverScreen : zfMonoBehaviourSingleton<GameOverScreen> {

    [SerializeField]
    private EndGamePlayerInfo[] PlayerInfo;

    private RectTransform Rect;
    private zfUGUITweener Tween;

    [SerializeField]
    private Toggle ReplayToggle;
    [SerializeField]
    private Button RateButton;
    [SerializeField]
    private Button QuitButton;


    private void Start() {
        Tween = GetComponent<zfUGUITweener>();
        Rect = GetComponent<RectTransform>();
        Tween.StartTransition("Exit", null);

        RateButton.onClick.AddListener(RateUsClicked);
        QuitButton.onClick.AddListener(QuitClicked);
    }

    public void GameOver() {
        // ShowRate becomes 3 once RateUsClicked has run; the default of 1 keeps the button
        // visible.
        RateButton.gameObject.SetActive(PlayerPrefs.GetInt("ShowRate", 1) != 3);

        var gameData = GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData();
        ReplayToggle.gameObject.SetActive(gameData.Data.MetaGameInfos.GameType == GameType.Online || gameData.Data.MetaGameInfos.GameType == GameType.Local);

        // Height grows by 90 per player plus 75; four players give 660 by 435.
        Rect.sizeDelta = new Vector2(660, gameData.Data.Players.Count * 90 + 75);

        var players = SortByScore(gameData.Data.Players);

        if (gameData.LocalPlayers.Contains(players[0].Id))
            SoundManager.Instance.Play("Won");
        else
            SoundManager.Instance.Play("Lost");

        for (int i = 0; i < PlayerInfo.Length; i++) {
            PlayerInfo[i].gameObject.SetActive(i < players.Count);
            if (i < players.Count)
                PlayerInfo[i].Setup(players[i]);
        }

        Tween.StartTransition("Enter", null);
    }

    /// <summary>
    /// Selection sort: each pass takes the remaining player with the highest total and removes that
    /// player. Starting at -10 still lets dropped-out players (-1) be placed. The strict comparison
    /// keeps dictionary order among equal totals.
    /// </summary>
    private List<Player> SortByScore(Dictionary<System.Guid, Player> players) {
        List<Player> remaining = new List<Player>();

        foreach (var pair in players)
            remaining.Add(pair.Value);

        List<Player> sorted = new List<Player>();

        while (sorted.Count < players.Count) {

            float highScore = -10;
            int index = -1;

            for (int i = 0; i < remaining.Count; i++) {
                float[] points = GetPoints(remaining[i]);

                if (points[3] > highScore) { 
                    highScore = points[3];
                    index = i;
                }
            }

            sorted.Add(remaining[index]);
            remaining.RemoveAt(index);
        }

        return sorted;
    }

    private float[] GetPoints(Player player) {
        if(player.DroppedOut == true) {
            return new float[] { 0, 0, 0, -1 };
        }

        int cloches = 0;
        int pots = 0;
        int hives = player.Beehives;

        for (int i = 0; i < 3; i++) {
            //Pots
            if (player.FlowerpotsScorers[i] == 16)
                pots += 20;
            else
                pots += player.FlowerpotsScorers[i];

            //Cloches
            if (player.PlantCoversScorers[i] == 8)
                cloches += 20;
            else
                cloches += (player.PlantCoversScorers[i] * 2);
        }

        // Beehives are weighted 1.1 only for this ordering, so of two players with equal displayed
        // totals, the one with more beehives ranks first. The returned hives entry stays unscaled.
        float scaledHive = (hives * 1.1f);
        float totalScore = pots + cloches + scaledHive;

        return new float[] { pots, cloches, hives, totalScore };
    }

    public void RateUsClicked() {
        UniRate.Instance.RateIfNetworkAvailable();
        PlayerPrefs.SetInt("ShowRate", 3);
        RateButton.gameObject.SetActive(false);
    }

    public void QuitClicked() {
        // Game data is read before leaving for the main menu, and its Id is used below for
        // archiving and for removing the replay.
        var data = GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData();

        MainGameScreenManager.Instance.ToMainMenuClicked();

        if (data.Data.MetaGameInfos.GameType == GameType.Online || data.Data.MetaGameInfos.GameType == GameType.Local) {
            MessageManager.GameHub.ArchiveGame(new GuidSignal(data.Data.Id));
            GameHolderBase<Game, Player, Statistics>.Instance.Games.Remove(data.Data.Id);
        }

        // The replay is removed from the account only when the toggle is shown (online or local
        // game) and switched off.
        if (ReplayToggle.gameObject.activeSelf == true) {
            if (ReplayToggle.isOn == false) {
                Net.Social.RemoveReplayFromAccount(new RemoveReplayFromAccountSignal("cxg", data.Data.Id));
            }
        }

        Tween.StartTransition("Exit", null);
    }
}
