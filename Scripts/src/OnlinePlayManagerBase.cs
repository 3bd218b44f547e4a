/// <summary>
/// The online-play manager of a game type; the message manager hands it to the shared framework
/// through BaseManagerHolder.
/// </summary>
public class OnlinePlayManagerBase<TGame, TPlayer, TStatistics> : zfMonoBehaviourSingleton<OnlinePlayManagerBase<TGame, TPlayer, TStatistics>>
{
}
