namespace Utilities.Jallerio
{
    /// <summary>
    /// 共通処理（中身は Utilities.Nintsuku.Common）
    /// </summary>
    public class Common : Utilities.Nintsuku.Common
    {
        protected Common()
        {
        }
    }
}
