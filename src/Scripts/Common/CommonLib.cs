using UnityEngine;

/// <summary>
/// ゲーム内で共通に使う計算・タイマー
/// </summary>
public static class CommonLib
{
    /// <summary>
    /// 一定時間ごとに発火するタイマー。Update を毎フレーム呼ぶ。
    /// </summary>
    public class Timer
    {
        public delegate void TimerDelegate();

        // 発火までの時間(秒)
        public float waitingTime;

        // false の間は時間が進まない
        public bool Enable = true;

        // 発火した時に呼ばれる
        public TimerDelegate FireDelegate;

        private float elapsedTime;

        // 経過時間を 0 に戻す
        public void TimerReset()
        {
            elapsedTime = 0;
        }

        // 時間を進め、waitingTime を過ぎたら経過時間を戻して発火し true を返す
        public bool Update()
        {
            if (!Enable)
            {
                return false;
            }

            elapsedTime += Time.deltaTime;
            if (elapsedTime < waitingTime)
            {
                return false;
            }

            elapsedTime = 0;
            if (FireDelegate != null)
            {
                FireDelegate();
            }
            return true;
        }
    }

    /// <summary>
    /// self から target までの距離(XY平面)が dist 以内か。rate は距離 / dist
    /// </summary>
    public static bool InDistance(this Vector3 target, Vector3 self, float dist, out float rate)
    {
        float distance = Vector2.Distance(new Vector2(target.x, target.y), new Vector2(self.x, self.y));
        rate = dist > 0 ? distance / dist : 0;
        return distance <= dist;
    }

    /// <summary>
    /// from から to への角度(度, -180〜180, 右が0)
    /// </summary>
    public static float GetAim(Vector3 from, Vector3 to)
    {
        return Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// self から見た target の左右 (右 1 / 左 -1)
    /// </summary>
    public static int GetDirectionForX(Vector3 target, Vector3 self)
    {
        return target.x < self.x ? -1 : 1;
    }

    /// <summary>
    /// self から見た target の上下 (上 1 / 下 -1)
    /// </summary>
    public static int GetDirectionForY(Vector3 target, Vector3 self)
    {
        return target.y < self.y ? -1 : 1;
    }

    /// <summary>
    /// target が self の上下方向にあるか (縦のずれが横のずれより大きい)
    /// </summary>
    public static bool GetDirectionVertical(Vector3 target, Vector3 self)
    {
        return Mathf.Abs(target.y - self.y) > Mathf.Abs(target.x - self.x);
    }

    /// <summary>
    /// self から見た target の方向 (各成分 1 / 0 / -1)
    /// </summary>
    public static Vector3 GetDirectionVector(Vector3 target, Vector3 self)
    {
        return new Vector3(Sign(target.x - self.x), Sign(target.y - self.y), Sign(target.z - self.z));
    }

    private static float Sign(float value)
    {
        const float epsilon = 0.001f;
        if (value > epsilon) return 1;
        if (value < -epsilon) return -1;
        return 0;
    }

    /// <summary>
    /// 滑らかな往復 (幅 force、1往復 duration 秒、offset は位相(周期に対する割合)、direction で向き)
    /// </summary>
    public static float PingPong(float force, float duration, float offset, int direction)
    {
        if (duration <= 0)
        {
            return 0;
        }
        return Mathf.Sin((Time.time / duration + offset) * Mathf.PI * 2) * force * direction;
    }

    /// <summary>
    /// 直線の往復 (0 から force * direction まで duration 秒で動き、両端で offset 秒止まる)
    /// </summary>
    public static float PingPong2(float force, float duration, float offset, int direction)
    {
        if (duration <= 0)
        {
            return 0;
        }
        float cycle = (duration + offset) * 2;
        float t = Time.time % cycle;
        float rate;
        if (t < duration)
        {
            rate = t / duration;
        }
        else if (t < duration + offset)
        {
            rate = 1;
        }
        else if (t < duration * 2 + offset)
        {
            rate = 1 - (t - duration - offset) / duration;
        }
        else
        {
            rate = 0;
        }
        return Mathf.SmoothStep(0, 1, rate) * force * direction;
    }

    /// <summary>
    /// probability の確率で true
    /// </summary>
    public static bool RandomBool(float probability)
    {
        return Random.value < probability;
    }

    /// <summary>
    /// 1 か -1 をランダムに返す
    /// </summary>
    public static int RandomSign()
    {
        return Random.value < 0.5f ? -1 : 1;
    }

    /// <summary>
    /// z はそのままで x, y を差し替えた座標
    /// </summary>
    public static Vector3 to2DVector3(Vector3 vector, float x, float y)
    {
        return new Vector3(x, y, vector.z);
    }

    /// <summary>
    /// 0〜255 の RGB から色を作る
    /// </summary>
    public static Color RGBColor(int r, int g, int b)
    {
        return new Color(r / 255f, g / 255f, b / 255f);
    }

    /// <summary>
    /// 角度を 0〜360 に収める
    /// </summary>
    public static float ModifyAngle(float angle)
    {
        angle %= 360f;
        if (angle < 0)
        {
            angle += 360f;
        }
        return angle;
    }

    /// <summary>
    /// 子孫を含めてレイヤーを変える
    /// </summary>
    public static void ChangeLayersRecursively(Transform target, string layerName)
    {
        int layer = LayerMask.NameToLayer(layerName);
        SetLayerRecursively(target, layer);
    }

    private static void SetLayerRecursively(Transform target, int layer)
    {
        target.gameObject.layer = layer;
        foreach (Transform child in target)
        {
            SetLayerRecursively(child, layer);
        }
    }
}
