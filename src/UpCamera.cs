/// <summary>The camera of the close-up views; Camera3D views are tapped by ray, the others by point.</summary>
public class UpCamera : BaseCamera
{
	public enum CameraType
	{
		Camera2D,
		Camera3D
	}

	public CameraType cameratype;
}
