/*
 * Settings panel for language, BGM and SE volume, controller range and size, video recording and
 * push notifications. Each option group is a grid of buttons. ChangeToggle highlights the selected
 * button, disables it so it cannot be pressed again, and returns its index, which the click
 * handler stores in PlayerPrefs. Show reads the stored indices back and highlights them, so the
 * keys written by the click handlers and the keys read by Show must match. Language buttons work
 * the same way through UpdateLangueage, keyed by language name.
 */
using UnityEngine;

using System.Collections.Generic;

using Utilities.Jallerio;
using Analytics;

public class OptionsSettingPanel : MonoBehaviour
{
	/// <summary>
	/// Sprite names used as a button's normal sprite for the selected and unselected states.
	/// </summary>
	const string SelectedButtonName = "Btn_Mini_Yellow";
	const string NotSelectedButtonName = "Btn_Mini_Gray";
	
	public UIButton Japanese;
	public UIButton English;
	
	public UIButton spanish;
	public UIButton portuguese;
	public UIButton korean;
	
	/// <summary>
	/// Built in Start, so the language methods below need Start to have run before they are called.
	/// </summary>
	Dictionary<string, UIButton> languageButtons;

	[UnityEngine.Header("サウンド設定")]
	public UISlider sliderBGM;
	public UISlider sliderSE;
	
	[UnityEngine.Header("コントローラー設定")]
	public UIGrid gridRange;
	public UIGrid gridSize;

	[UnityEngine.Header("録画設定")]
	public UIGrid gridRec;
	public DialogExtends DialogAdvancePref;
	
	[UnityEngine.Header("PUSH通知")]
	public UIGrid gridPush;

	/// <summary>
	/// PlayerPrefs keys; each one stores the grid index chosen for that option.
	/// </summary>
	public const string KeyControllerRange = "KeyControllerRange";
	public const string KeyControllerSize = "KeyControllerSize";
	public const string KeyMovieRecoding = "KeyMovieRecoding"; // 録画有無
	public const string KeyMovieRecodingStage = "KeyMovieRecodingStage"; // 録画対象
	public const string KeyMovieRecodingEdit = "KeyMovieRecodingEdit"; // 編集モード有無
	public const string KeyPushNotification = "KeyPushNotification";

    /// <summary>
    /// Label colors for the selected button and the other buttons in a group.
    /// </summary>
    Color SelectColor = new Color (0.4627451f, 0.1882353f, 0.06666667f);
    Color NonSelectColor = new Color(1.0f, 1.0f, 1.0f);

	void Start()
	{
		// The keys must equal the strings assigned to LanguageConfig.CurrentLanguage below; a
		// language with no matching key leaves every button enabled and gray.
		languageButtons = new Dictionary<string, UIButton>
		{
			{ "Japanese", Japanese },
			{ "English", English },
			{ "Spanish", spanish },
			{ "Portuguese", portuguese },
			{ "Korean", korean }
		};

		
		UpdateLangueage(LanguageConfig.CurrentLanguage);
	}

	public void ChangeJapanese()
	{
		LanguageConfig.CurrentLanguage = "Japanese";
		UpdateLangueage(LanguageConfig.CurrentLanguage);
	}

	public void ChangeEnglish()
	{
		LanguageConfig.CurrentLanguage = "English";
		UpdateLangueage(LanguageConfig.CurrentLanguage);
	}

	public void SelectSpanish()
	{
		LanguageConfig.CurrentLanguage = "Spanish";
		UpdateLangueage(LanguageConfig.CurrentLanguage);
	}
	
	public void SelectPortuguese()
	{
		LanguageConfig.CurrentLanguage = "Portuguese";
		UpdateLangueage(LanguageConfig.CurrentLanguage);
	}
	
	public void SelectKorean()
	{
		LanguageConfig.CurrentLanguage = "Korean";
		UpdateLangueage(LanguageConfig.CurrentLanguage);
	}

	/// <summary>
	/// The button whose key equals the language gets the selected sprite and color and is disabled;
	/// every other button is enabled and drawn as unselected.
	/// </summary>
	void UpdateLangueage(string language)
	{
		foreach (KeyValuePair<string, UIButton> item in languageButtons)
		{
			string key = item.Key;
			UIButton button = item.Value;

			if (key == language) {
				button.enabled = false;
				button.normalSprite = SelectedButtonName;
				
				UILabel label = button.GetComponentInChildren<UILabel>();
				label.color = SelectColor;
			}
			else {
				button.enabled = true;
				button.normalSprite = NotSelectedButtonName;
				
				UILabel label = button.GetComponentInChildren<UILabel>();
				label.color = NonSelectColor;
			}
		}
	}

	public void OnValueChangeBGM()
	{
		// Called while the slider moves, so the volume follows the drag; the notification waits
		// for release.
		SoundManager.VolumeBGM = this.sliderBGM.value;
	}

	public void OnValueChangeSE()
	{
		SoundManager.VolumeSE = this.sliderSE.value;
	}
	
