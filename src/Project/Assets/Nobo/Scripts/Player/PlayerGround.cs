/*
 * Decides on each update whether the player's front and rear foot points touch Ground or Scaffold,
 * and whether either stands on a Ground-Slope piece and in which direction it slopes. From that it
 * toggles the player's own collider and the body's foot collider, and it places the two check
 * points. StatusUpdate resets the states and rebuilds them from scratch on every call, so they
 * describe only the latest call. OnDashing moves the check points further out and down while
 * dashing and back when the dash ends, and StatusUpdate may move them again when the front touches
 * a wall.
 */
using UnityEngine;

/// <summary>
/// 地面
/// </summary>
public class PlayerGround : PlayerPartsBase
{
    // 地面チェック
    public Transform groundCheckFront;
    public Transform groundCheckRear;

    // 着地しているかのチェック
    public GroundState frontState;
    public GroundState rearState;

    // 斜面チェック
    public SlopeState slopeState;

    public CircleCollider2D circleCollider;

    // ユニティーちゃんのコライダー
    private Collider2D myCollider;

    void Start()
    {
        // Cached once; OnGrounder checks it for null, so calls made before Start, or on an object
        // without a Collider2D, do nothing.
        myCollider = GetComponent<Collider2D>();
    }

    /// <summary>
    /// Property:着地しているかや判定
    /// </summary>
    public bool IsGround {
        get {
            // True when at least one foot touches ground, so standing with one foot over an edge
            // still counts as grounded.
            return frontState != GroundState.Unground || rearState != GroundState.Unground;
        }
    }

    /// <summary>
    /// StatusUp
    /// </summary>
    [HideInInspector]
    public void StatusUpdate()
    {
        // 地面判定に用いるmask値
        var mask = (1 << LayerMask.NameToLayer("Ground"))
            | (1 << LayerMask.NameToLayer("Scaffold"));

        // 地面にいるか
        bool frontGround = Physics2D.Linecast (
            transform.position, groundCheckFront.position, mask);
        bool rearGround = Physics2D.Linecast (
            transform.position, groundCheckRear.position, mask);

        // リセット
        frontState = GroundState.Unground;
        rearState = GroundState.Unground;
        slopeState = SlopeState.Unslope;

        // 着地判定
        if (frontGround)
        {
            frontState = GroundState.Ground;
        }
        if (rearGround)
        {
            rearState = GroundState.Ground;
        }

        //ジャンプ機動性を良くする処理（少し浮かせる処理）
        OnGrounder (false);
        
        //空中
        if (!frontGround || !rearGround) {
            // After this step the player's own collider is enabled only when at least one foot
            // misses the ground, and it is disabled when both feet are on it. A slope hit below
            // turns it off again.
            OnGrounder(true);
        }

        // 斜面判定, 前足と後ろ足で行う
        var frontSlope= Physics2D.OverlapPoint(
            groundCheckFront.position, 1 << LayerMask.NameToLayer("Ground-Slope"));
        // The slope direction comes from the sign of the slope piece's localScale.x combined with
        // the facing direction. Facing right, a front slope with positive x scale gives Left, and
        // a rear slope with negative x scale gives Right; facing left, the signs are reversed.
        if (frontSlope != null)
        {
            // A slope whose parent holds five or more children is treated as concave.
            bool isConcave = frontSlope.transform.parent.childCount >= 5;

            // ユニティちゃんが向いている方向で前足の接地面の角度が異なる
            if (playerControl.IsFacingRight)
            {
                // right
                if (frontSlope.transform.localScale.x > 0f)
                {
                    slopeState = isConcave ? SlopeState.LeftConcave : SlopeState.Left;
                }
                // left
                else
                {
                    slopeState = isConcave ? SlopeState.RightConcave : SlopeState.Right;
                }
            }
            else
            {
                // left
                if (frontSlope.transform.localScale.x < 0f)
                {
                    slopeState = isConcave ? SlopeState.LeftConcave : SlopeState.Left;
                }
                // right
                else
                {
                    slopeState = isConcave ? SlopeState.RightConcave : SlopeState.Right;
                }
            }
            
            // The front state becomes Slope whenever the linecasts found ground, even if the front
            // linecast missed and only the rear one hit.
            if(IsGround)
            {
                frontState = GroundState.Slope ;
            }
            //少し浮かす
            OnGrounder (false);
        }
        var rearSlope= Physics2D.OverlapPoint(
            groundCheckRear.position, 1 << LayerMask.NameToLayer("Ground-Slope"));
        // The rear check runs after the front one, so it overwrites slopeState when both feet are
        // on slopes.
        if (rearSlope != null)
        {
            bool isConcave = rearSlope.transform.parent.childCount >= 5;

            if (playerControl.IsFacingRight)
            {
                // left
                if (rearSlope.transform.localScale.x < 0f)
                {
                    slopeState = isConcave ? SlopeState.RightConcave : SlopeState.Right;
                }
                // right
                else
                {
                    slopeState = isConcave ? SlopeState.LeftConcave : SlopeState.Left;
                }
            }
            else
            {
                // right
                if (rearSlope.transform.localScale.x > 0f)
                {
                    slopeState = isConcave ? SlopeState.RightConcave : SlopeState.Right;
                }
                // left
                else
                {
                    slopeState = isConcave ? SlopeState.LeftConcave : SlopeState.Left;
                }
            }
            if(IsGround)
            {
                rearState = GroundState.Slope ;
            }

            //少し浮かす
            OnGrounder (false);
        }

        // 足に付いている Sphere Collider 制御
        // 地面にめり込んで滑る対策
        if (playerControl.playerBody != null)
        {
            // The body's foot collider is on only while grounded.
            playerControl.playerBody.footCollider.enabled = IsGround;

            // 壁際に接地して滑る対策
            if (playerControl.playerFront.IsFrontWall)
            {
                // Touching a front wall sets the check points to x ±0.20 while airborne and ±0.24
                // once grounded, at height -0.9. Those are the non-dash values from OnDashing, so
                // a wall contact during a dash also returns the points to their normal height.
                groundCheckFront.localPosition = new Vector3(IsGround ? 0.24f : 0.20f, -0.9f, 0);
                groundCheckRear.localPosition = new Vector3(IsGround ? -0.24f : -0.20f, -0.9f, 0);
            }
        }

    }

    /// <summary>
    /// プレイヤーのコライダー
    /// </summary>
    /// <param name="value">On/Off</param>
    [HideInInspector]
    public void OnGrounder(bool value)
    {
        if (myCollider != null)
        {
            myCollider.enabled = value;
        }
    }

    /// <summary>
    /// ダッシュの当たり判定
    /// </summary>
    /// <param name="value">ダッシュしているかしていないか</param>
    [HideInInspector]
    public void OnDashing(bool value)
    {
        // 地上：ダッシュしていない
        OnGrounder (!value);

        // ダッシュの判定
        groundCheckFront.localPosition = new Vector3 (value ? 0.5f : 0.24f, value ? -1.25f : -0.9f, 0);
        // While dashing, both check points move to x ±0.5 and y -1.25, wider and lower than the
        // normal ±0.24 and -0.9, and the player's collider is turned off. Ending the dash restores
        // both.
        groundCheckRear.localPosition = new Vector3 (value ? -0.5f : -0.24f, value ? -1.25f : -0.9f, 0);
    }
}
