namespace Jallerio.Remake
{
    /// <summary>
    /// DialogManager.CreateNormalDialog で作るダイアログ
    /// </summary>
    public enum DialogType
    {
        ResourceDownloaderDialog,
    }
}
