namespace garvoVo.BaseLogic.BaseModel
{
    /// <summary>
    /// Game-specific data a game is created with (for example its random seed).
    /// </summary>
    public interface IAdditionalGameData
    {
    }
}
