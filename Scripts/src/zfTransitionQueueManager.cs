using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays screen transitions ("ToLoadingScreen", "PlayStart", ...) one after another, each for
/// Duration seconds, and calls each one's callback when it has played.
/// </summary>
public class zfTransitionQueueManager : zfMonoBehaviourSingleton<zfTransitionQueueManager>
{
    public float Duration = 0.5f;

    public string Current { get; private set; }

    private readonly Queue<KeyValuePair<string, Action>> queue = new Queue<KeyValuePair<string, Action>>();
    private Action onDone;
    private float elapsed;

    public void Play(string name)
    {
        Play(name, null);
    }

    public void Play(string name, Action onDone)
    {
        queue.Enqueue(new KeyValuePair<string, Action>(name, onDone));
        if (Current == null)
            Next();
    }

    private void Next()
    {
        if (queue.Count == 0)
        {
            Current = null;
            return;
        }
        var next = queue.Dequeue();
        Current = next.Key;
        onDone = next.Value;
        elapsed = 0;
    }

    private void Update()
    {
        if (Current == null)
            return;
        elapsed += Time.deltaTime;
        if (elapsed < Duration)
            return;
        var done = onDone;
        onDone = null;
        Next();
        if (done != null)
            done();
    }
}
