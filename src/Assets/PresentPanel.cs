/*
 * Lists the player's gift box and claims gifts one at a time or all at once. Show clears the grid
 * and fetches gifts; OnFetchAllGifts keeps the raw entries in listPresents, flattens each one
 * through getPresentBox and spawns a PresentItem for it, wiring its selection back to GetPresent.
 * Both claim paths post present ids to /boxes/get and store the access_token from each response
 * before any follow-up request. They then update local parts or report achievement progress, and
 * show a dialog whose OK button logs in again and re-fetches the gifts.
 */
using Jallerio.Remake.DataMoving;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Utilities.Jallerio;

public class PresentPanel : MonoBehaviour
{
	public PresentItem presentPref;
	public GameObject frame;
	public UIButton closeButton;
	public UIGrid gridContents;
	public UIScrollView scrollView;

	/// <summary>
	/// Starts true and is cleared by GetPresentIds when a present fails CheckPresentGet;
	/// OnClickAllPresent reads it after the bulk claim.
	/// </summary>
	private bool isGetParts = true;

	/// <summary>
	/// Raw entries from the last fetch; OnClickAllPresent claims from this list, so a Show must
	/// have completed before that handler runs.
	/// </summary>
	private List<object> listPresents;

	public void Show()
	{
		// Old rows are removed before the request starts; TakeUntilDestroy drops the result if the
		// panel is destroyed first, and SubscribeWithState passes the panel in as state instead of
		// capturing it.
		DeleteScrollViewChildren();
		GameMaster.Header.FetchAllGiftsAsync().TakeUntilDestroy(base.gameObject).SubscribeWithState(this, delegate(Dictionary<string, object> x, PresentPanel self)
		{
			self.OnFetchAllGifts(x);
		});
	}

	private void OnFetchAllGifts(Dictionary<string, object> root)
	{
		this.listPresents = MiniJsonUtils.GetList(root, "presents");
		List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
		foreach (IDictionary presentBox in this.listPresents)
		{
			list.Add(this.getPresentBox(presentBox));
		}
		// repositionNow is set again after the loop so the grid's layout covers every newly
		// parented row.
		base.gameObject.SetActive(true);
		this.gridContents.repositionNow = true;
		foreach (Dictionary<string, string> current in list)
		{
			PresentItem presentItem = UnityEngine.Object.Instantiate<PresentItem>(this.presentPref);
			presentItem.PresentData = current;
			presentItem.PresentGetSelected = new PresentDataDelegate(this.GetPresent);
			// Assigning transform.parent keeps the item's world transform, so scale and local
			// position are reset to place it in the grid's own space.
			presentItem.gameObject.transform.parent = this.gridContents.gameObject.transform;
			presentItem.gameObject.ResetScale();
			presentItem.gameObject.ResetLocalPosition();
		}
		this.gridContents.repositionNow = true;
		this.scrollView.ResetPosition();
	}

	private void DeleteScrollViewChildren()
	{
		// Destroy takes effect at the end of the frame, so these children stay in the hierarchy
		// until then.
		foreach (Transform current in this.gridContents.GetChildList())
		{
			UnityEngine.Object.Destroy(current.gameObject);
		}
	}

