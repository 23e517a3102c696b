/// <summary>
/// ダイアログで押されたボタン
/// </summary>
public enum DialogResult
{
    OK,
    Cancel,
}