	public void OnReleaseOutBGM()
	{
		// Shows a notification for 1.5 seconds after the slider is released, then plays a sound.
		DefaultDialog.ShowNotification(Localization.Get("Menu_SoundSetting_ChangeMusic"), string.Empty, 1.5f, null);
		SoundManager.PlaySE("ButtonPositive");
	}
	
	public void OnReleaseOutSE()
	{
		DefaultDialog.ShowNotification(Localization.Get("Menu_SoundSetting_ChangeSE"), string.Empty, 1.5f, null);
		SoundManager.PlaySE("ButtonPositive");
	}

	public void OnReleaseOutVoice()
	{
		DefaultDialog.ShowNotification(Localization.Get("Menu_SoundSetting_ChangeVoice"), string.Empty, 1.5f, null);
		SoundManager.PlaySE("ButtonPositive");
	}
	
	public void OnClickRange(Transform t)
	{
		SoundManager.PlaySE("ButtonPositive");

		int index = ChangeToggle(gridRange, t);
		
		Debug.Log("range : " + index);
		
		PlayerPrefs.SetInt(OptionsSettingPanel.KeyControllerRange, index);
	}
	
	public void OnClickSize(Transform t)
	{
		SoundManager.PlaySE("ButtonPositive");

		int index = ChangeToggle(gridSize, t);
		
		Debug.Log("size : " + index);
		
		PlayerPrefs.SetInt(OptionsSettingPanel.KeyControllerSize, index);
	}
	
	public void OnClickRec(Transform t)
	{
		SoundManager.PlaySE("ButtonPositive");
		
		
		// When recording is not supported, no toggle changes; an error dialog is shown and index 1
		// is stored, which the comment below marks as recording off.
		if(Utilities.Jallerio.Movie.IsSupported() == true){
			int index = ChangeToggle(gridRec, t);
			
			Debug.Log("REC : " + index);
			
			PlayerPrefs.SetInt(OptionsSettingPanel.KeyMovieRecoding, index);
		}else{
			string errorTitle = Localization.Get("Authority_Error_Rec_Title");
			DefaultDialog dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, errorTitle, Localization.Get("Authority_Error_Rec_Message"));
			dialog.AddOKButton(null);
			dialog.Show();
			
			// 録画OFFの保存
			PlayerPrefs.SetInt(OptionsSettingPanel.KeyMovieRecoding, 1);
		}
	}
	
	public void OnClickRecSetting()
	{
		// Creates a new dialog from the prefab on each click.
		DialogExtends advanceDlg = Instantiate(DialogAdvancePref);
		advanceDlg.ShowRecodingAdvanced();
		
		SoundManager.PlaySE("ButtonPositive");
	}

	public void OnClickPush(Transform t)
	{
		SoundManager.PlaySE("ButtonPositive");
		
		int index = ChangeToggle(gridPush, t);
		
		Debug.Log("PUSH : " + index);

		PlayerPrefs.SetInt(OptionsSettingPanel.KeyPushNotification, index);
	}
	
	/// <summary>
	/// The returned index is the grid's position of the selected child; every other child in the
	/// grid is redrawn as unselected.
	/// </summary>
	int ChangeToggle(UIGrid grid, Transform selected)
	{
		int idx = grid.GetIndex(selected);
		
		foreach(Transform t in grid.GetChildList())
		{
			UIButton button = t.GetComponent<UIButton>();
			UILabel label = button.GetComponentInChildren<UILabel>();			
			label.color = t.Equals(selected) ? SelectColor : NonSelectColor;
			button.normalSprite = (t.Equals(selected) ? SelectedButtonName : NotSelectedButtonName);
			button.enabled = (t.Equals(selected)) ? false : true;
		}
		
		return idx;
	}

	public void Show()
	{
		// Sliders take the current volumes, and each toggle group shows its stored index. The
		// defaults are range 0, size 1, recording 0 and push 1. A stored index must be within the
		// grid's children for GetChild to find a button.
		sliderBGM.value = SoundManager.VolumeBGM;
		sliderSE.value = SoundManager.VolumeSE;
		
		int index = 0;
		index = PlayerPrefs.GetInt(OptionsSettingPanel.KeyControllerRange, 0);
		ChangeToggle(gridRange, gridRange.GetChild(index));
		
		index = PlayerPrefs.GetInt(OptionsSettingPanel.KeyControllerSize, 1);
		ChangeToggle(gridSize, gridSize.GetChild(index));
		
		index = PlayerPrefs.GetInt(OptionsSettingPanel.KeyMovieRecoding, 0);
		// On a device without recording support, index 1 is shown whatever value is stored.
		ChangeToggle(gridRec, gridRec.GetChild((Utilities.Jallerio.Movie.IsSupported() == true)? index : 1 ));
		
		index = PlayerPrefs.GetInt(OptionsSettingPanel.KeyPushNotification, 1);
		ChangeToggle(gridPush, gridPush.GetChild(index));
	}
}
