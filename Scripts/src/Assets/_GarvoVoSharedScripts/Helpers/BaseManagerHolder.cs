namespace Assets._GarvoVoSharedScripts.Helpers
{
    /// <summary>
    /// The game-specific managers, kept untyped so the shared framework can reach them.
    /// </summary>
    public static class BaseManagerHolder
    {
        public static object OnlinePlayManager;
        public static object GameHolder;
    }
}
