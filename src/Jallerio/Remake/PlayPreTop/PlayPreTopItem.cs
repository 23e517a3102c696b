/*
 * Fills one row of a world list. SetWorldData reads a dictionary of string values and keeps the
 * game id and name for the play callback. It also fills the title, creator, play count, like count
 * and cleared badge. OnClickPlayButton passes the stored world data to whatever handler was
 * assigned to SelectedDelegate.
 */
using Jallerio.Scripts.UI.Panel;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace Jallerio.Remake.PlayPreTop
{
    public class PlayPreTopItem : MonoBehaviour
    {
        public enum TypeEnum
        {
            Search,
            Closed,
            Published,
        }

        public delegate void SelectedDelegateEvent(WorldData data);

        public UILabel lblTitle;
        public UILabel lblCreatorName;
        public UILabel lblPlayCount;

        [SerializeField] GameObject _clearFlagGameObject;
        [SerializeField] UILabel _linekeUiLabel;

        WorldData worldData;

        /// <summary>
        /// 選択時に呼ばれるデリゲード
        /// </summary>
        public SelectedDelegateEvent SelectedDelegate;

        /// <summary>
        /// 与えられた変数に従って表示を更新する
        /// </summary>
        public void SetWorldData(System.Collections.IDictionary detailData, bool isCleared)
        {
            // Only id and name are kept. Every value is cast to string, so play_count and
            // like_count must arrive as numeric strings or int.Parse throws.
            var data = new WorldData
            {
                id = (string)detailData["game_id"],
                name = (string)detailData["name"],
            };
            var username = (string)detailData["username"];
            var play_count = int.Parse((string)detailData["play_count"]);

            this.worldData = data;

            // The title text comes from WorldManager.GetStageName, not from the dictionary's name.
            this.lblTitle.text = WorldManager.GetStageName();
            var lp = (Vector2)this.lblTitle.transform.localPosition;
            lp.x = -280 + this.lblTitle.width / 2;
            this.lblTitle.transform.localPosition = lp;

            // いいね
            this.SetLike(detailData);

            //作者名
            if (!string.IsNullOrEmpty(username))
            {
                this.lblCreatorName.text = username;
            }
            else
            {
              // When there is no creator name, the label's parent object is hidden rather than
              // showing an empty name.
              lblCreatorName.parent.gameObject.SetActive(false);  
            }

            //プレイ回数
            this.lblPlayCount.text = play_count.ToString("#,0");

            var PADDING = 25;
            var lp2 = (Vector2)this.lblTitle.transform.localPosition;
            // Places the title's left edge PADDING inside the item sprite's left edge. With a
            // label width of 200 and an item width of 600, x = 100 + 25 - 300 = -175.
            lp2.x = this.lblTitle.width / 2 + PADDING - this.GetComponent<UISprite>().width / 2;
            this.lblTitle.transform.localPosition = lp2;
            // The badge colour and its localized text both depend on isCleared.
            _clearFlagGameObject.GetComponent<UISprite>().color = isCleared ? new Color(0.9375f, 0.75f, 0.0625f) : new Color(0.98828125f, 0.59375f, 0.02734375f);
            _clearFlagGameObject.GetComponentInChildren<UILabel>().text = Localization.Get(isCleared ? "world_search_screen_user_world_tab_play_preparation_screen_2" : "world_search_screen_user_world_tab_play_preparation_screen_1");
        }
        /// <summary>
        /// いいねたちを設定
        /// </summary>
        void SetLike(System.Collections.IDictionary detailData)
        {
            var like_count = int.Parse((string)detailData["like_count"]);
            // Formats with group separators; for example, 12345 becomes 12,345 under a culture
            // that uses commas.
            this._linekeUiLabel.text = like_count.ToString("#,0");
        }

        public void OnClickPlayButton()
        {
            // Nothing happens if no handler is assigned.
            if (this.SelectedDelegate != null)
            {
                this.SelectedDelegate(this.worldData);
            }
        }
    }
}
