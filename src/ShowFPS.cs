using UnityEngine;

/// <summary>
/// Shows the average frame rate over each interval on this object's label.
/// </summary>
public class ShowFPS : MonoBehaviour
{
    public float updateInterval = 0.5F;								// The update Interval
    float accum = 0; 									// FPS accumulated over the interval
    float frames = 0; 									// Frames drawn over the interval
    float timeleft;							// Left time for current interval

    // Use this for initialization
    public void Start()
    {
        timeleft = updateInterval;
    }

    // Update is called once per frame
    public void Update()
    {
        timeleft -= Time.deltaTime;
        // Each frame adds its instantaneous FPS, scaled by timeScale. The label shows their mean:
        // 30 frames summing 1800 display "60.00".
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        if (timeleft <= 0)
        {
            NGUIUtility.SetLabelText((string.Empty + (accum / frames).ToString("f2")), transform);

            timeleft = updateInterval;
            accum = 0;
            frames = 0;
        }
    }
}
