/*
 * AIMessageManager lets a computer player run a game with no user interface. It prints game events
 * to the console when Verbose is set, hands each prompt from the game logic to the
 * CXGTreeSearchAI, and passes the AI's chosen moves on to GameLogicController. Control moves in a
 * loop: ContinueGame starts ActionController, the logic calls back an Interaction method, that
 * method calls an Ai method with this manager, and the AI answers through a Request method, which
 * passes `this` and `true` to GameLogicController. Both game and Ai must be set before any method
 * runs, because nearly every member reads them.
 */
using System;
using System.Reflection.Emit;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using garvoVo.BaseLogic;
using garvoVo.BaseLogic.BaseController;
using garvoVo.Logic.CXG.Model;
using garvoVo.Logic.CXG.Model.Actions;
using garvoVo.Logic.CXG.Controller;


namespace garvoVo.Logic.CXG.AI
{
	public class AIMessageManager : ICXGMessageManager
	{
		/// <summary>
		/// Nearly every member reads this shared game state. PrintGame takes its own `game`
		/// parameter, which hides this property inside that method.
		/// </summary>
		public Game game { get; set; }
		/// <summary>
		/// Each Interaction method sends its prompt here. If it is still null, the first prompt
		/// throws a NullReferenceException.
		/// </summary>
		public CXGTreeSearchAI Ai { get; set; }
		public bool Verbose;	// Debug information
		/// <summary>
		/// This flag is set and cleared only in ContinueGame. A ContinueGame call made while the
		/// flag is true returns without doing anything.
		/// </summary>
		public bool RunningCommand = false; // Simple lock to skip repeated continue commands

#region Main input commands

		/// <summary>
		/// Returns at once if a ContinueGame call is already running further up the stack. That can
		/// happen when the AI callback chain started by DoFollowupAction reaches ContinueGame
		/// again.
		/// </summary>
		public void ContinueGame (bool moreDepth)
		{
			if (RunningCommand)
				return;
			RunningCommand = true;

			// With an empty queue, the AI starts a new step with a player ContinueAction and the
			// caller's moreDepth. When actions are queued, an OptionalAction runs instead, and
			// depth is always passed as true.
			if (game.RoundDescription.EnqueuedActions.Count == 0)
			{
				ActionController.DoFollowupAction (new ContinueAction() {playerAction = true}, game, this, moreDepth);
			} else {
				ActionController.DoFollowupAction (new OptionalAction(), game, this, true);
			}

			// The flag is cleared only after the whole follow-up chain returns, so every nested
			// ContinueGame call made during that chain is skipped.
			RunningCommand = false;
		}

		/// <summary>
		/// Only forwards the request to GameLogicController, which holds the flag for this game.
		/// </summary>
		public void RequestAIStopContinuing ()
		{
			// Set flag to tell game to terminate propagation of code
			GameLogicController.RequestStopAIContinuing (game);
		}

		/// <summary>
		/// Undoes RequestAIStopContinuing, again through GameLogicController.
		/// </summary>
		public void RequestAIResumeContinuing ()
		{
			GameLogicController.RequestResumeAIContinuing (game);
		}

		/// <summary>
		/// Prints a dark red banner and then sets the text colour back to white. When Verbose is
		/// false it prints nothing, so every NewMessage call in this class is silent.
		/// </summary>
		void NewMessage(string messagename)
		{
			if (!Verbose) return;
			Console.ForegroundColor = ConsoleColor.DarkRed;
			Console.WriteLine ("--------- "+messagename+" ---------");
			Console.ForegroundColor = ConsoleColor.White;
		}

