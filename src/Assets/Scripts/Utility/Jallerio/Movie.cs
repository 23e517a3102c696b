namespace Utilities.Jallerio
{
    /// <summary>
    /// プレイ録画（中身は Utilities.Nintsuku.Movie）
    /// </summary>
    public class Movie : Utilities.Nintsuku.Movie
    {
        protected Movie()
        {
        }
    }
}
