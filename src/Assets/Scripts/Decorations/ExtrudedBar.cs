/*
 * A bar that moves one step along its axis when a player or enemy body stays in its trigger while
 * it is idle, spinning a gear during the move. barPosition counts steps between minBarSize and
 * maxBarSize, and a push toward either end is refused once that end is reached. When stopWall is
 * set, a push is also refused if a raycast finds ground beyond the bar on the side it would move
 * to. A push sets status, then the StatusUpdate override slides moveObject each frame until
 * moveTimer fires FinishedMovement, which returns status to Static so a new push can start.
 */
using UnityEngine;

public class ExtrudedBar : GimmickBase
{
    public float moveTime = 2.0f;
    public float barBoxCollider2dXSize = 8.6F;
    public bool isHorizontal = true;
    public bool stopWall = true;

    public GameObject moveObject;
    public Transform gear;

    /// <summary>
    /// barPosition starts in the middle of the 1 to 5 range, so two steps are possible each way.
    /// </summary>
    private int maxBarSize = 5;
    private int minBarSize = 1;
    private int barPosition = 3;

    private float moveValue;
    private float restartPosition;

    private float rayCastDistance = 0.25f;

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

        // With the defaults, 8.6 / ((5 - 1) * 2) = 1.075 units per step, so the four steps from 1
        // to 5 cover half of barBoxCollider2dXSize.
        moveValue = barBoxCollider2dXSize / ((maxBarSize - minBarSize) * 2);
    }

    protected override void StatusUpdate()
    {
        base.StatusUpdate();

        switch (status)
        {
            case Status.MoveLeft:
                // barPosition changes on the frame the timer reports done; the distance covered is
                // the sum of the per-frame steps, so it follows frame timing.
                if (moveTimer.Update())
                {
                    // ポジション保存
                    barPosition -= 1;
                }
                else
                {
                    // MoveLeft moves moveObject toward positive x, and MoveDown toward positive y,
                    // at moveValue / moveTime units per second, 0.5375 with the defaults.
                    moveObject.transform.position += new Vector3(moveValue / moveTime, 0, 0) * Time.deltaTime;
                }
                // The gear turns 3 degrees per frame, not scaled by Time.deltaTime.
                gear.Rotate(0, 0, 3.0F);
                break;

            case Status.MoveRight:
                if (moveTimer.Update())
                {
                    // ポジション保存
                    barPosition += 1;
                }
                else
                {
                    moveObject.transform.position -= new Vector3(moveValue / moveTime, 0, 0) * Time.deltaTime;
                }
                gear.Rotate(0, 0, 3.0F);
                break;

            case Status.MoveDown:
                if (moveTimer.Update())
                {
                    // ポジション保存
                    barPosition -= 1;
                }
                else
                {
                    moveObject.transform.position += new Vector3(0, moveValue / moveTime, 0) * Time.deltaTime;
                }
                gear.Rotate(0, 0, 3.0F);
                break;

            case Status.MoveUp:
                if (moveTimer.Update())
                {
                    // ポジション保存
                    barPosition += 1;
                }
                else
                {
                    moveObject.transform.position -= new Vector3(0, moveValue / moveTime, 0) * Time.deltaTime;
                }
                gear.Rotate(0, 0, 3.0F);
                break;
        }
    }

    private void MoveLeft()
    {
        // Left and Down lower barPosition, so they are refused at minBarSize; Right and Up are
        // refused at maxBarSize.
        if (minBarSize < barPosition)
        {
            SoundManager.PlaySE("Gimmick084");
            status = Status.MoveLeft;
            restartPosition = moveObject.transform.position.x;
        }
    }

    private void MoveRight()
    {
        if (barPosition < maxBarSize)
        {
            SoundManager.PlaySE("Gimmick084");
            status = Status.MoveRight;
            restartPosition = moveObject.transform.position.x;
        }
    }

    private void MoveDown()
    {
        if (minBarSize < barPosition)
        {
            SoundManager.PlaySE("Gimmick084");
            status = Status.MoveDown;
            restartPosition = moveObject.transform.position.y;
        }
    }

    private void MoveUp()
    {
        if (barPosition < maxBarSize)
        {
            SoundManager.PlaySE("Gimmick084");
            status = Status.MoveUp;
            restartPosition = moveObject.transform.position.y;
        }
    }

    /// <summary>
    /// Fired by moveTimer; while status is not Static, the trigger ignores further pushes.
    /// </summary>
    private void FinishedMovement()
    {
        status = Status.Static;
    }

    private bool checkWall(int direction)
    {
        // direction is +1 or -1 and selects the side along the bar's axis.
        Vector3 targetDirection = isHorizontal ? (Vector3.right * direction) : (Vector3.up * direction);
        Vector3 startPoint;

        if (isHorizontal)
        {
            // The ray starts 6 / 2 = 3 units from moveObject's center on the checked side, then is
            // cast 0.25 units against the Ground layer only.
            startPoint = moveObject.transform.position + new Vector3(direction * 6.0f / 2, 0, 0);
        }
        else
        {
            startPoint = moveObject.transform.position + new Vector3(0, direction * 6.0f / 2, 0);
        }

        // A hit converts to true, which blocks the push.
        return Physics2D.Raycast(startPoint, targetDirection, rayCastDistance, 1 << LayerMask.NameToLayer("Ground"));
    }

    protected override void RedirectedOnTriggerStay2D(Collider2D col)
    {
        if (Playing && status == Status.Static)
        {
            switch (col.tag)
            {
                case "PlayerBody":
                case "EnemyBody":

                    if (isHorizontal)
                    {
                        int triggerDirection = CommonLib.GetDirectionForX(col.transform.position, transform.position);

                        // The check looks at the side the bar will move toward: a trigger
                        // direction of -1 leads to MoveLeft, which moves toward +x, and the ray is
                        // cast toward +x.
                        if (stopWall && checkWall(triggerDirection * -1))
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
                    else
                    {
                        int triggerDirection = CommonLib.GetDirectionForY(col.transform.position, transform.position);

                        if (stopWall && checkWall(triggerDirection * -1))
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

                    break;
            }
        }
    }
}
