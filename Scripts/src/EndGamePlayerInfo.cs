/*
 * Fills one end-of-game row for a player: the avatar loads asynchronously, and the row also shows
 * the name, the rating change, a rank badge, the category points with their total, and a button
 * that opens the player's small profile. Rating fields come from the current game's Elo match
 * results. When there are no results, those fields stay blank and the arrow is hidden. GetPoints
 * computes the displayed numbers.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.CXG.Model;
using garvoVo.BaseLogic.Mechanics.ELO_Rating;

public class EndGamePlayerInfo : MonoBehaviour {

    [SerializeField]
    private RawImage Avatar;
    [SerializeField]
    private Image[] RankImages;
    [SerializeField]
    private Text Name;
    [SerializeField]
    private Text OldElo;
    [SerializeField]
    private Text EloArrow;
    [SerializeField]
    private Text NewElo;
    [SerializeField]
    private Text Pots;
    [SerializeField]
    private Text Cloche;
    [SerializeField]
    private Text BeeHive;
    [SerializeField]
    private Text Score;

    [SerializeField]
    private Button ProfileButton;

    public void Setup(Player player){
        ProfilePicsRepo.Instance.GetProfilePic(player.ImageUrl)
        .Done(
            (tuple) => Avatar.texture = tuple.Item2);
        Name.text = player.Name;
        int rankImageIndex = -1;
        // The null-conditional on NetworkGameInfos sends games without network info to the else
        // branch below.
        var ratingResults = GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data.NetworkGameInfos?.EloMatchResults;
        if(ratingResults != null) {
            var result = ratingResults.FirstOrDefault((res) => res.AccountId == player.Id);
            OldElo.text = result.CurrentPlayerRank.PublicRating.ToString();
            NewElo.text = result.NewPlayerRank.PublicRating.ToString();

            // The badge index is the rank name's text from the fifth character on, so that text
            // must parse as an integer; when there are no results the index stays -1 and no badge
            // is enabled.
            rankImageIndex = Convert.ToInt32(result.NewPlayerRank.RankName.Substring(4));
            EloArrow.enabled = true;
        }
        else {
            OldElo.text = string.Empty;
            NewElo.text = string.Empty;
            EloArrow.enabled = false;
        }

        for (int i = 0; i < RankImages.Length; i++) {
            RankImages[i].enabled = i == rankImageIndex;
        }

        int[] scores = GetPoints(player);

        Pots.text = scores[0].ToString();
        Cloche.text = scores[1].ToString();
        BeeHive.text = scores[2].ToString();
        Score.text = scores[3].ToString();

        // Clearing first keeps repeated Setup calls on this row from stacking click handlers. The
        // profile shown is picked by the player's position in PlayerGuidsSorted.
        ProfileButton.onClick.RemoveAllListeners();
        ProfileButton.onClick.AddListener(() => MainGameScreenManager.Instance.ShowSmallProfile(GameHolderBase<Game, Player, Statistics>.Instance.GetCurrentGameData().Data.PlayerGuidsSorted.IndexOf(player.Id)));
    }

    /// <summary>
    /// Returns pots, cloches, hives and total. Each of the three flowerpot entries scores its own
    /// value, except that 16 scores 20. Each cover entry scores double, except that 8 scores 20.
    /// Example: pots 16,5,0 give 25, and covers 8,3,0 give 26; with 4 beehives the total is 55. A
    /// dropped-out player's total is -1, though the three parts are still shown.
    /// </summary>
    private int[] GetPoints(Player player) {
        int pots = 0;
        int cloches = 0;
        int hives = player.Beehives;

        for (int i = 0; i < 3; i++) {
            //Pots
            if (player.FlowerpotsScorers[i] == 16)
                pots += 20;
            else
                pots += player.FlowerpotsScorers[i];

            //Cloche
            if (player.PlantCoversScorers[i] == 8)
                cloches += 20;
            else
                cloches += (player.PlantCoversScorers[i] * 2);
        }

        int totalScore = pots + cloches + hives;

        //Drop Out
        if (player.DroppedOut == true)
            totalScore = -1;

        return new int[] { pots, cloches, hives, totalScore };
    }
}
