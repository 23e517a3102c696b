/*
 * A spring pad driven by trigger stays from PlayerFoot. In status 1 each stay shrinks the scale
 * and lowers the position by springPower until scale y drops below 0.6; then it moves to status 2
 * and plays a sound. In status 2 it grows back until scale y passes 0.9, then plays "Tach",
 * launches the player and snaps back to its initial scale and position. When the foot leaves,
 * StatusUpdate grows it back.
 */
using System;
using UnityEngine;

public class JumpBlock : GimmickBase {
	private Vector3 initScale;
	private Vector3 initPosition;
	public int jumpStatus = 1;
	protected override void Start () {
		base.Start ();
		initScale = transform.localScale;
		initPosition = transform.localPosition;
		//ステージエディタでの挙動をNONACTIVEにする
		if (Application.loadedLevelName.Contains("Edit"))
		{
            // In scenes whose name contains "Edit", the parent of the animation root is hidden.
            ssPartsRoot.transform.parent.gameObject.SetActive(false);
		}

    }
	protected override void StatusUpdate () {
        base.StatusUpdate ();

		var localScale = transform.localScale;
        var position = transform.localPosition;

        // It only grows back when nothing is standing on it; with springPower 0.03 a pad at 0.7
        // needs about 10 updates to pass 1.
        if (localScale.y < 1f && !isHit) {
            localScale.y += springPower;
            position.y += springPower;
			jumpStatus = 1;

            // もともとの高さを超えたら初期化
            if (localScale.y >= 1f) {
                localScale = initScale;
                position = initPosition;
            }
        }
        transform.localPosition = position;
        transform.localScale = localScale;
    }

    void OnTriggerExit2D(Collider2D col){
        if (GameManager.IsPlaying() &&
            col.tag == "PlayerFoot"
        ) {
            isHit = false;
        }
    }

	void OnTriggerStay2D(Collider2D col){
        if (GameManager.IsPlaying() &&
            !IsOutSideScreen && col.tag == "PlayerFoot"
        ) {
            isHit = true;
            var childScale = transform.localScale;
            var childPosition = transform.localPosition;

            // With springPower 0.03 from 1.0, 14 stays reach 0.58 and switch to status 2; 11 more
            // reach 0.91 and launch.
            if (jumpStatus == 2){                
                childScale.y += springPower;
                childPosition.y += springPower;

                // 0.95fにあえてしないのは 上に戻ったときに再度 ジャンプになったら困るので
                if (childScale.y > 0.9f)
                {
                    if (isHit) {
                    ssPartsRoot.AnimationPlay (ssPartsRoot.IndexGetAnimation ("Tach"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, Int32.MinValue, string.Empty, Int32.MaxValue);
					playerControl.Jumping (JumpPattern.JumpBlock, 5);
					// Resetting to status 1 lets a player who stays on the pad start a new
					// compression.
					jumpStatus = 1;
					}
                    childScale = initScale;
                    childPosition = initPosition;

                }
            }else if (jumpStatus == 1 && isHit) {
                childScale.y -= springPower;
                childPosition.y -= springPower;

                // 0.95fにあえてしないのは 上に戻ったときに再度 ジャンプになったら困るので
                // 接地して偉過ぎると　待つ奴になるので　接地感に対してのジャンプのタイムラグを減らすために少し上げた。
                if (childScale.y < 0.6f)
                {
                    // Status 2 begins growth on the next stay, not on this one.
                    jumpStatus = 2;
                    SoundManager.PlaySE("Gimmick049", 1f, 0f, false);
                }
            }
            transform.localPosition = childPosition;
            transform.localScale = childScale;
        }
    }
    public bool isHit;
    public Script_SpriteStudio_Root ssPartsRoot;
    public float springPower = 0.03f;
}
