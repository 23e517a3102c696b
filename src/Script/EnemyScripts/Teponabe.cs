/*
 * Stationary enemy that turns to face the player on each update and, while idle, counts time up to
 * ATtackInterval before playing a single charge animation. The end callback chargeEnd starts
 * ReleaseWater. That coroutine waits attackInterval, then spawns water projectiles in the facing
 * direction at fixed spacing for attackTime seconds. isAttacking is the flag shared between the
 * update loop and the coroutine: it is set when charging begins and cleared when spraying ends,
 * and the interval timer only runs while it is false.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// テポ鍋の挙動
/// </summary>
public class Teponabe : EnemyBase 
{
    // プレイヤー
    private PlayerControl playerControl;

    public SsAnimation chargeAnimation;
    public SsAnimation attackFirstAnimation;
    public SsAnimation attackSecondAnimation;
    public GameObject weaponObject;
    public GameObject waterSpawnPosition;
    public bool isAttacking = false;

    private const float ReversalRotation = 180.0f;

    /// <summary>
    /// Seconds since the last charge. It only grows while isAttacking is false, so the interval is
    /// measured from the end of the previous spray.
    /// </summary>
    private float time;

    public float waterSpeed = 200;
    public float attackTime = 3;
    public float attackWaitSpeedTime = 0.2f;
    public float ATtackInterval = 1;
    
    [Header("攻撃間隔")]
    public float attackInterval = 1;

    private bool onPlayersRight = true;

    protected override void Start()
    {
        base.Start();

        // プレイヤー
        GameObject player = GameObject.FindWithTag("Player");
        if (player != null)
        {
            playerControl = player.GetComponent<PlayerControl>();
        }
    }

    protected override bool StatusUpdate()
    {
        bool status = base.StatusUpdate();

        // コルーチンの停止を起こすため真っ先に実行しているのではジャンプ男の処理への返り値が必要
        if (!status)
        {
            // Stops a running ReleaseWater so no more water spawns while the base update reports
            // false.
            StopAllCoroutines();
            return false;
        }

        //プレイヤーとの位置関係を算出
        onPlayersRight = playerObj.transform.position.x < transform.position.x;
        // e.g. player x 2 and enemy x 5: onPlayersRight is true, so an enemy facing right is
        // flipped to face left.
        if(onPlayersRight)
        {
            if (IsFacingRight)
                Reversal();
        }
        else
        {
            if (!IsFacingRight)
                Reversal();
        }

        // 攻撃中でなければ一定間隔でチャージ
        if (!isAttacking)
        {
            time += Time.deltaTime;
            if(time >= ATtackInterval)
            {
                time = 0;
                AttackCharging();
            }

            return true;
        }


        return true;
    }

    /// <summary>
    /// 水平移動を禁止
    /// </summary>
    protected override void MoveHorizonal()
    {
    }



    protected override void _Animation_Idling()
    {
        if (!isStarted)
        {
            return;
        }
        else if (isDead)
        {
        }
    }


    // チャージ開始！
    protected virtual void AttackCharging()
    {
        // Set before the animation starts so StatusUpdate stops counting time from the next
        // update.
        isAttacking = true;
        this.ssPartsRoot.FunctionPlayEnd = chargeEnd;
        ChangeAnime("charge", 1);
    }

    void Attack()
    {
        StartCoroutine("ReleaseWater");
    }

    private IEnumerator ReleaseWater()
    {
        float countDeltaTime = 0;
        float timeCounter = 0;
        // A shot fires once countDeltaTime reaches attackWaitSpeedTime. With 0.2 s and attackTime
        // 3, the loop fires roughly every 0.2 s, about 15 times.
        int seCount = 0;
        yield return new WaitForSeconds(attackInterval);
        ChangeAnime("attackFirst");
        while (timeCounter <= attackTime)
        {
            timeCounter += Time.deltaTime;
            if (countDeltaTime >= attackWaitSpeedTime )
            {
                Vector3 spawnPosition = waterSpawnPosition.transform.position;
                // Spawned under this enemy's parent, not under the enemy itself.
                GameObject weapon = Instantiate(weaponObject, spawnPosition, Quaternion.identity,this.transform.parent);
                NabeWater nabeWater = weapon.GetComponentInChildren<NabeWater>();
                int direction = IsFacingRight ? 1 : -1;
                nabeWater.Direction(direction);
                // direction is +1 when facing right and -1 when facing left, so waterSpeed 200
                // gives a velocity of (200,0) or (-200,0).
                weapon.GetComponent<Rigidbody2D>().velocity = new Vector2(waterSpeed * direction, 0);
                countDeltaTime = 0;
                // seCount goes 0, 1, 2, so the sound plays on every third shot.
                if (seCount == 2)
                {
                    SoundManager.PlaySE("EnemyAttack005");
                    seCount = 0;
                }
                else
                    seCount++;
                
            }
            countDeltaTime += Time.deltaTime;
            yield return null;
        }
        // Clearing the flag here lets StatusUpdate resume the interval timer.
        isAttacking = false;
        ChangeAnime("wait");
    }

    // チャージ完了
    public bool chargeEnd(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll)
    {
        // チャージ終了したのでコールバックを削除
        this.ssPartsRoot.FunctionPlayEnd = null;

        // 水を噴射
        Attack();

        return true;
    }


}