		/// <summary>
		/// Writes one row (0 to 4) of a piece's 5x5 shape, read from BitBoard0x0[2,2], as five
		/// characters. Only the centre square can show a marker: F if the piece has flowerpots,
		/// otherwise P if it has plant covers, otherwise #.
		/// </summary>
		private void PrintLineOfPiece(Piece piece, int line, bool highlight)
		{
			// Print piece so that it can be inspected. This is for debugging.
			if (highlight)
			{
				Console.BackgroundColor = ConsoleColor.Yellow;
				Console.ForegroundColor = ConsoleColor.Black;
			}
			for(int i=0; i<5; i++)
			{
				if (BB5x5.SquareOn (piece.BitBoard0x0[2,2], i, line)) 
					if (line == 2 && i == 2 && piece.Flowerpots > 0)
						Console.Write("F");
					else if (line == 2 && i == 2 && piece.PlantCovers > 0)
						Console.Write("P");
					else
						Console.Write("#");
				else
					Console.Write(" ");
			}
			// Colours are reset after every row, so a highlight never spreads into the next
			// column.
			Console.BackgroundColor = ConsoleColor.Black;
			Console.ForegroundColor = ConsoleColor.White;
		}

		/// <summary>
		/// Writes one row of a flowerbed, using the bitboards for the side now face up. Base
		/// markers are masked with ~OccupiedBB, so a marker under a tile shows as #. Each square
		/// takes the first match in the order F, P, #, '.'.
		/// </summary>
		private void PrintLineOfFlowerbed(Flowerbed bed, int line)
		{
			// Print flowerbed so that it can be inspected. This is for debugging.
			if (bed.Darkside)
			{
				Console.BackgroundColor = ConsoleColor.DarkGray;
				for(int i=0; i<5; i++)
				{
					if (BB5x5.SquareOn (bed.DarkSideBaseFlowerpotsBB & ~bed.OccupiedBB, i, line)) 
						Console.Write("F");
					else if (BB5x5.SquareOn (bed.DarkSideBasePlantCoversBB & ~bed.OccupiedBB, i, line)) 
						Console.Write("P");
					else if (BB5x5.SquareOn(bed.OccupiedBB, i, line)) 
						Console.Write("#");
					else
						Console.Write(".");
				}
				// The dark side changes only the background, so only the background is reset here.
				Console.BackgroundColor = ConsoleColor.Black;
			}
			else
			{
				Console.BackgroundColor = ConsoleColor.Gray;
				Console.ForegroundColor = ConsoleColor.Black;
				for(int i=0; i<5; i++)
				{
					if (BB5x5.SquareOn (bed.LightSideBaseFlowerpotsBB & ~bed.OccupiedBB, i, line)) 
						Console.Write("F");
					else if (BB5x5.SquareOn (bed.LightSideBasePlantCoversBB & ~bed.OccupiedBB, i, line)) 
						Console.Write("P");
					else if (BB5x5.SquareOn(bed.OccupiedBB, i, line)) 
						Console.Write("#");
					else
						Console.Write(".");
				}
				Console.BackgroundColor = ConsoleColor.Black;
				Console.ForegroundColor = ConsoleColor.White;
			}
		}

		/// <summary>
		/// Prints rows from 4 down to 0, so row 4 appears at the top, the same order PrintGame
		/// uses.
		/// </summary>
		private void PrintFlowerbed(Flowerbed bed)
		{
			// Print flowerbed so that it can be inspected. This is for debugging.
			for(int z=4; z>=0; z--)
			{
				PrintLineOfFlowerbed(bed, z);
				Console.WriteLine ("");
			}
		}
		
