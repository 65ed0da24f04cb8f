/*
 * Counts how many grid columns fit across a GridLayoutGroup's rect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Utils
{
    public static class LayoutUtils
    {
        public static int GetGridSizeHorizontal(this GridLayoutGroup grid)
        {
            // One spacing is added because n cells need only n-1 gaps: width 1000, cell 300 and
            // spacing 50 give 1050/350 = 3.
            float width = ((RectTransform) grid.transform).rect.width - grid.padding.horizontal + grid.spacing.x;
            float unitWidth = UnityEngine.Mathf.Max(grid.cellSize.x + grid.spacing.x, 1);

            return (int) (width / unitWidth);
        }
    }
}
