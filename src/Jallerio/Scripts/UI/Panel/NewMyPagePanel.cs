/*
 * Builds the player's my-page: name, follow and follower counts, weekly like ranking and the
 * unclaimed achievement list. Show calls SetValues, which fetches the nickname and then starts
 * WaitFetch. WaitFetch sends three requests at once and waits until all three callbacks have run
 * before filling the labels and loading achievements. Every response carries a new access token
 * that is written back to GameMaster.Instance.access_token, so each later request reads the latest
 * one. Achievements come from the shared GameMaster.achievementData, which MyPageLogic refills
 * when it is empty or after a reward is claimed.
 */
using Jallerio.Remake.Profile;
using Jallerio.Remake.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jallerio.Scripts.UI.PopUp;
using UnityEngine;
using Nintsuku.Data.Sources;
using Utilities.Nintsuku;

namespace Jallerio.Scripts.UI.Panel
{
    public class NewMyPagePanel : MonoBehaviour
    {
        [SerializeField] private UILabel _playerName;
        [SerializeField] private UILabel _followNumber;
        [SerializeField] private UILabel _followerNumber;

        [SerializeField] private UiChanger _userNameEditorChanger;
        [SerializeField] private GameObject _followFollowerPanelPrefab;
        [SerializeField] private GameObject _likeRankingPanelPrefab;

        [SerializeField] private AchievementProgressPanel _achievementProgressPanelPrefab;
        [SerializeField] private AchievementScrollView _achievementScrollView;
        [SerializeField] private UILabel rankDate;
        [SerializeField] private UILabel weeklyLike;
        /// <summary>
        /// rankingResponse keeps the raw JSON of the last ranking reply, and rankingDate keeps the
        /// date-range text shown in rankDate.
        /// </summary>
        public string rankingResponse;
        public string rankingDate;

        private string userName;

        public void Close()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            SetValues();
        }

        public void OnClickUserNameDetail()
        {
            _userNameEditorChanger.Show(null);
        }

        /// <summary>
        /// Each popup is created at this panel's position and then run through the same SetParent,
        /// ResetScale and ResetLocalPosition steps as the other popups.
        /// </summary>
        public void OnClickRankingDetail()
        {
            var panel = Instantiate(_likeRankingPanelPrefab,
                gameObject.transform.position,
                Quaternion.identity
            ) as GameObject;

            panel.SetParent(gameObject);
            panel.ResetScale();
            panel.ResetLocalPosition();
        }

        public void OnClickFriendDetail()
        {
            var panel = Instantiate(_followFollowerPanelPrefab,
                gameObject.transform.position,
                Quaternion.identity);

            panel.SetParent(gameObject);
            panel.ResetScale();
            panel.ResetLocalPosition();

            // The popup gets the player's own id as a string and this panel's GameObject as its
            // parent panel.
            panel.GetComponent<FollowFollowerPopUp>().SetFollowingData(GameMaster.Instance.id.ToString());
            panel.GetComponent<FollowFollowerPopUp>().SetParentPanel(gameObject);
        }

        public void OnClickAchievementProgress(AchievementItem item)
        {
            var panel = Instantiate(_achievementProgressPanelPrefab,
                gameObject.transform.position,
                Quaternion.identity
            ) as AchievementProgressPanel;

            panel.gameObject.SetParent(gameObject);
            panel.gameObject.ResetScale();
            panel.gameObject.ResetLocalPosition();

            // Only the icon, title and reward count are passed on; the progress popup is opened
            // only for achievements that are not yet complete.
            panel.SetPanel(item.IconName, item.Title, item.rewardNum);
        }

