using UnityEngine;

/// <summary>
/// 対象の表示を一定間隔で点滅させる。Update を毎フレーム呼ぶ
/// </summary>
public class Blinker
{
    private readonly GameObject target;
    private readonly float speed;
    private float elapsedTime;

    /// <param name="target">点滅させるオブジェクト</param>
    /// <param name="speed">切り替えの間隔(秒)</param>
    public Blinker(GameObject target, float speed)
    {
        this.target = target;
        this.speed = speed;
    }

    public void Update()
    {
        if (target == null)
        {
            return;
        }

        elapsedTime += Time.deltaTime;
        if (elapsedTime >= speed)
        {
            elapsedTime = 0;
            target.SetActive(!target.activeSelf);
        }
    }
}
