/*
 * Enemy firework shell that, while canFlowering is set, bursts into four copies of itself once it
 * starts falling. Each spark is destroyed after destroySparkTime seconds, and hits reported
 * through EnemyAttackBase destroy the shell or a spark.
 */
using UnityEngine;

public class Fireworks : EnemyAttackBase
{
    public bool canFlowering;
    public float destroySparkTime = 3.0f;

    private void Flowering()
    {
        // Cleared before cloning so the sparks inherit false and never burst again.
        canFlowering = false;
        GameObject spark1 = Instantiate(gameObject);
        GameObject spark2 = Instantiate(gameObject);
        GameObject spark3 = Instantiate(gameObject);
        GameObject spark4 = Instantiate(gameObject);

        Destroy(gameObject);

        SoundManager.PlaySE("se_hanabi_bomb");

        // The rotations come in mirrored pairs, 160 and -160 for the outer sparks and 180 and -180
        // for the inner ones.
        spark1.transform.Rotate(Vector3.forward, 160.0f);
        spark2.transform.Rotate(Vector3.forward, 180.0f);
        spark3.transform.Rotate(Vector3.forward, -180.0f);
        spark4.transform.Rotate(Vector3.forward, -160.0f);

        // The outer sparks get 75 upward and 200 sideways, the inner ones 100 and 100, so the
        // burst spreads evenly to both sides.
        spark1.GetComponent<Rigidbody2D>().AddForce(Vector2.up * 75.0f);
        spark2.GetComponent<Rigidbody2D>().AddForce(Vector2.up * 100.0f);
        spark3.GetComponent<Rigidbody2D>().AddForce(Vector2.up * 100.0f);
        spark4.GetComponent<Rigidbody2D>().AddForce(Vector2.up * 75.0f);

        spark1.GetComponent<Rigidbody2D>().AddForce(Vector2.right * -200.0f);
        spark2.GetComponent<Rigidbody2D>().AddForce(Vector2.right * -100.0f);
        spark3.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 100.0f);
        spark4.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 200.0f);

        // Sparks are cloned without a parent, so they are timed out here rather than left to a
        // parent's lifetime.
        Destroy(spark1, destroySparkTime);
        Destroy(spark2, destroySparkTime);
        Destroy(spark3, destroySparkTime);
        Destroy(spark4, destroySparkTime);

        SoundManager.PlaySE("se_hanabi_fall", 0.25f);
    }

    private void Update()
    {
        if (canFlowering)
        {
            if (GetComponent<Rigidbody2D>().velocity.y < 0.0f)
            {
                Flowering();
            }
        }
    }
}
