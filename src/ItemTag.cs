/// <summary>
/// アイテムの種類
/// </summary>
public enum ItemTag
{
    None,
    Shuriken,
    Dummy,
    Change,
}
