/*
 * One row in a follower list. Assigning FollowerData fills the labels, loads the icon and places
 * the unfollow button after the name. The click handlers reuse the same dictionary, either to
 * unfollow the user or to request that user's stage list.
 */
using UnityEngine;
using System.Collections.Generic;

public class FollowerSelectItem : MonoBehaviour
{
    public UILabel lblCreatorName;
    public UILabel lblStageCount;
    public UILabel lblFolloerCount;
	public UITexture texIcon;
	public UIButton btnUnFollow;
	public List<StageData> worldDatas;
	
	Dictionary<string, string> followerData;
	public Dictionary<string, string> FollowerData {
		get {
			return followerData;
		}
		
		set {
			followerData = value;
			
			// ユーザーアイコンの表示
			int creatorId = 0;
			// The icon is loaded only for a nonzero numeric superplayer_id, and the sprite behind
			// the name is then hidden.
			if (followerData.ContainsKey("superplayer_id") && int.TryParse(followerData["superplayer_id"], out creatorId) && creatorId != 0) {
				lblCreatorName.transform.parent.GetComponent<UISprite>().enabled = false;
				texIcon.LoadingTexture("/superplayer_icon/"+creatorId+".png");
			}
			
            lblCreatorName.text = followerData["name"];
	        // タイトルの位置を調整
	        Vector2 vPos = lblCreatorName.transform.localPosition;
	        // With a name label 100 wide, x becomes 20 + 50 = 70.
	        vPos.x = 20 + lblCreatorName.width / 2;
	        lblCreatorName.transform.localPosition = vPos;
			
			// フォローボタンの位置を調整
	        Vector2 vPos2 = btnUnFollow.transform.localPosition;
	        vPos2.x = lblCreatorName.transform.position.x + lblCreatorName.width / 2 + 50;
	        btnUnFollow.transform.localPosition = vPos2;

			// int.Parse throws when a count is missing or non-numeric. "#,0" groups thousands, so
			// 12345 shows as 12,345.
			lblStageCount.text = int.Parse(followerData["stage_count"]).ToString("#,0");
			lblFolloerCount.text = int.Parse(followerData["follow_count"]).ToString("#,0");
		}
	}

	public void OnClickUnFollow() {
		string user_id = followerData["user_id"];
		string name = followerData["name"];
		WorldManager.UserFollow(this, false, null, user_id, (() => {
			
			// リストを更新
			GameObject logicObj = GameObject.Find("Logic");
			SelectLogic sLogic = logicObj != null ? logicObj.GetComponent<SelectLogic>() : null;
			// The list screen is refreshed when a "Logic" object with SelectLogic exists;
			// otherwise the UnFollowed callback is raised.
			if (sLogic != null) {
				sLogic.GetList(true);
			} else if (UnFollowed != null) {
				UnFollowed();
			}
			
		}), name);
	}
	
	// ステージリスト（FollowerWorldListPanel）を表示
	public Utilities.Nintsuku.StringDelegate StageListSelected;
	public Utilities.Nintsuku.VoidDelegate UnFollowed;
	
	public void OnClickShowStageList() {
		if (StageListSelected != null) {
			StageListSelected(followerData["user_id"]);
		}
	}
}
