using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads each Resources asset once and keeps it by path.
/// </summary>
public static class K_ResourcesManager
{
    private static Dictionary<string, Object> mCache = new Dictionary<string, Object>();

    public static void Initial()
    {
        mCache.Clear();
    }

    public static T Load<T>(string path) where T : Object
    {
        Object asset;
        if (!mCache.TryGetValue(path, out asset))
        {
            asset = Resources.Load<T>(path);
            mCache[path] = asset;
        }
        return (T)asset;
    }
}
