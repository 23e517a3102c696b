/// <summary>
/// DefaultDialogButton のアイコン
/// </summary>
public enum DDBIcon
{
    Non,
    Exit,
    Countinue,
}
