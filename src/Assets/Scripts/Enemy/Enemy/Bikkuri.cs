/*
 * Runs a hidden ambush enemy that waits invisible, without gravity or collision, at startPos until
 * the player's body stays in its trigger. Update then starts one attack per cycle. If the player's
 * horizontal speed is at most playerSlowSpeed, the launch is delayed by playerPenaltySpawnTime
 * through Invoke. Otherwise it teleports at once below the player, randomly to the left or right,
 * and is launched in an arc toward them. While it is attacking, CheckReset hides it again once it
 * falls below downPosition, and a dead enemy is instead destroyed after diedDestroyTime.
 */
using UnityEngine;
using static CommonLib;
using Utilities.Jallerio;

public class Bikkuri : EnemyBase
{
    public GameObject animationObject;
    public GameObject colliderObject;

    /// <summary>
    /// Set by OnTriggerStay2D and cleared only by Reset.
    /// </summary>
    private bool isCollision = false; // プレイヤーが範囲内に入っているかどうか
    /// <summary>
    /// Set as soon as an attack is triggered, before any Invoke delay, so a delayed attack is not
    /// scheduled twice.
    /// </summary>
    private bool isAttacking = false; // 攻撃中かどうか
    private PlayerControl playerControl;

    // エディター用
    // 初期位置はエディタで設定する
    [Range(100, 1000)]
    public float attackMinRange = 100; // 最小攻撃力
    [Range(100, 1000)]
    public float attackMaxRange = 300; // 最大攻撃力
    public float resetTime = 3;        // 攻撃後何秒で元の位置に戻るか
    public float gravityScale = 1;     // 重力
    public float diedDestroyTime = 4;  // 死亡後消えるまでの時間
    [Range(0, 100)]    //半径
    public float randomRespawnRange = 5;// プレイヤーのランダムスポーン距離
    public float playerSlowSpeed = 10f; // プレイヤーのペナルティ対象はスポーンした時にこの速度以下にいる場合ペナルティ
    public float playerPenaltySpawnTime = 0.5f;//ペナルティスポーンの時間

    /// <summary>
    /// Used both as the drop below the player's y when spawning and as the absolute world y below
    /// which CheckReset hides the enemy.
    /// </summary>
    private const float downPosition = -6.0f; //マジックナンバー！

    protected override void Start()
    {
        base.Start();
        GameObject go = GameObject.FindWithTag("Player");
        if (go != null)
        {
            playerControl = go.GetComponent<PlayerControl>();
        }
        // Starts hidden at startPos.
        Reset();
    }

    protected override void Update()
    {
        base.Update();

        if (isStarted)
        {
            if (isCollision && !isAttacking)
            {
                isAttacking = true;

                // For example, with playerSlowSpeed 10, a player moving at x velocity -8 gives 8
                // <= 10, so the attack comes 0.5 s later.
                if (IsPenaltyLateSpawn())
                {
                    Invoke("AttackMode", playerPenaltySpawnTime);
                }
                else
                {
                    AttackMode();
                }
            }
            else if (isAttacking)
            {
                CheckReset();
            }
        }
    }

    // ペナルティ判定をする
    private bool IsPenaltyLateSpawn()
    {
        // Only horizontal speed counts; this needs the Player-tagged object found in Start.
        float playerSpeed = playerControl.GetComponent<Rigidbody2D>().velocity.x;
        playerSpeed = Mathf.Abs(playerSpeed);
        if(playerSpeed <= playerSlowSpeed)
        {
            return true;
        }
        else
        {
            return false;
        }
    }


    // 攻撃モード
    private void AttackMode()
    {
        //Ｓぺ追加
        SoundManager.PlaySE("EnemyAttack002", 1.0f, 0.0f, false);
        // プレイヤーの真ん中から左右ランダムでスポーン
        float posX = playerControl.transform.position.x; //Ｙ軸位置はプレイヤーの中心に合わせる。出現位置もプレイヤーの足元に合わせる。
        int sign = RandomSign();
        // Places the spawn randomRespawnRange units to one side of the player.
        posX += randomRespawnRange * sign;
        float posY = playerControl.transform.position.y;
        // For example, a player at y = 2 puts the spawn at y = -4.
        posY += downPosition;
        transform.position = to2DVector3(transform.position, posX, posY);

        // 見た目と当たり判定の復活
        this.ssPartsRoot.enabled = true;
        colliderObject.SetActiveRecursively(true);

        // プレイヤーの方を向いて発射する
        int direction = transform.position.x < playerControl.transform.position.x ? 1 : -1;
        // The upward force equals power and the sideways force is half of it; power 200 gives 100
        // sideways and 200 up.
        float power = Random.Range(attackMinRange, attackMaxRange);
        // Restores the gravity that Reset set to zero, so the launch falls back in an arc.
        this.transform.GetComponent<Rigidbody2D>().gravityScale = gravityScale;
        this.transform.GetComponent<Rigidbody2D>().AddForce(Vector2.up * power);
        this.transform.GetComponent<Rigidbody2D>().AddForce((Vector2.right * direction) * power / 2.0f);
    }

    // 下に行きすぎた場合リセットをかける
    private void CheckReset()
    {
        // Compares against the absolute world y, not a height relative to the player.
        if (transform.position.y < downPosition)
        {
            Reset();
        }
    }

    // リセットをかける
    private void Reset()
    {
        // A dead enemy is not hidden or moved back but destroyed after diedDestroyTime.
        if (!isDead)
        {
            transform.GetComponent<Rigidbody2D>().gravityScale = 0.0f; // 重力を完全に無効化
            this.ssPartsRoot.enabled = false; // 見た目の起動を停止
            colliderObject.SetActiveRecursively(false); // 当たり判定を完全に無効化
            transform.GetComponent<Rigidbody2D>().velocity = Vector2.zero; // 移動停止
            this.transform.position = startPos; // 位置リセット
            isCollision = false;
            isAttacking = false;
        }
        else
        {
            // 死亡時何秒後かに消える
            Destroy(this.gameObject, diedDestroyTime);
        }
    }

    // プレイヤーが範囲内にいるかどうか
    void OnTriggerStay2D(Collider2D col)
    {
        // Contacts are ignored unless the game is playing.
        if (GameManager.IsPlaying())
        {
            switch (col.tag)
            {
                case "PlayerBody":
                    isCollision = true;
                    break;
            }
        }
    }

    /// <summary>
    /// Does not call base.FixedUpdate: it stops all motion while the game is not playing, and only
    /// the horizontal motion of a started, dead enemy.
    /// </summary>
    protected override void FixedUpdate()
    {
        // 時間と座標変更を放置して止める
        if (GameManager.IsPlaying())
        {
            if (isStarted)
            {
                if (isDead)
                {
                    GetComponent<Rigidbody2D>().velocity = new Vector2(0, GetComponent<Rigidbody2D>().velocity.y);
                }

            }
        }
        else
        {
            // ポーズ時の処理
            gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        }
    }
}
