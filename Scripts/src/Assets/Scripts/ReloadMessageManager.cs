/*
 * Turns recorded game messages back into game-logic calls. HandleMessage hands each incoming
 * object to a TypeSwitch built in the constructor, which matches the object's concrete type and
 * calls the Request method that takes that message's fields. Each Request method forwards to the
 * static GameLogicController, passing the inherited Game, the player id, its arguments and this
 * object as the message manager. Every Interaction and Display method required by
 * ICXGMessageManager has an empty body here, so callbacks made on this manager change nothing.
 */
using System;
using System.Collections.Generic;
using Assets._GarvoVoSharedScripts.MessageManagerNamespace;
using garvoVo.BaseLogic.BaseController;
using garvoVo.BaseLogic.Tools;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Messages.Messages;
using garvoVo.Logic.CXG.Model;
using UnityEngine;
using UnityEngine.UI;

 namespace Assets.Scripts{
	   public class ReloadMessageManager : ReloadMessageManagerBase<Game>, ICXGMessageManager
    {
        /// <summary>
        /// Maps message types to handlers. It is built once in the constructor and only read by
        /// HandleMessage.
        /// </summary>
        private TypeSwitch ts;
		     private bool consoleentries;

        public ReloadMessageManager(bool console)
        {
			     consoleentries = console;
			
            // Each Case binds one message class to the method that takes its fields, so a new
            // message type needs both a Case here and a method below. Both RequestEndTurnMessage
            // and NotifyEndTurnMessage end in RequestEndTurn, and NotifyAiTakeOverMessage goes to
            // RequestAITakeOver.
            ts = new TypeSwitch()
            .Case<RequestPlaceFlowerTileMessage>(step => RequestPlaceFlowerTile(step.PlayerId, step.PieceId, step.Orientation, step.Flipped, step.StartCoordinate, step.FlowerbedIndex, step.NurseryCoordinate))
            .Case<RequestPlaceFlowerpotMessage>(step => RequestPlaceFlowerpot(step.PlayerId, step.Coordinate, step.FlowerbedIndex))
            .Case<RequestPlaceCatMessage>(step => RequestPlaceCat(step.PlayerId, step.Coordinate, step.FlowerbedIndex))
            .Case<RequestCompleteIntegerMessage>(step => RequestCompleteInteger(step.PlayerId, step.Integer))
            .Case<RequestCompletePlacementMessage>(step => RequestCompletePlacement(step.PlayerId, step.Coordinate, step.FlowerbedIndex)) 
            .Case<RequestCompleteIntegerArrayMessage>(step => RequestCompleteIntegerArray(step.PlayerId, step.Integerarray))
            .Case<RequestCompleteBooleanMessage>(step => RequestCompleteBoolean(step.PlayerId, step.Boolean))
            .Case<RequestEndTurnMessage>(step => RequestEndTurn(step.PlayerId))
            .Case<RequestRambleMessage>(step => RequestRamble(step.PlayerId))
            .Case<NotifyAiTakeOverMessage>(step => RequestAITakeOver(step.PlayerId))
			      .Case<NotifyEndTurnMessage>(step => RequestEndTurn(step.PlayerId));
        } 
        /// <summary>
        /// Accepts any object. Which Request method runs depends only on the object's runtime type
        /// as matched by ts.
        /// </summary>
        public override void HandleMessage(object concreteStreamMessage)
        {
            ts.Switch(concreteStreamMessage);
        }
        
         /// <summary>
         /// Unlike the Request methods below, the takeover call passes no trailing flag, only Game,
         /// the player id and this manager.
         /// </summary>
         private void RequestAITakeOver(Guid playerId)
        {
            garvoVo.Logic.CXG.Controller.GameLogicController.AITakeOver(Game, playerId, this);
        }

        /// <summary>
        /// Every Request method passes its arguments unchanged to the GameLogicController method of
        /// the same name, with Game first and then this manager and true last. Because this object
        /// is the manager the controller receives, any ICXGMessageManager callback it makes lands
        /// in the empty methods below.
        /// </summary>
        public void RequestPlaceFlowerTile(Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate, int flowerbedIndex, Coordinate nurseryCoordinate)
        {
			      garvoVo.Logic.CXG.Controller.GameLogicController.RequestPlaceFlowerTile(Game, playerId, pieceId, orientation, flipped, startCoordinate, flowerbedIndex, nurseryCoordinate,this, true);
				
        }

        public void RequestPlaceFlowerpot(Guid playerId, Coordinate coordinate, int flowerbedIndex)
        {
			      garvoVo.Logic.CXG.Controller.GameLogicController.RequestPlaceFlowerpot(Game, playerId, coordinate, flowerbedIndex,this, true);
				
        }

        public void RequestPlaceCat(Guid playerId, Coordinate coordinate, int flowerbedIndex)
        {
			      garvoVo.Logic.CXG.Controller.GameLogicController.RequestPlaceCat(Game, playerId, coordinate, flowerbedIndex, this, true);
				
        }

        public void RequestCompleteInteger(Guid playerId, int integer)
        {
			      garvoVo.Logic.CXG.Controller.GameLogicController.RequestCompleteInteger(Game, playerId, integer, this, true);
				
        }

        public void RequestCompletePlacement(Guid playerId, Coordinate coordinate, int flowerbedIndex)
        {
			      garvoVo.Logic.CXG.Controller.GameLogicController.RequestCompletePlacement(Game, playerId, coordinate, flowerbedIndex,this, true);
				
        }
        
        public void RequestCompleteIntegerArray(System.Guid playerId, int[] integerarray)
        {
			      garvoVo.Logic.CXG.Controller.GameLogicController.RequestCompleteIntegerArray(Game, playerId, integerarray,this, true);
				
        }

        public void RequestCompleteBoolean(Guid playerId, bool boolean)
        {
			      garvoVo.Logic.CXG.Controller.GameLogicController.RequestCompleteBoolean(Game, playerId, boolean,this, true);
				
        }

        public void RequestEndTurn(Guid playerId)
        {
			      garvoVo.Logic.CXG.Controller.GameLogicController.RequestEndTurn(Game, playerId, this, true);
				
        }

        public void RequestRamble(Guid playerId)
        {
			      garvoVo.Logic.CXG.Controller.GameLogicController.RequestRamble(Game, playerId, this, true);
				
        }

        


        /// <summary>
        /// The Interaction methods exist to satisfy ICXGMessageManager. They have empty bodies, so
        /// any such call made while messages are being handled returns at once without effect.
        /// </summary>
        public void InteractionChooseFlowerbedToScore(Guid playerId)
		{
		
		
		}
		
		
		public void InteractionAdvanceScoringCube(Guid playerId, bool flowerpot, int amount)
		{
		
		}
		
		public void InteractionRetractScoringCube(Guid playerId, bool flowerpot, int amount)
		{
		
		}
		
		public  void InteractionTrackToRetract(Guid playerId)
		{
		
		}
		
		public  void InteractionPlaceCat(Guid playerId)
		{
		
		}
		
		public void InteractionPlaceFlowerpot(Guid playerId)
		{
	
		}
		
		public  void InteractionRefillGardenPath(Guid playerId, int[] pieceIds, int flowerbedIndex)
		{
		
		}
		
		public  void InteractionPlantingPhase(Guid playerId)
        {
        
        }
		
		public  void InteractionOptional(Guid playerId)
		{
		
		}
		
		public void InteractionPlayerEndTurn(Guid playerId)
		{
		
		}
		
		/// <summary>
		/// The Display methods are empty as well. Calls for refills, placements, scoring-cube
		/// moves, victory and AI status produce no output from this class.
		/// </summary>
		public  void DisplayRefillNursery(List<Coordinate> newPieceCoordinates, List<int> newPieceIds, bool ramble)
		{
		
		}
		
		public  void DisplayRefillGardenPath(int[] newPiecesIds, int flowerbedindex)
		{
		
		}
		
		public  void DisplayPlaceFlowerTile(Guid playerId, int pieceId, int orientation, bool flipped, Coordinate startCoordinate, int flowerbedIndex)
		{
		
		}
		
		public  void DisplayPlaceFlowerpot(Guid playerId, Coordinate coordinate, int flowerbedIndex)
		{
		
		}
		
		public  void DisplayPlaceCat(Guid playerId, Coordinate coordinate, int flowerbedIndex)
		{
		
		}
		
		public  void DisplayAdvanceScoringCube(Guid playerId, bool flowerpot, int index, int amount)
		{
		
		}
		
		public  void DisplayFlipAndExchangeBoard(Guid playerId, int flowerbedIndex)
		{
		
		}
		
		public  void DisplayEarnCat(Guid playerId)
		{
		
		}
		
		public void DisplayPlayerEarnBeehive(Guid playerId, int amount)
		{
		
		}
		
		public void DisplayAdvanceGarnder(bool increaseCounter)
		{
		
		}
		
		public  void DisplayDiscardFlowerBed(Guid playerId, int flowerbedIndex)
		{
		
		}
		
		public  void DisplayRetractScoringCube(Guid playerId, bool flowerpot, int index, int amount)
		{
		
		}

        public  void DisplayEarnFlowerpot(Guid playerId)
        {
        
        }
		
		public  void DisplaySpendCat(Guid playerId)
		{
		
		}
		
        public  void DisplayChangeFlowerbeds(Guid activeplayerId, int oldbed, int newbed)
        {
        
        }

        public  void DisplayVictory(List<Guid> scoreorder)
        {
        
        }
		
		public void DisplayAIThinking(string message)
		{
		
		}
		
		public void DisplayAITakeover(Guid playerId)
		{
		
		}

		public void InteractionPlayerTurn(Guid playerId, bool tracktoretract)
		{
		
		}
        
    }
}
