using UnityEngine;

public class ScreenAdjust : MonoBehaviour
{
	// the screen the UI is laid out for
	public int stdWidth = 960;
	public int stdHeight = 640;

	// the UI keeps its standard width on a screen narrower than the standard one, so it is taller
	// there
	public float GetCurStdHeight()
	{
		if (Screen.width <= 0 || Screen.height <= 0)
		{
			return stdHeight;
		}
		return Mathf.Max(stdHeight, (float)stdWidth * Screen.height / Screen.width);
	}

	// screen pixels per UI unit
	public float GetScale()
	{
		return Screen.height / GetCurStdHeight();
	}
}
