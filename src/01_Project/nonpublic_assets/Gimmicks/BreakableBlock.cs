/*
 * A block with HP that loses one point per hit, each hit landing BrokeTime seconds after Opening
 * starts the waitBroken coroutine. Further openings are ignored while a hit is pending. At zero HP
 * it plays a break sound, flings pooled fragment pairs and destroys itself. Otherwise it shows the
 * damaged sprite once and clears isOpened after 0.2 seconds.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


/// <summary>
/// かたーい木箱のギミック
/// </summary>
[RequireComponent (typeof(SpriteRenderer))]
public class BreakableBlock : QuestionBlock
{
    public int HP = 1;
    bool isDamaged = false;
    public int FragmentNumbers = 2;

    public GameObject BreakableBlockChild;
    public GameObject BreakableBlockChildSmall;

    public Sprite damagedSprite;

    public float BrokeTime;



    bool isWait = false;

    /// <summary>
    /// A hit goes straight to Opening, and StayAction does nothing, so only new contacts count as
    /// hits.
    /// </summary>
    protected override void OnAction ()
    {
        Opening ();
    }

    protected override void StayAction ()
    {
    }
    protected override void Start()
    {
        base.Start();
        // Adds each fragment prefab to the effect pool FragmentNumbers times, the same count that
        // waitBroken draws when the block breaks.
        for (int i = 0; i < FragmentNumbers; i++)
        {
            SingletonMonoBehaviour<EffectObjectManager>.Instance.AddEffect(BreakableBlockChild, true);
            SingletonMonoBehaviour<EffectObjectManager>.Instance.AddEffect(BreakableBlockChildSmall, true);
        }
    }

    IEnumerator waitBroken(){
		// isWait stays true for the whole delay, so repeated openings during it cannot start a
		// second coroutine or take extra HP.
		isWait = true;
        yield return new WaitForSeconds(BrokeTime);
		isWait = false;
        // With HP 2, the first hit leaves 1 and swaps the sprite; the second reaches 0 and breaks
        // the block.
        HP--;
        OnExplode();
        if (HP <= 0)
        {
            SoundManager.PlaySE("Gimmick036", 1f, 0f, false);
            // 破片を生成
            for (int i = 0; i < FragmentNumbers; i++)
            {
                var block = SingletonMonoBehaviour<EffectObjectManager>.Instance.GetEffect(BreakableBlockChild, true).GetComponent<Rigidbody2D>();
                block.transform.SetPositionAndRotation(new Vector3(transform.position.x, transform.position.y, 0), Quaternion.identity);
                // The integer Random.Range excludes its upper bound, so the force is x in [-200,
                // 199] and y in [700, 1099].
                block.AddForce(new Vector2(UnityEngine.Random.Range(-200, 200), UnityEngine.Random.Range(700, 1100)));
                block.AddTorque(UnityEngine.Random.Range(700, 1100));
                // Each fragment is hidden after 2 seconds; the null check covers a fragment
                // destroyed before the timer fires.
                CoroutineCommon.CallWaitForSeconds(2.0f, () =>
                {
                    if (block != null)
                    {
                        block.gameObject.SetActive(false);
                    }
                });
                var blockSmall = SingletonMonoBehaviour<EffectObjectManager>.Instance.GetEffect(BreakableBlockChildSmall, true).GetComponent<Rigidbody2D>();
                blockSmall.transform.SetPositionAndRotation(new Vector3(transform.position.x, transform.position.y, 0), Quaternion.identity);
                blockSmall.AddForce(new Vector2(UnityEngine.Random.Range(-200, 200), UnityEngine.Random.Range(700, 1100)));
                blockSmall.AddTorque(UnityEngine.Random.Range(700, 1100));
                CoroutineCommon.CallWaitForSeconds(2.0f, () =>
                {
                    if (blockSmall != null)
                    {
                        blockSmall.gameObject.SetActive(false);
                    }
                });
            }

            // The short delay lets this frame finish before the block object is destroyed.
            Destroy(this.gameObject, 0.05f);
            // HPが0になったら破壊
        }
        else
        {
            // Clears the inherited isOpened flag 0.2 seconds after a non-breaking hit.
            Invoke("resetOpened", 0.2f);

			// isDamaged keeps the sprite swap to the first surviving hit only.
			if (!isDamaged) {
				// 破壊されてたらダメージスプライトに変更
				if (damagedSprite != null) {
					SpriteRenderer sprite = this.gameObject.GetComponent<SpriteRenderer> ();
					sprite.sprite = damagedSprite;
				}
				isDamaged = true;
			}
        }
    }

    protected override void Opening(){
		if (isWait) {
			return;
		}
		StartCoroutine (waitBroken ());
    }
    void resetOpened()
    {
        isOpened = false;
    }
    /// <summary>
    /// 爆発音
    /// </summary>
    void OnExplode()
    {
        SoundManager.PlaySE("Gimmick001", 1f, 0f, false);
    }

	[HideInInspector]
	/// <summary>
	/// 実験用
	/// </summary>
	public void Open(){
		// Runs the same guarded Opening as a real hit.
		Opening ();
	}

}
