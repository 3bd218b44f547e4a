namespace garvoVo.BaseLogic.AI
{
    /// <summary>
    /// When set, every seat is handed to the computer player, human seats included.
    /// </summary>
    public static class AlwaysAIBridge
    {
        public static bool AlwaysAI;
    }
}
