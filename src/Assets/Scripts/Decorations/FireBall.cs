/*
 * Enemy fireball that destroys itself after DestoryTime seconds or when its attack body reports a
 * hit, and turns to face left if it starts out moving left.
 */
using UnityEngine;

public class FireBall : EnemyAttackBase
{
    public float DestoryTime = 7.0f;

    private bool isChecked;

    protected override void Start()
    {
        base.Start();

        Destroy(gameObject, DestoryTime);
    }

    private void Update()
    {
        // Only the velocity seen on the first Update decides the facing; a negative x turns the
        // object 180 degrees about y.
        if (!isChecked)
        {
            isChecked = true;

            if (GetComponent<Rigidbody2D>().velocity.x < 0.0f)
            {
                transform.Rotate(Vector3.up, 180.0f);
            }
        }
    }

    protected override void Broken(GameObject collisionObject)
    {
        base.Broken(collisionObject);

        // A shuriken that hits the fireball is destroyed along with it, with an explosion sound.
        if (collisionObject.GetComponent<Shuriken>() != null)
        {
            Destroy(collisionObject);
            SoundManager.PlaySE("se_bakuhatsu");
        }
    }
}
