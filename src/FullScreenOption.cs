/*
 * Each F5 press toggles the display: fullscreen drops to a 1280x720 window, and a window goes
 * fullscreen at the monitor's current resolution.
 */
using UnityEngine;

[AddComponentMenu("Common/Full Screen Option")]
public class FullScreenOption : MonoBehaviour
{
	private void Update ()
	{
		if (Input.GetKeyDown(KeyCode.F5))
		{
			if (Screen.fullScreen)
			{
				// Switch to 720.
				Screen.SetResolution(1280, 720, false);
			}
			else
			{
				// Switch to max resolution.
				Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
			}
		}
	}
}
