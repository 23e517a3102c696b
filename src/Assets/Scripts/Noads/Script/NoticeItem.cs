/*
 * Shows one notice row from a string dictionary and, when the row is clicked, raises
 * NoticeSelected with that same dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class NoticeItem : MonoBehaviour
{
	Dictionary<string, string> noticeData;
	public UILabel lblDate;
	public UILabel lblTitle;
	[SerializeField] private UILabel _descriptionLabel;

	public Dictionary<string, string> NoticeData
	{
		set
		{
			noticeData = value;
			// The date and title keys must be present or the indexer throws; message is optional,
			// and without it the description label keeps its earlier text.
			lblDate.text = noticeData["date"];
			lblTitle.text = noticeData["title"];
			if (noticeData.ContainsKey("message"))
			{
				this._descriptionLabel.text = noticeData["message"];
			}
		}
		get
		{
			return noticeData;
		}
	}

	public event NoticeDataDelegate NoticeSelected;

	public void OnClickNotice()
	{
		SoundManager.PlaySE ("ButtonPositive", 1f, 0f, false);
		if (NoticeSelected != null)
		{
			NoticeSelected(noticeData);
		}
	}

	public void OnClose()
	{

	}
}
