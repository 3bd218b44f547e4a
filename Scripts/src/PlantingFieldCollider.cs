/*
 * Stores a field index and an X, Y grid position on a collider.
 */
using UnityEngine;

public class PlantingFieldCollider : MonoBehaviour
{
    public int FieldIndex;
    public int X;
    public int Y;
}
