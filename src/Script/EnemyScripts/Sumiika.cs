/*
 * Enemy that bobs up and down around its start position until the player comes within
 * WakeDistance. It then eases its rotation toward the player while a single-play rotate animation
 * runs. The end-of-play callback rotateEnd switches to Fire and plays a sound, and after that each
 * update pushes the enemy along its own local left axis at HomingSpeed. The state field is shared
 * by StatusUpdate's switch, CheckDistance, the callback and Damage. Death makes the Rigidbody2D
 * non-kinematic so physics takes over.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 花火クラス
/// </summary>
public class Sumiika : EnemyBase 
{
    #region 状態関連

    /// <summary>
    /// 状態
    /// </summary>
    public enum SumiikaState
    {
        /// <summary>
        /// Only Stand, Rotate and Fire have branches in StatusUpdate; any other value falls to
        /// default, so the object no longer bobs, turns or moves by itself.
        /// </summary>
        Stand = 0,
        Rotate = 1,
        Fire = 2,
        Bom = 3,
        Damage = 4,
        Die = 5,
    }

    // プレイヤー
    private PlayerControl playerControl;

    /// <summary>
    /// Distance on the XY plane below which CheckDistance switches from Stand to Rotate.
    /// </summary>
    [SerializeField]
    private float wakeDistance;

    [SerializeField]
    private SumiikaState state;

    [SerializeField]
    private GameObject effectObject;

    [SerializeField]
    private float effectDestroyTime;

    /// <summary>
    /// Multiplied by Time.deltaTime to give the Slerp factor in Rotating; e.g. 6 at 0.0167 s per
    /// frame closes about a tenth of the remaining angle each frame.
    /// </summary>
    [SerializeField]
    private float rotateSpeedRatio;

    [SerializeField]
    private SsAnimation standAnimation;

    [SerializeField]
    private float homingSpeed;

    private Vector3 findPlayerPosition;

    // 待機中の揺れ幅
    private Vector3 movePos;

    public float PingPongForce = 1f;
    public float PingPongDuration = 1f;
    public float PingPongOffset = 1f;
    public int PingPongDirection = 1;

    // 向きの補正角度
    public float Offset = 45f;

    public float WakeDistance     
    {
        get { return wakeDistance; }
        set { wakeDistance = value; }
    }

    public SumiikaState State     
    {
        get { return state; }
        set { state = value; }
    }

    public GameObject EffectObject     
    {
        get { return effectObject; }
        set { effectObject = value; }
    }

    public float EffectDestroyTime     
    {
        get { return effectDestroyTime; }
        set { effectDestroyTime = value; }
    }

    public float RotateSpeedRatio     
    {
        get { return rotateSpeedRatio; }
        set { rotateSpeedRatio = value; }
    }

    public SsAnimation StandAnimation     
    {
        get { return standAnimation; }
        set { standAnimation = value; }
    }

    public float HomingSpeed     
    {
        get { return homingSpeed; }
        set { homingSpeed = value; }
    }

    #endregion




    protected override void Start()
    {
        base.Start();

        // プレイヤー
        GameObject player = GameObject.FindWithTag("Player");
        if (player != null)
        {
            playerControl = player.GetComponent<PlayerControl>();
        }

        // Forces Stand at start, whatever value was serialized in the inspector.
        State = SumiikaState.Stand;
        
        ChangeAnime("stand");
    }

    /// <summary>
    /// Clears its own registration first so it runs once per rotate play. The arguments are not
    /// read, which lets the wait coroutine call it with nulls. A dead object keeps its current
    /// state.
    /// </summary>
    public bool rotateEnd(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll)
    {
        // 動く必要がなくなったのでコールバックを削除
        this.ssPartsRoot.FunctionPlayEnd = null;

        if (isDead == false)
        {
            // 回転終了、発射！
            State = SumiikaState.Fire;

            SoundManager.PlaySE("se_hanabi");
        }

        return true;
    }


    protected override bool StatusUpdate()
    {
        bool status = base.StatusUpdate();

        switch (State)
        {
            case SumiikaState.Stand:
                // だんだん動く
                float movePosY = CommonLib.PingPong(PingPongForce, PingPongDuration, PingPongOffset, PingPongDirection);
                movePos.y = movePosY;
                // The offset is rebuilt from startPos every frame, so the bob never drifts; only
                // the y of movePos is ever set.
                transform.position = startPos + movePos;

                // 距離算出 プレイヤーとの位置関係
                CheckDistance();

                break;
            case SumiikaState.Rotate:
                // 回転
                Rotating();
                // Assigned again on every Rotate update until rotateEnd clears it and the state
                // leaves Rotate.
                this.ssPartsRoot.FunctionPlayEnd = rotateEnd;
                ChangeAnime("rotate", 1);

                break;
            case SumiikaState.Fire:

                ChangeAnime("fire");
                // 発射！
                Firing();

                break;
            default:

                break;
        }


        return status;
    }


    /// <summary>
    /// Half a second later, calls rotateEnd directly instead of waiting for the animation end.
    /// </summary>
    private IEnumerator wait()
    {
        yield return new WaitForSeconds(.5f);
        rotateEnd(null,null);
    }



    // 回転中
    private void Rotating()
    {
        // 弾からプレイヤーへのベクトルを計算
        var vpos = playerObj.transform.position - transform.position - new Vector3(0, 0.5f, 0);
        // Aims at a point 0.5 units below the player: with the target straight above, vpos=(0,2)
        // gives an atan2 of 90°, and minus Offset 45 gives a z rotation of 45°.
        float angle = Mathf.Atan2(vpos.y, vpos.x) * Mathf.Rad2Deg - Offset;

        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.AngleAxis(angle, Vector3.forward), Time.deltaTime * rotateSpeedRatio);
    }



    // 発射中
    private void Firing()
    {
        // Vector3.left is turned into world space by the current rotation, so the object keeps
        // flying along the heading it had when Rotate ended.
        if(isDead == false)
            transform.position += transform.TransformDirection(Vector3.left) * HomingSpeed * Time.deltaTime;

        
    }


    // プレイヤーとの距離
    private void CheckDistance()
    {
        // プレイヤーとの距離を算出
        float distance = Vector2.Distance(playerControl.transform.position, transform.position);

        // プレイヤーしか当たらないので絶対値を使って連続的な距離にしようと思っている
        if (Mathf.Abs(distance) < WakeDistance)
        {
            // Depends on the playerControl found in Start, so a Player-tagged object must exist
            // when this runs.
            state = SumiikaState.Rotate;
            findPlayerPosition = playerObj.transform.position;
        }
    }



    public override void Damage()
    {
        base.Damage();

        // Damage has no branch in StatusUpdate, so a hit stops bobbing, turning and flight.
        state = SumiikaState.Damage;
    }



    protected override void Death()
    {
        base.Death();
        // Lets physics drive the body so it falls after death.
        GetComponent<Rigidbody2D>().isKinematic = false;
    }
}
