/*
 * Projectile that schedules its own destruction after destroyTime. On its first Update it flips
 * 180° around Y if it is moving right. It destroys itself when its x falls to -2, or when it
 * touches a Wall, SpecialBlock or PlayerAttack while the game is playing. Direction stores a
 * separate int for other code to set and read.
 */
using UnityEngine;

public class NoDamageAttack : MonoBehaviour
{
    /// <summary>
    /// 消滅までの時間
    /// </summary>
    public float destroyTime = 7;
    /// <summary>
    /// 踏まれたときに跳ね返る高さ
    /// </summary>
    public float pressPower = 15;

    /// <summary>
    /// 初めチェック済みかどうか
    /// </summary>
    protected bool isChecked;

    /// <summary>
    /// 投擲物の進行方向
    /// 1ならば右　-1 ならば左
    /// </summary>
    protected int directionInt = 1;

    /// <summary>
    /// 投擲物の進行方向
    /// </summary>
    protected int direction = 0;

    /// <summary>
    /// プレイヤーが投擲物を踏んだときに別の方向に飛んでいくように
    /// 消えてしまわないようオブジェクトが消えてしまう座標
    /// </summary>
    private float destroyStartPositionX = -2;

    protected virtual void Start()
    {
        Destroy(gameObject, destroyTime);
        // Zero or leftward velocity gives -1.
        direction = (GetComponent<Rigidbody2D>().velocity.x > 0) ? 1 : -1;
    }

    protected virtual void Update()
    {
        if (!isChecked)
        {
            isChecked = true;
            if (GetComponent<Rigidbody2D>().velocity.x > 0)
            {
                transform.Rotate(Vector3.up, 180);
            }
        }

        // A fixed world x of -2, not relative to the spawn point.
        if (transform.position.x <= destroyStartPositionX)
        {
            Destroy(gameObject, 0.01f);
        }
        
    }

    protected virtual void OnTriggerEnter2D(Collider2D col)
    {
        if (GameManager.IsPlaying())
        {
            switch (col.tag)
            {
                case "Wall":
                case "SpecialBlock":
                case "PlayerAttack":
                    Destroy(gameObject, 0.01f);
                    break;
            }
        }
    }
    /// <summary>
    /// Sets directionInt only; the direction taken in Start is untouched.
    /// </summary>
    public void Direction (int direction)
    {
        this.directionInt = direction;
    }
    public int Direction()
    {
        return directionInt;
    }
}