		/// <summary>
		/// Draws 24 console rows, with j from 23 down to 0. Flowerbeds appear only on the bottom
		/// five rows; the other rows are padded so the nursery column stays lined up.
		/// </summary>
		public void PrintGame (Game game, Guid playerid)
		{
			Player player = game.Players [playerid];
			List<int> pieces = NurseryController.GetPiecesFromCurrentGardnerPos (game.Nursery);

			for(int j=23; j>=0; j--)
			{
				if (j < 5)
				{
					// Print two boards either side
					if (player.FlowerbedsIds[0] == -1)
						Console.Write ("     ");
					else
						PrintLineOfFlowerbed (game.AllFlowerbeds[player.FlowerbedsIds [0]],j);
					// Spacer between the two flowerbed columns. The five-character beds plus the
					// two three-character spacers make the 16 characters of padding used on the
					// other rows.
					Console.Write ("   ");
					// A flowerbed id of -1 means the slot is empty, and it is printed as blank
					// space of the same width.
					if (player.FlowerbedsIds[1] == -1)
						Console.Write ("     ");
					else
						PrintLineOfFlowerbed (game.AllFlowerbeds[player.FlowerbedsIds [1]],j);
					Console.Write ("   ");
				}
				else
					Console.Write ("                ");

				// Print nusery piece
				int y = j / 6;
				// Each nursery row y takes six console rows: items 0 to 4 are piece lines, and
				// item 5 is a separator. For example, j = 17 gives y 2, item 5, a separator; j =
				// 23 gives y 3, item 5, where no separator is printed because y is not below 3.
				int item = j % 6;

				if (item == 5 && y < 3)
					Console.Write ("-----+-----+-----+-----");
				else if (item < 5)
				{
					for(int x=0; x<4; x++)
					{
						// Nursery slots holding -1 are empty. Pieces in the list from the current
						// gardener position are highlighted.
						int pieceId = game.Nursery.Pieces[x,y];
						if (pieceId == -1)
							Console.Write ("     ");
						else
							PrintLineOfPiece(game.AllPieces[pieceId], item, pieces.Contains(pieceId));
						if (x<3)
							Console.Write ("|");
					}
				}
				Console.WriteLine (""); 
			}
			// Prints a summary line under the board with the player's cats, both sets of three
			// scoring tracks, and the gardener's counter and position.
			Console.WriteLine ("Cats: {0}   Flowerpot scores: {1}/{2}/{3}   Plantcover scores: {4}/{5}/{6}  Gardener: {7}.{8}\n", 
			                   player.Cats,
			                   player.FlowerpotsScorers[0],player.FlowerpotsScorers[1],player.FlowerpotsScorers[2],
			                   player.PlantCoversScorers[0],player.PlantCoversScorers[1],player.PlantCoversScorers[2],
			                   game.Nursery.GardnerCounter, game.Nursery.GardnerPos);
		}

#endregion

#region Message Display Outputs
		public void DisplayRefillNursery (List<Coordinate> newPieceCoordinates, List<int> newPieceIds, bool ramble)
		{
			
		}
		/// <summary>
		/// Each id is followed by a space, including the last one.
		/// </summary>
		public void DisplayRefillGardenPath(int[] newPiecesIds, int flowerbedindex) 
		{
			string s = "Flowerbed index " + flowerbedindex + " returned with pieces ";
			foreach(int i in newPiecesIds) s += i + " ";
			NewMessage (s);
		}
		/// <summary>
		/// The early Verbose return skips the board dump as well as the banner. The bed is found
		/// through the player's FlowerbedsIds at flowerbedIndex.
		/// </summary>
		public void DisplayPlaceFlowerTile (Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate, int flowerbedIndex)
		{
			// Nursery coordinates aren't passed through to players
			// The nursery coordinates are passed to those who need to know.

			Player player = game.Players [playerId];
			NewMessage (player.Name + " placed flower "+pieceId+" at " + startCoordinate.X + "," + startCoordinate.Y);

			if (!Verbose) return;
			PrintFlowerbed (game.AllFlowerbeds [player.FlowerbedsIds [flowerbedIndex]]);
		}
		public void DisplayPlaceFlowerpot (Guid playerId, Coordinate coordinate, int flowerbedIndex)
		{
			Player player = game.Players [playerId];
			NewMessage (player.Name + " placed flowerpot at "+coordinate.X+","+coordinate.Y);

			if (!Verbose) return;
			PrintFlowerbed (game.AllFlowerbeds [player.FlowerbedsIds [flowerbedIndex]]);
		}
		public void DisplayPlaceCat (Guid playerId, Coordinate coordinate, int flowerbedIndex)
		{
			Player player = game.Players [playerId];
			NewMessage (player.Name + " placed cat at "+coordinate.X+","+coordinate.Y);

			if (!Verbose) return;
			PrintFlowerbed (game.AllFlowerbeds [player.FlowerbedsIds [flowerbedIndex]]);
		}
		public void DisplayAdvanceScoringCube (Guid playerId, bool flowerpot, int index, int amount) 
		{
			if (flowerpot)
				NewMessage(game.Players[playerId].Name + " flowerpot cube advances " + amount);
			else
				NewMessage(game.Players[playerId].Name + " plantcover cube advances " + amount);
		}
		public void DisplayFlipAndExchangeBoard (Guid playerId, int flowerbedIndex)
		{
			NewMessage(game.Players[playerId].Name + " got a new board " + flowerbedIndex);
		}
		public void DisplayEarnCat(Guid playerId)
		{
			NewMessage(game.Players[playerId].Name + " earned a cat");
		}
		public void DisplayPlayerEarnBeehive (Guid playerId, int amount)
		{
			NewMessage(game.Players[playerId].Name + " earned " + amount + " beehives");
		}
		/// <summary>
		/// Prints only when the counter went up, which the message treats as a new round.
		/// </summary>
		public void DisplayAdvanceGarnder(bool increaseCounter)
		{
			if (increaseCounter)
				NewMessage("New round: " + game.Nursery.GardnerCounter);
		}
		public void DisplayDiscardFlowerBed(Guid playerId, int flowerbedIndex)
		{
		}
		public void DisplayRetractScoringCube (Guid playerId, bool flowerpot, int index, int amount)
		{
			if (flowerpot)
				NewMessage(game.Players[playerId].Name + " flowerpot cube " + index + " retreats " + amount);
			else
				NewMessage(game.Players[playerId].Name + " plantcover cube " + index + " retreats " + amount);
		}
		public void DisplayEarnFlowerpot(Guid playerId)
		{
			NewMessage(game.Players[playerId].Name + " earned a flowerpot");
		}
		public void DisplaySpendCat(Guid playerId)
		{
			NewMessage(game.Players[playerId].Name + " spends a cat");
		}
		public void DisplayChangeFlowerbeds(Guid activeplayerId, int oldbed, int newbed)
		{
			NewMessage(game.Players[activeplayerId].Name + " got a new board " + newbed);
		}

