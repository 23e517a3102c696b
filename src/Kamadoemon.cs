/*
 * Makes a walking enemy that gives off smoke and a repeating sound while it walks. A player attack
 * on its EnemyBody child knocks it down: it stops walking and smoking and plays two one-shot down
 * clips in turn, and after reigniteTime seconds it walks and smokes again. Smoke also follows
 * screen visibility through the on-screen and off-screen callbacks, starts on the first active
 * update, and stops once on death. isDown is shared by fireShuriken, Reignite and StartSmokeSE:
 * the sound loop ends once it is set, and Reignite starts a fresh loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// かまどえもん
/// </summary>
public class Kamadoemon : WallkingSmallEnemy
{

    #region 変数

    public Smokes smokeObject;

    /// <summary>攻撃チャージモーション</summary>
    public SsAnimation charge_anime;
    public SsAnimation first_down_anime;
    public SsAnimation second_down_anime;
    public SsAnimation fire_anime;


    private bool isDown;
    private bool startUp;
    public float reigniteTime = 5.0f;
    private bool isDiedStopSmoke;
    #endregion

    #region 内部処理


    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {

        // Smoke plays when the enemy comes on screen and stops when it leaves.
        InScreenCallBack = () => {
            smokeObject.Play();
        };

        OutSideScreenCallBack = () => {
            smokeObject.Stop();
        };

        //継承開始関数
        base.Start();
        //地面の設定
        if (enemyGround)
        {
            enemyGround.reversalDelegate = Reversal;
        }

        // Smoke stays off until the first active update starts it.
        smokeObject.Stop();

        EnemyBody newBody = GetComponentInChildren<EnemyBody>();
        // A player attack on the child body knocks this enemy down through fireShuriken; an
        // EnemyBody child must exist here.
        newBody.OnTrigger2DPlayerAttackCallBack = fireShuriken;
    }


    //更新
    protected override bool StatusUpdate()
    {
        //継承したゲームクラス制御処理を見て正常だった場合
        if (base.StatusUpdate() == true)
        {
            //初期値じゃなかったら、使用する
            if (startUp == false)
            {
                //ハッするの発生をさせる
                smokeObject.Play();

                StartCoroutine(StartSmokeSE());
                // startUp makes the first-update smoke and sound start only once.
                startUp		= true;
            }
            return true;
        }
        
        // isDiedStopSmoke makes sure the smoke is stopped only once after death.
        if ( isDead == true && isDiedStopSmoke == false ) {
            smokeObject.Stop ();
            isDiedStopSmoke = true;
        }
		
        return false;
    }


    //移動処理//-------------------------------------------------------------
    protected override void MoveHorizonal() {
        //移動出来るか
        if (hMove == true)
        {
            //速度のズレの計算
            GetComponent<Rigidbody2D>().velocity = new Vector2( transform.localScale.x * moveSpeed * (-1),GetComponent<Rigidbody2D>().velocity.y);
        }
        else
        {
            //速度をそのままにする
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, GetComponent<Rigidbody2D>().velocity.y);
        }
    }

    /// <summary>エネミー毎のアニメーション処理</summary>
    protected override void _Animation_Idling()
    {
        //未スタートの場合は処理を行わない
        if (isStarted == false)
        {
            ChangeAnime("idle");
        }
        //かつ死んでいない場合
        else if (!isDead)
        {
            // While down, "walk" is not requested, so the two down clips can play out.
            if (isDown == false)
            {
                ChangeAnime("walk");
            }
        }
    }

    /// <summary>プレイヤーの攻撃を受けてダウンする </summary>
    public void fireShuriken() {
        // Further hits are ignored until Reignite clears isDown.
        if (isDown == false)
        {
            isDown = true;
            hMove = false;

            smokeObject.Stop();

            // Reignite runs on its own timer, separate from the down clips; if reigniteTime is
            // shorter than both clips, walking resumes before DownEnd2 runs.
            Invoke("Reignite", reigniteTime);
            ssPartsRoot.FunctionPlayEnd = DownEnd;
            ChangeAnime("firstDown", 1);
        }
    }

    /// <summary>ダウン処理終了 </summary>
    public bool DownEnd ( Script_SpriteStudio_Root InstanceRoot, GameObject objectControll ) {

        // The second down clip is chained from the end of the first; DownEnd2 then clears the
        // callback.
        ssPartsRoot.FunctionPlayEnd = DownEnd2;
 
        ChangeAnime ( "secondDown" , 1 );
        return true;
    }

	/// <summary>ダウン処理終了 </summary>
	public bool DownEnd2 ( Script_SpriteStudio_Root InstanceRoot, GameObject objectControll ) {

		ssPartsRoot.FunctionPlayEnd = null;

		ChangeAnime ( "walk", 0 );
		return true;
	}

    private void Reignite( ) {
        // If the enemy dies while down, it stays down and no smoke restarts.
        if (isDead == false)
        {
            isDown = false;
            hMove = true;

            smokeObject.Play();
            StartCoroutine( StartSmokeSE() );
        }
    }
	private IEnumerator StartSmokeSE() {

        // The loop ends once the enemy dies or is knocked down. The sound plays only on screen,
        // with a random 1 to 1.5 second gap between plays.
        while (isDead == false && isDown == false)
        {
            if (IsOutSideScreen == false)
            {
                SoundManager.PlaySE("EnemyAttack011");
            }
            yield return new WaitForSeconds(Random.Range(1.0f, 1.5f));
        }


        yield return null;
    }
	#endregion
}
