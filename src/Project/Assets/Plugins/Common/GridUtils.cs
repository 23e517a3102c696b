/*
 * Computes the total width and height an NGUI UIGrid needs for a given item count, from its cell
 * size, arrangement and maxPerLine. Any arrangement other than Horizontal or Vertical throws.
 */
using System;
using UnityEngine;

public static class GridUtils
{
    public static Vector3 GetGridSize(UIGrid grid, int itemCount)
    {
        switch (grid.arrangement)
        {
            case UIGrid.Arrangement.Horizontal:
                return GetGridSizeHorizontal(grid.cellWidth, grid.cellHeight, grid.maxPerLine, itemCount);

            case UIGrid.Arrangement.Vertical:
                return GetGridSizeVertical(grid.cellWidth, grid.cellHeight, grid.maxPerLine, itemCount);
            default:
                throw new InvalidOperationException();
        }
    }

    public static Vector3 GetGridSizeHorizontal(float cellWidth, float cellHeight, int columnLimit, int itemCount)
    {
        // A limit of 0 puts all items on one line, using at least 1 so the division below never
        // divides by zero.
        if (columnLimit == 0) columnLimit = Mathf.Max(itemCount, 1);
        var lineCount = columnLimit;
        var colummCount = Mathf.CeilToInt((float)itemCount / (float)columnLimit);

        // Example: 7 items, a limit of 3 and cells of 100 by 50 give 300 by 150. Width always uses
        // the full limit, so 2 items still give a width of 300.
        return new Vector3(cellWidth * lineCount, cellHeight * colummCount, 0);
    }

    public static Vector3 GetGridSizeVertical(float cellWidth, float cellHeight, int columnLimit, int itemCount)
    {
        if (columnLimit == 0) columnLimit = Mathf.Max(itemCount, 1);
        // Vertical swaps the roles, so the limit counts items per column: 7 items with a limit of
        // 3 give 3 cells of width and 3 cells of height.
        var lineCount = Mathf.CeilToInt((float)itemCount / (float)columnLimit);
        var colummCount = columnLimit;

        return new Vector3(cellWidth * lineCount, cellHeight * colummCount, 0);
    }
}
