/*
 * Moves a panel between its serialized show position and one fixed hide position shared by all
 * instances, toggling its active state as it goes. Awake applies the starting state from the
 * serialized flag, and subclasses override Show to fill in their content.
 */
using UnityEngine;
using UniRx;
using System;

namespace Jallerio.Remake.UI
{
    public class UiChanger : MonoBehaviour
    {
        [SerializeField]
        bool _defaultHide;
        [SerializeField]
        Vector3 _showPosition;


        private static readonly Vector3 HidePosition = new Vector3
        {
            x = 3000,
            y = 10000,
            z = 0

        };

        private void Awake()
        {
            if (_defaultHide)
            {
                Hide();
            }
            else
            {
                Show(null);
            }
        }


        /// <summary>
        /// The base version ignores the optional object; overrides call it first and then populate
        /// their own fields.
        /// </summary>
        public virtual void Show(UnityEngine.Object obj = null)
        {
            gameObject.SetActive(true);
            gameObject.transform.localPosition = _showPosition;
        }

        public void Hide()
        {
            gameObject.transform.localPosition = HidePosition;
            gameObject.SetActive(false);
        }
    }
}
