using UnityEngine;

/// <summary>
/// The animation speed option, kept in PlayerPrefs; a negative speed restores the stored one.
/// </summary>
public class OptionsManager : zfMonoBehaviourSingleton<OptionsManager>
{
    public int Speed { get; private set; }

    public void SetSpeed(int speed)
    {
        if (speed < 0)
            speed = PlayerPrefs.GetInt("Speed", 1);
        else
            PlayerPrefs.SetInt("Speed", speed);
        Speed = speed;
    }
}
