/*
 * Enemy with a moving part, MoveObject, linked to BoxObject by a LineRenderer whose two ends are
 * reset on every update. Every CheckIntarval seconds while alive, CheckStatus compares the
 * player's height with MoveObject. Well above, with MoveObject below its start height, gives Up;
 * well below gives Down; anything else gives Stand. StatusUpdate then moves MoveObject up at
 * UpSpeed, clamped to startPos, or down at DownSpeed, and picks the matching animation. Death
 * hands the body to physics and passes this object to BoxObject.SetParent, while ChangeAnimeBox
 * drives the box sprite separately.
 */
using UnityEngine;

/// <summary>
/// 鉄の目クラス
/// </summary>
public class Tetsumino : EnemyBase
{
    #region 状態関連

    /// <summary>
    /// The part that rises and falls; its position is one end of the line.
    /// </summary>
    public GameObject MoveObject;
    public GameObject BoxObject;
    public LineRenderer lineRenderer;
    public SsSprite BoxSsSprite;
    /// <summary>
    /// 立った目が上がるときのアニメーション
    /// </summary>
    public SsAnimation UpCharactorAnimation;
    /// <summary>
    /// 立った目のアニメーション
    /// </summary>
    public SsAnimation StandCharactorAnimation;
    /// <summary>
    /// 箱が上がった時のアニメーション
    /// </summary>
    public SsAnimation UpBoxAnimation;
    /// <summary>
    /// 箱のアニメーション
    /// </summary>
    public SsAnimation StandBoxAnimation;

    /// <summary>
    /// ムーブオブジェクトの座標を計算して入れるためだけの変数
    /// </summary>
    private Vector3 calcPosition;

    /// <summary>
    /// 上がるステータス
    /// </summary>
    private enum Status
    {
        /// <summary>
        /// 止まってます
        /// </summary>
        Stand = 0, 
        /// <summary>
        /// 上がっています
        /// </summary>
        Up = 1,
        /// <summary>
        /// 下がってます
        /// </summary>
        Down = 2,
        /// <summary>
        /// 死んだらでったーら
        /// </summary>
        Dead = 3
    }

    /// <summary>
    /// 持ってるステータス
    /// </summary>
    private Status status;
    /// <summary>
    /// プレイヤー情報を取る変数
    /// </summary>
    private PlayerControl playerControl;

    /// <summary>
    /// 上がるスピード
    /// </summary>
    public float UpSpeed = 1;
    /// <summary>
    /// 下がるスピード
    /// </summary>
    public float DownSpeed = 2;

    #endregion

    /// <summary>
    /// 目とプレイヤー座標の確認間隔
    /// </summary>
    public float CheckIntarval = 0.1f;

    /// <summary>
    /// 確認間隔の計測用タイマー
    /// </summary>
    private CommonLib.Timer checkTimer = new CommonLib.Timer();

    protected override void Start()
    {
        base.Start();

        if(playerObj != null)
        {
            // playerControl stays null when there is no player, and CheckStatus reads it.
            playerControl = playerObj.GetComponent<PlayerControl>();
        }

        // The mode is checked only when a GameMaster exists in the scene; in PlayEdit the box
        // sprite is hidden.
        var component = FindObjectOfType<GameMaster>();
        if (component != null)
        {
            if (GameMaster.GetGameMode() == GameMode.PlayEdit)
            {
                if (BoxSsSprite != null)
                {
                    this.BoxSsSprite.gameObject.SetActive(false);
                }
            }
        }
        status = Status.Stand;
        // Read once here, so later changes to CheckIntarval have no effect.
        checkTimer.waitingTime = CheckIntarval;

        // The line is drawn on the Default sorting layer at order 0.
        lineRenderer.GetComponent<Renderer>().sortingLayerName = "Default";

        lineRenderer.GetComponent<Renderer>().sortingOrder = 0;
    }

