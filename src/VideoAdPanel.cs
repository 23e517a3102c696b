/*
 * Refills stamina either by watching a video ad or by paying coins after a confirmation dialog,
 * and both paths return to the top panel through the shared change manager. Show fills the current
 * and maximum stamina labels, Start wires the buttons once, and Update re-decides every frame
 * which buttons are enabled from stamina and coin balance.
 */
using System;
using UnityEngine;
using UniRx;
using UniRxExtensions;

namespace Jallerio.Remake.UI
{
	public class StaminaPanel : UiChanger
	{

		public UILabel _nowCountLabel;
		public UILabel _newCountLabel;
		public UILabel _description;

		public UIButton videoButton;
		public UIButton coinButton;
		public UIButton _cancelButton;

		public UiChangeManager _mainPanel;
		public UiChanger _topPanel;

		public override void Show (UnityEngine.Object obj = null)
		{
			base.Show (obj);
			_nowCountLabel.text = SingletonMonoBehaviour<GameMaster>.Instance.Stamina.ToString ();
			_newCountLabel.text = Utilities.Jallerio.Config.MaxStamina.ToString ();
		}

		/// <summary>
		/// Besides toggling the button, tints every child widget white when enabled and gray when
		/// disabled.
		/// </summary>
		static void SetButtonEnabled (UIButton button, bool value)
		{
			button.enabled = value;
			var color = value ? Color.white : Color.gray;
			foreach (var widget in button.GetComponentsInChildren<UIWidget> ()) {
				widget.color = color;
			}
		}

		void Start ()
		{	
			// Labels are set once here, so a remote price change after Start is not reflected in
			// the coin label.
			videoButton.GetComponentInChildren<UILabel> ().text = Localization.Get ("shop_stamina_panel_video_button");
			coinButton.GetComponentInChildren<UILabel> ().text = Localization.Format ("shop_stamina_panel_coin_button",RemoteConfig.StaminaPriceCoins());
		
			videoButton.onClick.Add (new EventDelegate (delegate() {
				PlayVideo ();
			}));

			// SwitchFirst ignores clicks while a purchase is still running, and OnErrorRetry
			// resubscribes after any error so the button keeps working; an ApiErrorException from
			// the restore ends that attempt with no sound or panel change.
			coinButton.onClick.AsObservable ()
				.Select (_ => {
					return DefaultDialog.ShowDialogAsync(Localization.Get("stamina_confirm"), string.Empty, DialogButtons.OK)
						.OK()
						.ContinueWith(result => SingletonMonoBehaviour<GameMaster>.Instance.RestoreStaminaAsync(RemoteConfig.StaminaPriceCoins())
							.CatchIgnore((ApiErrorException e) => {}));
				})
				.SwitchFirst ()
				.OnErrorRetry((Exception e) => {})
				.TakeUntilDestroy(gameObject)	
				.Subscribe(_ => {
						SoundManager.PlaySE("Purchase");
						_mainPanel.ShowPanel(_topPanel);
				});


			_cancelButton.onClick.AsObservable ()
				.TakeUntilDestroy(gameObject)
				.Subscribe(_ => {
					_mainPanel.ShowPanel(_topPanel);
				});
		}

		void Update ()
		{
			// Example: with stamina 3 below a maximum of 5 and coins at or above the price, both
			// buttons enable; at full stamina both disable whatever the coins.
			if (SingletonMonoBehaviour<GameMaster>.Instance.Stamina < Utilities.Jallerio.Config.MaxStamina) {
				SetButtonEnabled (videoButton, true);
				if (GameMaster.Coin >= RemoteConfig.StaminaPriceCoins ()) {
					SetButtonEnabled (coinButton, true);
				} else {
					SetButtonEnabled (coinButton, false);
				}
			} else {
				SetButtonEnabled (videoButton, false);
				SetButtonEnabled (coinButton, false);
			}
		}

		void PlayVideo ()
		{
			// SingleOrDefault yields null when the ad was declined or failed to load, and Where
			// drops it, so stamina is restored only after a reward, with 0 passed where the coin
			// path passes its price.
			VideoAd.ShowAsync (VideoAdConfig.Ads.LoadStamina (), VideoAdConfirmation.OK ()).SingleOrDefault ().Where (reward => reward != null).ContinueWith (_ => {
				return SingletonMonoBehaviour<GameMaster>.Instance.RestoreStaminaAsync (0).CatchIgnore ((ApiErrorException e) => {});
			}).TakeUntilDestroy (gameObject)
				.Subscribe (_ => {
					_mainPanel.ShowPanel (_topPanel);
				});
		}

	}
}
