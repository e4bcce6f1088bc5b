using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of instances for each prefab path.
/// </summary>
public class K_ParticleRecycle
{
    private string[] mPaths;
    private List<GameObject>[] mPools;

    // Only stores the paths: the engine refuses Resources loads in a constructor, so each prefab
    // is loaded on first use.
    public K_ParticleRecycle(params string[] paths)
    {
        mPaths = paths;
        mPools = new List<GameObject>[paths.Length];
        for (int i = 0; i < paths.Length; i++)
        {
            mPools[i] = new List<GameObject>();
        }
    }

    /// <summary>
    /// A free (inactive) instance of prefab i, a new one when none is free.
    /// </summary>
    public GameObject Get(int i)
    {
        foreach (GameObject go in mPools[i])
        {
            if (!go.activeSelf)
            {
                return go;
            }
        }
        GameObject item = Object.Instantiate(K_ResourcesManager.Load<GameObject>(mPaths[i]));
        item.SetActive(false);
        mPools[i].Add(item);
        return item;
    }

    public GameObject Get(int i, Vector3 pos)
    {
        GameObject go = Get(i);
        go.transform.position = pos;
        return go;
    }

    public GameObject Use(int i)
    {
        return SetActive(Get(i));
    }

    public GameObject Use(int i, Vector3 pos)
    {
        return SetActive(Get(i, pos));
    }

    private static GameObject SetActive(GameObject go)
    {
        go.SetActive(true);
        return go;
    }
}
