/*
 * Orders well details for sorting. Null details or details without an object go last; the rest are
 * sorted by ascending x, then ascending y.
 */
using UnityEngine;

public static class WellDetail
{
    public static int CompareToRightUp(GimmickDetail a, GimmickDetail b)
    {
        // Two missing entries compare equal, and a missing a sorts after a present b.
        if (a == null || a.SelfObject == null)
        {
            if (b == null || b.SelfObject == null)
            {
                return 0;
            }
            return 1;
        }
        if (b == null || b.SelfObject == null)
        {
            return -1;
        }
        Vector3 positionA = a.SelfObject.transform.position;
        // For positions (2, 5) and (2, 1) the x values tie, and the y comparison returns 1, so (2,
        // 1) comes first.
        int result = positionA.x.CompareTo(b.SelfObject.transform.position.x);
        if (result == 0)
        {
            return positionA.y.CompareTo(b.SelfObject.transform.position.y);
        }
        return result;
    }
}
