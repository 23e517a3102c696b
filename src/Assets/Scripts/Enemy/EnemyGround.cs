/*
 * Per-frame ground probe that calls reversalDelegate when the object stops touching the Ground
 * layer, and exposes the current result through onGround and OnGround.
 */
using UnityEngine;
using Utilities.Nintsuku;

/// <summary>
/// 地面との判定をクラス分けしたもの
/// </summary>
public class EnemyGround : MonoBehaviour
{
    public bool onGround;                                  // 地面に乗っているか
    private bool onCheck;                                  // 判定状態
    public VoidDelegate reversalDelegate = null;          // 反転用処理

    // 初期化処理
    private void Start()
    {
        // onCheck is armed only here, so a delegate assigned after Start never fires.
        if (reversalDelegate != null)
        {
            onCheck = true;
        }
    }

    // 毎フレーム処理
    private void Update()
    {
        // Rayで地面を走査する
        bool tmpOnGround = Physics2D.Linecast(
            transform.position,
            transform.position,
            (1 << LayerMask.NameToLayer("Ground")));

        //地面にいて、今地面にいなくて、reversalDelegateがあるなら
        if ((onCheck && onGround && !tmpOnGround) && reversalDelegate != null)
        {
            //反転処理
            reversalDelegate();
            //連続で反転処理を行ってしまうので
            onCheck = false;
            // Further edge reversals are ignored for 0.1 s, after which OnCheckDelay re-arms the
            // check.
            Invoke("OnCheckDelay", 0.1f);
        }

        //いるかどうかを更新
        onGround = tmpOnGround;
    }

    // 地面に乗っているか
    public bool OnGround()
    {
        return onGround;
    }

    private void OnCheckDelay()
    {
        onCheck = true;
    }
}
