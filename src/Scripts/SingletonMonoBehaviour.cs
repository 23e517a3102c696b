using UnityEngine;

/// <summary>
/// シーン上に一つだけ置くマネージャーの基底クラス
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T instance;

    /// <summary>
    /// 登録済みのインスタンス。未登録ならシーンから探す。無ければ null
    /// </summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }
        else if (instance != this)
        {
            // 二つ目は破棄する
            Destroy(this);
        }
    }
}
