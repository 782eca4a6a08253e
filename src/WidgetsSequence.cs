using UnityEngine;

public class WidgetsSequence : MonoBehaviour
{
	public UIWidget[] widgets;
	public float interval;

	// lays the active widgets out left to right from the first one's x, each where the last ends
	public void Refresh()
	{
		if (widgets == null || widgets.Length == 0)
		{
			return;
		}

		float x = widgets[0].transform.localPosition.x;
		foreach (UIWidget widget in widgets)
		{
			if (widget == null || !widget.gameObject.activeSelf)
			{
				continue;
			}

			Transform trans = widget.transform;
			trans.localPosition = NGUIUtility.GetRefineVec(trans.localPosition, Vector3Flag.x, x);
			x += widget.relativeSize.x * trans.localScale.x + interval;
		}
	}
}
