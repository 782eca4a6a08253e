using UnityEngine;
using System.Collections.Generic;

public class UIInfiniteScroller : MonoBehaviour
{
	public delegate void OnItemHandler(GameObject go, int index);

	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public GameObject preItemObj;
	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	// items kept beyond those the clip window shows
	public int extraCount = 2;

	public int total;

	public OnItemHandler onAddItemEventHandler;
	public OnItemHandler onDragDelItemEventHandler;

	private List<GameObject> items_ = new List<GameObject>();
	private List<int> indexes_ = new List<int>();
	private int firstIndex_;

	public void Clear()
	{
		foreach (GameObject item in items_)
		{
			RemoveItem(item);
		}
		items_.Clear();
		indexes_.Clear();
		total = 0;
		firstIndex_ = 0;
	}

	public void Reposition()
	{
		Reposition(true);
	}

	// true builds the items anew from the first index; false keeps the items and the scroll
	// position and fills them again, e.g. after total changed
	public void Reposition(bool isReset)
	{
		if (isReset)
		{
			foreach (GameObject item in items_)
			{
				RemoveItem(item);
			}
			items_.Clear();
			indexes_.Clear();
			firstIndex_ = 0;
		}
		else
		{
			// an item may have been ended by its own list
			for (int i = items_.Count - 1; i >= 0; i--)
			{
				if (items_[i] == null || items_[i].transform.parent != transform)
				{
					items_.RemoveAt(i);
					indexes_.RemoveAt(i);
				}
			}
		}

		int count = GetItemCount();
		while (items_.Count > count)
		{
			RemoveItem(items_[items_.Count - 1]);
			items_.RemoveAt(items_.Count - 1);
			indexes_.RemoveAt(indexes_.Count - 1);
		}
		while (items_.Count < count)
		{
			items_.Add(CreateItem());
			indexes_.Add(-1);
		}

		firstIndex_ = ClampFirstIndex(firstIndex_);
		Fill(true);
	}

	void LateUpdate()
	{
		// an item ended by its list after the reposition (a deleted row) is replaced
		if (items_.Exists(item => item == null || item.transform.parent != transform))
		{
			Reposition(false);
			return;
		}

		if (items_.Count == 0)
		{
			return;
		}

		int first = ClampFirstIndex(CalcFirstIndex());
		if (first != firstIndex_)
		{
			firstIndex_ = first;
			Fill(false);
		}
	}

	// the item of index k sits in slot k % count, so a scroll only refills the items that left
	private void Fill(bool isAll)
	{
		int count = items_.Count;
		if (count == 0)
		{
			return;
		}

		List<GameObject> added = new List<GameObject>();
		List<int> addedIndexes = new List<int>();
		for (int index = firstIndex_; index < firstIndex_ + count; index++)
		{
			int slot = index % count;
			GameObject item = items_[slot];
			int oldIndex = indexes_[slot];
			if (!isAll && oldIndex == index)
			{
				continue;
			}

			if (oldIndex >= 0 && oldIndex != index && onDragDelItemEventHandler != null)
			{
				onDragDelItemEventHandler(item, oldIndex);
			}

			indexes_[slot] = index;
			item.transform.localPosition = GetItemPosition(index, item.transform.localPosition.z);
			if (onAddItemEventHandler != null)
			{
				onAddItemEventHandler(item, index);
			}
			added.Add(item);
			addedIndexes.Add(index);
		}

		// the handlers may change total
		for (int i = 0; i < added.Count; i++)
		{
			NGUITools.SetActive(added[i], addedIndexes[i] < total);
		}
	}

	private int GetItemCount()
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (panel == null)
		{
			return total;
		}

		Vector4 clip = panel.clipRange;
		float size = (arrangement == Arrangement.Horizontal) ? clip.z : clip.w;
		float cell = (arrangement == Arrangement.Horizontal) ? cellWidth : cellHeight;
		if (size <= 0f || cell <= 0f)
		{
			return total;
		}

		return Mathf.CeilToInt(size / cell) + extraCount;
	}

	private int CalcFirstIndex()
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (panel == null)
		{
			return firstIndex_;
		}

		Vector4 clip = panel.clipRange;
		float offset;
		float cell;
		if (arrangement == Arrangement.Horizontal)
		{
			Vector3 edge = new Vector3(clip.x - clip.z * 0.5f, clip.y, 0f);
			offset = transform.InverseTransformPoint(panel.transform.TransformPoint(edge)).x;
			cell = cellWidth;
		}
		else
		{
			Vector3 edge = new Vector3(clip.x, clip.y + clip.w * 0.5f, 0f);
			offset = -transform.InverseTransformPoint(panel.transform.TransformPoint(edge)).y;
			cell = cellHeight;
		}

		if (cell <= 0f)
		{
			return firstIndex_;
		}

		// one item stays before the window, so a drag back shows no gap
		return (int)System.Math.Floor(offset / cell) - 1;
	}

	private int ClampFirstIndex(int first)
	{
		return Mathf.Clamp(first, 0, Mathf.Max(0, total - items_.Count));
	}

	private Vector3 GetItemPosition(int index, float z)
	{
		if (arrangement == Arrangement.Horizontal)
		{
			return new Vector3(cellWidth * index, 0f, z);
		}
		return new Vector3(0f, -cellHeight * index, z);
	}

	private GameObject CreateItem()
	{
		GameObject item = (GameObject)Instantiate(preItemObj);
		NGUIUtility.SetParent(item, gameObject);
		return item;
	}

	private void RemoveItem(GameObject item)
	{
		if (item == null)
		{
			return;
		}
		item.transform.parent = null;
		Destroy(item);
	}
}
