/*
 * On play click, hands the held world data to WorldManager, then notifies the optional
 * SelectedWorldDelegate.
 */
using UnityEngine;
using Utilities.Nintsuku;

public class ClickPublicWorld : BaseLogic
{
    [HideInInspector]
    WorldData mWorldData;

    public VoidDelegate SelectedWorldDelegate;
    public void OnClickWorldPlay()
    {
        WorldManager.SetWorldData(mWorldData);
        //シーン切り替えの代わり
        if (SelectedWorldDelegate != null)
        {
            SelectedWorldDelegate();
        }
    }
}
