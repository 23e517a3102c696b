/*
 * Trigger listener on an enemy's child collider that turns contacts into calls on its EnemyBase.
 * The owning EnemyBase fills ReversalDelegate and DamageDelegate in its Start. This component
 * fires ReversalDelegate on walls, special blocks and jelly blocks, and on other enemy bodies
 * ahead. After a wall-type reversal it makes its first trigger collider solid for one frame and
 * then a trigger again. A PlayerAttack contact invokes OnTrigger2DPlayerAttackCallBack, and
 * contact handling is skipped while canReversal is false.
 */
using System.Collections;
using UnityEngine;
using Utilities.Nintsuku;

public class EnemyBody : MonoBehaviour
{
    #region Delegates
    public VoidDelegate ReversalDelegate;
    public VoidDelegate DamageDelegate;
    public VoidDelegate OnTrigger2DPlayerAttackCallBack;
    #endregion

    #region Public Variables
    public bool ReversalAfterHitEnemy = true;
    public bool canReversal = true;
    #endregion

    #region Private Variables
    /// <summary>
    /// Found on this object or a parent in Awake; the handlers call IsDead and IsTargetIsForward on
    /// it, so it must exist.
    /// </summary>
    private EnemyBase enemyBase;                        // 本体スクリプト
    private const float ReversalItemTime = 5.0f;        // 反転アイテムの効果時間
    private bool isReversalItem = false;
    private CommonLib.Timer reversalItemTimer = new CommonLib.Timer();      // 反転アイテムの開始時間
    #endregion

    #region Common Method
    // 初期化処理
    private void Awake()
    {
        // 本体スクリプト読み込み
        enemyBase = transform.gameObject.GetComponentInParent<EnemyBase>();

        // The timer starts disabled with a 5 s wait; an Item exit resets and disables it, and
        // Update sets isReversalItem if it elapses while enabled.
        reversalItemTimer.waitingTime = ReversalItemTime;
        reversalItemTimer.Enable = false;
    }

    /// <summary>
    /// 反転処理
    /// </summary>
    private void Reversal()
    {
        if (ReversalDelegate != null)
        {
            ReversalDelegate();
        }
    }

    /// <summary>
    /// コライダー外し、オンで、OnTriggerStay判定を実現する
    /// </summary>
    /// <param name="triger"></param>
    /// <returns></returns>
    private IEnumerator ColliderOut(Collider2D triger)
    {
        // Keeps the collider solid for one frame and then restores it as a trigger; a null
        // collider just waits one frame.
        if (triger != null)
        {
            triger.isTrigger = false;
            yield return 0;
            triger.isTrigger = true;
        }
        else{
            yield return 0;
        }
    }

    private void OnTriggerStayForReversal(Collider2D col)
    {
        if (canReversal && col != null && !enemyBase.IsDead())
        {
            // Turns only when the contact lies ahead of the current facing; the collider toggle
            // below runs either way.
            bool canRe = enemyBase.IsTargetIsForward(col.transform.position);
            if (canRe)
            {
                Reversal();
            }
            //なんか面倒なことしてるからおまじないバージョン
            Collider2D reser = null;
            // Picks the first trigger collider on this object for the one-frame toggle.
            foreach (var item in GetComponents<Collider2D>())
            {
                if (item.isTrigger)
                {
                    reser = item;
                    break;
                }
            }

            StartCoroutine(ColliderOut(reser));
        }
    }

    // 当たり判定
    private void OnTriggerExit2D(Collider2D col)
    {
        if (GameManager.IsPlaying() && canReversal)
        {
            switch (col.tag)
            {
                // 反転中なら反転判定
                case "Item":
                    reversalItemTimer.TimerReset();
                    reversalItemTimer.Enable = false;
                    isReversalItem = false;
                    break;

            }
        }
    }

    // 更新処理
    private void Update()
    {
        if (canReversal)
        {
            // 反転アイテム終了処理
            if (reversalItemTimer.Enable && GameManager.IsPlaying())
            {
                if (reversalItemTimer.Update())
                {
                    isReversalItem = true;
                }
            }
        }
    }

    // 当たり判定
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (GameManager.IsPlaying() && canReversal)
        {
            switch (col.tag)
            {
                case "PlayerAttack":
                    if (OnTrigger2DPlayerAttackCallBack != null)
                    {
                        OnTrigger2DPlayerAttackCallBack();
                    }
                    break;
                case "PlayerFoot":
                    break;
                case "EnemyBody":
                    {
                        // Another enemy body causes a turn only when it is ahead, this enemy is
                        // alive, and ReversalAfterHitEnemy is set.
                        bool canRe = enemyBase.IsTargetIsForward(col.transform.position);
                        if (ReversalAfterHitEnemy && !enemyBase.IsDead() && canRe)
                        {
                            Reversal();
                        }
                    }
                    break;
                case "Wall":
                case "SpecialBlock":
                case "JellyBlock":
                    // A wall-type contact also stops the reversal item timer.
                    reversalItemTimer.Enable = false;


                    if (!enemyBase.IsDead())
                    {
                        //反転!!!
                        Reversal();

                        //なんか面倒なことしてるからおまじないバージョン
                        Collider2D reser = null;
                        foreach (var item in GetComponents<Collider2D>())
                        {
                            if (item.isTrigger)
                            {
                                reser = item;
                                break;
                            }
                        }

                        StartCoroutine(ColliderOut(reser));
                    }
                    break;                
            }

        }
    }
    #endregion
}
