using UnityEngine;

/// <summary>
/// Hierarchy helpers on GameObject and Transform: layer setting for a whole subtree and lookup of
/// a descendant by name.
/// </summary>
public static class GameObjectExtensions
{
    /// <summary>
    /// Sets the layer of the object and, unless told otherwise, of all its descendants, inactive
    /// ones included.
    /// </summary>
    public static void SetLayer(this GameObject gameObject, int layer, bool includeChildren = true)
    {
        gameObject.layer = layer;
        if (!includeChildren)
        {
            return;
        }

        foreach (Transform child in gameObject.transform)
        {
            child.gameObject.SetLayer(layer);
        }
    }

    /// <summary>
    /// The first descendant with that name in a depth-first walk, or null; the object itself is
    /// not matched.
    /// </summary>
    public static Transform FindInChildren(this Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
            {
                return child;
            }

            Transform found = child.FindInChildren(name);
            if (found != null)
            {
                return found;
            }
        }

        return null;
    }

    public static GameObject FindInChildren(this GameObject parent, string name)
    {
        Transform found = parent.transform.FindInChildren(name);
        return found != null ? found.gameObject : null;
    }
}
