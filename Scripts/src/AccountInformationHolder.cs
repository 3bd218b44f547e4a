using System;

/// <summary>
/// The signed-in account of this device.
/// </summary>
public class AccountInformationHolder : zfMonoBehaviourSingleton<AccountInformationHolder>
{
    public Guid Id { get; set; }
}
