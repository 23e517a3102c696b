/*
 * Weekly like ranking panel. On Start it finds NewMyPagePanel, parses that panel's stored JSON
 * ranking response, and shows the ranking date. It maps each entry's nickname, rank and
 * weekly_likes into a string dictionary. It then creates one LikeRankingItem prefab per entry
 * under the grid and repositions the grid. Close destroys the whole panel.
 */
using System;
using LitJson;
using Jallerio.Scripts.UI.Panel;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Jallerio.Remake.Profile
{
    /// <summary>
    /// Label holder on the row prefab; ApplyItems fills its three labels.
    /// </summary>
    public class LikeRankingItem : MonoBehaviour
    {
        public UILabel NameLabel;
        public UILabel RankingLabel;
        public UILabel LikeLabel;
    }

    public class LikeRankingPanel : MonoBehaviour
    {
        [SerializeField] UIGrid _uiGrid;
        [SerializeField] GameObject _itemPrefab;

        private NewMyPagePanel panel;
        public UILabel dateLabel;

        void Start()
        {
            panel = FindObjectOfType<NewMyPagePanel>();
            PickUpRanking(ApplyItems);
        }

        void PickUpRanking(Action<List<Dictionary<string, string>>> action)
        {
            var list = new List<Dictionary<string, string>>();
            // Requires panel.rankingResponse to be set before Start. Every ranking field is read
            // with a string cast.
            var response = (IDictionary) Json.Deserialize(panel.rankingResponse);
            IList rankings = (IList) response["rankings"];
            dateLabel.text = panel.rankingDate;

            foreach (IDictionary ranking in rankings)
            {
                var dic = new Dictionary<string, string>
                {
                    {"name", (string) ranking["nickname"]},
                    {"rank", (string) ranking["rank"]},
                    {"like", (string) ranking["weekly_likes"]},
                };
                list.Add(dic);
            }
            
            action(list);
        }

        public void ApplyItems(List<Dictionary<string, string>> list)
        {
            list.ForEach(dictionary =>
            {
                // Scale and position are reset after reparenting, so the grid's layout alone
                // places the row.
                GameObject obj = Instantiate(_itemPrefab);
                obj.SetParent(_uiGrid.gameObject);
                obj.ResetScale();
                obj.ResetLocalPosition();

                var item = obj.GetComponent<LikeRankingItem>();
                item.NameLabel.text = dictionary["name"];
                item.RankingLabel.text = dictionary["rank"];
                item.LikeLabel.text = dictionary["like"];
            });

            // The grid is repositioned once, after all rows are added.
            _uiGrid.Reposition();
        }

        public void Close()
        {
            Destroy(gameObject);
        }
    }
}
