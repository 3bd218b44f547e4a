namespace garvoVo.BaseLogic.AI
{
    /// <summary>
    /// Common type of the games' computer players; the game's own AI interface carries the moves.
    /// </summary>
    public interface IBaseAi
    {
    }
}
