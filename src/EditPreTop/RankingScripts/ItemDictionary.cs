/*
 * Keeps at most one item dictionary dialog open. ShowDialog instantiates the prefab under the
 * first UIRoot on layer 5 and returns its component. While a panel still exists, it returns null
 * instead.
 */
using System.Linq;
using UnityEngine;

namespace Jallerio.Remake.ItemDictionary
{
    public class ItemDictionary : MonoBehaviour
    {
        private const string PrefabPath = "Prefabs/ItemDictionary";

        private static GameObject _panel;

        public static ItemDictionary ShowDialog()
        {
            // Unity's object truth test turns false once the panel is destroyed, so Close allows a
            // new dialog to open.
            if (_panel) {
                return null;
            }

            var root = UIRoot.list.First(x => x.gameObject.layer == 5);
            _panel = Instantiate(Resources.Load(PrefabPath), Vector3.zero, Quaternion.identity) as GameObject;
            _panel.transform.SetParent(root.transform, false);

            return _panel.GetComponent<ItemDictionary>();
        }

        public void SetItem(ItemDictionaryItem dictionaryItem)
        {
            // Reads the static _panel, i.e. the most recently opened dialog.
            var ui = _panel.GetComponent<ItemDictionaryUi>();
            ui.Apply(dictionaryItem);
        }

        public void Close()
        {
            Destroy(gameObject);
        }
    }
}
