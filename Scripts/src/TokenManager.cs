/*
 * Shows the cat and pot tokens and the current player's cat count, and runs the extra cat and
 * extra pot phases. Starting a phase disables dragging of the other token and the end turn button,
 * then starts a coroutine that pulses its own token until UpdateTokens clears the phase flags.
 * UpdateTokens re-enables both tokens and, when a phase ends with a piece placed, activates the
 * end turn button.
 */
using System.Collections;
using garvoVo.Logic.CXG.Model;
using UnityEngine;
using UnityEngine.UI;


public class TokenManager : zfMonoBehaviourSingleton<TokenManager>
{
	public RectTransform potToken;
	public Text catCounterText;
	public RectTransform catToken;
	
	private bool isCatPhase;
	public bool IsPotPhase { get; private set; }

	

	public void UpdateTokens(Game game)
	{
		potToken.GetComponent<TokenDragHandler>().enabled = true;
		catToken.GetComponent<TokenDragHandler>().enabled = true;
		
		if(isCatPhase || IsPotPhase)
		{
			if (game.Placed)
			{ 
				EndTurnButton.instance.Activate();
			} 

			isCatPhase = false;
			IsPotPhase = false;
		}
		
		catCounterText.text = game.Players[game.CurrentPlayer].Cats + "";
	}
	
	public void ExtraCatPhase()
	{
		GameData<Game, Player, Statistics> gameData = GameHolder.Instance.GetCurrentGameData();

		// The tooltip shows only when the current player is local and not AI.
		if (gameData.LocalPlayers.Contains(gameData.Data.CurrentPlayer) && !gameData.AiPlayers.Contains(gameData.Data.CurrentPlayer))
		{
			TutorialScreenManager.Instance.ShowTooltip(1);
		}
		
		potToken.GetComponent<TokenDragHandler>().enabled = false;
		EndTurnButton.instance.Deactivate();
		StartCoroutine(AnimateCatToken());
	}

	public void ExtraPotPhase()
	{
		GameData<Game, Player, Statistics> gameData = GameHolder.Instance.GetCurrentGameData();

		if (gameData.LocalPlayers.Contains(gameData.Data.CurrentPlayer) && !gameData.AiPlayers.Contains(gameData.Data.CurrentPlayer))
		{
			TutorialScreenManager.Instance.ShowTooltip(3);
		}
		
		
		catToken.GetComponent<TokenDragHandler>().enabled = false;
		EndTurnButton.instance.Deactivate();
		StartCoroutine(AnimatePotToken());
	}

	IEnumerator AnimateCatToken()
	{
		isCatPhase = true;
		float timer = 0;
		// The Animator stays off while the loop writes the scale, and it is turned back on once
		// the token has settled.
		catToken.GetComponent<Animator>().enabled = false;
		while (isCatPhase)
		{
			// timer runs at twice real time and wraps at 2, so one pulse lasts a second: scale 1
			// to 1.2 in the first half second and back in the second half.
			timer += Time.deltaTime * 2;
			if (timer >= 2)
			{
				timer = 0;
			}
			
			if (timer < 1)
			{
				catToken.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 1.2f, timer);
			}
			else
			{
				catToken.localScale = Vector3.Lerp(Vector3.one * 1.2f, Vector3.one, timer - 1f);
			}
			
			yield return 0;
		}
		
		// Once the phase flag is cleared, the scale eases back to 1 within about an eighth of a
		// second.
		Vector3 scale = catToken.localScale;
		timer = 0;
		while (timer < 1f)
		{
			timer += Time.deltaTime * 8;
			catToken.localScale = Vector3.Lerp(scale, Vector3.one, timer);
			yield return 0;
		}

		catToken.GetComponent<Animator>().enabled = true;

	}
	
	IEnumerator AnimatePotToken()
	{
		// The pulse is the same as for the cat token; IsPotPhase can also be read from outside.
		IsPotPhase = true;
		float timer = 0;
		potToken.GetComponent<Animator>().enabled = false;
		while (IsPotPhase)
		{
			timer += Time.deltaTime * 2;
			if (timer >= 2)
			{
				timer = 0;
			}
			
			if (timer < 1)
			{ 
				potToken.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 1.2f, timer);
			}
			else
			{
				potToken.localScale = Vector3.Lerp(Vector3.one * 1.2f, Vector3.one, timer - 1f);
			}
			
			yield return 0;
		}
		
		Vector3 scale = potToken.localScale;
		timer = 0;
		while (timer < 1f)
		{
			timer += Time.deltaTime * 8;
			potToken.localScale = Vector3.Lerp(scale, Vector3.one, timer);
			yield return 0;
		}

		potToken.GetComponent<Animator>().enabled = true;
	}
}
