/*
 * Shows a scoring-cube retraction made by a player who is not local, and resolves at once for
 * local players. For others it plays the retract interaction on that player's panel and then moves
 * the shown cube back by Amount. Execute turns a synchronous exception into a rejected promise.
 */
using Assets.Scripts.GameScreen;
using garvoVo.Logic.CXG.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands
{
    public class DisplayRetractScoringCubeCommand : ICommand 
    {
        public DisplayRetractScoringCubeCommand(Guid playerId, bool flowerpot, int index, int amount)
        {
            PlayerId = playerId;
            Flowerpot = flowerpot;
            Index = index;
            Amount = amount;
        }

        private Guid PlayerId { get; set; }
        private bool Flowerpot { get; set; }
        private int Index { get; set; }
        private int Amount { get; set; }

        public Promise<Exception> Execute()
        {
            Deferred<Exception> def = new Deferred<Exception>();
            try
            {
                DoExecute(def);
            }
            catch (Exception e)
            {
                def.Reject(e);
            }
            return def.Promise();
        }

        private void DoExecute(Deferred<Exception> def)
        {
            GameData<Game, Player, Statistics> gameData = GameHolder.Instance.GetCurrentGameData();
            // Local players get no animation here; the promise resolves at once.
            if (gameData.LocalPlayers.Contains(PlayerId))
            {
                def.Resolve();
            }
            else
            {
                // The panel is looked up by PlayerId and its retract interaction must finish
                // before the cube moves.
                MainGameScreenManager.Instance.GetPlayerInfo(PlayerId)
                    .InteractionRetractScoringCube(false, gameData.Data.Players[PlayerId], false)
                    .Done(() =>
                        {
                            // Amount is negated so the cube goes back, e.g. Amount 3 advances the
                            // cube at Index by -3; Flowerpot is passed on unchanged. The promise
                            // resolves only after this second animation.
                            MainGameScreenManager.Instance.GetPlayerInfo(PlayerId)
                                .AdvanceRemoteCube(Index, Amount * -1, Flowerpot)
                                .Done(() =>
                                    {
                                        def.Resolve();
                                    });
                        });
            }
        }

        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}
