/*
 * Reads the current frame's touches and returns one screen position, or null when no touch fits.
 */
using UnityEngine;

public static class TouchUtils
{
    public static Vector3? GetTouchPosition()
    {
        for (var i = 0; i < Input.touchCount; ++i)
        {
            var touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Began)
            {
                // The Vector2 position widens to Vector3 with z = 0.
                return touch.position;
            }
        }
        return null;
    }

    public static Vector3? GetTouchSwipePosition()
    {
        for(var i = 0; i <  Input.touchCount; i++)
        {
            // Returns the first touch's position whatever its phase.
            return Input.GetTouch(i).position;
        }
        return null;
    }

    public static Vector3? GetDragPosition()
    {
        for (var i = 0; i < Input.touchCount; ++i)
        {
            var touch = Input.GetTouch(i);
            switch (touch.phase)
            {
                // Ended and Canceled touches are skipped, so a finger that is lifting is not
                // reported.
                case TouchPhase.Began:
                case TouchPhase.Moved:
                case TouchPhase.Stationary:
                    return touch.position;
            }
        }
        return null;
    }
}
