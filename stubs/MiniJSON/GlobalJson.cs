// Stand-in for the MiniJSON class the game reaches without a using: forwards to MiniJSON.Json.
public static class Json
{
    public static object Deserialize(string json) { return MiniJSON.Json.Deserialize(json); }

    public static string Serialize(object obj) { return MiniJSON.Json.Serialize(obj); }
}