		/// <summary>
		/// Called only from DisplayVictory. It always writes, so its Verbose check is the caller's.
		/// </summary>
		void DisplayScore(Guid playerid)
		{
			Player player = game.Players[playerid];
			Console.Write(player.Name);
			Console.ForegroundColor = ConsoleColor.Cyan;
			Console.WriteLine ("     Total Score: "+player.Score);
			Console.ForegroundColor = ConsoleColor.White;
		}
		/// <summary>
		/// scoreorder[0] is taken as the winner, so the list must not be empty when Verbose is
		/// true. Scores print in the order given.
		/// </summary>
		public void DisplayVictory(List<Guid> scoreorder)
		{
			if (!Verbose) return;
			NewMessage("The game ended with a winner: " + game.Players[scoreorder[0]].Name);
			foreach(Guid playerid in scoreorder) DisplayScore(playerid);
		}
		
#endregion
		
#region Request Input to Model

		/// <summary>
		/// The Request methods are how the AI answers a prompt. Each one logs and forwards to
		/// GameLogicController with this manager, so the Display and Interaction callbacks that
		/// follow come back to this same object.
		/// </summary>
		public void RequestPlaceFlowerTile (Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate, int flowerbedIndex, Coordinate nurseryCoordinate)
		{
			NewMessage("RequestPlacePiece");
			GameLogicController.RequestPlaceFlowerTile(game, playerId, pieceId, orientation, flipped, startCoordinate, flowerbedIndex, nurseryCoordinate, this, true);
		}

