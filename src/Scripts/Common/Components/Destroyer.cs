using UnityEngine;

/// <summary>
/// 爆発エフェクトに付ける。破片を出し、一定時間後に自分を破棄する
/// </summary>
public class Destroyer : MonoBehaviour
{
    // false なら破片を出さない (生成直後に設定される)
    public bool spawnFragment = true;

    public GameObject fragment;

    public float destroyTime = 1.0f;

    void Start()
    {
        if (spawnFragment && fragment != null)
        {
            Instantiate(fragment, transform.position, Quaternion.identity);
        }
        Destroy(gameObject, destroyTime);
    }
}
