using UnityEngine;

/// <summary>
/// GameObject の親子・位置・レイヤー操作
/// </summary>
public static class GameObjectExtensions
{
    /// <summary>
    /// parent の子にする (null なら親から外す)。ワールド座標は保つ
    /// </summary>
    public static void SetParent(this GameObject self, GameObject parent)
    {
        self.transform.parent = parent != null ? parent.transform : null;
    }

    public static void ResetScale(this GameObject self)
    {
        self.transform.localScale = Vector3.one;
    }

    public static void ResetLocalPosition(this GameObject self)
    {
        self.transform.localPosition = Vector3.zero;
    }

    public static void ResetPosition(this GameObject self)
    {
        self.transform.position = Vector3.zero;
    }

    /// <summary>
    /// 子オブジェクトをすべて破棄する
    /// </summary>
    public static void DestroyChild(this GameObject self)
    {
        foreach (Transform child in self.transform)
        {
            Object.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// 子孫を含めてレイヤーを変える
    /// </summary>
    public static void ChangeLayer(this GameObject self, string layerName)
    {
        CommonLib.ChangeLayersRecursively(self.transform, layerName);
    }

    public static void ChangeLayer(this Component self, string layerName)
    {
        CommonLib.ChangeLayersRecursively(self.transform, layerName);
    }
}
