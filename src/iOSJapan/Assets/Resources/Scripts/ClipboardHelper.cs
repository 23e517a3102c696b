using UnityEngine;

/// <summary>
/// 端末のクリップボード
/// </summary>
public static class ClipboardHelper
{
    public static string clipBoard
    {
        get { return GUIUtility.systemCopyBuffer; }
        set { GUIUtility.systemCopyBuffer = value; }
    }
}
