using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps children out of what leaves the app: it asks a multiplication an adult can answer, and
/// only the right answer runs the locked action. Any answer closes the lock.
/// </summary>
public class ParentalLockManager : zfMonoBehaviourSingleton<ParentalLockManager>
{
    public GameObject Panel;
    public Text Question;

    private Action onUnlock;
    private int expected;

    public void Init(Action onUnlock)
    {
        this.onUnlock = onUnlock;
        int a = UnityEngine.Random.Range(3, 10);
        int b = UnityEngine.Random.Range(11, 20);
        expected = a * b;
        Question.text = a + " x " + b + " = ?";
        Panel.SetActive(true);
    }

    public void Answer(int value)
    {
        var action = onUnlock;
        onUnlock = null;
        Panel.SetActive(false);
        if (value == expected && action != null)
            action();
    }
}
