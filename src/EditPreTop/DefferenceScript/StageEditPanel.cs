/*
 * Shows one world's stages for editing as a grid of four StageEditItem slots and starts the
 * creation of a new stage. SetItem builds new slots and fills the name input. It then wires each
 * slot's delegates, applies up to four stages and turns the first free slot into an add button.
 * Clicking that add button opens the new-stage panel. A moment later, each listed choice gets a
 * click handler that creates and saves a default stage for the chosen area and loads the stage
 * editor scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Jallerio.Remake.EditPreTop
{
    public class StageEditPanel : MonoBehaviour
    {
        private const int ItemCount = 4;

        [SerializeField]
        private GameObject _stageEditItemPrefab;

        [SerializeField]
        private UIGrid _grid;

        [SerializeField]
        private UIInput _input;

        [SerializeField]
        private NewStagePanel _newStagePanel;

        [SerializeField]
        private UITexture stageThumb;

        private readonly List<StageEditItem> _editItems = new List<StageEditItem>();

        private void SetListItem()
        {
            _editItems.Clear();

            // Always creates ItemCount slots, however many stages the world has; unused ones stay
            // as empty markers.
            for (int i = 0; i < ItemCount; i++) {
                var go = Instantiate(_stageEditItemPrefab, _grid.gameObject.transform);
                _editItems.Add(go.GetComponent<StageEditItem>());
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        void OnEnable()
        {
            // The resource path is built from the selected area number, e.g. area 3 loads
            // Nobo/StageThumb/Stage3.
            stageThumb.mainTexture = Resources.Load<Texture>("Nobo/StageThumb/Stage" + FindObjectOfType<MainLogic>().selectedAreaNo.ToString());
            stageThumb.depth = 20;
            stageThumb.MakePixelPerfect();
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        public void OnClickEditButton()
        {
        }

        public void OnClickPublicButton()
        {
        }

        public void OnClickCopyButton()
        {
        }

        public void OnClickTrashButton()
        {
        }

        public void OnClickReplaceButton()
        {
        }

        public void SetItem(WorldData data)
        {
            SetListItem();

            _input.Set(data.name);

            _editItems.ForEach(item => {
                item.Initialize();
                item.AddStage = AddStageEvent;
                item.StageSelected = StageSelectedEvent;
            });

            var index = 0;
            // Stages past the slot count are skipped: once index reaches four, the lambda returns
            // without advancing, so with six stages only the first four appear.
            data.StageDatas.ForEach(stageData => {
                if (_editItems.Count <= index) {
                    return;
                }
                _editItems[index].Apply(stageData);
                index++;
            });

            SetAddStage(data.StageDatas);
        }

        private void SetAddStage(ICollection stageDatas)
        {
            // Marks a slot only when one is free: with 2 stages the slot at index 2 becomes the
            // add button, and with 4 or more stages no slot does.
            if (_editItems.Count <= stageDatas.Count) {
                return;
            }

            var index = stageDatas.Count;

            _editItems[index].ApplyAddStage();
        }

        private void AddStageEvent()
        {
            _newStagePanel.Show();
            // Handlers are attached 0.1 seconds later through Invoke by method name, so renaming
            // SetAddStageClickEvent silently breaks this call.
            Invoke("SetAddStageClickEvent", 0.1f);
        }

        private void SetAddStageClickEvent()
        {
            foreach (var pair in _newStagePanel.NewStageScrollView.HasItems) {
                var ui = pair.Value;
                // Assigning instead of adding replaces any earlier handler, so opening the panel
                // again does not stack handlers.
                ui.ClickEvent = item => {
                    GameMaster.Instance.SelectAreaNo = item.Id;
                    WorldManager.CreateNewStage();
                    // Set after CreateNewStage so that it lands on the freshly created stage data
                    // read back just below.
                    WorldManager.GetStageData().area_type_no = item.Id;
                    // Saves the chosen area type's default stages (the second lookup passes 2)
                    // before the editor scene loads with create mode on.
                    WorldManager.SaveMyStage(WorldManager.Instance.GetDefaultStage(WorldManager.GetStageData().area_type_no), WorldManager.Instance.GetDefaultStage(WorldManager.GetStageData().area_type_no, 2), 300, "NewStage", true);
                    GameMaster.Instance.StageCreateMode = true;
                    GameMaster.SetHeader(false);
                    FindObjectOfType<MainLogic>().myLoadLevel("StageEdit", 0.3f, null, null);
                };
            }
        }

        private void StageSelectedEvent(StageData data)
        {
        }
    }
}
