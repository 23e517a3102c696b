/*
 * Fills one achievement row from its Item: title, progress bar, zero-padded counts, an icon chosen
 * by item category, and a remaining-time label for types 2 and 3. When less than a day remains, a
 * one-second UniRx timer counts the label down to zero. The timer is tied to this component's
 * lifetime. OnclickEvent raises OnClick with this row.
 */
using System;
using Jallerio.Remake.Shop;
using UniRx;
using UnityEngine;
using Utilities.Nintsuku;

namespace Jallerio.Remake.Profile
{
    public class AchievementItemUi : MonoBehaviour, IHasItem<AchievementItem>
    {
        [SerializeField] private UI2DSprite _iconSprite;
        [SerializeField] private UILabel _titleLabel;
        [SerializeField] private UIProgressBar _progressBar;
        [SerializeField] private UILabel _progressCountLabel;
        [SerializeField] private UILabel _remainTimeLabel;
        [SerializeField] private GameObject _dailyBatch;
        /// <summary>
        /// Seconds left. It stays 0 for types other than 2 and 3, which keeps the countdown off.
        /// </summary>
        private int remainTime;

        private IConnectableObservable<int> _countDownObservable;

        /// <summary>
        /// Starts with an empty handler, so raising the event needs no null check.
        /// </summary>
        public event OnClickDelegate OnClick = _ => { };

        public AchievementItem Item { get; set; }

        public void Initialize()
        {
            GetComponent<UISprite>().depth = 11;
            _titleLabel.text = Item.Title;
            _progressBar.value = (float) Item.CurrentProgressCount / Item.MaxProgressCount;

            // Pads each count to at least three digits; for example, 7 of 50 reads 007/050.
            var currentString = Item.CurrentProgressCount.ToString().PadLeft(3, '0');
            var maxString = Item.MaxProgressCount.ToString().PadLeft(3, '0');
            _progressCountLabel.text = $"{currentString}/{maxString}";

            // Category "8" uses the coin icon. Any other category loads a sprite named by
            // IconName.
            if (Common.GetItemCategoryID(Item.IconName) == "8")
            {
                _iconSprite.sprite2D = Resources.Load<Sprite>("Icons/coin");
            }
            else
            {
                var itemId = PartsManager.ItemMasterByPartsKey(Common.GetItemPartsKeyByItemID(Item.IconName)).ItemId.ToString();
                _iconSprite.sprite2D = Resources.Load<Sprite>("PartsMasterImage/" + Item.IconName);
            }

            if (Item.Type == 2)
            {
                _dailyBatch.gameObject.SetActive(true);

                // Type 2 counts down to the start of tomorrow. Both times are passed as strings,
                // and the result is shown as seconds.
                remainTime = (int) Common.TimeSpan(DateTime.Today.AddDays(1).ToString(), DateTime.Now.ToString());
                _remainTimeLabel.text = Common.StringForSeconds(remainTime);
            }
            else if (Item.Type == 3)
            {
                // Type 3 shows a seconds-based label when less than one day is left, and a
                // days-based label otherwise. Only the first branch sets remainTime.
                if (DateTime.Parse(Item.RemainTime).Subtract(DateTime.Now).TotalDays < 1)
                {
                    remainTime = (int)Common.TimeSpan(Item.RemainTime, DateTime.Now.ToString());
                    _remainTimeLabel.text = Common.StringForSeconds(remainTime);
                }
                else
                {
                    _remainTimeLabel.text = Common.StringForDays((int)Common.TimeSpan(Item.RemainTime, DateTime.Now.ToString()));
                }
            }

            // The countdown runs only for 1 to 86399 seconds. For example, 90 ticks down once per
            // second until TakeWhile sees 0. AddTo stops it when this component is destroyed.
            if (remainTime > 0 && remainTime < 86400)
            {
                Observable.Timer(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1))
                    .TakeWhile(_ => remainTime > 0)
                    .Subscribe(_ =>
                    {
                        remainTime -= 1;
                        _remainTimeLabel.text = Common.StringForSeconds(remainTime);
                    })
                    .AddTo(this);
            }
        }

        public void OnclickEvent()
        {
            OnClick(this);
        }

        public delegate void OnClickDelegate(AchievementItemUi achievementItemUi);
    }
}
