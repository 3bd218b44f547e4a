namespace Assets._GarvoVoSharedScripts.MessageManagerNamespace
{
    /// <summary>
    /// Replays recorded messages onto Game, one at a time in recorded order.
    /// </summary>
    public abstract class ReloadMessageManagerBase<TGame>
    {
        public TGame Game { get; set; }

        public abstract void HandleMessage(object concreteStreamMessage);
    }
}
