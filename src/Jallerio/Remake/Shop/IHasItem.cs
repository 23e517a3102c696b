namespace Jallerio.Remake.Shop
{
    /// <summary>
    /// BaseScrollView に並べる項目の UI。Item を設定してから Initialize が呼ばれる
    /// </summary>
    public interface IHasItem<T>
    {
        T Item { get; set; }

        void Initialize();
    }
}
