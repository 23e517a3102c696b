/*
 * Drives a dialog that shows one of three views, chosen by mDialogAgeStatus: payment confirmation,
 * birth-date entry and birth-date confirmation. It also holds a row of buttons added at runtime.
 * Show opens it with a scale tween, applies the view through ChangeView and registers it with
 * DialogManager. Dismiss reverses the tween, and ShowFinished unregisters the dialog only after
 * Dismiss has cleared isFinishShown. ChangedValue clamps the year, month and day inputs, and the
 * getters read the same labels as text or as integers.
 */
using System;
using UnityEngine;

public class DialogAgeInput : MonoBehaviour
{

    public DefaultDialogButton buttonPref;

    [Header("ダイアログ")]
    public GameObject dialogBody;
    public UITexture background;
    public UIGrid gridButtonsContainer;

    [Header("課金確認と生年月日のGameObject")]
    public GameObject objPaymentConfirm;
    public GameObject objAgeInput;
    public GameObject objAgeInputConfirm;

    [Header("生年月日")]
    public UILabel lblExample;
    public UILabel lblYear;
    public UILabel lblMonth;
    public UILabel lblDay;

    [Header("生年月日の確認")]
    public UILabel lblYMDConfirm;

    /// <summary>
    /// True from Show until Dismiss; ShowFinished uses it to tell an opening from a closing.
    /// </summary>
    private bool isFinishShown = false;

    public DialogAgeStatus mDialogAgeStatus;

    public void AddButton(DDButtonColor color = DDButtonColor.White, string title = "", Utilities.Nintsuku.VoidDelegate selected = null)
    {
        var btn = Instantiate<DefaultDialogButton>(buttonPref);
        // Wraps the caller's callback so every button first plays a sound: Blue plays
        // ButtonNegative, any other color ButtonPositive. The dialog is not dismissed here.
        Utilities.Nintsuku.VoidDelegate selectedSound = delegate {

            if (color == DDButtonColor.Blue)
            {
                SoundManager.PlaySE("ButtonNegative", 1f, 0f, false);
            } else
            {
                SoundManager.PlaySE("ButtonPositive", 1f, 0f, false);
            }

            if (selected != null)
            {
                selected();
            }
        };
        btn.SetValue(color, DDBIcon.Non, title, selectedSound);

        gridButtonsContainer.AddChild(btn.transform);
        btn.gameObject.ResetScale();
        btn.gameObject.ResetLocalPosition();

        // Asks the grid to lay out its children again so the new button takes its slot.
        gridButtonsContainer.repositionNow = true;
    }

    public void Show()
    {
        isFinishShown = true;

        dialogBody.GetComponent<TweenScale>().PlayForward();
        background.enabled = true;

        // Runs before DialogManager.Show, so mDialogAgeStatus must be set before calling Show.
        ChangeView();

        DialogManager.Show(gameObject);
        // The example label is visible only when Config.IsLocalJapane is true.
        lblExample.gameObject.SetActive(Utilities.Nintsuku.Config.IsLocalJapane);
    }

    public void Dismiss()
    {
        isFinishShown = false;

        dialogBody.GetComponent<TweenScale>().PlayReverse();
    }

    public void ShowFinished()
    {
        if (!isFinishShown)
        {
            background.enabled = false;
            DialogManager.Dismiss(gameObject);
        }
    }

    public void ChangeView()
    {
        if (mDialogAgeStatus == DialogAgeStatus.PaymentConfirm)
        {
            objPaymentConfirm.SetActive(true);
            objAgeInput.SetActive(false);
            objAgeInputConfirm.SetActive(false);
            // The payment view is taller, so the body grows to 550 and the buttons sit lower at y
            // = -210; the other two views use 450 and -150.
            dialogBody.GetComponent<UISprite>().height = 550;
            gridButtonsContainer.transform.localPosition = Vector2.up * -210;
        }
        else if (mDialogAgeStatus == DialogAgeStatus.AgeInput)
        {
            objPaymentConfirm.SetActive(false);
            objAgeInput.SetActive(true);
            objAgeInputConfirm.SetActive(false);
            dialogBody.GetComponent<UISprite>().height = 450;
            gridButtonsContainer.transform.localPosition = Vector2.up * -150;
        }
        else
        {
            objPaymentConfirm.SetActive(false);
            objAgeInput.SetActive(false);
            objAgeInputConfirm.SetActive(true);
            dialogBody.GetComponent<UISprite>().height = 450;
            gridButtonsContainer.transform.localPosition = Vector2.up * -150;
        }
    }

    public void ChangedValue(UIInput input)
    {
        // Tells the fields apart by the label each input is bound to. Example: year 1850 becomes
        // 1900, a future year becomes the current one, month 0 becomes 1 and day 40 becomes 31. A
        // day such as 31 in a 30-day month is kept.
        if (input.label == lblYear)
        {
            if (int.Parse(input.value) < 1900)
            {
                input.value = 1900.ToString("D");
            }
            else if (int.Parse(input.value) > DateTime.Now.Year)
            {
                input.value = DateTime.Now.Year.ToString();
            }
        }
        else if (input.label == lblMonth)
        {
            if (int.Parse(input.value) > 12)
            {
                input.value = 12.ToString("D");
            }
            else if (int.Parse(input.value) < 1)
            {
                input.value = 1.ToString("D");
            }
        }
        else if (input.label == lblDay)
        {
            if (int.Parse(input.value) > 31)
            {
                input.value = 31.ToString("D");
            }
            else if (int.Parse(input.value) < 1)
            {
                input.value = 1.ToString("D");
            }
        }
    }

    public void ShowConfirm()
    {
        lblYMDConfirm.text = Localization.Get("age_confilm_1").Replace("{0}", getDateConfirm());
    }

    public bool CheckAge()
    {
        DateTime ret;
        // True only if year/month/day parse as a real date, so a clamped 2023/2/31 gives false.
        // Parsing follows the current culture's date rules.
        return DateTime.TryParse(getDate(), out ret);
    }

    public string getDate()
    {
        return lblYear.text + "/" + lblMonth.text + "/" + lblDay.text;
    }

    public string getDateConfirm()
    {
        return lblYear.text + "/" + lblMonth.text + "/" + lblDay.text;
    }

    public int GetYear()
    {
        return int.Parse(lblYear.text);
    }

    public int GetMonth()
    {
        return int.Parse(lblMonth.text);
    }

    public int GetDay()
    {
        return int.Parse(lblDay.text);
    }
}
