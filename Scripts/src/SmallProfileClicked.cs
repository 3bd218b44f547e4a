/*
 * Opens the small profile for the player at playerIndex in the current game's PlayerGuidsSorted.
 * It tells SmallProfileManager whether that player is AI, whether the game is local and whether
 * the player's id matches AccountInformationHolder's id, then plays the EnterSmallProfile
 * transition.
 */
using System;
using UnityEngine;

public class SmallProfileClicked : MonoBehaviour
{
	[SerializeField]
	int playerIndex;

	public void OnClicked()
	{
    var data = zfMonoBehaviourSingleton<GameHolderBase<garvoVo.Logic.CXG.Model.Game, garvoVo.Logic.CXG.Model.Player, garvoVo.Logic.CXG.Model.Statistics>>._.GetCurrentGameData();
    var player = data.Data.Players[data.Data.PlayerGuidsSorted[playerIndex]];
    zfMonoBehaviourSingleton<SmallProfileManager>._.Init(data.AiPlayers.Contains(player.Id),data.IsLocal,player.Id,player.Name,player.ImageUrl,player.Id == zfMonoBehaviourSingleton<AccountInformationHolder>._.Id,true,false);
					zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("EnterSmallProfile");
	}
}
