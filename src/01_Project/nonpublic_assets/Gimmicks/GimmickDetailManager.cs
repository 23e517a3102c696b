/*
 * Keeps a list of well details with unique keys. After each add, and after each remove that finds
 * its key, it sorts the list with CompareToRightUp and renumbers it from 1, which fires each
 * detail's number delegate.
 */
using System.Collections.Generic;

public sealed class GimmickDetailManager
{
    public GimmickDetailManager()
    {
        WellGimmickDetailList = new List<GimmickDetail>();
    }

    public List<GimmickDetail> WellGimmickDetailList { get; private set; }

    public void AddWellGimmickDetail(GimmickDetail detail)
    {
        // A detail whose key is already present is not added again, but the list is still
        // re-sorted and renumbered.
        bool exists = false;
        foreach (GimmickDetail item in WellGimmickDetailList)
        {
            if (detail.UniqueKey == item.UniqueKey)
            {
                exists = true;
            }
        }
        if (!exists)
        {
            WellGimmickDetailList.Add(detail);
        }
        BuildWellGimmickUpRight();
    }

    private void BuildWellGimmickUpRight()
    {
        WellGimmickDetailList.Sort(WellDetail.CompareToRightUp);
        // Wells at x = 5, 1 and 3 become numbers 3, 1 and 2.
        int number = 1;
        foreach (GimmickDetail item in WellGimmickDetailList)
        {
            item.CurrentNumber = number;
            number++;
        }
    }

    public void RemoveWellGimmickDetail(string uniqueKey)
    {
        foreach (GimmickDetail item in WellGimmickDetailList)
        {
            if (uniqueKey == item.UniqueKey)
            {
                // Returning right after Remove stops the foreach before it goes on over the
                // changed list.
                WellGimmickDetailList.Remove(item);
                BuildWellGimmickUpRight();
                return;
            }
        }
    }

    public void Clear()
    {
        // Clear does not renumber, so removed details keep their last CurrentNumber.
        WellGimmickDetailList.Clear();
    }
}
