using UnityEngine;

/// <summary>
/// Second singleton base of the framework; shares the registry of zfMonoBehaviourSingleton, so
/// MonoBehaviourSingleton&lt;SoundManager&gt;.Instance finds the sound manager whichever base it has.
/// </summary>
public class MonoBehaviourSingleton<T> : MonoBehaviour where T : class
{
    public static T Instance
    {
        get { return zfMonoBehaviourSingleton<T>.Instance; }
    }

    protected virtual void Awake()
    {
        SingletonRegistry.Register(this);
    }
}
