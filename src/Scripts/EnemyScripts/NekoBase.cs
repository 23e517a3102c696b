using UnityEngine;

/// <summary>
/// ネコ（忍猫）の基底クラス
/// </summary>
public class NekoBase : JumpingEnemy
{
    /// <summary>
    /// This class only declares state for derived enemies; none of these values are read here.
    /// </summary>
    public SsAnimation backAway_anime;
    public EnemyGround enemyRearGround;
    public int moveDirection;
    public GameObject weaponPref;

    /// <summary>
    /// 攻撃中かどうか
    /// </summary>
    protected bool isAttacking;
    /// <summary>
    /// 接近中かどうか
    /// </summary>
    protected bool isNearWarning;

    /// <summary>
    /// 忍猫の投げるナイフの速度
    /// </summary>
    public float attackSpeed = 10;

    /// <summary>
    /// 1度どれ位の時間を空けて攻撃するか
    /// </summary>
    public float attackInterval = 2;

    /// <summary>
    /// 連続投げするるまでの間隔
    /// </summary>
    public float attackWaitInterval = 0.4f;

    /// <summary>
    /// 攻撃開始までに必要なプレイヤーとの距離
    /// </summary>
    public float attackingDistance = 15;

    /// <summary>
    /// ビビるやつのために必要なプレイヤーとの距離
    /// </summary>
    public float nearWarningDistance = 8;

    /// <summary>
    /// 連続で投げる回数
    /// </summary>
    public int attackConsecutive = 5;

    /// <summary>
    /// 攻撃できる状態かどうか
    /// </summary>
    protected bool canAttack = true;

    /// <summary>
    /// 忍猫の座標が、プレイヤーの右側にあるか
    /// </summary>
    protected bool onPlayersRight = true;
}