		public void RequestPlaceFlowerpot (Guid playerId, Coordinate coordinate, int flowerbedIndex)
		{
			NewMessage("RequestPlaceFlowerpot");
			GameLogicController.RequestPlaceFlowerpot (game, playerId, coordinate, flowerbedIndex, this, true);
		}
		
		public void RequestPlaceCat (Guid playerId, Coordinate coordinate, int flowerbedIndex)
		{
			NewMessage("RequestPlaceCat");
			GameLogicController.RequestPlaceCat (game, playerId, coordinate, flowerbedIndex, this, true);
		}
		
		public void RequestCompleteInteger (Guid playerId, int integer)
		{
			NewMessage("Choosing Integer " + integer);
			GameLogicController.RequestCompleteInteger (game, playerId, integer, this, true);
		}
		
		public void RequestCompletePlacement (Guid playerId, Coordinate coordinate, int flowerbedIndex)
		{
			NewMessage("RequestCompletePlacement");
			GameLogicController.RequestCompletePlacement (game, playerId, coordinate, flowerbedIndex, this, true);
		}
		
		public void RequestCompleteIntegerArray (Guid playerId, int[] integerarray)
		{
			// Count() here is the LINQ extension on the array and gives the same value as Length.
			NewMessage("Choosing Integer array of length " + integerarray.Count());
			GameLogicController.RequestCompleteIntegerArray (game, playerId, integerarray, this, true);
		}
		
		public void RequestCompleteBoolean (Guid playerId, bool boolean)
		{
			NewMessage("Choosing Boolean " + boolean);
			GameLogicController.RequestCompleteBoolean (game, playerId, boolean, this, true);
		}
		
		public void RequestEndTurn (Guid playerId)
		{
			NewMessage("RequestEndTurn");
			GameLogicController.RequestEndTurn (game, playerId, this, true);
		}
		
		public void RequestRamble (Guid playerId)
		{
			NewMessage("Choosing to ramble");
			GameLogicController.RequestRamble (game, playerId, this, true);
		}

#endregion

#region Interaction Prompts
		/// <summary>
		/// The Interaction methods log the prompt and then let the Ai decide. The Ai is expected to
		/// reply through one of the Request methods.
		/// </summary>
		public void InteractionChooseFlowerbedToScore (Guid playerId)
		{
			NewMessage(game.Players [playerId].Name + " must chose a flowerbed to score");
			Ai.ChooseFlowerbedToScore (game, this, playerId);
		}
		public void InteractionUndoChooseFlowerbedToScore (Guid playerId)
		{
			throw new NotImplementedException ();
		}

		public void InteractionAdvanceScoringCube (Guid playerId, bool flowerpot, int amount)
		{
			if (flowerpot)
				NewMessage(game.Players [playerId].Name + " must advance a flowerpot cube");
			else
				NewMessage (game.Players [playerId].Name + " must advance a plantcover cube");
			// amount and the flowerpot/plant-cover choice are passed on unchanged, so the AI picks
			// only which cube moves.
			Ai.AdvanceScoringCube (game, this, playerId, flowerpot, amount);
		}
		public void InteractionUndoAdvanceScoringCube (Guid playerId, bool flowerpot, int amount)
		{
			throw new NotImplementedException ();
		}

		public void InteractionRetractScoringCube (Guid playerId, bool flowerpot, int amount)
		{
			if (flowerpot)
				NewMessage(game.Players [playerId].Name + " must retract a flowerpot cube");
			else
				NewMessage (game.Players [playerId].Name + " must retract a plantcover cube");
			Ai.RetractScoringCube (game, this, playerId, flowerpot, amount);
		}
		public void InteractionUndoRetractScoringCube (Guid playerId, bool flowerpot, int amount)
		{
			throw new NotImplementedException ();
		}
		
		public void InteractionTrackToRetract (Guid playerId)
		{
			NewMessage (game.Players [playerId].Name + " must choose a type to retract");
			Ai.ChooseScoringTypeToRetract (game, this, playerId);
		}
		public void InteractionUndoTrackToRetract (Guid playerId)
		{
			throw new NotImplementedException ();
		}
		
