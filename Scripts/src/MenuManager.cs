/*
 * Binds the generic menu screen base to this game's Game, Player and Statistics types, overriding
 * its setup, game-data and analytics hooks with empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using garvoVo.Logic.CXG.Model;

public class MenuManager : MenuScreenManagerBase<Game, Player, Statistics> {

	public GameObject AdditionalBackgrounds;

	protected override void AdditionalSetup ()
	{
	}

	protected override garvoVo.BaseLogic.BaseModel.IAdditionalGameData CreateAdditionalGameData (bool stripped)
	{
		// Returns null whether or not stripped is set.
		return null;
	}

	protected override void LocalOrCustomGameStartedAnalytics (garvoVo.BaseLogic.BaseModel.IAdditionalGameData addData, garvoVo.BaseLogic.BaseModel.GameType gameType) {}
}
