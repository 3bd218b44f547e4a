using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Model;

namespace Assets.Scripts.Bridges
{
    /// <summary>
    /// The client's way into the rules for starting a game.
    /// </summary>
    public static class GameControllerBridge
    {
        public static void StartGame(Game game, ICXGMessageManager messageManager)
        {
            new GameLogicController().StartGame(game, messageManager);
        }
    }
}
