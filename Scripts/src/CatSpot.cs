/*
 * Holds a serializable array of cat GameObjects, editable in the Unity inspector.
 */
using UnityEngine;

[System.Serializable]
public class CatSpot {
    public GameObject[] Cat;
}
