/// <summary>
/// Holds one inventory slot: its index, count, new and favorite flags, and the part resolved from
/// the cache by its key.
/// </summary>
public class BoxData
{
    public int index;

    public Parts parts;

    public int count;

    public bool isNew;

    public bool isFavorite;

    public BoxData(int index, string partsKey, int count, bool isNew, bool isFavorite)
    {
        this.index = index;
        this.count = count;
        this.isNew = isNew;
        this.isFavorite = isFavorite;
        parts = PartsManager.FindPartsFromCache(partsKey);
    }
}
