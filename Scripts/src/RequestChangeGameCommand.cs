/*
 * Extends the base game-change command by storing the switched-to game in the game holder, keyed
 * by its id and wrapped in a new GameData.
 */
using Assets.Scripts.Commands.Requests;
using garvoVo.BaseLogic;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.CXG.Model;

public class RequestChangeGameCommand : RequestChangeGameCommandBase
{
    public RequestChangeGameCommand(System.Guid gameid) : base(gameid)
    {
    }

    protected override void AdditionalGameSetupStep(IBaseGameBase game)
    {
        // The cast throws if the game is not a Game. An entry that already exists under the same
        // id is replaced.
        GameHolderBase<Game, Player, Statistics>.Instance.Games[game.Id] = new GameData<Game, Player, Statistics>() { Data = (Game)game };
    }
}
