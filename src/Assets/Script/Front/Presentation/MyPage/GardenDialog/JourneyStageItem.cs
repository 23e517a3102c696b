/*
 * Sets a stage cell's images from its StageData. A boss stage shows a fixed boss thumbnail, and
 * other stages show their area thumbnail. Null data hides the thumbnail and shows an empty table.
 */
using UnityEngine;
using Utilities.Nintsuku;

public class JourneyStageItem :MonoBehaviour
{
	public UISprite imgStage;

	public UISprite imgTable;

	private StageData stageData;
    
	public StageData StageData {
		get {
			return stageData;
		}
		set {

			stageData = value;

			if (stageData != null) {

				if (stageData.is_boss == 1)
				{
					imgStage.spriteName = "area_thumb_boss";
				}
				else
				{
					imgStage.spriteName = Common.GetThumbnailAreaName(stageData.area_type_no);
				}
                
				// The table is always drawn as not cleared. No clear state is read here.
				imgTable.spriteName = "stage_not_clear";
			}
			else
			{
				imgStage.enabled = false;
				imgTable.spriteName = "stage_empty";
			}
		}
	}
}
