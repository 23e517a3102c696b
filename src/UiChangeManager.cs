/*
 * Keeps a serialized list of panels and shows one at a time: ShowPanel hides every listed panel,
 * then shows the chosen one, which is shown even if it is not in the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Utilities;

namespace Jallerio.Remake.UI
{
    public class UiChangeManager : MonoBehaviour
    {
        [SerializeField]
        List<UiChanger> _uiList;

        public void ShowPanel(UiChanger changer, UnityEngine.Object obj = null)
        {

            HideAll();

            changer.Show(obj);
        }

        void HideAll()
        {
            _uiList.ForEach((UiChanger changer) =>
            {
                changer.Hide();
            });
        }
    }
}
