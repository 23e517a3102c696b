using UnityEngine;

/// <summary>
/// どっかんなギミック
/// 主にかたーい木箱やばくだんで発動するギミック
/// </summary>
public class DestroyedBlock : MonoBehaviour {

    /// <summary>
    /// しゅりーん箱に使用・破壊出来るのは目玉光線のみにする
    /// </summary>
    [SerializeField]
    private bool isShurikenDestroy;
    /// <summary>
    /// しゅりーん激突にて破壊出来るかどうか
    /// </summary>
    public bool IsShurikenDestroy
    {
        // Plain accessor over the serialized field, so callers read the Inspector value.
        get
        {
            return isShurikenDestroy;
        }

        set
        {
            isShurikenDestroy = value;
        }
    }
}
