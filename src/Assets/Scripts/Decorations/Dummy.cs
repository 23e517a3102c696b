/*
 * Removes its object once the timer reports that destroyTime seconds have passed, leaving the
 * GameManager's DamageKawarimi effect at its position.
 */
using UnityEngine;

public class Dummy : MonoBehaviour
{
    [SerializeField]
    private float destroyTime = 1.0f; // 何秒で消すか

    private CommonLib.Timer timer = new CommonLib.Timer();

    public float DestroyTime
    {
        get
        {
            return destroyTime;
        }

        private set
        {
            destroyTime = value;
        }
    }

    // Use this for initialization
    private void Start ()
    {
        // The timer length is read once here, so later changes to destroyTime do not affect it.
        timer.waitingTime = DestroyTime;
	}

    // Update is called once per frame
    private void Update ()
    {
		if(timer.Update())
        {
            GameObject effect = GameManager.Effect.DamageKawarimi;

            Vector3 position = transform.position;

            // The effect is placed at z = 1 whatever this object's z is.
            position.z = 1.0f;

            Instantiate(effect, position, Quaternion.identity);
            Destroy(gameObject, 0.01f);
        }
	}
}
