/*
 * Turns a list of animation references, given either as indices or as animation names, into
 * indices in a SpriteStudio animation array. Each name that is not found, and each element of any
 * other type, is logged and left out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class DictionaryAnimationUtils
{
    /// <summary>
    /// アニメーション名かインデックス可のアニメーションリストを、アニメーションインデックスのリストに変換。
    /// </summary>
    /// <remarks>
    /// アニメーションが見つからなかった場合はログを出力
    /// </remarks>
    public static IEnumerable<int> ToAnimationIndices(List<object> source, Library_SpriteStudio.Data.Animation[] animations)
    {
        // The iterator is lazy, so lookups and error logs happen only when the result is
        // enumerated. Because skipped entries shorten the output, positions in the result may not
        // match positions in the source.
        foreach (var obj in source)
        {
            if (obj is int)
            {
                yield return (int)obj;
            }
            else if (obj is long)
            {
                // Longs are cast without an overflow check.
                yield return (int)(long)obj;
            }
            else if (obj is string)
            {
                // The name array is built anew for each string element, and the index of the first
                // animation with that exact name is returned.
                var index = Array.IndexOf(Array.ConvertAll(animations, x => x.Name), (string)obj);
                if (index != -1)
                {
                    yield return index;
                }
                else
                {
                    Debug.LogError(string.Format("Dictionary animation `{0}' not found.", obj));
                }
            }
            else
            {
                Debug.LogError("An element of dictionary animations must be int or string.");
            }
        }
    }

    /// <summary>
    /// アニメーション名かインデックス可のアニメーションリストを、アニメーションインデックスのリストに変換。
    /// </summary>
    /// <remarks>
    /// アニメーションが見つからなかった場合はログを出力
    /// </remarks>
    public static IEnumerable<int> ToAnimationIndices(List<object> source, Script_SpriteStudio_Root root)
    {
        return ToAnimationIndices(source, root.DataAnimation.ListDataAnimation);
    }
}
