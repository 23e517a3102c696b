/// <summary>
/// アイテムの種類
/// </summary>
public enum ItemTag
{
    Shuriken,
    Dummy,
    Change,
}
