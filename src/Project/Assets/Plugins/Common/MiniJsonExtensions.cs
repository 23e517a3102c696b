using System.Collections.Generic;

/// <summary>
/// MiniJsonUtils を拡張メソッドとして呼ぶ
/// </summary>
public static class MiniJsonExtensions
{
    public static List<object> GetList(this Dictionary<string, object> dict, string key)
    {
        return MiniJsonUtils.GetList(dict, key);
    }
}
