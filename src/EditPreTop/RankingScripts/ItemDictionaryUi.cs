/*
 * Fills the item dictionary dialog for one item. Apply sets the new marker, name and description,
 * then replaces the text with localized strings chosen by the part's category. It also sets the
 * icon and builds a live preview. CreatePreview instantiates the part's prefab under
 * previewParent, positions and scales it, stops its physics and strips enemy and gimmick
 * behaviours so that it only displays. If the item master lists dictionary animations, a micro
 * coroutine cycles through them until this dialog is destroyed.
 */
using System.Collections;
using System.Linq;
using Jallerio.Remake.ItemDictionary;
using UniRx;
using UniRx.Diagnostics;
using UnityEngine;

namespace Jallerio.Remake.ItemDictionary
{
    public class ItemDictionaryUi : MonoBehaviour
    {
        [SerializeField]
        private UI2DSprite _iconSprite;

        [SerializeField]
        private UILabel _newLabel;

        [SerializeField]
        private UILabel _itemNameLabel;

        [SerializeField]
        private UILabel _descriptionLabel;

        [SerializeField]
        private Transform previewParent;

        public void Apply(ItemDictionaryItem dictionaryItem)
        {
            _newLabel.gameObject.SetActive(dictionaryItem.IsNewItem);
            // These texts are replaced a few lines below by the category-based localized strings.
            _itemNameLabel.text = dictionaryItem.ItemName;
            _descriptionLabel.text = dictionaryItem.Description;

            var parts = PartsManager.FindPartsFromCache(dictionaryItem.PartsKey);

            var descKey = string.Empty;

            var nameKey = string.Empty;

            // The category is compared as a string, e.g. category "3" with parts key abc uses
            // trap_abc and trap_detail_text_abc.
            switch (parts.category) {
                case "2":
                    nameKey = "mascot_" + dictionaryItem.PartsKey;
                    descKey = "mascot_detail_text_" + dictionaryItem.PartsKey;
                    break;
                case "3":
                    nameKey = "trap_" + dictionaryItem.PartsKey;
                    descKey = "trap_detail_text_" + dictionaryItem.PartsKey;
                    break;
                case "1":
                    nameKey = "ground_" + dictionaryItem.PartsKey;
                    descKey = "ground_detail_text_" + dictionaryItem.PartsKey;
                    break;
                case "4":
                    nameKey = "decoration_" + dictionaryItem.PartsKey;
                    descKey = "decoration_detail_text_" + dictionaryItem.PartsKey;
                    break;
            }

            _itemNameLabel.text = Localization.Get(nameKey);

            _descriptionLabel.text = Localization.Get(descKey);

            _iconSprite.sprite2D = parts.sprite;

            CreatePreview(dictionaryItem);
        }

        /// <summary>
        /// Plays each index in turn and waits while StatusIsPlaying is true before starting the
        /// next, then restarts the list. It never ends on its own, so its subscription must be
        /// bound to an object's lifetime.
        /// </summary>
        private static IEnumerator PlayLoopAnimations(Script_SpriteStudio_Root root, int[] animations)
        {
            while (true) {
                foreach (var animation in animations) {
                    root.AnimationPlay(animation, 1, -1);
                    while (root.StatusIsPlaying) {
                        yield return null;
                    }
                }
            }
        }

        private void CreatePreview(ItemDictionaryItem item)
        {
            // Resources.Load returns null for a key with no prefab, and Instantiate then throws.
            var obj = Instantiate(Resources.Load<GameObject>("Parts/" + item.PartsKey));
            obj.transform.SetParent(previewParent, false);

            var itemMaster = PartsManager.ItemMasters[item.PartsKey];

            var itemDictOffset = obj.GetComponent<ItemDictionaryOffset>();
            if (itemDictOffset) {
                obj.transform.localPosition = itemDictOffset.offset;
            }

            var itemDictScale = obj.GetComponent<ItemDictionaryScale>();
            if (itemDictScale) {
                obj.transform.localScale = itemDictScale.scale;
            }

            // Category 2 gets a fixed position that overrides any ItemDictionaryOffset, e.g. an
            // offset of (1,1,0) still ends at (0,-0.6,0).
            if (itemMaster.CategoryId == 2) {
                obj.transform.localPosition = new Vector3(0, -0.6f, 0);
            }

            var rigidbody = obj.GetComponent<Rigidbody2D>();
            if (rigidbody) {
                // Turning simulation off keeps the preview from falling or colliding.
                rigidbody.simulated = false;
            }

            var enemies = obj.GetComponentsInChildren<EnemyBase>();
            foreach (var enemy in enemies) {
                // DestroyImmediate removes the gameplay logic at once, so the MonoBehaviour search
                // below no longer finds these components.
                DestroyImmediate(enemy);
            }

            var childGimmicks = obj.GetComponentsInChildren<GimmickBase>();
            foreach (var childGimmick in childGimmicks) {
                DestroyImmediate(childGimmick);
            }

            var customMonoBehaviours = obj.GetComponentsInChildren<MonoBehaviour>();
            foreach (var behaviour in customMonoBehaviours) {
                // Only types marked with ItemDictionaryAnimatorAttribute are switched on; others
                // keep their prefab state. The attribute is looked up on the type itself, not
                // inherited.
                if (behaviour.GetType().GetCustomAttributes(typeof (ItemDictionaryAnimatorAttribute), false).Length >=
                    1) {
                    behaviour.enabled = true;
                }
            }

            var spriteRenderers = obj.GetComponentsInChildren<SpriteRenderer>();
            foreach (var spriteRenderer in spriteRenderers) {
                // Moves sprite objects onto layer 5, the same layer that ItemDictionary.ShowDialog
                // uses to pick its UIRoot.
                spriteRenderer.gameObject.layer = 5;
            }

            if (itemMaster.DictionaryAnimations != null) {
                var root = obj.GetComponentInChildren<Script_SpriteStudio_Root>();
                var animations = DictionaryAnimationUtils.ToAnimationIndices(itemMaster.DictionaryAnimations, root).ToArray();
                // If no animation index resolves, nothing is started.
                if (animations.Length >= 1) {
                    // TakeUntilDestroy(gameObject) stops the endless loop when this dialog object
                    // is destroyed.
                    Observable.FromMicroCoroutine(() => PlayLoopAnimations(root, animations))
                        .TakeUntilDestroy(gameObject).Subscribe();
                }
            }
        }
    }
}
