/*
 * Read-only view of a world's stages: shows the world name and fills a grid of four StageEditItem
 * slots with up to four stages. Unlike the edit panel, it assigns no click delegates, so slots
 * keep their empty defaults. It also marks no slot as an add button.
 */
using Jallerio.Remake;
using System.Collections.Generic;
using UnityEngine;

namespace Jallerio.Remake.EditPreTop
{
    public class StagePublishedPanel : MonoBehaviour
    {
        private const int ItemCount = 4;

        [SerializeField]
        private GameObject _stageEditItemPrefab;

        [SerializeField]
        private UIGrid _grid;

        [SerializeField]
        private UILabel _nameLabel;

        private readonly List<StageEditItem> _editItems = new List<StageEditItem>();

        private void SetListItem()
        {
            _editItems.Clear();

            for (int i = 0; i < ItemCount; i++) {
                var go = Instantiate(_stageEditItemPrefab, _grid.gameObject.transform);
                _editItems.Add(go.GetComponent<StageEditItem>());
            }
        }

        public void SetItem(WorldData data)
        {
            SetListItem();

            _nameLabel.text = data.name;

            _editItems.ForEach(item => {
                item.Initialize();
            });

            var index = 0;
            // Stages beyond the slot count are ignored because index stops advancing at four.
            data.StageDatas.ForEach(stageData => {
                if (_editItems.Count <= index) {
                    return;
                }
                _editItems[index].Apply(stageData);
                index++;
            });
        }
    }
}
