using System;

/// <summary>
/// The main menu as the rest of the client reaches it.
/// </summary>
public abstract class MenuScreenManager : zfMonoBehaviourSingleton<MenuScreenManager>
{
    public abstract void PlayClicked();

    public abstract void RunningClicked();

    public abstract void UpdateGame(Guid gameId);

    public abstract void ReloadGame(object game);
}
