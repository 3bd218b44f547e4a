using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves a UI panel between its named states ("Enter", "Exit", ...). A transition slides the
/// panel to the state's position over Duration seconds, then calls back; a state without a set
/// position only takes the time. A new transition first completes the running one.
/// </summary>
public class zfUGUITweener : MonoBehaviour
{
    [Serializable]
    public class Transition
    {
        public string Name;
        public Vector3 Position;
    }

    public float Duration = 0.5f;
    public List<Transition> Transitions = new List<Transition>();

    public string State { get; private set; }

    private bool running;
    private float elapsed;
    private Vector3 from;
    private Transition target;
    private Action onDone;

    public void StartTransition(string name)
    {
        StartTransition(name, null);
    }

    public void StartTransition(string name, Action onDone)
    {
        if (running)
            Complete();
        State = name;
        target = Transitions.Find(t => t.Name == name);
        from = transform.localPosition;
        elapsed = 0;
        this.onDone = onDone;
        running = true;
    }

    private void Update()
    {
        if (!running)
            return;
        elapsed += Time.deltaTime;
        if (elapsed >= Duration)
        {
            Complete();
            return;
        }
        if (target != null)
            transform.localPosition = Vector3.Lerp(from, target.Position, elapsed / Duration);
    }

    private void Complete()
    {
        running = false;
        if (target != null)
            transform.localPosition = target.Position;
        var done = onDone;
        onDone = null;
        if (done != null)
            done();
    }
}
