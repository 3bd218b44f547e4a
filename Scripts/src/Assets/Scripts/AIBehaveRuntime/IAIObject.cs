namespace Assets.Scripts.AIBehaveRuntime
{
    /// <summary>
    /// A seat's computer player.
    /// </summary>
    public interface IAIObject<TAI, TGame>
    {
        TAI AI { get; }
    }
}
