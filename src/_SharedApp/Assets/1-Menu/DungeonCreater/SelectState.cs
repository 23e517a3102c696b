/// <summary>
/// エディット画面の選択状態
/// </summary>
public enum SelectState
{
    Unselected,
    Selected,
    Canceled,
}
