/// <summary>
/// Maps a part category, given as a number or as a string starting with the digit, to the prefix of
/// its localization key. It then looks up a part's display name as that prefix followed by the part
/// key. Only categories 1 to 4 have prefixes; anything else yields null.
/// </summary>
public static class PartUtils
{
    public static string LocalizationPrefixForCategory(int category)
    {
        switch (category)
        {
            case 1: return "ground_";
            case 2: return "mascot_";
            case 3: return "trap_";
            case 4: return "decoration_";
            default: return null;
        }
    }

    public static string LocalizationPrefixForCategory(string category)
    {
        // Only the first character is read, so "12" maps like "1"; a null or empty string gives
        // null.
        if (string.IsNullOrEmpty(category)) return null;
        switch (category[0])
        {
            case '1': return "ground_";
            case '2': return "mascot_";
            case '3': return "trap_";
            case '4': return "decoration_";
            default: return null;
        }
    }

    public static string GetName(int partsKey, int category)
    {
        // Example: key 15 in category 2 looks up "mascot_15". For an unknown category the null
        // prefix joins as nothing, so the bare key is looked up.
        return Localization.Get(LocalizationPrefixForCategory(category) + partsKey, true);
    }

    public static string GetName(string partsKey, int category)
    {
        return Localization.Get(LocalizationPrefixForCategory(category) + partsKey, true);
    }

    public static string GetName(string partsKey, string category)
    {
        return Localization.Get(LocalizationPrefixForCategory(category) + partsKey, true);
    }
}