    protected override bool StatusUpdate()
    {
        // Updated before the base check, so the line follows both objects even when the rest of
        // the update is skipped.
        lineRenderer.SetPosition(0, BoxObject.transform.position);
        lineRenderer.SetPosition(1, MoveObject.transform.position);

        if (!(base.StatusUpdate()))
            return false;

        // The timer only advances while alive, since && skips Update when IsDead is true.
        if (!IsDead() && checkTimer.Update())
        {
            CheckStatus();
        }

        switch (status)
        {
            //止まっている
            case Status.Stand:
                ChangeAnime("wait");
                break;

            //上がる
            case Status.Up:
                calcPosition = MoveObject.transform.position;
                calcPosition.y += UpSpeed * Time.deltaTime;
                MoveObject.transform.position = calcPosition;

                // e.g. with startPos.y 4, MoveObject at 3.98, UpSpeed 1 and a 0.033 s frame, it
                // reaches 4.013 and is snapped back. The snap also sets x and z to those of
                // startPos.
                if (MoveObject.transform.position.y > startPos.y)
                {
                   MoveObject.transform.position = startPos;
                }
                ChangeAnime("upCharacter");
                break;
            
            //下がる
            case Status.Down:
                // There is no lower bound here; it keeps sinking until a later check changes the
                // status.
                calcPosition = MoveObject.transform.position;
                calcPosition.y -= DownSpeed * Time.deltaTime;
                MoveObject.transform.position = calcPosition;

                ChangeAnime("wait");
                break;

            //何を処理
            case Status.Dead:
                break;
        }

        return true;
    }

    
    /// <summary>
    /// ステータスの確認
    /// </summary>
    private void CheckStatus()
    {       
        Vector3 vector3 = playerControl.transform.position - MoveObject.transform.position;

        // Exact float equality; every other gap is handled by the 0.5 band checks below.
        if(playerControl.transform.position.y == MoveObject.transform.position.y)
        {
            status = Status.Stand;
        }
        else
        {
            // e.g. player y 6, MoveObject 3, startPos.y 5: the difference is 3 and 5 > 3, so Up.
            // With MoveObject already at 5, neither branch holds and it stands.
            if (vector3.y > 0.5f && startPos.y > MoveObject.transform.position.y)
            {
                status = Status.Up;
            }
            else if (vector3.y < -0.5f)
            {
                status = Status.Down;
            }
            else
            {
                status = Status.Stand;
            }
        }
    }

    protected override void _Animation_Idling()
    {
        if (!isStarted)
        {
            ChangeAnime("wait");
            return;
        }
        else if (isDead)
        {
            // Plays the dead animation once the enemy has died.
            ChangeAnime("dead");
        }
    }
    protected override void Death()
    {
        base.Death();

        // Non-kinematic so the body falls under physics once dead.
        if (this.gameObject.GetComponent<Rigidbody2D>() != null)
            this.gameObject.GetComponent<Rigidbody2D>().isKinematic = false;

        if (BoxObject != null)
        {
            BoxObject.SetParent(this.gameObject);
        }
    }

    /// <summary>
    /// 箱の方のアニメーションの変更
    /// </summary>
    /// <param name="anime">アニメ名</param>
    /// <param name="timesPlay">再生回数</param>
    /// <returns></returns>
    bool ChangeAnimeBox(SsAnimation anime, int timesPlay)
    {
        // Nothing happens if the sprite or the animation is null; the result is true in every
        // case.
        if (BoxSsSprite != null && anime != null)
        {
            // A different animation is reset and started. The same animation restarts only after
            // reaching its last frame, so a running play is never cut short.
            if (BoxSsSprite.Animation != anime)
            {
                BoxSsSprite.ResetAnimationStatus();
                // isRebuildAnimationObject chooses between assigning Animation and calling
                // ChangeAnimation.
                if (isRebuildAnimationObject)
                    BoxSsSprite.Animation = anime;
                else
                    BoxSsSprite.ChangeAnimation(anime);
                BoxSsSprite.PlayCount = timesPlay;
                BoxSsSprite.Play();
            }
            else if (BoxSsSprite._animeFrame == BoxSsSprite._endAnimeFrame)
            {
                if (isRebuildAnimationObject)
                    BoxSsSprite.Animation = anime;
                else
                    BoxSsSprite.ChangeAnimation(anime);
                BoxSsSprite.PlayCount = timesPlay;
                BoxSsSprite.Play();
            }
        }
        return true;
    }
}
