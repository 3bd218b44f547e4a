/*
 * Fills a player row with a profile picture and a name. Given a live player and game, it also
 * shows the score and the minimaps of the player's two flowerbed slots; given only a name and
 * image key, it blanks the score and hides both minimaps. A name containing '(' is trimmed and
 * looked up in AINames, and a match swaps the picture key for an AI one.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RunningGamePlayer: MonoBehaviour
{
	[SerializeField]
	private RawImage profileImage;
	
	[SerializeField]
	private Text playerName;
	
	[SerializeField]
	private Text score;
	
	[SerializeField] 
	private FlowerbedMinimap[] maps;
	
	public void SetData(garvoVo.Logic.CXG.Model.Player player, garvoVo.Logic.CXG.Model.Game game)
	{
		if (player.Name.Contains("("))
		{
			// Example: a trimmed name at index 2 of AINames gives the key "AI_2". This overload
			// writes that key into player.ImageUrl itself.
			var name = ParameterHolder.TrimAIName(player.Name);
			if (zfMonoBehaviourSingleton<ParameterHolder>._.AINames.Contains(name))
			{
				int aiIndex = Array.IndexOf(zfMonoBehaviourSingleton<ParameterHolder>._.AINames,name);
				player.ImageUrl = "AI_"+aiIndex;
			}
		}
		
		// The picture loads asynchronously, so the texture is set only when the promise completes,
		// which can be after the name and score below.
		zfMonoBehaviourSingleton<ProfilePicsRepo>.Instance.GetProfilePic(player.ImageUrl).Done(
			tuple =>
			{
				profileImage.texture = tuple.Item2;
			});
		playerName.text = player.Name;
		score.text = player.ScorePlayer().ToString();

     for(var i=0; i< 2; i++)
     {
          // -1 marks an empty flowerbed slot, and its minimap is left untouched.
          if (player.FlowerbedsIds[i] == -1) continue;
          maps[i].UpdateInfos(game.AllFlowerbeds[player.FlowerbedsIds[i]]);
     }
	}
	
	public void SetData(string playername, string imageurl)
	{
		if (playername.Contains("("))
		{
			var name = ParameterHolder.TrimAIName(playername);
			if (zfMonoBehaviourSingleton<ParameterHolder>._.AINames.Contains(name))
			{
				int aiIndex = Array.IndexOf(zfMonoBehaviourSingleton<ParameterHolder>._.AINames,name);
				imageurl = "AI_"+aiIndex;
			}
		}
		
		 zfMonoBehaviourSingleton<ProfilePicsRepo>.Instance.GetProfilePic(imageurl).Done(
			tuple =>
			{
				profileImage.texture = tuple.Item2;
			});
		playerName.text = playername;
		score.text = string.Empty;
        for (var i = 0; i < 2; i++)
		{
			maps[i].gameObject.SetActive(false);
		}
	}
	
}
