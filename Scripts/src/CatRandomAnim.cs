/*
 * Fires the Animator's "Animate" trigger at random intervals: each wait is drawn between minTime
 * and maxTime, counted up from frame deltas, and redrawn after every trigger.
 */
using UnityEngine;

public class CatRandomAnim : MonoBehaviour {

    [SerializeField]
    private float minTime;
    [SerializeField]
    private float maxTime;

    private float currentTime;
    private float timeToReach;

    private void Start() {
        timeToReach = Random.Range(minTime, maxTime);
    }

    private void Update() {
        currentTime += Time.deltaTime;

        if (currentTime >= timeToReach) {
            GetComponent<Animator>().SetTrigger("Animate");
            currentTime = 0;
            timeToReach = Random.Range(minTime, maxTime);
        }
    }
}
