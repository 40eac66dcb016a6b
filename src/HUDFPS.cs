using UnityEngine;

public class HUDFPS : MonoBehaviour
{
    public static string displayFPS;
    public float updateInterval = 0.5f;

    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval
    public GUIStyle aaa;

    void Start()
    {
        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Sums instantaneous frame rates scaled by timeScale, so a paused game reports 0 and the
        // result is their average, not frames per second of wall time.
        accum += Time.deltaTime > 0 ? Time.timeScale / Time.deltaTime : 0;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            float fps = accum / frames;
            displayFPS = System.String.Format("{0:F2} FPS", fps);

            // Resetting to the full interval drops any overshoot from the last frame.
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }
    void OnGUI()
    {
    }
}
