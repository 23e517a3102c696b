/*
 * A platform that sinks 0.04 units per fixed step while the player stands on it and carries the
 * player as a child. After the player leaves it rises by the same step back toward its start
 * height.
 */
using UnityEngine;

public class FlyingBlock : SpecialBlock {
    protected GameObject playerObj;
    protected Vector3 startPos;
    protected bool Falling;

    protected int vec = 1;

    private static float DefaultMoveForce = 0.04f;
    public bool verticalVector;
    public bool horizontalVector;

    protected override void Start () 
    {
        base.Start();
        startPos = transform.position;
        // The player is looked up once here, so a player created later is not tracked.
        playerObj = GameObject.FindWithTag("Player");
    }

    protected override void OnAction ()
    {
        if(playerObj!= null){
            playerObj.SetParent (gameObject);
        }
        Falling = true;
    }

    protected override void OffAction ()
    {
        if(playerObj!= null){
            playerObj.SetParent (null);
        }

        Falling = false;
    }

    void FixedUpdate ()
    {
        // Movement stops while the game is not playing or time is paused.
        if(GameManager.IsPlaying () &&
            Time.timeScale != 0)
        {
            // 座標調整
            var position = transform.position;
            if (Falling)
            {
                position.y -= DefaultMoveForce;
            }else if(startPos.y > position.y){
                position.y += DefaultMoveForce;
            }

            transform.position = position;
        }
    }
}
