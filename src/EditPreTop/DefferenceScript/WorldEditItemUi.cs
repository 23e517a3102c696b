/*
 * Row for one world in a list. SetWorldData reads a dictionary of string fields, keeps a WorldData
 * holding only the id and name, and fills the title, creator, play count, clear rate, like count
 * and clear flag. Clicking play hands that WorldData to WorldManager, selects its first stage and
 * calls SelectedDelegate if one is set.
 */
using System.Collections;
using Jallerio.Remake;
using Jallerio.Remake.Logic;
using Utilities.Jallerio;
using UnityEngine;

namespace Jallerio.Remake.EditPreTop
{
    public class WorldEditItemUi : MonoBehaviour
    {
        public VoidDelegate SelectedDelegate;

        public UILabel lblTitle;

        public UILabel lblCreatorName;

        public UILabel lblPlayCount;

        public UILabel lblClearPercent;

        public GameObject clearFlag;

        [SerializeField]
        private UILabel _linekeUiLabel;

        WorldData worldData;

        public void SetWorldData(IDictionary detailData)
        {
            var world_data = new WorldData();
            world_data.id = (string)detailData["game_id"];
            world_data.name = (string)detailData["name"];

            string username = (string)detailData["username"];
            // Counts arrive as strings and go through int.Parse, so a value that is not a numeric
            // string throws here, before any label is set.
            int play_count = int.Parse((string)detailData["play_count"]);
            int clear_count = int.Parse((string)detailData["clear_count"]);
            bool isClear = int.Parse((string)detailData["clear"]) == 1;

            worldData = world_data;
            lblTitle.text = worldData.name;
            Vector2 pos = lblTitle.transform.localPosition;
            // Sets x to -280 plus half the title width, e.g. a 200-wide title gives -180.
            pos.x = -280 + lblTitle.width / 2;
            lblTitle.transform.localPosition = pos;

            SetLike(detailData);

            ChangeSuperPlayer();

            if (!string.IsNullOrEmpty(username)) {
                lblCreatorName.text = username;
            } else {
                lblCreatorName.parent.gameObject.SetActive(false);
            }

            // The "#,0" format groups thousands, e.g. 12345 shows as 12,345.
            lblPlayCount.text = play_count.ToString("#,0");

            int margin = 25;
            // A zero play or clear count shows a dash instead of a rate, which also keeps
            // GetClearPer from being called with zero plays.
            if (clear_count == 0 || play_count == 0) {
                lblClearPercent.text = "-";
            } else {
                lblClearPercent.text = Common.GetClearPerString(play_count, Common.GetClearPer(clear_count, play_count));
            }

            // Overwrites the earlier placement: x becomes half the title width plus the 25 margin
            // minus half this row's sprite width, e.g. title 200 and row 800 give 100 + 25 - 400 =
            // -275.
            Vector2 posC = lblTitle.transform.localPosition;
            posC.x = lblTitle.width / 2 + margin - GetComponent<UISprite>().width / 2;
            lblTitle.transform.localPosition = posC;

            // Cleared and uncleared worlds get different flag colours and localized texts.
            clearFlag.GetComponent<UISprite>().color = (isClear) ? new Color(0.9375f, 0.75f, 0.0625f) : new Color(0.98828125f, 0.59375f, 0.02734375f);
            clearFlag.GetComponentInChildren<UILabel>().text = (isClear) ? Localization.Get("world_search_screen_user_world_tab_play_preparation_screen_2") : Localization.Get("world_search_screen_user_world_tab_play_preparation_screen_1");
        }

        void ChangeSuperPlayer()
        {
        }

        void SetLike(IDictionary detailData)
        {
            var likeCount = int.Parse((string)detailData["like_count"]);
            _linekeUiLabel.text = likeCount.ToString("#,0");
        }

        public void OnClickPlayButton()
        {
            // WorldManager receives only the id and name filled in by SetWorldData.
            WorldManager.SetWorldData(worldData);
            WorldManager.SelectStageData(0);
            if (SelectedDelegate != null) {
                SelectedDelegate();
            }
        }
    }
}
