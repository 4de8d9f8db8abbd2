using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawn takes an inactive copy of the prefab from its pool, or makes a new one; Recycle puts a
/// spawned object back in its pool. An object that was never spawned is destroyed instead.
/// </summary>
public static class ObjectPoolExtensions
{
    static Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();
    static Dictionary<GameObject, GameObject> spawned = new Dictionary<GameObject, GameObject>();

    public static GameObject Spawn(this GameObject prefab, Transform parent)
    {
        return Spawn(prefab, parent, prefab.transform.localPosition);
    }

    public static GameObject Spawn(this GameObject prefab, Transform parent, Vector3 localPosition)
    {
        List<GameObject> pool;
        if (!pools.TryGetValue(prefab, out pool))
        {
            pool = new List<GameObject>();
            pools[prefab] = pool;
        }
        // Copies destroyed since, by a scene load or by their own code, are dropped.
        pool.RemoveAll(go => go == null);
        GameObject obj = pool.Find(go => !go.activeSelf);
        if (obj == null)
        {
            obj = Object.Instantiate(prefab, parent);
            pool.Add(obj);
            spawned[obj] = prefab;
        }
        else
        {
            obj.transform.SetParent(parent, false);
            obj.transform.SetAsLastSibling();
        }
        obj.transform.localPosition = localPosition;
        obj.SetActive(true);
        return obj;
    }

    public static void Recycle(this GameObject obj)
    {
        if (spawned.ContainsKey(obj))
        {
            obj.SetActive(false);
        }
        else
        {
            Object.Destroy(obj);
        }
    }
}
