// Replacement for 2D Toolkit (outside library, not available here): the camera settings and
// anchors the game calls. Nothing is drawn.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	[System.Serializable]
	public class Settings
	{
		public float orthographicPixelsPerMeter = 100f;
		public float fieldOfView = 60f;
	}
	public Settings settings = new Settings();
	public float ZoomFactor = 1f;
	public Settings CameraSettings { get { return settings; } }
	public Camera ScreenCamera { get { return GetComponent<Camera>(); } }
}

public class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor { MiddleCenter }
}

/// <summary>Places its object at the centre of a camera's view plus a pixel offset (the game anchors only there).</summary>
public class tk2dCameraAnchor : MonoBehaviour
{
	public Camera AnchorCamera;
	public Vector2 AnchorOffsetPixels;
	public tk2dBaseSprite.Anchor AnchorPoint;
	public void ForceUpdateTransform()
	{
		if (AnchorCamera == null) return;
		var screen = new Vector3(Screen.width / 2f + AnchorOffsetPixels.x, Screen.height / 2f + AnchorOffsetPixels.y, 0);
		var world = AnchorCamera.ScreenToWorldPoint(screen);
		transform.position = new Vector3(world.x, world.y, transform.position.z);
	}
}
