/*
 * Validates a takeover code and password, applies a local limit on attempts, and sends both to
 * /users/change. On success it stores the returned token and device id, redoes game setup and logs
 * in again. A migrate flag makes the login callback restore the item box before the panel hides.
 */
using Jallerio.Remake.DataMoving;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Utilities.Jallerio;

public class TakeoverPanel : BaseLogic
{
	public CautionDialog dialogDataTakeoverPref;
	public UIInput inputCode;
	public UIInput inputPassword;
	public UILabel lblErrorMessage;
	public UIButton btnDone;

	public static bool IsPasswordRegexOk(string text)
	{
		// Accepts only 8 to 12 ASCII letters or digits, e.g. "abc12345" passes while "abc-1234"
		// and "abc1234" fail.
		return Regex.IsMatch(text, "^([a-zA-Z0-9]{8,12})$");
	}

	public void ShowPanel()
	{
		base.gameObject.SetActive(true);
	}

	public void OnClickDismiss()
	{
		SoundManager.PlaySE("CloseWindow", 1f, 0f, false);
		base.gameObject.SetActive(false);
	}

	public void ChangeCode()
	{
	}

	public void OnClickDone()
	{
		// The code and the password must both match the same pattern.
		if (!TakeoverPanel.IsPasswordRegexOk(this.inputPassword.value) || !TakeoverPanel.IsPasswordRegexOk(this.inputCode.value))
		{
			string invalidMessage = Localization.Get("data_transfar_13");
			string invalidTitle = Localization.Get("data_transfar_12");
			DefaultDialog invalidDialog = DefaultDialog.Instantiate(DialogStyle.Buttons, invalidTitle, invalidMessage);
			invalidDialog.AddButton(DDButtonColor.White, DDBIcon.Non, "OK", delegate
			{
			}, true);
			invalidDialog.Show();
			return;
		}
		// Once the stored attempt count reaches 3, it is reset to 0 only when a saved next time
		// exists and has already passed; a missing or future time keeps the panel locked and shows
		// that time in yellow through NGUI color tags. DateTime.Parse throws if the saved string
		// is not a date.
		int num = PlayerPrefs.GetInt(Utilities.Jallerio.Config.TakeoverCodeInputTimes, 0);
		if (num >= 3)
		{
			string nextDateTime = PlayerPrefs.GetString(Utilities.Jallerio.Config.TakeoverCodeInputNextDateTime);
			if (nextDateTime.Length > 0 && DateTime.Parse(nextDateTime) < DateTime.Now)
			{
				num = 0;
				PlayerPrefs.SetInt(Utilities.Jallerio.Config.TakeoverCodeInputTimes, num);
			}
		}
		if (num >= 3)
		{
			this.lblErrorMessage.text = Localization.Get("Menu_DataTakeoverError_Failure");
			string nextDateTime = PlayerPrefs.GetString(Utilities.Jallerio.Config.TakeoverCodeInputNextDateTime);
			string text = Localization.Get("Menu_DataTakeover_Failure3Time").Replace("%%DATETIME%%", "[FFFF00]" + nextDateTime + "[-]");
			string title = Localization.Get("Menu_DataTakeover_Error");
			DefaultDialog errorDialog = DefaultDialog.Instantiate(DialogStyle.Buttons, title, text);
			errorDialog.AddButton(DDButtonColor.White, DDBIcon.Non, "OK", delegate
			{
				this.gameObject.SetActive(false);
			}, true);
			errorDialog.Show();
			return;
		}
		SoundManager.PlaySE("ButtonPositive", 1f, 0f, false);
		this.lblErrorMessage.text = string.Empty;
		// An empty secret key or udid is replaced by a new GUID string before the request is
		// built.
		if (SingletonMonoBehaviour<GameMaster>.Instance.secret_key.Length == 0)
		{
			SingletonMonoBehaviour<GameMaster>.Instance.secret_key = Guid.NewGuid().ToString();
		}
		if (SingletonMonoBehaviour<GameMaster>.Instance.udid.Length == 0)
		{
			SingletonMonoBehaviour<GameMaster>.Instance.udid = Guid.NewGuid().ToString();
		}
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("secret_key", string.Empty + SingletonMonoBehaviour<GameMaster>.Instance.secret_key);
		dictionary.Add("passcode", this.inputCode.value);
		dictionary.Add("password", this.inputPassword.value);
		dictionary.Add("device_id", string.Empty + SingletonMonoBehaviour<GameMaster>.Instance.device_id);
		ApiManager.Request(this, "/users/change", dictionary, delegate(WWW response)
		{
			IDictionary root = (IDictionary)Json.Deserialize(response.text);
			SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)root["access_token"];
			// Wrapping the text in brackets parses the single response object as a one-element
			// list, so the loop assigns old_device_id once.
			IList list = (IList)Json.Deserialize("[" + response.text + "]");
			foreach (IDictionary data in list)
			{
				SingletonMonoBehaviour<GameMaster>.Instance.device_id = (string)data["old_device_id"];
			}
			GameMaster.IsProvisional = false;
			GameMaster.GameSetUp();
			// Migrate is set to 1 before login; the callback restores the item box only if it is
			// still 1, clearing it first, and the panel hides once the restore completes.
			Common.SetMigrate(1);
			GameMaster.Login(this, delegate
			{
				if (Common.GetMigrate() == 1)
				{
					Common.SetMigrate(0);
					base.RestoreItemBox(delegate
					{
						this.gameObject.SetActive(false);
					});
				}
			});
		}, null);
	}
}
