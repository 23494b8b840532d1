/// <summary>
/// Keeps the screen's rotation in step with a device turned end over end, flipping only between the
/// two landscape or the two portrait orientations, never between landscape and portrait. A
/// coroutine started once the object persists across scenes samples the device orientation every
/// fifteen frames and keeps the last two samples. A flip needs the opposite reading in the current
/// and previous samples after a different one before them. Sampling pauses while
/// GuiMainMenu.s_wait_for_orientation_change is set.
/// </summary>
[System.Serializable]
public class ScreenOrientationHandler : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Most recent and second most recent samples; both start as Portrait.
    /// </summary>
    private UnityEngine.DeviceOrientation prev_orientation = UnityEngine.DeviceOrientation.Portrait;
    private UnityEngine.DeviceOrientation prev2_orientation = UnityEngine.DeviceOrientation.Portrait;
    public virtual void Awake()
    {
        UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
    }
    public virtual void Start()
    {
        StartCoroutine_Auto(CheckScreenOrientation());
    }
    public virtual System.Collections.IEnumerator CheckScreenOrientation()
    {
        // Five frames pass before the first sample.
        yield return null; yield return null; yield return null; yield return null; yield return null;
        for (; ; )
        {
            if (!GuiMainMenu.s_wait_for_orientation_change)
            {
                // Example: samples LandscapeLeft then LandscapeRight, device still LandscapeRight,
                // screen LandscapeLeft gives LandscapeRight; a third LandscapeRight sample finds
                // both samples equal and does nothing.
                if (UnityEngine.Screen.orientation == UnityEngine.ScreenOrientation.LandscapeLeft && UnityEngine.Input.deviceOrientation == UnityEngine.DeviceOrientation.LandscapeRight && prev_orientation == UnityEngine.DeviceOrientation.LandscapeRight && prev_orientation != prev2_orientation)
                    UnityEngine.Screen.orientation = UnityEngine.ScreenOrientation.LandscapeRight; else
                if (UnityEngine.Screen.orientation == UnityEngine.ScreenOrientation.LandscapeRight && UnityEngine.Input.deviceOrientation == UnityEngine.DeviceOrientation.LandscapeLeft && prev_orientation == UnityEngine.DeviceOrientation.LandscapeLeft && prev_orientation != prev2_orientation)
                    UnityEngine.Screen.orientation = UnityEngine.ScreenOrientation.LandscapeLeft; else
                if (UnityEngine.Screen.orientation == UnityEngine.ScreenOrientation.PortraitUpsideDown && UnityEngine.Input.deviceOrientation == UnityEngine.DeviceOrientation.Portrait && prev_orientation == UnityEngine.DeviceOrientation.Portrait && prev_orientation != prev2_orientation)
                    UnityEngine.Screen.orientation = UnityEngine.ScreenOrientation.Portrait; else
                if (UnityEngine.Screen.orientation == UnityEngine.ScreenOrientation.Portrait && UnityEngine.Input.deviceOrientation == UnityEngine.DeviceOrientation.PortraitUpsideDown && prev_orientation == UnityEngine.DeviceOrientation.PortraitUpsideDown && prev_orientation != prev2_orientation)
                    UnityEngine.Screen.orientation = UnityEngine.ScreenOrientation.PortraitUpsideDown;
                // The history only advances while sampling is not paused.
                prev2_orientation = prev_orientation;
                prev_orientation = UnityEngine.Input.deviceOrientation;
            }
            // Fifteen frames between samples.
            yield return null; yield return null; yield return null; yield return null; yield return null; yield return null; yield return null; yield return null; yield return null; yield return null; yield return null; yield return null; yield return null; yield return null; yield return null;
        }
    }
}
