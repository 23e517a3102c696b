/*
 * Panel that shows or hides itself through the UiChanger on the same object, and exposes its
 * scroll view of new-stage choices.
 */
using Jallerio.Remake.UI;

using UnityEngine;

namespace Jallerio.Remake.EditPreTop
{
    public class NewStagePanel : MonoBehaviour
    {
        public NewStageScrollView NewStageScrollView;

        public void Show()
        {
            GetComponent<UiChanger>().Show();
        }

        public void Close()
        {
            GetComponent<UiChanger>().Hide();
        }
    }
}
