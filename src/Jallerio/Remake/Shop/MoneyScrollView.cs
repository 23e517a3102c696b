/*
 * Coin shop list that uses the shared scroll view with MoneyItem data and MoneyItemUi rows.
 */
using UnityEngine;
using Jallerio.Remake.UI;

namespace Jallerio.Remake.Shop
{
    public class MoneyScrollView : BaseScrollView<MoneyItem, MoneyItemUi>
    {
    }
}
