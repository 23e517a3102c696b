/*
 * Makes an enemy that, while alive, moves straight toward the player at moveSpeed units per second
 * whenever the player is within disTance, turning to face them first. StatusUpdate stores the
 * current position in savePos each frame before calling Move.
 */
using UnityEngine;
using Utilities.Jallerio;

public class HormingEnemy : EnemyBase {

    public float moveDistance;

    public SsAnimation moving_anime;
    public bool testType;
    public bool isTracking;

    public float disTance = 10.0f;

    public Vector2 force = Vector2.zero;
    public bool isAttacking = true;

    private bool canReversal = true;

    private Vector2 savePos = Vector2.zero;

    #region 内部処理

    #region function

    private void ReversalReset () {
        canReversal = true;
    }
    #endregion

    #region event

    protected override void Start () {

        base.Start();

        // startPos is set by the base Start, so it must run before this line.
        savePos = startPos;
    }

    protected override bool StatusUpdate () {
        //親のを呼ぶ
        base.StatusUpdate();

        if ( !isDead ) {
            //現在の位置をセーブする
            savePos = transform.position;

            Move();

            return true;
        }

        return false;
    }

    /// <summary>移動処理</summary>
    private void Move () {
        if ( !isDead ) {
            // Uses the full 3D distance. Example: with disTance 10, a player 12 units away leaves
            // the enemy still.
            if ( ( playerObj.transform.position - transform.position ).magnitude < disTance ) {
                TurnToThePlayer();
                // MoveTowards never moves past the player's position, so the enemy stops on the
                // player rather than overshooting.
                transform.position = Vector3.MoveTowards( transform.position, playerObj.transform.position, Time.deltaTime * moveSpeed );
            }
        } else {
            GetComponent<Rigidbody2D>().velocity = new Vector2( 0, GetComponent<Rigidbody2D>().velocity.y );
        }
    }
    #endregion

    #endregion
}
