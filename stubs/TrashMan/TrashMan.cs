// Stand-in for the TrashMan object pool (prime31) with no recycle bins set up in the scene: spawn
// clones the prefab; despawn takes the object out of its parent, deactivates and destroys it.
using UnityEngine;

public static class TrashMan
{
    public static GameObject spawn(GameObject go, Vector3? position = null, Quaternion? rotation = null)
    {
        var obj = Object.Instantiate(go);
        if (position.HasValue)
        {
            obj.transform.position = position.Value;
        }
        if (rotation.HasValue)
        {
            obj.transform.rotation = rotation.Value;
        }
        obj.SetActive(true);
        return obj;
    }

    public static void despawn(GameObject go)
    {
        go.SetActive(false);
        go.transform.SetParent(null);
        Object.Destroy(go);
    }

    internal static void Clear()
    {
    }
}
