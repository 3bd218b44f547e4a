using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton base: Awake registers the object, and Instance, _ and instance all return the one
/// live object of type T. The lookup goes through a registry shared by every singleton base, so
/// the same object is found under each of its base types (GameHolder.Instance and
/// zfMonoBehaviourSingleton&lt;GameHolderBase&lt;Game, Player, Statistics&gt;&gt;.Instance).
/// </summary>
public class zfMonoBehaviourSingleton<T> : MonoBehaviour where T : class
{
    private static T cached;

    public static T Instance
    {
        get
        {
            if (cached == null || cached as Object == null)
            {
                cached = SingletonRegistry.Find<T>();
            }
            return cached;
        }
    }

    public static T _ { get { return Instance; } }

    public static T instance { get { return Instance; } }

    protected virtual void Awake()
    {
        SingletonRegistry.Register(this);
    }
}

/// <summary>
/// Live singleton objects in the order they woke up; destroyed ones are skipped and dropped.
/// </summary>
internal static class SingletonRegistry
{
    private static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();

    public static void Register(MonoBehaviour behaviour)
    {
        lock (live)
        {
            if (!live.Contains(behaviour))
                live.Add(behaviour);
        }
    }

    public static T Find<T>() where T : class
    {
        lock (live)
        {
            live.RemoveAll(b => b == null);
            foreach (var behaviour in live)
            {
                if (behaviour is T found)
                    return found;
            }
        }
        return null;
    }
}
