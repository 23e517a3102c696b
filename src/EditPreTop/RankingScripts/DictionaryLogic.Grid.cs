using UnityEngine;

namespace Jallerio.Remake.Logic
{
    public partial class DictionaryLogic
    {
        /// <summary>
        /// 横並びの UIGrid (左上が最初のセルの中心) に並んだ count 個のセルを覆うコライダーの大きさと中心
        /// </summary>
        private static void GetGridColliderSizeAndCenter(int count, float cellWidth, float cellHeight, int maxPerLine,
            out Vector3 size, out Vector3 center)
        {
            int columns = maxPerLine > 0 ? Mathf.Min(count, maxPerLine) : count;
            int rows = maxPerLine > 0 ? Mathf.CeilToInt((float)count / maxPerLine) : (count > 0 ? 1 : 0);
            columns = Mathf.Max(columns, 1);
            rows = Mathf.Max(rows, 1);

            size = new Vector3(cellWidth * columns, cellHeight * rows, 0);
            center = new Vector3(cellWidth * (columns - 1) / 2f, -cellHeight * (rows - 1) / 2f, 0);
        }
    }
}
