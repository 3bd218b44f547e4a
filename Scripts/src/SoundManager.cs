using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays named sounds. There is no audio output, so the manager keeps what is playing: an effect
/// for EffectLength seconds, a looping sound (the theme, the game music) until it is stopped.
/// </summary>
public class SoundManager : MonoBehaviourSingleton<SoundManager>
{
    public const string GameMusic = "GameMusic";

    public float EffectLength = 1f;
    public List<string> Loops = new List<string> { "Theme", GameMusic };

    public List<string> Playing = new List<string>();
    private readonly List<float> remaining = new List<float>();

    public void Play(string name)
    {
        Playing.Add(name);
        remaining.Add(Loops.Contains(name) ? float.PositiveInfinity : EffectLength);
    }

    public void Stop(string name)
    {
        for (int i = Playing.Count - 1; i >= 0; i--)
        {
            if (Playing[i] == name)
                RemoveAt(i);
        }
    }

    /// <summary>
    /// Stops the effects and the theme; the game music has its own stop.
    /// </summary>
    public void StopAllSounds()
    {
        for (int i = Playing.Count - 1; i >= 0; i--)
        {
            if (Playing[i] != GameMusic)
                RemoveAt(i);
        }
    }

    public void StartPlayingGameMusic()
    {
        if (!Playing.Contains(GameMusic))
            Play(GameMusic);
    }

    public void StopPlayingGameMusic()
    {
        Stop(GameMusic);
    }

    private void Update()
    {
        for (int i = Playing.Count - 1; i >= 0; i--)
        {
            remaining[i] -= Time.deltaTime;
            if (remaining[i] <= 0)
                RemoveAt(i);
        }
    }

    private void RemoveAt(int index)
    {
        Playing.RemoveAt(index);
        remaining.RemoveAt(index);
    }
}
