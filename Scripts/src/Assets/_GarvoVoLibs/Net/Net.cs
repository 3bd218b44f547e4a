namespace Assets._GarvoVoLibs.Net
{
    /// <summary>
    /// The server APIs that are not a game's hub.
    /// </summary>
    public static class Net
    {
        public static readonly SocialApi Social = new SocialApi();
    }
}
