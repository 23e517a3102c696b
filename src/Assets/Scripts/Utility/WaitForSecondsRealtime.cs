/*
 * A coroutine wait measured in real time, so Time.timeScale does not affect it.
 */
using UnityEngine;

public sealed class WaitForSecondsRealtime : CustomYieldInstruction
{
    float waitTime;

    public WaitForSecondsRealtime(float time)
    {
        // The deadline is fixed when the object is built, not at the first yield, so time spent
        // before yielding counts toward the wait.
        waitTime = Time.realtimeSinceStartup + time;
    }

    public override bool keepWaiting
    {
        get
        {
            return Time.realtimeSinceStartup < waitTime;
        }
    }
}