        public void SetValues()
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("access_token", "" + GameMaster.Instance.access_token);
            param.Add("user_id", "" + GameMaster.Instance.id);
            // WaitFetch starts only inside this callback, so userName is already set when
            // WaitFetch later writes it to the label.
            ApiManager.Request(
                this,
                "/users/search",
                param,
                delegate (WWW response)
                {
                    IDictionary dic = (IDictionary)Json.Deserialize(response.text);
                    GameMaster.Instance.access_token = (string)dic["access_token"];
                    Dictionary<string, object> uDic = dic["user_data"] as Dictionary<string, object>;
                    userName = (string)uDic["nickname"];

                    StartCoroutine(WaitFetch());
                }
            );
        }

        private IEnumerator WaitFetch()
        {

            // Counts the requests still pending; each of the three callbacks lowers it by one, and
            // the loop below ends when it reaches zero.
            int doCount = 3;
            string name = string.Empty;
            string followCount = "0";
            string followerCount = "0";
            // These defaults stay on screen when a reply has no list: "0" for counts and "-" for
            // the weekly rank.
            string weeklyRank = "-";


            // Followings
            Dictionary<string, string> param = new Dictionary<string, string>();
            param = new Dictionary<string, string>();
            param.Add("access_token", "" + GameMaster.Instance.access_token);
            param.Add("user_id", "" + GameMaster.Instance.id);
            ApiManager.Request(
                this,
                "/users/follow_list",
                param,
                delegate (WWW follow_response)
                {
                    IDictionary follow_dic = (IDictionary)Json.Deserialize(follow_response.text);
                    GameMaster.Instance.access_token = (string)follow_dic["access_token"];
                    IList followsData = (IList)follow_dic["follows"];
                    doCount--;
                    // A follows list of 12 entries shows "12"; a null list keeps "0".
                    if (followsData != null) followCount = followsData.Count.ToString();
                }
            );

            // Followers
            param = new Dictionary<string, string>();
            param.Add("access_token", "" + GameMaster.Instance.access_token);
            param.Add("user_id", "" + GameMaster.Instance.id);
            ApiManager.Request(
                this,
                "/users/follower_list",
                param,
                delegate (WWW follower_response)
                {
                    IDictionary follower_dic = (IDictionary)Json.Deserialize(follower_response.text);
                    GameMaster.Instance.access_token = (string)follower_dic["access_token"];
                    IList FollwersData = (IList)follower_dic["followers"];
                    if (FollwersData != null) followerCount = FollwersData.Count.ToString();
                    doCount--;
                }
            );

            // Rank
            Dictionary<string, string> rankParam = new Dictionary<string, string>();
            rankParam.Add("access_token", "" + GameMaster.Instance.access_token);
            ApiManager.Request(
                this,
                "/users/weekly_likes_ranking",
                rankParam,
                delegate (WWW rankResponse)
                {
                    rankingResponse = rankResponse.text;
                    IDictionary rank_dic = (IDictionary)Json.Deserialize(rankResponse.text);
                    GameMaster.Instance.access_token = (string)rank_dic["access_token"];
                    IList rankData = rank_dic["my_ranking"] as IList;
                    if (rankData != null)
                    {
                        // If my_ranking has several entries, each one overwrites weeklyRank, so
                        // the last entry's weekly_likes is shown.
                        foreach (IDictionary k in rankData)
                        {
                            weeklyRank = (string)k["weekly_likes"];
                        }
                    }
                    // A non-empty begin date is shown as that date, a tilde, and the date seven
                    // days later in yyyy-MM-dd form; an empty one shows "---".
                    if ((string)rank_dic["begin"] != string.Empty)
                    {
                        DateTime beginRange = Convert.ToDateTime((string)rank_dic["begin"]);
                        rankingDate = (string)rank_dic["begin"] + "~" + beginRange.AddDays(7).ToString("yyyy-MM-dd");
                    }
                    else
                    {
                        rankingDate = "---";
                    }
                    rankDate.text = rankingDate;
                    doCount--;
                }
            );

            // Yields one frame at a time until all three callbacks have lowered doCount to zero.
            while (doCount > 0)
            {
                yield return 0;
            }

            _playerName.text = userName;
            weeklyLike.text = weeklyRank;
            _followNumber.text = "" + followCount;
            _followerNumber.text = "" + followerCount;
            
            FetchAchievement();
        }

        /// <summary>
        /// Uses the cached achievement data when present; otherwise MyPageLogic loads it and calls
        /// Fetch when done.
        /// </summary>
        public void FetchAchievement()
        {
            if (GameMaster.achievementData == null)
            {
                var myPageLogic = FindObjectOfType<MyPageLogic>();
                myPageLogic.GetAchievement(Fetch);
            }
            else
            {
                Fetch();
            }
        }

        public void Fetch()
        {
            List<Dictionary<string, object>> source = GameMaster.achievementData;
            // Each field is read through ToString and int.Parse, so a missing key or a non-numeric
            // value throws. The title is the localized name with "{0}" replaced by num; a num of
            // 10 puts "10" in the text.
            List<AchievementItem> items = (from Dictionary<string, object> dictionary in source
                                           select new AchievementItem
                                           {
                                               Id = int.Parse(dictionary["id"].ToString()),
                                               Type = int.Parse(dictionary["reward_type"].ToString()),
                                               CurrentProgressCount = int.Parse(dictionary["progress"].ToString()),
                                               IconName = dictionary["reward"].ToString(),
                                               rewardNum = int.Parse(dictionary["reward_num"].ToString()),
                                               MaxProgressCount = int.Parse(dictionary["num"].ToString()),
                                               Order = int.Parse(dictionary["order"].ToString()),
                                               Title = Localization.Get(dictionary["name"].ToString()).Replace("{0}", dictionary["num"].ToString()),
                                               RemainTime = dictionary["closed_time"].ToString(),
                                               Status = int.Parse(dictionary["status"].ToString())
                                           }).ToList();

            // The list is rebuilt from scratch each time, which lets FetchAchievement run again
            // after a claim to drop finished entries.
            this._achievementScrollView.Clear();
            foreach (AchievementItem item in items)
            {
                if (item.Status == 2) // 2: 取得済み
                {
                    continue;
                }

                this._achievementScrollView.Add(item);
            }


            // Every item the scroll view now holds gets the click handler, including any it held
            // before this call.
            foreach (AchievementItemUi itemUi in this._achievementScrollView.HasItems.Values)
            {
                itemUi.OnClick += this.AchievementOnClickEvent;
            }

            // The scroll position is reset in a coroutine, and the grid colliders are refreshed
            // after the new items are added.
            this.StartCoroutine(this._achievementScrollView.ResetPosisiton());
            this._achievementScrollView.RefreshGridCollider();
        }

        private void AchievementOnClickEvent(AchievementItemUi achievementItemUi)
        {
            AchievementItem item = achievementItemUi.Item;
            // With progress 3 of 5 the progress popup opens and nothing is sent; at 5 of 5 the
            // reward is claimed from the server.
            if (item.CurrentProgressCount < item.MaxProgressCount)
            {
                this.OnClickAchievementProgress(item);
                return;
            }

            Dictionary<string, string> achievementParams = new Dictionary<string, string>()
            {
                { "access_token", "" + GameMaster.Instance.access_token },
                { "achievement_id", "" + achievementItemUi.Item.Id }
            };
            ApiManager.Request(this, "/achievements/get_item", achievementParams,
                delegate (WWW response2)
                {
                    // The reward name is looked up from the item's IconName and shows up in the
                    // confirmation text.
                    var rewardName = this.GetRewardItemName(achievementItemUi.Item.IconName);
                    IDictionary dic2 = (IDictionary)Json.Deserialize(response2.text);
                    GameMaster.Instance.access_token = (string)dic2["access_token"];

                    // One more present is added to the header's count for the claimed reward.
                    GameMaster.Header.AddPresentCount(1);

                    var myPageLogic = FindObjectOfType<MyPageLogic>();
                    if (myPageLogic != null)
                    {
                        // MyPageLogic refetches the achievements before the dialog appears;
                        // without a MyPageLogic in the scene, no dialog is shown.
                        myPageLogic.GetAchievement(() =>
                        {
                            DefaultDialog dialog;
                            // In the achievement_get text, {0} becomes the reward name and {1}
                            // becomes the reward count.
                            var body = Localization.Get("achievement_get").Replace("{0}", rewardName)
                                .Replace("{1}", achievementItemUi.Item.rewardNum.ToString());
                            dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, body);
                            // OK calls FetchAchievement, so the list is rebuilt from the refreshed
                            // data and the claimed achievement drops out.
                            dialog.AddButton(DDButtonColor.White, DDBIcon.Non, "OK", FetchAchievement, true);
                            dialog.Show();
                        }
                        );
                    }
                });
        }

        /// <summary>
        /// Turns a reward item id into a localization key and returns the localized name.
        /// </summary>
        private string GetRewardItemName(string rewardItem)
        {
            string itemType = string.Empty;
            Parts parts = PartsManager.FindPartsFromCache(rewardItem);
            if (parts != null)
            {
                // For a cached part, its category chooses the key prefix: "1" gives ground_, "2"
                // gives mascot_, "3" gives trap_ and "4" gives decoration_, each followed by the
                // id.
                switch (parts.category)
                {
                    case "2":
                        itemType = "mascot_" + rewardItem;
                        break;
                    case "3":
                        itemType = "trap_" + rewardItem;
                        break;
                    case "1":
                        itemType = "ground_" + rewardItem;
                        break;
                    case "4":
                        itemType = "decoration_" + rewardItem;
                        break;
                }
            }
            else if (Common.GetItemCategoryID(rewardItem) == "8")
            {
                itemType = "trap_8";
            }

            return Localization.Get(itemType);
        }
    }
}
