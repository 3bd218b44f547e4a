// Stand-in for the Run coroutine helper: Run.After calls its action once the delay has passed in the
// frames of UnityEngine.EngineHost.
using System;
using UnityEngine;

public class Run
{
    public static Run After(float delay, Action action)
    {
        EngineHost.AddTimer(delay, action);
        return new Run();
    }
}
