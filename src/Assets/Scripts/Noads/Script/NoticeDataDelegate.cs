using System.Collections.Generic;

/// <summary>
/// お知らせが選択された時に呼ばれる
/// </summary>
public delegate void NoticeDataDelegate(Dictionary<string, string> noticeData);
