/*
 * Sets the layer of every descendant of a transform, depth-first by recursion, leaving the
 * parent's own layer unchanged.
 */
using UnityEngine;

public sealed class Layers
{
    public static void ChangeLayerForAllChildren (Transform parent, int layer)
    {
        int childCount = parent.childCount;
        for (int i = 0; i < childCount; i += 1)
        {
            var child = parent.GetChild(i);
            child.gameObject.layer = layer;
            ChangeLayerForAllChildren(child.transform, layer);
        }
    }
}
