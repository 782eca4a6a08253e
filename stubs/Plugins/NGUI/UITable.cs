// Stand-in for the NGUI plug-in: lays its children out in rows of `columns` cells (one row when 0),
// downwards, each cell as big as the widgets under the child, with padding around every cell.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    public int columns;
    public Vector2 padding = Vector2.zero;
    public bool sorted;
    public bool hideInactive = true;
    public bool repositionNow;

    bool started_;

    // The children laid out: active ones only when hideInactive, by name when sorted.
    public List<Transform> children
    {
        get
        {
            List<Transform> list = new List<Transform>();
            foreach (Transform t in transform)
            {
                if (!hideInactive || t.gameObject.activeSelf)
                {
                    list.Add(t);
                }
            }
            if (sorted)
            {
                list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
            }
            return list;
        }
    }

    void Start()
    {
        started_ = true;
        Reposition();
    }

    void LateUpdate()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    // Before Start the layout waits for it, as in NGUI.
    public void Reposition()
    {
        if (!started_)
        {
            repositionNow = true;
            return;
        }
        List<Transform> list = children;
        int count = list.Count;
        if (count == 0)
        {
            return;
        }
        int perRow = columns > 0 ? columns : count;
        int rows = (count + perRow - 1) / perRow;
        Bounds[] bounds = new Bounds[count];
        float[] colWidth = new float[perRow];
        float[] rowHeight = new float[rows];
        for (int i = 0; i < count; i++)
        {
            bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(transform, list[i]);
            colWidth[i % perRow] = Mathf.Max(colWidth[i % perRow], bounds[i].size.x);
            rowHeight[i / perRow] = Mathf.Max(rowHeight[i / perRow], bounds[i].size.y);
        }
        float top = 0f;
        for (int row = 0; row < rows; row++)
        {
            float left = 0f;
            for (int col = 0; col < perRow && row * perRow + col < count; col++)
            {
                int i = row * perRow + col;
                Transform t = list[i];
                Vector3 pos = t.localPosition;
                // Moves the child so the box of its widgets starts at the cell's corner plus padding.
                pos.x += left + padding.x - bounds[i].min.x;
                pos.y += -(top + padding.y) - bounds[i].max.y;
                t.localPosition = pos;
                left += colWidth[col] + padding.x * 2f;
            }
            top += rowHeight[row] + padding.y * 2f;
        }
    }
}
