using UnityEngine;

/// <summary>
/// CommonLib の座標ヘルパーを拡張メソッドとして呼ぶ形
/// </summary>
public static class Vector3Extensions
{
    public static Vector3 to2DVector3(this Vector3 vector, float x, float y)
    {
        return CommonLib.to2DVector3(vector, x, y);
    }
}
