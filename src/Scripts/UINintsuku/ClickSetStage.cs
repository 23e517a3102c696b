/*
 * A stage button that reports both its StageData and its GameObject to a SelectDelegate on click,
 * instead of an index. It shows usedImage when marked selected, and setting IsSelected only ever
 * turns usedImage on.
 */
using UnityEngine;

public class ClickSetStage : ClickStage
{
    public GameObject usedImage;

    private bool isSelected = false;

    public bool IsSelected
    {
        get
        {
            return isSelected;
        }
        set
        {
            isSelected = value;
            if(isSelected)
            {
                usedImage.SetActive(true);
            }
        }
    }
    public override void OnClickStage()
    {
        if(SelectStageSetDelegate!=null)
        {
            SelectStageSetDelegate(this.stageData, gameObject);
        }
    }

    public SelectDelegate SelectStageSetDelegate;

    public delegate void SelectDelegate(StageData data, GameObject obj);
}
