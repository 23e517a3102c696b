/*
 * After start, turns each shop stage row into either a select row or a priced row based on
 * ownership, then makes the grid draggable. A logged-out player gets none of this.
 */
using System;
using Jallerio.Remake.Shop.Item;
using Jallerio.Remake.UI;
using UnityEngine;
using Utilities.Nintsuku;

namespace Jallerio.Remake.Shop {
    public class StageScrollView : BaseScrollView<StageItem, StageItemUi> {
        protected override void OnStart() {
            if (!GameMaster.IsLogin) {
                return;
            }

            for (var i = 0; i < Config.UnlockAreaMaxNo; i++) {
                // The lookup key is the number parsed from the literal plus i; the first area is
                // always selectable, and a release cost of -1 leaves that row as its item setter
                // left it.
                var parts = PartsManager.GetMyParts((int.Parse("923") + i).ToString());
                if (i == 0 || parts != null && parts.count >= 1) {
                    var ui = HasItems[this.List[i]];
                    ui.ShowSelectButton();
                } else {
                    if (GameMaster.StageReleaseCoin[i] != -1) {
                        var ui = HasItems[this.List[i]];
                        ui.SetPrice(GameMaster.StageReleaseCoin[i].ToString());
                    }
                }
            }
            
            var grid = GetComponentInChildren<UIGrid>();
            var boxCollider = grid.gameObject.AddComponent<BoxCollider>();
            boxCollider.size = GridUtils.GetGridSize(grid, this.List.Count);
            
            grid.gameObject.AddComponent<UIDragScrollView>();
        }
    }
}
