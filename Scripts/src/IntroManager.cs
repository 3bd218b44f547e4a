using System;
using UnityEngine;

/// <summary>
/// Plays the intro for IntroLength seconds. When it ends, the app accepts input (acceptcontinue)
/// and the action waiting for the start runs once. SkipAll ends the intro on the next frame, so an
/// action set right after it still runs.
/// </summary>
public class IntroManager : zfMonoBehaviourSingleton<IntroManager>
{
    public float IntroLength = 5f;

    public bool acceptcontinue { get; private set; }
    public Action AfterStartAction { get; set; }

    private float elapsed;

    public void SkipAll()
    {
        elapsed = IntroLength;
    }

    private void Update()
    {
        if (acceptcontinue)
            return;
        if (elapsed < IntroLength)
        {
            elapsed += Time.deltaTime;
            return;
        }
        acceptcontinue = true;
        var action = AfterStartAction;
        AfterStartAction = null;
        if (action != null)
            action();
    }
}
