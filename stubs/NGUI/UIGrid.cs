// Stand-in for NGUI's UIGrid: lays its active children out in rows of cells.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    // Cells per row; 0 puts every child on one row.
    public int maxPerLine = 0;

    // Places the children in their order under the grid: left to right, then row after row
    // downwards. Inactive children take no cell.
    public void Reposition()
    {
        int x = 0;
        int y = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf)
                continue;
            child.localPosition = new Vector3(cellWidth * x, cellHeight * -y, child.localPosition.z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}
