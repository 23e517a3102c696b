/*
 * A tear projectile that, while canFlowering is set, splits into two copies once it starts falling
 * and throws them apart sideways. Touching a wall, special block or player attack during play
 * destroys it.
 */
using UnityEngine;

public class DropTear : MonoBehaviour
{
    public bool canFlowering;

    #region Move

    private void Flowering()
    {
        Transform parent = GameObject.Find("LevelView").transform;

        // Cleared before cloning so both copies inherit false and never split again.
        canFlowering = false;
        GameObject tear1 = Instantiate(gameObject, parent);
        GameObject tear2 = Instantiate(gameObject, parent);

        Destroy(gameObject);

        SoundManager.PlaySE("se_mizu_shot");

        // The second copy is turned half a circle; both then get the same upward push and opposite
        // sideways pushes of 100.
        tear2.transform.Rotate(Vector3.forward, -180.0f);

        tear1.GetComponent<Rigidbody2D>().AddForce(Vector2.up * 100.0f);
        tear2.GetComponent<Rigidbody2D>().AddForce(Vector2.up * 100.0f);

        tear1.GetComponent<Rigidbody2D>().AddForce(Vector2.right * -100.0f);
        tear2.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 100.0f);
    }

    #endregion

    #region Update

    private void Update()
    {
        if (canFlowering)
        {
            // Negative y velocity means the tear has passed the top of its arc.
            if (GetComponent<Rigidbody2D>().velocity.y < 0.0f)
            {
                Flowering();
            }
        }
    }

    #endregion

    #region Trigger

    private void OnTriggerEnter2D(Collider2D col)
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

    #endregion
}
