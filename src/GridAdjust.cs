using UnityEngine;
using System.Collections.Generic;

public class GridAdjust : MonoBehaviour
{
	public UIGrid grid;

	private List<GameObject> items_ = new List<GameObject>();
	private bool isRepositionNow_;

	public List<GameObject> GetItem()
	{
		return items_;
	}

	public void Reposition()
	{
		Layout();
		// again once the grid has laid its children out in cells at its start
		isRepositionNow_ = true;
	}

	void LateUpdate()
	{
		if (isRepositionNow_)
		{
			isRepositionNow_ = false;
			Layout();
		}
	}

	// stacks the items down the grid; an item taller than the cell (a label of several lines)
	// takes its own height
	private void Layout()
	{
		float y = 0f;
		foreach (GameObject item in items_)
		{
			if (item == null || (grid.hideInactive && !item.activeSelf))
			{
				continue;
			}

			Transform trans = item.transform;
			trans.localPosition = new Vector3(0f, -y, trans.localPosition.z);

			float height = grid.cellHeight;
			UIWidget widget = item.GetComponent<UIWidget>();
			if (widget != null)
			{
				height = Mathf.Max(height, widget.relativeSize.y * trans.localScale.y);
			}
			y += height;
		}
	}
}
