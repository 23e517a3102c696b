/*
 * Caution dialog that also displays a pass code by writing it into an input field.
 */
using UnityEngine;

using Jallerio.Remake.DataMoving;

namespace Jallerio.Remake.MenuPanel
{
    public class TakeOverResultDialog : CautionDialog
    {
        [SerializeField]
        private UIInput _codeInput;

        public string PassCode { set { _codeInput.value = value; } }
    }
}
