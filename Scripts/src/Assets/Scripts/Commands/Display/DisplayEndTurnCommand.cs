/*
 * Asks the game logic to end the given player's turn on the current game, reporting through the
 * shared MessageManager, and returns a promise that is already resolved by the time Execute
 * returns.
 */
using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Model;
using Promises;
using System;

namespace Assets.Scripts.Commands.Display
{
    public class DisplayEndTurnCommand : ICommand
    {
        private Guid playerId;
        public DisplayEndTurnCommand(Guid pId)
        {
            playerId = pId;
        }


        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            // The deferred is resolved only after RequestEndTurn returns; an exception thrown
            // there leaves Execute instead of rejecting the promise.
            GameLogicController.RequestEndTurn(GameHolder.Instance.GetCurrentGameData().Data, playerId, MessageManager.Instance, true);
            def.Resolve();
            return def.Promise();
        }

        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}
