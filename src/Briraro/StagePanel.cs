/*
 * Stage-extension purchase panel. Show fills labels with the world and stage slot limits for the
 * current and next stage level, plus the level-up cost. Update enables the OK button and tints it
 * white only while Coin covers that cost. OK runs Buy and Cancel returns the main panel to the top
 * panel. When coins fall short, Buy offers the money panel; otherwise it buys through GameMaster,
 * shows a confirmation dialog, then shows this panel again.
 */
using System;
using Jallerio.Remake.Shop;
using UniRx;
using UnityEngine;
using Utilities.Nintsuku;

namespace Jallerio.Remake.UI
{
  /// <summary>
  /// ステージ拡張パネル
  /// </summary>
  public class StagePanel : UiChanger
  {
    [SerializeField]
    private UiChangeManager _mainPanel;
    [SerializeField]
    private UiChanger _topPanel;
    [SerializeField]
    private UILabel _description;
    [SerializeField]
    private UILabel _currentWorldSlot;
    [SerializeField]
    private UILabel _newWorldSlot;
    [SerializeField]
    private UILabel _currentStageSlot;
    [SerializeField]
    private UILabel _newStageSlot;
    [SerializeField]
    private UiChangeManager _changeManager;
    [SerializeField]
    private UiChanger _moneyChanger;
    [SerializeField]
    private UILabel _priceLabel;
    [SerializeField]
    private UIButton _okButton;
    [SerializeField]
    private UIButton _cancelButton;
    private UIWidget[] okButtonWidgets; 
    public override void Show(UnityEngine.Object obj = null)
    {
      base.Show(obj);
      // The "{0}" placeholder becomes the cost; for example, a cost of 500 puts "500" in the text.
      this._description.text = Localization.Get("edit_border_extended_screen_2").Replace("{0}", StageLevelUtils.LevelUpCost(GameMaster.StageLevel).ToString());
      int currentLevel = GameMaster.StageLevel;
      int nextLevel = currentLevel + 1;
      this._currentWorldSlot.text = StageLevelUtils.WorldSlotLimit(currentLevel).ToString();
      this._newWorldSlot.text = StageLevelUtils.WorldSlotLimit(nextLevel).ToString();
      this._currentStageSlot.text = StageLevelUtils.StageSlotLimit(currentLevel).ToString();
      this._newStageSlot.text = StageLevelUtils.StageSlotLimit(nextLevel).ToString();
      this._priceLabel.text = StageLevelUtils.LevelUpCost(GameMaster.StageLevel).ToString();
    }

    private void Start()
    {
      // Child widgets are collected once here so Update can tint them every frame.
      this.okButtonWidgets = this._okButton.GetComponentsInChildren<UIWidget>();
      this._okButton.onClick.Add(new EventDelegate(() => this.Buy()));
      this._cancelButton.onClick.Add(new EventDelegate(() => this._mainPanel.ShowPanel(this._topPanel)));
    }

    private void Update()
    {
      // Rechecked every frame, so the button follows changes to Coin or StageLevel while the panel
      // is open.
      if (GameMaster.Coin >= StageLevelUtils.LevelUpCost(GameMaster.StageLevel))
      {
          this._okButton.enabled = true;
          foreach (UIWidget okButtonWidget in this.okButtonWidgets)
              okButtonWidget.color = UnityEngine.Color.white;
      }
      else
      {
          this._okButton.enabled = false;
          foreach (UIWidget okButtonWidget in this.okButtonWidgets)
              okButtonWidget.color = UnityEngine.Color.gray;
      }
    }

    private void Buy()
    {
      // The click handler repeats the cost check. When coins are short, choosing yes in the dialog
      // hides this panel and opens the money panel.
      if (GameMaster.Coin < StageLevelUtils.LevelUpCost(GameMaster.StageLevel))
      {
        DefaultDialog.ShowFixedStyleDialog(DefaultDialog.DialogFixedStyle.CoinNotEnoughConfirmation, yesSelected: (() =>
        {
          this.Hide();
          this._changeManager.ShowPanel(this._moneyChanger);
        }));
      }
      else
      {
        Debug.Log(string.Format("Gem:{0},Frame:{1}", GameMaster.Gem, GameMaster.StageLevel));
        // The purchase, dialog and final step are bound to this object's lifetime, so the final
        // step does not run if the object is destroyed first.
        SingletonMonoBehaviour<GameMaster>.Instance.BuyStageSlotAsync().ContinueWith(_ => DefaultDialog.ShowDialogAsync(Localization.Get("payment_stageslot"), string.Empty, DialogButtons.OK)).TakeUntilDestroy(this.gameObject).Subscribe(_ =>
        {
          this._mainPanel.ShowPanel(this);
          Debug.Log(string.Format("bought. Gem:{0},Frame:{1}", GameMaster.Gem, GameMaster.StageLevel));
        });
      }
    }
  }
}
