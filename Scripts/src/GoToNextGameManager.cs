using System;
using UnityEngine;
using UnityEngine.UI;
using garvoVo.Logic.CXG.Model;

/// <summary>
/// The button that leads to the next running game waiting for a move of this device: it shows
/// while such a game exists besides the open one, with the number of waiting games.
/// </summary>
public class GoToNextGameManager : zfMonoBehaviourSingleton<GoToNextGameManager>
{
    public GameObject Button;
    public Text Count;

    public Guid NextGameId { get; private set; }

    public void UpdateData()
    {
        var holder = GameHolderBase<Game, Player, Statistics>.Instance;
        int waiting = 0;
        NextGameId = Guid.Empty;
        foreach (var pair in holder.Games)
        {
            var game = pair.Value.Data;
            if (pair.Key == holder.CurrentGameGuid || game == null || game.MetaGameInfos.GameEnded)
                continue;
            if (pair.Value.LocalPlayers.Contains(game.CurrentPlayer))
            {
                if (waiting == 0)
                    NextGameId = pair.Key;
                waiting++;
            }
        }
        Count.text = waiting.ToString();
        Button.SetActive(waiting > 0);
    }

    public void GoClicked()
    {
        MessageManager.Instance.RequestChangeGame(NextGameId);
    }
}
