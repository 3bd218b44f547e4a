/*
 * Declares the decisions a computer player must make in the CXG game, extending the shared IBaseAi
 * contract. Each method receives the Game model, the ICXGMessageManager it can answer through, and
 * the Guid of the player it acts for.
 */
using System;
using garvoVo.BaseLogic.AI;
using garvoVo.Logic.CXG.Model;
using garvoVo.BaseLogic.BaseController;

namespace garvoVo.Logic.CXG.AI
{
    public interface ICXGAI : IBaseAi
    {
        /// <summary>
        /// The flowerpot flag picks which scoring track the cube moves on, and amount says how far,
        /// as in DisplayAdvanceScoringCube.
        /// </summary>
        void AdvanceScoringCube(Game game, ICXGMessageManager messageManager, Guid playerId, bool flowerpot, int amount);
        void RetractScoringCube(Game game, ICXGMessageManager messageManager, Guid playerId, bool flowerpot, int amount);
        void ChooseScoringTypeToRetract(Game game, ICXGMessageManager messageManager, Guid playerId);
        void ChooseFlowerbedToScore(Game game, ICXGMessageManager messageManager, Guid playerId);
        void Optional(Game game, ICXGMessageManager messageManager, Guid playerId);
        void PlaceCat(Game game, ICXGMessageManager messageManager, Guid playerId);
        void PlaceFlowerpot(Game game, ICXGMessageManager messageManager, Guid playerId);
        void PlantingPhase(Game game, ICXGMessageManager messageManager, Guid playerId, bool nocats = false);
        void PlayerEndTurn(Game game, ICXGMessageManager messageManager, Guid playerId, bool forceend = false);
        /// <summary>
        /// The pieceIds array has the same shape as the one passed to InteractionRefillGardenPath.
        /// </summary>
        void RefillGardenPath(Game game, ICXGMessageManager messageManager, Guid playerId, int[] pieceIds);

        void TrackToRetract(Game game, ICXGMessageManager messageManager, Guid playerId);
    }
}
