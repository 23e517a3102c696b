/// <summary>
/// StageFailurePanel のボタン構成
/// </summary>
public enum StageFailurePanelMode
{
    RetryOrCancel,
    VideoRetryOrCancel,
    CancelOnly,
}