	/// <summary>
	/// Called by a PresentItem with its flattened data; claims that one present by present_id, then
	/// branches on the item's category: "9" and "8" are named with the Coin and Gem labels and sent
	/// to achievement progress with the present's num, while any other category is added to the
	/// player's parts with num as the count.
	/// </summary>
	private void GetPresent(Dictionary<string, string> value)
	{
		if (this.CheckPresentGet(value["item_id"], 0))
		{
			Dictionary<string, string> param = new Dictionary<string, string>();
			param.Add("access_token", string.Empty + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
			param.Add("present_ids", string.Empty + value["present_id"]);
			ApiManager.Request(this, "/boxes/get", param, delegate(WWW response)
			{
				IDictionary root = (IDictionary)Json.Deserialize(response.text);
				// The access_token from this response replaces the stored one, and the achievement
				// request below is built only after this assignment.
				SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)root["access_token"];
				string text = string.Empty;
				string itemCategoryID = Common.GetItemCategoryID(value["item_id"]);
				if (itemCategoryID == "9")
				{
					text = Localization.Get("PresentGetMessage").Replace("%%NAME%%", string.Empty + Localization.Get("Coin"));
				}
				else
				{
					if (itemCategoryID == "8")
					{
						text = Localization.Get("PresentGetMessage").Replace("%%NAME%%", string.Empty + Localization.Get("Gem"));
					}
					else
					{
						ItemMaster itemMaster = PartsManager.ItemMasterByPartsKey(Common.GetItemPartsKeyByItemID(value["item_id"]));
						text = Localization.Get("PresentGetMessage").Replace("%%NAME%%", string.Empty + itemMaster.GetName());
						PartsManager.AddMyParts(string.Empty + itemMaster.PartsKey, int.Parse(value["num"]));
					}
				}
				// For coin and gem presents the result dialog waits for the achievement response;
				// other categories show it straight away.
				if (itemCategoryID == "8" || itemCategoryID == "9")
				{
					Dictionary<string, string> achieveParam = new Dictionary<string, string>();
					achieveParam.Add("access_token", string.Empty + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
					achieveParam.Add("num", value["num"]);
					achieveParam.Add("achievement_type", "5");
					ApiManager.Request(this, "/achievements/progress", achieveParam, delegate(WWW achieveResponse)
					{
						IDictionary achieveRoot = (IDictionary)Json.Deserialize(achieveResponse.text);
						SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)achieveRoot["access_token"];
						DefaultDialog receivedDialog = DefaultDialog.Instantiate(DialogStyle.Buttons, Localization.Get("gift_receiving_screen").Replace("{0}", "1"), string.Empty);
						receivedDialog.AddOKButton(delegate
						{
							// OK logs in again, re-fetches all gifts and then calls
							// Header.OnClickPresent, with the fetch bound to this panel's
							// lifetime.
							GameMaster.Login(this, delegate
							{
								GameMaster.Header.FetchAllGiftsAsync().TakeUntilDestroy(base.gameObject).Subscribe(delegate(Dictionary<string, object> _)
								{
									GameMaster.Header.OnClickPresent();
								});
							});
						}, true).SetClickOnEscape(true);
						receivedDialog.Show();
					}, null);
				}
				else
				{
					DefaultDialog receivedDialog = DefaultDialog.Instantiate(DialogStyle.Buttons, Localization.Get("gift_receiving_screen").Replace("{0}", "1"), string.Empty);
					receivedDialog.AddOKButton(delegate
					{
						GameMaster.Login(this, delegate
						{
							GameMaster.Header.FetchAllGiftsAsync().TakeUntilDestroy(base.gameObject).Subscribe(delegate(Dictionary<string, object> _)
							{
								GameMaster.Header.OnClickPresent();
							});
						});
					}, true).SetClickOnEscape(true);
					receivedDialog.Show();
				}
			}, null);
		}
		else
		{
			string limitOverMessage = Localization.Get("Present_LimitOverError");
			DefaultDialog defaultDialog = DefaultDialog.Instantiate(DialogStyle.Buttons, limitOverMessage, string.Empty);
			defaultDialog.AddButton(DDButtonColor.White, DDBIcon.Non, "OK", delegate
			{
			}, true);
			defaultDialog.Show();
		}
	}

	/// <summary>
	/// Claims every present from the last fetch in one request; nothing happens when listPresents
	/// is empty.
	/// </summary>
	public void OnClickAllPresent()
	{
		if (this.listPresents.Count > 0)
		{
			SoundManager.PlaySE("ButtonPositive", 1f, 0f, false);
			Dictionary<string, string> param = new Dictionary<string, string>();
			param.Add("access_token", string.Empty + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
			// Ids are joined with commas, e.g. present ids "11", "12" and "15" become "11,12,15".
			param.Add("present_ids", string.Empty + this.GetPresentIds(this.listPresents));
			ApiManager.Request(this, "/boxes/get", param, delegate(WWW response)
			{
				IDictionary root = (IDictionary)Json.Deserialize(response.text);
				SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)root["access_token"];
				string text = string.Empty;
				if (!this.isGetParts)
				{
					text = Localization.Get("AllPresentGetErrorMessage");
				}
				else
				{
					text = Localization.Get("AllPresentGetMessage");
				}
				int gemCount = 0;
				// Local updates go by category: "2", "3" and "4" add exactly one of the part
				// whatever num says, "8" adds num to gemCount, and other categories change nothing
				// here.
				foreach (IDictionary present in this.listPresents)
				{
					ItemMaster itemMaster = PartsManager.ItemMasterByPartsKey(Common.GetItemPartsKeyByItemID((string)present["item_id"]));
					string itemCategoryID = Common.GetItemCategoryID((string)present["item_id"]);
					if (itemCategoryID == "3" || itemCategoryID == "2" || itemCategoryID == "4")
					{
						if (this.CheckPresentGet((string)present["item_id"], 0))
						{
							PartsManager.AddMyParts(string.Empty + itemMaster.PartsKey, 1);
						}
					}
					else
					{
						if (itemCategoryID == "8")
						{
							gemCount += int.Parse((string)present["num"]);
						}
					}
				}
				// Gem totals go out in one achievement request, e.g. gem presents with num 50 and
				// 100 send num "150"; the dialog below does not wait for this response.
				if (gemCount > 0)
				{
					Dictionary<string, string> achieveParam = new Dictionary<string, string>();
					achieveParam.Add("access_token", string.Empty + SingletonMonoBehaviour<GameMaster>.Instance.access_token);
					achieveParam.Add("num", string.Empty + gemCount);
					achieveParam.Add("achievement_type", "5");
					ApiManager.Request(this, "/achievements/progress", achieveParam, delegate(WWW achieveResponse)
					{
						IDictionary achieveRoot = (IDictionary)Json.Deserialize(achieveResponse.text);
						SingletonMonoBehaviour<GameMaster>.Instance.access_token = (string)achieveRoot["access_token"];
					}, null);
				}
				// {0} becomes the number of fetched presents, e.g. "3" for three entries.
				DefaultDialog receivedDialog = DefaultDialog.Instantiate(DialogStyle.Buttons, Localization.Get("gift_receiving_screen").Replace("{0}", string.Empty + this.listPresents.Count), string.Empty);
				receivedDialog.AddOKButton(delegate
				{
					GameMaster.Login(this, delegate
					{
						GameMaster.Header.FetchAllGiftsAsync().TakeUntilDestroy(base.gameObject).Subscribe(delegate(Dictionary<string, object> _)
						{
							GameMaster.Header.OnClickPresent();
						});
					});
				}, true);
				receivedDialog.Show();
			}, null);
		}
	}

