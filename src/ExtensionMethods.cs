/*
 * Sets a GameObject's layer and, by default, the layer of every descendant, inactive ones
 * included, through their Transforms.
 */
using UnityEngine;

public static class ExtensionMethods
{
    public static void SetLayer(this GameObject parent, int layer, bool includeChildren = true)
    {
        parent.layer = layer;
        if (includeChildren)
        {
            foreach (Transform trans in parent.transform.GetComponentsInChildren<Transform>(true))
            {
                trans.gameObject.layer = layer;
            }
        }
    }
}
