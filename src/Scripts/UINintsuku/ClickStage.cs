/*
 * Base stage button: setting StageData fills the thumbnail, clear label and name label, and a
 * click reports the button's index to SelectStageDelegate. Subclasses override both members.
 */
using UnityEngine;
using Utilities.Nintsuku;

public class ClickStage : MonoBehaviour
{
    [HideInInspector]
    public int index;
    public UISprite imgStage;
    public UILabel lblTime;
    public UILabel lblName;
    protected StageData stageData;

    public IntegerDelegate SelectStageDelegate;
    [HideInInspector]
    public virtual StageData StageData
    {
        get
        {
            return stageData;
        }
        set
        {
            stageData = value;
            if (stageData != null)
            {
                imgStage.spriteName = Utilities.Nintsuku.Common.GetThumbnailAreaName((int)stageData.area_type_no);
                lblTime.text = string.Empty;
                // lblTime is cleared first so a reused button shows nothing for an uncleared
                // stage; cleared == 1 shows a localized label.
                if (stageData.cleared == 1)
                {
                    lblTime.text = Localization.Get("world_search_screen_user_world_tab_top_screen_4");
                }
                if (lblName != null)
                {
                    string displayWorldName = stageData.name;
                    // Names longer than 8 characters are cut to 8 plus "...", so "ABCDEFGHIJ"
                    // becomes "ABCDEFGH..."; exactly 8 characters stay whole.
                    if (displayWorldName.Length > 8)
                    {
                        displayWorldName = displayWorldName.Remove(8);
                        displayWorldName += "...";
                    }
                    lblName.text = displayWorldName;
                }
            }

        }
    }
    public virtual void OnClickStage()
    {
        if (SelectStageDelegate != null)
        {
            SelectStageDelegate(index);
        }
    }
}
