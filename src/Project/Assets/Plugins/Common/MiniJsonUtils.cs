/*
 * Wraps the output of Json.Deserialize, which is made of Dictionary<string, object>, List<object>,
 * strings, numbers and bools, in typed accessors. They return null instead of throwing when a key
 * is missing or holds another type. The numeric converters accept both integer and floating values
 * where a conversion makes sense and reject the rest.
 */
using System.Collections.Generic;

/// <summary>
/// MiniJsonをHelpする関数リスト
/// </summary>
public static class MiniJsonUtils
{
    public static Dictionary<string, object> ParseToDictionary(string json)
    {
        // Returns null whenever the parsed result is not an object, for example when the top level
        // is an array.
        return Json.Deserialize(json) as Dictionary<string, object>;
    }

    public static List<object> ParseToList(string json)
    {
        return Json.Deserialize(json) as List<object>;
    }

    public static Dictionary<string, object> GetDictionary(Dictionary<string, object> dict, string key)
    {
        object value;
        // A missing key and a value of another type both give null, so callers cannot tell them
        // apart; dict itself must not be null.
        return dict.TryGetValue(key, out value) ? value as Dictionary<string, object> : null;
    }

    public static List<object> GetList(Dictionary<string, object> dict, string key)
    {
        object value;
        return dict.TryGetValue(key, out value) ? value as List<object> : null;
    }

    public static List<T> GetObjectList<T>(Dictionary<string, object> dict, string key, System.Func<Dictionary<string, object>, T> selector)
    {
        // Returns null when the key is missing or its value is not a list, and an empty list when
        // the list holds no objects.
        var list = GetList(dict, key);
        if(list == null)
        {
            return null;
        }
        var result = new List<T>(list.Count);
        foreach(var item in list)
        {
            // Elements that are not objects are skipped, so the result can be shorter than the
            // source list.
            var itemDict = item as Dictionary<string, object>;
            if(itemDict != null)
            {
                result.Add(selector(itemDict));
            }
        }
        return result;
    }

    public static string GetString(Dictionary<string, object> dict, string key)
    {
        object value;
        return dict.TryGetValue(key, out value) ? value as string : null;
    }

    public static long? GetLong(Dictionary<string, object> dict, string key)
    {
        // TryGetValue leaves value null when the key is missing, and every To* converter maps null
        // to null.
        object value; dict.TryGetValue(key, out value);
        return ToLong(value);
    }

    public static int? GetInt(Dictionary<string, object> dict, string key)
    {
        object value; dict.TryGetValue(key, out value);
        return ToInt(value);
    }

    public static double? GetDouble(Dictionary<string, object> dict, string key)
    {
        object value; dict.TryGetValue(key, out value);
        return ToDouble(value);
    }

    public static float? GetFloat(Dictionary<string, object> dict, string key)
    {
        object value; dict.TryGetValue(key, out value);
        return ToFloat(value);
    }

    public static bool? GetBool(Dictionary<string, object> dict, string key)
    {
        object value; dict.TryGetValue(key, out value);
        return ToBool(value);
    }

    public static long? ToLong(object obj)
    {
        if (obj is long)
        {
            return (long)obj;
        }
        if (obj is int)
        {
            return (int)obj;
        }
        return null;
    }

    public static int? ToInt(object obj)
    {
        if (obj is long)
        {
            try
            {
                // A long outside the int range becomes null instead of wrapping: 3000000000 gives
                // null, while 42 gives 42.
                return checked((int)(long)obj);
            }
            catch (System.OverflowException)
            {
                return null;
            }
        }
        if (obj is int)
        {
            return (int)obj;
        }
        return null;
    }

    public static double? ToDouble(object obj)
    {
        if (obj is double)
        {
            return (double)obj;
        }
        if (obj is float)
        {
            // Float, long and int all widen to double; strings such as "1.5" are not parsed and
            // give null.
            return (float)obj;
        }
        if (obj is long)
        {
            return (long)obj;
        }
        if (obj is int)
        {
            return (int)obj;
        }
        return null;
    }

    public static float? ToFloat(object obj)
    {
        if (obj is double)
        {
            // Doubles are narrowed to float, and large longs lose precision in the implicit
            // conversion, so 16777217 comes back as 16777216.
            return (float)(double)obj;
        }
        if (obj is float)
        {
            return (float)obj;
        }
        if (obj is long)
        {
            return (long)obj;
        }
        if (obj is int)
        {
            return (int)obj;
        }
        return null;
    }

    public static bool? ToBool(object obj)
    {
        // Only real booleans count; the string "true" or the number 1 gives null.
        if (obj is bool)
        {
            return (bool)obj;
        }
        return null;
    }
}
