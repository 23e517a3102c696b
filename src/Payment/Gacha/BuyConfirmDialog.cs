/*
 * Caution dialog that shows a coin amount with thousand separators, e.g. 1500 as 1,500.
 */
using UnityEngine;

using Jallerio.Remake.DataMoving;

namespace Jallerio.Remake.Gacha
{
    public class BuyConfirmDialog : CautionDialog
    {
        [SerializeField]
        private UILabel _coinLabel;

        public int Coin { set { _coinLabel.text = string.Format("{0:#,#}", value);} }
    }
}
