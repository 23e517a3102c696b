/// <summary>
/// DefaultDialogButton の色
/// </summary>
public enum DDButtonColor
{
    White,
    Blue,
    Red,
    Green,
    SkyBlue,
    DarkGray,
}