		public void InteractionPlaceCat (Guid playerId)
		{
			NewMessage(game.Players [playerId].Name + " must place a cat");
			Ai.PlaceCat (game, this, playerId);
		}
		public void InteractionUndoPlaceCat (Guid playerId)
		{
			throw new NotImplementedException ();
		}
		
		public void InteractionPlaceFlowerpot (Guid playerId)
		{
			NewMessage(game.Players [playerId].Name + " must place a flowerpot");
			Ai.PlaceFlowerpot (game, this, playerId);
		}
		public void InteractionUndoPlaceFlowerpot (Guid playerId)
		{
			throw new NotImplementedException ();
		}
		
		/// <summary>
		/// The AI gets the player and the returned piece ids, but not the flowerbed index.
		/// </summary>
		public void InteractionRefillGardenPath (Guid playerId, int[] pieceIds, int flowerbedindex)
		{
			NewMessage(game.Players [playerId].Name + " must refill the garden path");
			Ai.RefillGardenPath (game, this, playerId, pieceIds);
		}
		public void InteractionUndoRefillGardenPath (Guid playerId, int[] pieceIds)
		{
			throw new NotImplementedException ();
		}
		
		/// <summary>
		/// Once a piece has been placed this turn, the only step left is ending the turn. Otherwise
		/// the AI plays the planting phase.
		/// </summary>
		public void InteractionPlantingPhase (Guid playerId)
		{
			if (game.Placed)
			{
				NewMessage(game.Players [playerId].Name + " is ending its turn");
				Ai.PlayerEndTurn (game, this, playerId, false);
			}
			else
			{
				// Builds a list of choices for the log. Ramble needs the player not to have
				// rambled yet and to have at least one cat. Example: with Cats = 1 and Rambled =
				// false, the text becomes "<name> may ramble, place a cat, place a piece".
				string action = game.Players[playerId].Name + " may ";
				if (!game.Rambled && game.Players[playerId].Cats > 0)
					action += "ramble, ";
				if (game.Players[playerId].Cats > 0)
					action += "place a cat, ";
				if (!game.Placed)
					action += "place a piece";

				// The text is built even when Verbose is false, but it and the board are printed
				// only when Verbose is true.
				if (Verbose) {
					PrintGame (game, playerId);
					NewMessage (action);
				}

				Ai.PlantingPhase (game, this, playerId, false);
			}
		}
		public void InteractionUndoPlantingPhase (Guid playerId)
		{
			throw new NotImplementedException ();
		}

		/// <summary>
		/// The log text does not say which optional action is offered; the Ai reads that from the
		/// game.
		/// </summary>
		public void InteractionOptional (Guid playerId)
		{
			NewMessage(game.Players [playerId].Name + " may do [something]");
			Ai.Optional (game, this, playerId);
		}
		public void InteractionUndoOptional (Guid playerId)
		{
			throw new NotImplementedException ();
		}

		public void InteractionPlayerEndTurn (Guid playerId)
		{
			NewMessage(game.Players [playerId].Name + " is ending turn");
			Ai.PlayerEndTurn (game, this, playerId, false);
		}

		public void InteractionUndoPlayerEndTurn (Guid playerId)
		{
			throw new NotImplementedException ();
		}

		/// <summary>
		/// Prints the AI's own progress text as plain lines, without the NewMessage banner.
		/// </summary>
		public void DisplayAIThinking (string message)
		{
			if (Verbose)
				Console.WriteLine (message);
		}

		public void DisplayAITakeover (Guid playerId)
		{
		}
	
		/// <summary>
		/// The turn prompt chooses between two paths: choosing a scoring type to retract when
		/// tracktoretract is true, and the planting phase otherwise.
		/// </summary>
		public void InteractionPlayerTurn (Guid playerId, bool tracktoretract)
		{
			if (tracktoretract)
				InteractionTrackToRetract (playerId);
			else
				InteractionPlantingPhase (playerId);
		}
		
		#endregion
	}



}
