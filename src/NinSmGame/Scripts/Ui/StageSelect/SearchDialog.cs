/*
 * Shows nine search category buttons and reports which one was pressed through SearchButtonClick.
 * Start binds each button once to its category. RefreshSearchButtonsEnabled enables all of them
 * and then disables the one for the current category. While the object is enabled, an escape
 * session from EscapeManager is open, and its signal hides the dialog through uiChanger; disabling
 * the object disposes the session.
 */
using System;
using Jallerio.Remake.UI;
using UniRx;

namespace Jallerio.Remake.StageSelect {
    public class SearchDialog : UnityEngine.MonoBehaviour {

        public UiChanger uiChanger;
        public UIButton newButton;
        public UIButton likeButton;
        public UIButton recommendedButton;
        public UIButton randomButton;
        public UIButton creatorButton;
        public UIButton favoriteButton;
        public UIButton historyButton;
        public UIButton followButton;
        public UIButton followerButton;
        
        /// <summary>
        /// Opened in OnEnable and disposed in OnDisable; null while the object is disabled.
        /// </summary>
        private IEscapeSession escapeSession;

        /// <summary>
        /// Receives the category of the pressed button; with no handlers, a click does nothing.
        /// </summary>
        public event Action<StageSearchApi.SearchContentEnum> SearchButtonClick;

        public void Hide() {
            this.uiChanger.Hide();
        }

        public void RefreshSearchButtonsEnabled(StageSearchApi.SearchContentEnum searchContent) {
            this.newButton.isEnabled = true;
            this.likeButton.isEnabled = true;
            this.recommendedButton.isEnabled = true;
            this.randomButton.isEnabled = true;
            this.creatorButton.isEnabled = true;
            this.favoriteButton.isEnabled = true;
            this.historyButton.isEnabled = true;
            this.followButton.isEnabled = true;
            this.followerButton.isEnabled = true;
            // The button chosen here is disabled after the reset, so the current category cannot
            // be picked again from its button; a category without a case leaves every button
            // enabled.
            UIButton disablableButton = this.GetSearchButton(searchContent);
            if (disablableButton != null) {
                disablableButton.isEnabled = false;
            }
        }

        private void OnEnable() {
            this.escapeSession = EscapeManager.Default.BeginSession();
            ((IObservable<Unit>) this.escapeSession).SubscribeWithState(this, (_, self) => {
                self.Hide();
            });
        }

        private void OnDisable() {
            // Dispose ends the escape session begun in OnEnable, which Unity calls before any
            // OnDisable of an enabled component.
            this.escapeSession.Dispose();
            this.escapeSession = null;
        }

        private void Start() {
            // Handlers are added in Start, which Unity calls once, so each button gets one handler
            // even when the dialog is enabled and disabled repeatedly.
            this.newButton.onClick.Add(new EventDelegate(() => {
                OnSearchButtonClick(StageSearchApi.SearchContentEnum.New);
            }));
            this.likeButton.onClick.Add(new EventDelegate(() => {
                OnSearchButtonClick(StageSearchApi.SearchContentEnum.Like);
            }));
            this.recommendedButton.onClick.Add(new EventDelegate(() => {
                OnSearchButtonClick(StageSearchApi.SearchContentEnum.Recommended);
            }));
            this.randomButton.onClick.Add(new EventDelegate(() => {
                OnSearchButtonClick(StageSearchApi.SearchContentEnum.Random);
            }));
            this.creatorButton.onClick.Add(new EventDelegate(() => {
                OnSearchButtonClick(StageSearchApi.SearchContentEnum.Creator);
            }));
            this.favoriteButton.onClick.Add(new EventDelegate(() => {
                OnSearchButtonClick(StageSearchApi.SearchContentEnum.Favorite);
            }));
            this.historyButton.onClick.Add(new EventDelegate(() => {
                // The history button maps to ChallengeHistory, not to a value named after the
                // button.
                OnSearchButtonClick(StageSearchApi.SearchContentEnum.ChallengeHistory);
            }));
            this.followButton.onClick.Add(new EventDelegate(() => {
                OnSearchButtonClick(StageSearchApi.SearchContentEnum.Follow);
            }));
            this.followerButton.onClick.Add(new EventDelegate(() => {
                OnSearchButtonClick(StageSearchApi.SearchContentEnum.Follower);
            }));
        }

        private void OnSearchButtonClick(StageSearchApi.SearchContentEnum searchContent) {
            // The null check skips the call when no handler is subscribed, since invoking a null
            // event would throw NullReferenceException.
            if (this.SearchButtonClick != null) {
                this.SearchButtonClick(searchContent);
            }
        }

        private UIButton GetSearchButton(StageSearchApi.SearchContentEnum searchContent) {
            // Returns null for any category without a case below, and the caller checks for that.
            UIButton disablableButton = null;
            switch (searchContent) {
                case StageSearchApi.SearchContentEnum.New:
                    disablableButton = this.newButton;
                    break;
                case StageSearchApi.SearchContentEnum.Like:
                    disablableButton = this.likeButton;
                    break;
                case StageSearchApi.SearchContentEnum.Recommended:
                    disablableButton = this.recommendedButton;
                    break;
                case StageSearchApi.SearchContentEnum.Random:
                    disablableButton = this.randomButton;
                    break;
                case StageSearchApi.SearchContentEnum.Creator:
                    disablableButton = this.creatorButton;
                    break;
                case StageSearchApi.SearchContentEnum.Favorite:
                    disablableButton = this.favoriteButton;
                    break;
                case StageSearchApi.SearchContentEnum.ChallengeHistory:
                    disablableButton = this.historyButton;
                    break;
                case StageSearchApi.SearchContentEnum.Follow:
                    disablableButton = this.followButton;
                    break;
                case StageSearchApi.SearchContentEnum.Follower:
                    disablableButton = this.followerButton;
                    break;
            }
            return disablableButton;
        }
    }
}
