/// <summary>
/// Marker; the dictionary preview enables behaviours whose type carries it.
/// </summary>
public class ItemDictionaryAnimatorAttribute : System.Attribute
{
    public enum AnimeInterface { Timer }

    public ItemDictionaryAnimatorAttribute(AnimeInterface anime) { }
}
