/*
 * Carries a WorldData and an index on a BaseLogic component, with no behaviour of its own.
 */
using UnityEngine;

public class ClickWorldPlay : BaseLogic
{
    [HideInInspector]
    public WorldData mWorldData;
    public int index;
}
