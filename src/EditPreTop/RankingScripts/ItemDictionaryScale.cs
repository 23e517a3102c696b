/*
 * Local scale the dictionary preview applies to a part prefab carrying this component.
 */
using UnityEngine;

public class ItemDictionaryScale : MonoBehaviour
{
    public Vector3 scale = Vector3.one;
}
