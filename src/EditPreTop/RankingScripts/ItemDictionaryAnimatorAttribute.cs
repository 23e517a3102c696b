public class ItemDictionaryAnimatorAttribute : System.Attribute
{
}
