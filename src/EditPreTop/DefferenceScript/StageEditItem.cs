/*
 * One slot in a stage grid that shows either a stage button, an add button or an empty marker.
 * Initialize resets the slot to the empty marker. Apply or ApplyAddStage then switches it to the
 * stage or add state. The click methods forward to the StageSelected and AddStage delegates.
 */
using Utilities.Jallerio;
using Jallerio.Remake.Utility;
using UnityEngine;

namespace Jallerio.Remake.EditPreTop
{
    public class StageEditItem : MonoBehaviour
    {
        public delegate void SelectDelegate(StageData data);

        public VoidDelegate AddStage = delegate { };

        public SelectDelegate StageSelected = delegate { };

        [SerializeField]
        private UIButton _stageButton;

        [SerializeField]
        private UIButton _addButton;

        [SerializeField]
        private UISprite _nothingSprite;

        /// <summary>
        /// Stays null until Apply runs, so a stage click before that passes null to StageSelected.
        /// </summary>
        private StageData _stageData;

        public void Initialize()
        {
            _stageButton.gameObject.SetActive(false);

            _addButton.gameObject.SetActive(false);

            _nothingSprite.gameObject.SetActive(true);
        }

        /// <summary>
        /// Only turns the stage button on and hides the marker; it leaves the add button alone, so
        /// Initialize must run first to hide it.
        /// </summary>
        public void Apply(StageData data)
        {
            _stageData = data;

            _stageButton.gameObject.SetActive(true);

            _nothingSprite.gameObject.SetActive(false);
        }

        public void ApplyAddStage()
        {
            _addButton.gameObject.SetActive(true);

            _nothingSprite.gameObject.SetActive(false);
        }

        public void OnCLickStageSelected()
        {
            StageSelected(_stageData);
        }

        public void OnClickAddStage()
        {
            AddStage();
        }
    }
}
