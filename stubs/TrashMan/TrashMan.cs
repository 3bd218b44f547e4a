// Stand-in for the TrashMan object pool (prime31): spawn clones the prefab or reuses a despawned
// copy of it; despawn deactivates the object and keeps it for reuse.
using System.Collections.Generic;
using UnityEngine;

public static class TrashMan
{
    private static readonly Dictionary<GameObject, Stack<GameObject>> pools = new Dictionary<GameObject, Stack<GameObject>>();
    private static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();

    public static GameObject spawn(GameObject go, Vector3? position = null, Quaternion? rotation = null)
    {
        GameObject obj = null;
        if (pools.TryGetValue(go, out var pool))
        {
            while (obj == null && pool.Count > 0)
            {
                obj = pool.Pop();
            }
        }
        if (obj == null)
        {
            obj = Object.Instantiate(go);
            prefabOf[obj] = go;
        }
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
        if (prefabOf.TryGetValue(go, out var prefab))
        {
            if (!pools.TryGetValue(prefab, out var pool))
            {
                pools[prefab] = pool = new Stack<GameObject>();
            }
            if (!pool.Contains(go))
            {
                pool.Push(go);
            }
        }
    }

    internal static void Clear()
    {
        pools.Clear();
        prefabOf.Clear();
    }
}
