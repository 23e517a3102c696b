/*
 * Pages a list of dictionaries into a grid, 30 rows per page and at most five pages. Show resets
 * to page one and starts ShowWorldList. OnChangeScrollEvent advances the page and loads the next
 * rows when the scroll bar reaches its end and no load is running. ShowWorldList removes entries
 * whose status is "0" or "99" from the caller's own list, so the page counts use the filtered
 * size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Jallerio.Remake.StageSelect {
    public class DataScroller : MonoBehaviour {

        private UIScrollView _scrollView;
        private UIScrollBar _scrollBar;
        private UIGrid _uiGrid;

        private bool _isScrollDataLoading;
        private List<IDictionary> _originalData;

        private Action<GameObject, IDictionary> _addAction;
        private int _scrollIndex;

        private GameObject _prefab;
        public void Show(UIScrollView scrollView, UIScrollBar scrollBar, UIGrid grid, GameObject prefab, List<IDictionary> data, Action<GameObject, IDictionary> action) {
            this._scrollView = scrollView;
            this._scrollBar = scrollBar;
            this._uiGrid = grid;
            this._prefab = prefab;

            this._scrollIndex = 1;
            this._originalData = data;
            this._addAction = action;
            StartCoroutine(ShowWorldList(this._originalData));
        }

        public void OnChangeScrollEvent() {
            if (!(_isScrollDataLoading || _originalData == null)) {
                // (Count - 1) / 30 is the last page index counted from zero, so 75 items allow
                // advancing from pages 1 and 2 up to page 3; the < 5 check stops at page 5.
                if (_scrollIndex <= (_originalData.Count - 1) / 30 && _scrollIndex < 5) {
                    if (_scrollBar.value >= 1.0f) {
                        _scrollIndex++;
                        StartCoroutine(ShowWorldList(_originalData));
                    }
                }
            }
        }

        private IEnumerator ShowWorldList(List<IDictionary> listData) {
            yield return null;
            if (_scrollIndex == 1) {
                DeleteAllChildren(_uiGrid);
            }
            // The second wait gives the destroyed rows time to leave, so childCount below reflects
            // the cleared grid.
            yield return null;

            int showPage = _scrollIndex;

            // サーバーから一覧を取得成功
            if (listData != null) {
                List<IDictionary> removeData = new List<IDictionary>();
                foreach (IDictionary d in listData) {
                    if ((string)d["status"] == "0" || (string)d["status"] == "99") {
                        removeData.Add(d);
                    }
                }

                foreach (var key in removeData) {
                    listData.Remove(key);
                }

                // Rows are added only while the grid holds fewer children than both the data and
                // this page's end, so a second load of the same page adds nothing.
                if (this._uiGrid.transform.childCount < listData.Count && this._uiGrid.transform.childCount < showPage * 30) {
                    _isScrollDataLoading = true;

                    // ダイアログ表示
                    DefaultDialog dialog = DefaultDialog.Instantiate(DialogStyle.Updating, string.Empty, string.Empty);
                    dialog.Show();

                    // With 100 items, page 1 gives 100 - 30 = 70, so limit is 30 and rows 0 to 29
                    // are made; when fewer than 30 items lie past this page's end, limit is the
                    // full count.
                    int limit = listData.Count - (showPage * 30) < 30 ? listData.Count : 30 + (showPage - 1) * 30;
                    for (int i = (showPage - 1) * 30; i < limit; i++) {
                        IDictionary detailData = listData[i];
                        GameObject listItem = GameObject.Instantiate(this._prefab) as GameObject;
                        _addAction(listItem, detailData);
                    }

                    yield return null;
                    _uiGrid.repositionNow = true;

                    // スクロールの位置補正
                    if (showPage == 1) {
                        _scrollView.ResetPosition();
                        // 全てのアイテムが表示されないと等倍処理にならないため、暫定対応
                        _scrollView.Invoke("UpdateScrollbars", 0.1f);
                    } else {
                        // Page 3 sets the bar to 2/3, the share of the content taken by the two
                        // earlier pages.
                        float pos = (float)(showPage - 1) / (float)(showPage);
                        _scrollBar.value = pos;

                        _scrollView.Invoke("UpdatePosition", 0.1f);
                    }

                    yield return null;

                    // ダイアログ破棄
                    dialog.Dismiss(false);
                    // The flag clears only here, after the dialog closes, so scroll events are
                    // ignored for the whole load.
                    _isScrollDataLoading = false;
                }
            }
        }

        public void DeleteAllChildren(UIGrid grid) {
            if (grid == null)
                return;

            foreach (Transform child in grid.transform) {
                GameObject.Destroy(child.gameObject);
            }
        }
    }
}
