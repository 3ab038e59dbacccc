// Stand-in for the Oculus integration (a device): focus flags set by the host, and the gaze pointer.
using UnityEngine;

public static class OVRManager
{
	public static bool hasInputFocus = true;
	public static bool hasVrFocus = true;
}

public class OVRGazePointer : MonoBehaviour
{
	public static OVRGazePointer instance { get { return FindObjectOfType<OVRGazePointer>(); } }

	public Vector3 CursorStart { get; private set; }
	public Vector3 CursorDest { get; private set; }
	public bool ShowRequested { get; private set; }

	public void SetCursorStartDest(Vector3 start, Vector3 dest, Vector3 normal)
	{
		CursorStart = start;
		CursorDest = dest;
	}

	public void RequestShow()
	{
		ShowRequested = true;
	}
}
