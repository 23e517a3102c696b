/*
 * Forwards onUpdateMessages calls to a reload of the header's notice list.
 */
using UnityEngine;

public class NoticeDelegate : MonoBehaviour
{
	public void onUpdateMessages()
	{
		GameMaster.Header.Notice.ReloadNotice();
	}
}
