/*
 * Opens a notice detail panel with its scroll view reset and scrollbar refresh delayed 0.1
 * seconds; OK plays a sound and hides it.
 */
using UnityEngine;
using System.Collections.Generic;

public class NoticeDetailPanel : MonoBehaviour
{
	public UIScrollView scrollView;

	public void Show(Dictionary<string, string> noticeData)
	{
		gameObject.SetActive (true);
		scrollView.ResetPosition ();
		scrollView.Invoke ("UpdateScrollbars", 0.1f);
	}

	public void OnClickOK()
	{
		SoundManager.PlaySE ("ButtonPositive", 1f, 0f, false);
		gameObject.SetActive (false);
	}
}
