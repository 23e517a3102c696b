/*
 * A block that moves moveSize units away from a player part or enemy body staying in its trigger
 * while it is idle. CommonLib.GetDirectionVertical decides whether the push is treated as vertical
 * or horizontal, and with stopWall set a short raycast against Ground on the destination side
 * cancels it. Each Move method records restartPosition, then StatusUpdate slides the block at
 * moveSize / moveTime units per second. On the frame moveTimer reports done, the block is snapped
 * to restartPosition offset by exactly moveSize, so frame-timing drift does not build up.
 * FinishedMovement, fired by the timer, returns the block to Static; unlike ExtrudedBar there is
 * no limit on the number of moves.
 */
using UnityEngine;

public class ExtrudedBlock : GimmickBase
{
    public bool stopWall = true;
    public float moveTime = 2.0f;
    public float moveSize = 1.0f;

    /// <summary>
    /// The position when the current move began; the snap at the end of a move is measured from it.
    /// </summary>
    private Vector3 restartPosition = new Vector3();

    public float rayCastDistance = 0.25f;

    private enum Status
    {
        Static,
        MoveLeft,
        MoveRight,
        MoveUp,
        MoveDown,
    }

    private Status status;

    private CommonLib.Timer moveTimer;

    protected override void Awake()
    {
        base.Awake();

        isLongAwakeDistance = true;
    }

    protected override void Start()
    {
        base.Start();

        moveTimer = new CommonLib.Timer();
        moveTimer.waitingTime = moveTime;

        moveTimer.FireDelegate += FinishedMovement;
    }

    protected override void StatusUpdate()
    {
        base.StatusUpdate();

        switch (status)
        {
            case Status.MoveLeft:
                if (!moveTimer.Update())
                {
                    // Example: moveSize 1 and moveTime 2 give 0.5 units per second toward positive
                    // x.
                    gameObject.transform.position += new Vector3(moveSize / moveTime, 0, 0) * Time.deltaTime;
                }
                else
                {
                    // Starting from (3, 0, 0), a MoveLeft move ends exactly at (4, 0, 0).
                    gameObject.transform.position = restartPosition + new Vector3(moveSize, 0, 0);
                }
                break;

            case Status.MoveRight:
                if (!moveTimer.Update())
                {
                    gameObject.transform.position -= new Vector3(moveSize / moveTime, 0, 0) * Time.deltaTime;
                }
                else
                {
                    gameObject.transform.position = restartPosition - new Vector3(moveSize, 0, 0);
                }
                break;

            case Status.MoveDown:
                if (!moveTimer.Update())
                {
                    gameObject.transform.position += new Vector3(0, moveSize / moveTime, 0) * Time.deltaTime;
                }
                else
                {
                    gameObject.transform.position = restartPosition + new Vector3(0, moveSize, 0);
                }
                break;

            case Status.MoveUp:
                if (!moveTimer.Update())
                {
                    gameObject.transform.position -= new Vector3(0, moveSize / moveTime, 0) * Time.deltaTime;
                }
                else
                {
                    gameObject.transform.position = restartPosition - new Vector3(0, moveSize, 0);
                }
                break;
        }
    }

    /// <summary>
    /// Each Move method plays the same sound, sets the direction and stores the start position used
    /// by the final snap.
    /// </summary>
    private void MoveLeft()
    {
        SoundManager.PlaySE("Gimmick039");
        status = Status.MoveLeft;
        restartPosition = gameObject.transform.position;
    }

    private void MoveRight()
    {
        SoundManager.PlaySE("Gimmick039");
        status = Status.MoveRight;
        restartPosition = gameObject.transform.position;
    }

    private void MoveDown()
    {
        SoundManager.PlaySE("Gimmick039");
        status = Status.MoveDown;
        restartPosition = gameObject.transform.position;
    }

    private void MoveUp()
    {
        SoundManager.PlaySE("Gimmick039");
        status = Status.MoveUp;
        restartPosition = gameObject.transform.position;
    }

    private void FinishedMovement()
    {
        status = Status.Static;
    }

    /// <summary>
    /// direction is +1 or -1; isHorizontal chooses the x or y axis for the check.
    /// </summary>
    private bool checkWall(int direction, bool isHorizontal)
    {
        Vector3 targetDirection = isHorizontal ? (Vector3.right * direction) : (Vector3.up * direction);
        Vector3 startPoint = gameObject.transform.position;

        if (isHorizontal)
        {
            // The ray starts 1 unit from the block's center on the checked side and is cast
            // rayCastDistance units against the Ground layer.
            startPoint = gameObject.transform.position + new Vector3(direction * 1, 0, 0);
        }
        else
        {
            startPoint = gameObject.transform.position + new Vector3(0, direction * 1, 0);
        }

        return Physics2D.Raycast(startPoint, targetDirection, rayCastDistance, 1 << LayerMask.NameToLayer("Ground"));
    }

    private void OnTriggerStay2D(Collider2D col)
    {
        if (Playing && status == Status.Static)
        {
            switch (col.tag)
            {
                case "PlayerBody":
                case "PlayerHead":
                case "PlayerFoot":
                case "EnemyBody":
                    Vector3 colPos = col.transform.position;
                    Vector3 myPos = transform.position;

                    // A vertical push is checked on the y axis, otherwise on the x axis.
                    if (CommonLib.GetDirectionVertical(colPos, myPos))
                    {
                        int triggerDirection = CommonLib.GetDirectionForY(colPos, myPos);

                        // The check looks toward the side the block will move to: a trigger
                        // direction of 1 leads to MoveUp, which moves toward negative y, and the
                        // ray is cast toward -y.
                        if (stopWall && checkWall(triggerDirection * -1, false))
                        {
                            return;
                        }

                        if (triggerDirection == 1)
                        {
                            MoveUp();
                        }
                        else
                        {
                            MoveDown();
                        }
                    }
                    else
                    {
                        int triggerDirection = CommonLib.GetDirectionForX(colPos, myPos);

                        if (stopWall && checkWall(triggerDirection * -1, true))
                        {
                            return;
                        }

                        if (triggerDirection == -1)
                        {
                            MoveLeft();
                        }
                        else
                        {
                            MoveRight();
                        }
                    }

                    break;
            }
        }
    }
}
