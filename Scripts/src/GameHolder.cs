/*
 * Binds the generic game holder to this game's Game, Player and Statistics types.
 */
using garvoVo.Logic.CXG.Model;

public class GameHolder : GameHolderBase<Game, Player, Statistics>
{
}
