/*
 * Base for enemy attacks that destroys its own object when its linked EnemyAttackBody reports a
 * hit; subclasses override Broken to add effects.
 */
using UnityEngine;

public class EnemyAttackBase : MonoBehaviour
{
    public EnemyAttackBody attackBody;

    protected virtual void Start()
    {
        if (attackBody != null)
        {
            attackBody.BrokenDelegate = Broken;
        }
    }

    protected virtual void Broken(GameObject collisionObject)
    {
        Destroy(gameObject, 0.01f);
    }
}
