namespace Utilities.Jallerio
{
    /// <summary>
    /// 設定値（中身は Utilities.Nintsuku.Config）
    /// </summary>
    public class Config : Utilities.Nintsuku.Config
    {
        protected Config()
        {
        }
    }
}