	private bool CheckPresentGet(string itemID, int AddCount = 0)
	{
		return true;
	}

	/// <summary>
	/// Turns each field into a string by prefixing string.Empty, so a null field becomes an empty
	/// string; "created" is stored under "date" and "is_get" always starts as "false".
	/// </summary>
	public Dictionary<string, string> getPresentBox(IDictionary box)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("present_id", string.Empty + box["present_id"]);
		dictionary.Add("item_id", string.Empty + box["item_id"]);
		dictionary.Add("num", string.Empty + box["num"]);
		dictionary.Add("date", string.Empty + box["created"]);
		dictionary.Add("message", string.Empty + box["message"]);
		dictionary.Add("is_get", "false");
		// A non-empty message2 becomes the title as is; otherwise the localized text keyed by
		// message is used, e.g. message "UserPlay100" with name "Stage A" gives
		// Localization.Get("UserPlay100") with %%NAME%% replaced by "Stage A", and unknown
		// messages fall back to "DefaultPresent".
		string text = (string)box["message2"];
		if (text.Length > 0)
		{
			dictionary.Add("title", text);
		}
		else
		{
			switch ((string)box["message"])
			{
			case "InvitePresent":
				dictionary.Add("title", Localization.Get("InvitePresent").Replace("%%NAME%%", string.Empty + box["from_user_name"]));
				break;
			case "SerialcodePresent":
				dictionary.Add("title", Localization.Get("SerialcodePresent"));
				break;
			case "UserPlay10":
			case "UserPlay50":
			case "UserPlay100":
			case "UserPlay250":
			case "UserPlay500":
			case "UserPlay1000":
			case "UserPlay2000":
			case "UserPlay5000":
			case "UserPlay10000":
			case "UserFavorite":
				dictionary.Add("title", Localization.Get((string)box["message"]).Replace("%%NAME%%", string.Empty + box["name"]));
				break;
			case "NewRegisterBonus":
			case "LoginBonus1":
			case "LoginBonus2":
			case "LoginBonus3":
			case "LoginBonus4":
			case "LoginBonus5":
			case "LoginBonus6":
			case "LoginBonus7":
				dictionary.Add("title", Localization.Get((string)box["message"]));
				break;
			case "EventBounsPressent":
				dictionary.Add("title", Localization.Get((string)box["message"]).Replace("%%POINT%%", string.Empty + box["name"]));
				break;
			default:
				dictionary.Add("title", Localization.Get("DefaultPresent"));
				break;
			}
		}
		return dictionary;
	}

	/// <summary>
	/// count decides whether a comma goes before the next id, and partsCount, the number of
	/// accepted parts-category presents so far, is passed to CheckPresentGet as the amount already
	/// being added.
	/// </summary>
	private string GetPresentIds(IList Presents)
	{
		string ids = string.Empty;
		int count = 0;
		int partsCount = 0;
		foreach (IDictionary present in Presents)
		{
			if (this.CheckPresentGet((string)present["item_id"], partsCount))
			{
				if (count > 0)
				{
					ids += ",";
				}
				ids += (string)present["present_id"];
				string itemCategoryID = Common.GetItemCategoryID((string)present["item_id"]);
				if (itemCategoryID == "3" || itemCategoryID == "2" || itemCategoryID == "4")
				{
					partsCount++;
				}
				count++;
			}
			else
			{
				this.isGetParts = false;
			}
		}
		return ids;
	}

	/// <summary>
	/// Deactivates the whole panel, whereas the closeButton subscription in Start only hides frame.
	/// </summary>
	public void OnClickClose()
	{
		SoundManager.PlaySE("CloseWindow", 1f, 0f, false);
		base.gameObject.SetActive(false);
	}

	private void Start()
	{
		this.closeButton.onClick.AsObservable().TakeUntilDestroy(base.gameObject).SubscribeWithState(this, delegate(Unit _, PresentPanel self)
		{
			self.Close();
		});
	}

	private void Close()
	{
		this.frame.SetActive(false);
	}
}
