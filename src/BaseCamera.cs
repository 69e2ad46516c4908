using UnityEngine;
using GameExtention;

#if GODTOUCH
using GodTouches;
#endif
public class BaseCamera : BaseObject
{
    protected struct UnityBloomParams
    {
        public float threshold;
        public float intensity;
    }

    [SerializeField]
    private tk2dCamera _camera;

    public Camera GetCamera { get { return GetTK2DCamera.ScreenCamera; } }
    public tk2dCamera GetTK2DCamera { get { if (_camera == null) { _camera = CacheGameObject.GetComponent<tk2dCamera>(); } return _camera; } }
    public float PPM { get { if(GetTK2DCamera != null) return GetTK2DCamera.CameraSettings.orthographicPixelsPerMeter; return 100; } }
    public float FOV { set { GetTK2DCamera.CameraSettings.fieldOfView = value; } get { return GetTK2DCamera.CameraSettings.fieldOfView; } }
    public float Zoom { set { GetTK2DCamera.ZoomFactor = value; } get { return GetTK2DCamera.ZoomFactor; } }
    
    protected UnityBloomParams unity_bloomparams;

    public void ImageEffectSwitch()
    {}

    public void SetBloomValue(float threshold, float intensity, float softness)
    {
    }

    public void SetBloomValue(float threshold)
    {}

    public void BloomValueInit()
    {}

    public bool IsFxProUse()
    {
        return false;
    }

    public void ImageEffectDisable()
    {

    }
    
    public Vector3 WorldToScreenPoint(Vector3 point)
    {
        return GetCamera.WorldToScreenPoint(point);
    }

    public Vector3 ScreenToWorldPoint(Vector3 point)
    {
        return GetCamera.ScreenToWorldPoint(point);
    }

    public Ray ScreenPointToRay(Vector3 point)
    {
        return GetCamera.ScreenPointToRay(point);
    }
}
