/*
 * Walking enemy that dies by exploding. When HP runs out, DeadCheck stops movement, plays the bomb
 * animation once and hooks its end to DeadEnd, which calls Explosion to show the blast effect and
 * destroy the enemy one frame later. ChainExplosion lets a nearby blast trigger the same Explosion
 * once.
 */
using UnityEngine;

public class ExplosionEnemy : WallkingSmallEnemy
{
    public GameObject bombEffectPref;           //爆発エフェクトのプレハブ
    public bool isChainExplosion = false;       //誘爆判定のあるなしの判定
    /// <summary>
    /// 爆殺する処理
    /// </summary>
    [HideInInspector]
    public virtual void Explosion()
    {
        // The effect is activated and moved under this object's parent, so destroying the enemy
        // leaves the effect in place.
        bombEffectPref.SetActive(true);
        bombEffectPref.transform.SetParent(transform.parent);
        CoroutineCommon.CallWaitForOneFrame(() =>
        {
            Destroy(gameObject);
        });
        SoundManager.PlaySE("EnemyAttack003_2", 1, 0f);
    }

    /// <summary>
    /// 誘爆する時に起動する処理
    /// </summary>
    [HideInInspector]
    public void ChainExplosion()
    {
        if (isChainExplosion)
        {
            // The flag is cleared first, so repeated chain triggers schedule only one Explosion.
            isChainExplosion = false;
            Invoke("Explosion", 0.1f);
        }
    }

    protected override void DeadCheck()
    {

        // Unlike the base, this step does not call Death and isDead stays false; the enemy ends
        // only through DeadEnd.
        if (HP <= 0 && !isDead)
        {
            hMove = false;

            animationUpdate = null;

            SoundManager.PlaySE("EnemyAttack003", 1, 0f);

            ChangeAnime("bomb", 1);

            // When the bomb animation finishes, SpriteStudio calls DeadEnd.
            ssPartsRoot.FunctionPlayEnd = DeadEnd;
        }

        //逃げたら
        if (transform.position.x < -2.0f && isKillItIfOutOfStage)
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// アニメーションのコールバック関数
    /// </summary>
    /// <param name="InstanceRoot"></param>
    /// <param name="objectControll"></param>
    /// <returns></returns>
    public bool DeadEnd(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll)
    {
        //爆殺
        Explosion();
        return true;
    }
}
