/*
 * Keeps a fixed set of empty container objects, one per cached page, and swaps which one sits
 * under the scroll view's UIGrid. Items are parented into a container with ApplyItemToCache and
 * removed with DeleteAllChildren. ApplyGrid parks every container, deactivated, under the scroll
 * view's parent, then activates and attaches the chosen one, so only one page shows at a time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jallerio.Remake.StageSelect {
    public class CachingScrollView {

        private readonly UIScrollView _scrollView;
        private readonly List<GameObject> _cacheGrids;
        private readonly UIGrid _uiGrid;
        private readonly UIScrollBar _scrollBar;
        private readonly GameObject _shelterGameObject;

        public CachingScrollView(UIScrollView scrollView, UIGrid uiGrid, UIScrollBar scrollBar, int cacheCount) {
            this._scrollView = scrollView;
            this._uiGrid = uiGrid;
            this._scrollBar = scrollBar;
            // The scroll view's parent is the parking place for containers that are not shown.
            this._shelterGameObject = scrollView.transform.parent.gameObject;
            this._cacheGrids = this.MakeChacheGrids(cacheCount);
        }

        public GameObject ApplyGrid(int index) {
            this.MoveToShelter();

            // index must be from 0 to cacheCount - 1, or the list indexer throws.
            _cacheGrids[index].SetActive(true);
            _cacheGrids[index].transform.parent = _uiGrid.gameObject.transform;
            // ResetPosition runs after the swap so the view measures the newly attached content.
            this._scrollView.ResetPosition();

            return _cacheGrids[index];
        }

        public void ApplyItemToCache(int index, List<GameObject> gameObjects) {
            var grid = _cacheGrids[index];
            gameObjects.ForEach(o => {
                this.AddChild(grid, o);
            });
        }

        public void ApplyItemToCache(int index, GameObject child) {
            var grid = _cacheGrids[index];
            this.AddChild(grid, child);
        }

        private void MoveToShelter() {
            this._cacheGrids.ForEach(o => {
                o.gameObject.transform.parent = this._shelterGameObject.gameObject.transform;
                o.SetActive(false);
            });
        }

        private List<GameObject> MakeChacheGrids(int cacheCount) {
            var list = new List<GameObject>();
            for (int k = 0; k < cacheCount; k++) {
                // New containers start inactive under the scroll view itself, named
                // Shelter0GameObject, Shelter1GameObject and so on.
                var go = new GameObject();
                go.name = string.Format("Shelter{0}GameObject", k);
                go.gameObject.transform.parent = this._scrollView.gameObject.transform;
                go.SetActive(false);
                list.Add(go);
            }

            return list;
        }

        private void AddChild(GameObject parent, GameObject child) {
            child.transform.parent = parent.transform;
        }

        public void DeleteAllChildren(int index) {
            foreach (Transform child in this._cacheGrids[index].transform) {
                // Object.Destroy takes effect at the end of the frame, so the children still count
                // until then.
                Object.Destroy(child.gameObject);
            }
        }
    }
}
