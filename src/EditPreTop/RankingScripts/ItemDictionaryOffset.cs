/*
 * Local position the dictionary preview applies to a part prefab carrying this component.
 */
using UnityEngine;

public class ItemDictionaryOffset : MonoBehaviour
{
    public Vector3 offset = Vector3.zero;
}
