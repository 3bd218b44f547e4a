using System;

/// <summary>
/// The own profile; its id is the signed-in account's.
/// </summary>
public class ProfileManagerBase : zfMonoBehaviourSingleton<ProfileManagerBase>
{
    public Guid myID
    {
        get { return zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id; }
    }
}
