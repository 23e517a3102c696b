/*
 * A bouncy block. Trigger enters set foot, head or body flags for the sides that are enabled. The
 * next fixed step that passes CheckFixedUpdate uses them: it zeroes the player's velocity, calls
 * Jumping with the matching pattern and plays the hit animation. That step plays the sound at most
 * once. The flags are cleared only on such a step, so contacts made while it fails wait until it
 * passes.
 */
using UnityEngine;

public class JellyBlock : GimmickBase {
    protected override void Awake () {
        base.Awake ();
    }

    protected override void Start () {
        base.Start ();
    }

    void FixedUpdate () {
        FixedStatusUpdate ();
    }

    public bool canFootCollision;
    public bool canBodyCollision;
    public bool canHeadCollision;

    protected override void FixedStatusUpdate () {
        if (CheckFixedUpdate ()) {
            if (footFlag) {
                SoundManager.PlaySE ("Gimmick040", 1f, 0f, false);
                // Velocity is zeroed before each Jumping call, so every bounce starts from rest
                // whatever speed the player arrived with.
                playerControl.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
                playerControl.Jumping (JumpPattern.JellyFoot, 5);
                playHitAnimation ();
            }

            if (headFlag) {
                // The sound plays only if the foot branch did not already play it this step.
                if (!footFlag) {
                    SoundManager.PlaySE ("Gimmick040", 1f, 0f, false);
                }
                playerControl.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
                playerControl.Jumping (JumpPattern.JellyHead, 5f);
                playHitAnimation ();
            }

            if (bodyFlag) {
                // The body sound plays only when neither foot nor head already played it.
                if (!footFlag && !headFlag) {
                    SoundManager.PlaySE ("Gimmick040", 1f, 0f, false);
                }
                playerControl.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
                playerControl.Jumping (JumpPattern.JellyHorizontal, 5f);
                playHitAnimation ();
            }

            // Clearing all three flags makes each contact bounce the player once.
            footFlag = false;
            headFlag = false;
            bodyFlag = false;
        }
    }
    bool footFlag;
    bool headFlag;
    bool bodyFlag;

    void OnTriggerEnter2D (Collider2D col) {
        if (GameManager.IsPlaying ()) {
            // A missing or dead player clears the reference and ignores the contact.
            if (playerControl == null || playerControl.isDied) {
                playerControl = null;
                return;
            }

            switch (col.tag) {
            case "PlayerFoot":
                if (canFootCollision) {
                    footFlag = true;
                }
                break;

            case "PlayerHead":
                if (canHeadCollision) {
                    headFlag = true;
                }
                break;

            case "PlayerBody":
                if (canBodyCollision) {
                    bodyFlag = true;
                }
                break;
            }
        }
    }

    void playHitAnimation()
    {
		// Plays the "Tach" animation once from the start.
		ssPartsRoot.AnimationPlay (ssPartsRoot.IndexGetAnimation ("Tach"), 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
    }
    void stopAnimation()
    {
    }
    void stopAnimationCallBack(SsSprite ss)
    {
    }

    public SsAnimation hitAnimation;
    public SsAnimation standAnimation;

    public Script_SpriteStudio_Root ssPartsRoot;
    public float footVelocityPower = 10f;
    public float headVelocityPower = 10f;

    public int loopHitAnimationCount = 2;
}
