// Stand-in for NGUI: NGUITools helpers and the UICamera that routes touches to widgets.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(this GameObject parent, GameObject prefab)
    {
        return AddChild(parent, prefab, -1);
    }

    /// A copy of the prefab under the parent, at its origin with unit scale, on the given layer (-1: the parent's).
    public static GameObject AddChild(this GameObject parent, GameObject prefab, int layer)
    {
        GameObject go = Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            if (layer == -1) go.layer = parent.layer;
            else if (layer > -1 && layer < 32) go.layer = layer;
        }
        return go;
    }
}

/// Turns touches into widget messages; here it only carries the state that the game reads.
public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public GameObject current;
        public GameObject pressed;
    }

    public static List<UICamera> list = new List<UICamera>();
    public static MouseOrTouch currentTouch;
    public static RaycastHit lastHit;

    public bool allowMultiTouch = true;

    protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }
}
