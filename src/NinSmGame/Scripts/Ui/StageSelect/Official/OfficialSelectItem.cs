/*
 * Shows one official world entry built from a server dictionary and starts that world when played.
 * SetWorldData must run first; OnClickPlayButton stores the world, selects its first stage, and
 * then notifies SelectedDelegate when one is set.
 */
using System.Collections;
using UnityEngine;

namespace Jallerio.Remake.StageSelect.Official {
    public class OfficialSelectItem : MonoBehaviour {
        
        [SerializeField]
        private UILabel _lblTitle;

        public UISprite sprite;

        private WorldData _worldData;
        public WorldSelectItem.SelectedDelegateEvent SelectedDelegate;

        public void SetWorldData(IDictionary detailData) {
            // The game_id, name and area values are cast to string, so any other value type throws
            // InvalidCastException.
            var data = new WorldData {
                id = (string)detailData["game_id"],
                name = (string)detailData["name"]
            };

            this._worldData = data;
            this.sprite.spriteName = "Btn_Word_" + (string)detailData["area"];
            this._lblTitle.text = Localization.Get("edit_preparation_world_tab_top_screen_2", true) + this._worldData.id;
        }

        public void OnClickPlayButton() {
            WorldManager.SetWorldData(this._worldData);
            WorldManager.SelectStageData(0);
            if (this.SelectedDelegate != null) {
                this.SelectedDelegate(this._worldData);
            }
        }
    }
}
