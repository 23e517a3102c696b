using UnityEngine;

/// <summary>
/// 敵のランダム歩き。前進・後退・停止をランダムな時間ごとに切り替える。
/// RandomWalking を毎フレーム呼び、GetVelocity2D の速度を Rigidbody2D に入れる。
/// </summary>
public class Walk
{
    // 歩き始めた位置から離れすぎないように歩く
    public bool Inside;

    private const float MinActionTime = 0.5f;
    private const float MaxActionTime = 2.0f;
    private const float InsideRange = 2.0f;

    private float actionTime;
    private float elapsedTime;
    private int action;      // 1: 前進, -1: 後退, 0: 停止
    private float offset;    // 前進した距離 - 後退した距離
    private Vector2 velocity;

    // 次の行動を選び直す
    public void ResetTime()
    {
        elapsedTime = 0;
        actionTime = 0;
        offset = 0;
    }

    /// <summary>
    /// speed: 速さ, preDirection: 前進の向き, backDirection: 後退の向き, velocityY: そのまま使う縦の速度
    /// </summary>
    public void RandomWalking(float speed, int preDirection, int backDirection, float velocityY)
    {
        elapsedTime += Time.deltaTime;
        if (elapsedTime >= actionTime)
        {
            elapsedTime = 0;
            actionTime = Random.Range(MinActionTime, MaxActionTime);
            action = Random.Range(-1, 2);
            if (Inside && Mathf.Abs(offset) >= InsideRange)
            {
                // 離れすぎたら戻る
                action = offset > 0 ? -1 : 1;
            }
        }

        float velocityX = 0;
        if (action > 0)
        {
            velocityX = speed * preDirection;
            offset += Mathf.Abs(speed) * Time.deltaTime;
        }
        else if (action < 0)
        {
            velocityX = speed * backDirection;
            offset -= Mathf.Abs(speed) * Time.deltaTime;
        }
        velocity = new Vector2(velocityX, velocityY);
    }

    public Vector2 GetVelocity2D()
    {
        return velocity;
    }
}
