/// <summary>
/// DefaultDialog.ShowDialogAsync のボタン構成
/// </summary>
public enum DialogButtons
{
    OK,
    OKCancel,
    YesNo,
}
