/*
 * A stage button whose null StageData shows its own UISprite and hides areaFrame. A non-null
 * StageData shows the frame, hides the sprite, and fills the details through ClickStage's setter.
 */
using UnityEngine;

public class ClickMyStage :ClickStage {

    public GameObject areaFrame;

    [HideInInspector]
    public override StageData StageData
    {
        get
        {
            
            return stageData;
        }
        set
        {
            if (value == null)
            {
                areaFrame.SetActive(false);
                stageData = null;
                GetComponent<UISprite>().enabled = true;
            }
            else
            {
                areaFrame.SetActive(true);
                base.StageData = value;
                GetComponent<UISprite>().enabled = false;
            }
        }
    }
}
