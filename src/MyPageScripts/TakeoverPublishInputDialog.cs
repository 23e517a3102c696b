/*
 * Caution dialog with pass code and password inputs. Callers can fill both, check the typed
 * password with TakeoverPanel's regex test, and show a failure dialog when the check fails.
 */
using Utilities.Jallerio;
using Jallerio.Remake.DataMoving;
using Jallerio.Remake.Util;
using UnityEngine;

namespace Jallerio.Remake.MenuPanel
{
    public class TakeOverPublishInputDialog : CautionDialog
    {
        [SerializeField]
        private UIInput _codeInput;

        [SerializeField]
        private UIInput _passwordInput;

        public string PassCode { set { _codeInput.value = value; } }

        public string PassWord { set { _passwordInput.value = value; } }

        /// <summary>
        /// Reads the current input value on each access, so it reflects whatever the user has
        /// typed.
        /// </summary>
        public bool IsPasswordSuccess { get { return TakeoverPanel.IsPasswordRegexOk(_passwordInput.value); } }

        public void ShowPasswordFaildDialog()
        {
            var desc = Localization.Get("failure_password_2");
            var dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, Localization.Get("failure_password_1"), desc);
            // The OK action runs no code of its own.
            dialog.AddButton(DDButtonColor.White, DDBIcon.Non, "OK", () => {
            });
            dialog.Show();
        }
    }
}
