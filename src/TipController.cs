using UnityEngine;

public class TipController
{
	private const string DEFAULT_TIP_PATH = "NewCabin/Tips/TimeTip";

	public static GameObject Create(GameObject parent, Vector3 offset, string text, float size)
	{
		return Create(DEFAULT_TIP_PATH, parent, offset, text, size);
	}

	public static GameObject Create(string prefabPath, GameObject parent, Vector3 offset, string text, float size)
	{
		return Create((GameObject)Resources.Load(prefabPath), parent, offset, text, size);
	}

	// The tip is put under parent at offset. A size above zero sets the text size; zero keeps
	// the prefab's own.
	public static GameObject Create(GameObject prefab, GameObject parent, Vector3 offset, string text, float size)
	{
		GameObject tipObj = HTUtility.BuildPrefab(prefab, parent.transform);
		tipObj.transform.localPosition = offset;

		UILabel label = tipObj.GetComponentInChildren<UILabel>();
		if (label != null)
		{
			label.text = text;
			if (size > 0)
			{
				label.transform.localScale = new Vector3(size, size, 1.0f);
			}
		}

		return tipObj;
	}
}
