/// <summary>
/// DefaultDialog の表示スタイル
/// </summary>
public enum DialogStyle
{
    Buttons,
    Processing,
    Loading,
    Downloading,
    Updating,
    Notification,
    Reward,
}
