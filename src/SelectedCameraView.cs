/// <summary>
/// Holds a show flag, on by default, and a 100-by-100 rectangle at the origin beside a required
/// camera.
/// </summary>
[System.Serializable]
[UnityEngine.ExecuteInEditMode]
[UnityEngine.RequireComponent(typeof(UnityEngine.Camera))]
public class SelectedCameraView : UnityEngine.MonoBehaviour
{
    public bool showView = true;
    public UnityEngine.Rect ViewRect = new UnityEngine.Rect(((float)(0)), ((float)(0)), ((float)(100)), ((float)(100)));
}
