namespace GameExtention
{
	/// <summary>Holds the background camera and the close-up camera, which is on only while a close-up is open.</summary>
	public class CameraController : BaseObject
	{
		public UpCamera GetUpCamera { get; private set; }
		public BgCamera GetBgCamera { get; private set; }

		public bool IsUpCamera
		{
			get { return GetUpCamera.IsActive; }
			set { GetUpCamera.IsActive = value; }
		}

		public void Init()
		{
			GetUpCamera = CacheTransform.GetComponentInChildren<UpCamera>(true);
			GetBgCamera = CacheTransform.GetComponentInChildren<BgCamera>(true);
			IsUpCamera = false;
		}
	}
}
