/*
 * Dialog that lets other code register handlers for its Next and Back buttons and runs all of them
 * when the matching click method is called.
 */
using System;
using UnityEngine;

namespace Jallerio.Remake.DataMoving
{
    public class CautionDialog : DialogExtends
    {
        /// <summary>
        /// Starting each event with an empty lambda means invoking it never hits null, even before
        /// any handler is added.
        /// </summary>
        private event Action _onClickNextEvent = () => { };
        private event Action _onClickBackEvent = () => { };

        public void OnClickNextButtonEvent(Action click)
        {
            _onClickNextEvent += click;
        }

        public void OnClickBackButtonEvent(Action click)
        {
            _onClickBackEvent += click;
        }

        public void OnClickNextButton()
        {
            _onClickNextEvent();
        }

        public void OnClickBackButton()
        {
            _onClickBackEvent();
        }
    }
}
