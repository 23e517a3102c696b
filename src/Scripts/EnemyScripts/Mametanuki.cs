/*
 * Enemy that waits as a still stand sprite: untagged, kinematic, and with its collider and
 * animated root hidden. When a PlayerBody trigger touches it, ChangeTanuki waits WaitChangeTime
 * and swaps to the animated root for the change and walk animations. After SpawnTanukiTime it
 * turns on walking, the Enemy tag, the collider and physics, then faces the player. isChanging
 * blocks a second start, and isChanged tells StatusUpdate to stop forcing hMove off.
 */
using UnityEngine;

using System.Collections;

/// <summary>
/// 豆狸の処理
/// </summary>
public class Mametanuki : WallkingSmallEnemy
{
    ///狸の立ち状態のSpriteを入れてください
    public GameObject StandSprite;

    ///狸に変身するときのアニメーション
    public SsAnimation ChangeAnimation;

    public GameObject Collider;

    ///狸生成オブジェクト
    public GameObject TanukiChangePrefab;

    /// <summary>
    /// 狸に変身してるかどうか
    /// </summary>
    private bool isChanged = false;
    /// <summary>
    /// 狸に変身中かどうか
    /// </summary>
    private bool isChanging = false;

    public float WaitChangeTime = 2;
    /// <summary>
    /// Time from touch to walking is WaitChangeTime + 1 + SpawnTanukiTime, e.g. 2 + 1 + 0.5 = 3.5
    /// s.
    /// </summary>
    public float SpawnTanukiTime = 0.5f;
    
    protected override void Start()
    {
        base.Start();

        // Stays Untagged until ChangeTanuki sets Enemy.
        this.gameObject.tag = "Untagged";

        if (this.enemyGround)
        {
            this.enemyGround.reversalDelegate = Reversal;
        }

        // In PlayEdit mode the stand sprite starts hidden.
        if (GameMaster.GetGameMode() == GameMode.PlayEdit)
        {
            StandSprite.SetActive(false);
        }
        else
        {
            StandSprite.SetActive(true);
        }

        Collider.SetActive(false);
        GetComponent<Rigidbody2D>().isKinematic = true;

        this.ssPartsRoot.gameObject.SetActive(false);

    }

    protected override bool StatusUpdate()
    {
        if (!(base.StatusUpdate()))
            return false;
        if (!isChanged)
        {
            // Before the change, hMove is forced off on every update so MoveHorizonal holds x
            // velocity at zero.
            hMove = false;
            StandSprite.GetComponent<SpriteRenderer>().enabled = true;
        }
        else
        {
        }
        return true;
    }

    /// <summary>
    /// 移動処理
    /// </summary>
    protected override void MoveHorizonal()
    {

        // x velocity is -localScale.x * moveSpeed: scale 1 with speed 3 gives -3, and scale -1
        // gives +3. The y velocity is kept.
        if (hMove)
            GetComponent<Rigidbody2D>().velocity = new Vector2(transform.localScale.x * moveSpeed * -1, GetComponent<Rigidbody2D>().velocity.y);

        else
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, GetComponent<Rigidbody2D>().velocity.y);

    }
    protected override void _Animation_Idling()
    {
        if (!isStarted)
            return;
        else if(!isDead && isChanged)
        {
        }
    }

    /// <summary>
    /// ポンってして狸に変身
    /// </summary>
    /// <returns></returns>
    private IEnumerator ChangeTanuki()
    {
        yield return new WaitForSeconds(WaitChangeTime);

        StandSprite.SetActive(false);
        
        this.ssPartsRoot.gameObject.SetActive(true);
        ChangeAnime("change", 1);
   
        yield return new WaitForSeconds(1f);
                
        ChangeAnime("walk");
        SoundManager.PlaySE("EnemyAttack008");

        yield return new WaitForSeconds(SpawnTanukiTime);
        
        // Movement, tag, collider and physics are enabled only after the walk animation has run
        // for SpawnTanukiTime.
        hMove = true;
        this.gameObject.tag = "Enemy";
        isChanged = true;
        Collider.SetActive(true);
        this.GetComponent<Rigidbody2D>().isKinematic = false;
        TurnToThePlayer();
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (GameManager.IsPlaying())
        {
            switch (col.tag)
            {
                case "PlayerBody":
                    // isChanging is never cleared, so the change can start only once.
                    if (!isChanged && !isChanging)
                    {
                        isChanging = true;
                        StartCoroutine(ChangeTanuki());
                    }
                    break;
            }
        }
    }
}
