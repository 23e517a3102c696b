/// <summary>
/// NoticePanel のタブ
/// </summary>
public enum NoticeTab
{
    Information,
    Log,
}
