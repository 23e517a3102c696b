/*
 * Runs rotationObject through a repeating cycle of four states, Static, Alert, Rotate and Wait,
 * driven by four CommonLib.Timer instances. Each timer's FireDelegate moves status on: the static
 * timer leads to Alert, the alert timer to Rotate, and the wait timer back to Static. Only the
 * Rotate branch turns the object; Static and Alert only advance their own timer. During Rotate the
 * wait timer and the rotate timer advance side by side, so waitTime counts from the start of the
 * turn, not from its end.
 */
using UnityEngine;

[ItemDictionaryAnimator(ItemDictionaryAnimatorAttribute.AnimeInterface.Timer)]
public class DictionarySwordBlockAnimator : MonoBehaviour
{
    public float staticTime = 2.0f;
    public float alertTime = 1.0f;
    public float rotateTime = 0.5f;
    public float waitTime = 1.0f;
    /// <summary>
    /// Degrees turned per cycle; startNumber is the z angle in degrees that Start sets before the
    /// first cycle.
    /// </summary>
    public float rotateNumber = 90;
    public float startNumber = 180;
    public bool isRotateRight = true;

    public GameObject rotationObject;

    private enum Status
    {
        Static,
        Alert,
        Rotate,
        Wait
    }

    /// <summary>
    /// Set in Start to -1 when isRotateRight, because a positive z rotation in Unity turns
    /// counterclockwise.
    /// </summary>
    private int rotateDirection = 0;
    /// <summary>
    /// Target z angle for the end of each turn; per-frame Rotate steps vary with frame timing, so
    /// the object is snapped to this value when a turn ends.
    /// </summary>
    private float rotateFixDiff = 0f;

    /// <summary>
    /// Starts at Static, the enum's default value, so the first cycle begins with the static wait.
    /// </summary>
    private Status status;

    private CommonLib.Timer staticTimer;
    private CommonLib.Timer alertTimer;
    private CommonLib.Timer rotateTimer;
    private CommonLib.Timer waitTimer;

    // Use this for initialization
    private void Start()
    {
        staticTimer = new CommonLib.Timer();
        alertTimer = new CommonLib.Timer();
        rotateTimer = new CommonLib.Timer();
        waitTimer = new CommonLib.Timer();

        rotateDirection = isRotateRight ? -1 : 1;

        staticTimer.waitingTime = staticTime;
        alertTimer.waitingTime = alertTime;
        rotateTimer.waitingTime = rotateTime;
        waitTimer.waitingTime = waitTime;

        staticTimer.FireDelegate += ChangeAlert;
        alertTimer.FireDelegate += ChangeRotate;
        waitTimer.FireDelegate += ChangeStatic;

        rotationObject.transform.eulerAngles = new Vector3(0, 0, startNumber);
        // Read back from eulerAngles instead of copying startNumber, so the base angle is the
        // value Unity stores.
        rotateFixDiff = rotationObject.transform.eulerAngles.z;
    }

    // Update is called once per frame
    private void Update()
    {
        switch (status)
        {
            case Status.Static:
                staticTimer.Update();
                break;

            case Status.Alert:
                alertTimer.Update();
                break;

            case Status.Rotate:
                waitTimer.Update();
                // The first branch turns the object while the rotate timer is still running; the
                // else branch runs once when it has finished.
                if (rotateTimer.Enable && !rotateTimer.Update())
                {
                    // With the defaults, rotateNumber 90 over rotateTime 0.5 gives 180 degrees per
                    // second.
                    float moveSpeed = rotateNumber / rotateTime;

                    rotationObject.transform.Rotate(Vector3.forward * moveSpeed * Time.deltaTime * rotateDirection);
                }
                else if (rotateTimer.Enable)
                {
                    // Example: starting at 180 and turning right, 180 + 90 * -1 = 90 before
                    // ModifyAngle is applied.
                    rotateFixDiff += rotateNumber * rotateDirection;
                    rotateFixDiff = CommonLib.ModifyAngle(rotateFixDiff);

                    rotationObject.transform.eulerAngles = Vector3.forward * rotateFixDiff;

                    // Stops further turning until ChangeRotate enables the timer again in the next
                    // cycle.
                    rotateTimer.Enable = false;
                }
                break;
        }
    }

    private void ChangeStatic()
    {
        status = Status.Static;
    }

    private void ChangeAlert()
    {
        status = Status.Alert;
    }

    private void ChangeRotate()
    {
        status = Status.Rotate;
        rotateTimer.Enable = true;
    }
}
