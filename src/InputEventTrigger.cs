/*
 * Routes touch input to scene objects each time InputUpdate runs. If the first touch lands on a 2D
 * collider on the "UI" layer, nothing else runs that frame. Otherwise every touch is projected
 * through the background camera and, when the upper camera is active, through it too, using a 2D
 * overlap or a 3D ray depending on camera type. Hits on allowed layers become down, move, up and
 * stay calls on the hit object's IObjEvent, and misses end a drag. Init must run first to fetch
 * the cameras and prepare the tap-effect pool.
 */
using UnityEngine;
using System.Collections;
using EscapeSystem;
using System.Collections.Generic;

/// <summary>
/// マウス・タッチ入力制御
/// </summary>
public class InputEventTrigger : MonoBehaviour 
{
	/// <summary>
	/// タップエフェクト
	/// </summary>
	public enum TapEffectActive
	{
		/// <summary>OFF</summary>
		OFF,
		/// <summary>ON</summary>
		ON
	}
	
	/// <summary>
	/// TapEffect spawns only when the timing passed in equals the configured tapeffecttiming, so an
	/// effect appears either on down or on release.
	/// </summary>
	public enum TapEffectTiming
    {
        Down,
        Release,
    }

    /// <summary>
    /// World position of the most recent touch through the background camera; with several touches,
    /// the last one processed wins.
    /// </summary>
    public static Vector3 BgTapPoint
    {
        get;
		private set;
    }

    public static Vector3 UpTapPoint
    {
        get;
		private set;
    }

    public static Vector3 UITapPoint
    {
        get;
		private set;
    }

	/// <summary>背景タップ可能レイヤー</summary>
    [SerializeField]
    private LayerMask bgobjlayers; 
	
	/// <summary>上画面タップ可能レイヤー</summary>
    [SerializeField]
    private LayerMask upobjlayers; 
	
	/// <summary>タップエフェクト</summary>
    [SerializeField]
    private TapEffectActive tapeffectactive;
	
	/// <summary>タップエフェクト</summary>
    [SerializeField]
    private TapEffectTiming tapeffecttiming;
	
	/// <summary>タップエフェクトプレハブ</summary>
    [SerializeField]
    private GameObject tapprefab;

	private BgCamera bgcamera;
	private UpCamera upcamera;
	private Camera ui_camera;
	/// <summary>
	/// Object currently dragged over; when the finger moves onto another object, the old one
	/// receives ButtonMoved.
	/// </summary>
	private IObjEvent pre_dragevent;
	/// <summary>
	/// Object that received the last down; it gets stay calls while no drag is active.
	/// </summary>
	private IObjEvent pre_downevent;
	private bool isdrag;
	/// <summary>
	/// Latches set by Push-type events and cleared one frame later, so each frame delivers at most
	/// one push down and one push up, even with several touches.
	/// </summary>
	private bool istapup;
	private bool istapdown;
	private BaseGameManager manager;

    public void Init(BaseGameManager _manager)
    {
        // Must be called before InputUpdate, because the camera and manager fields are all read
        // from here.
        manager = _manager;
        istapdown = false;
        istapup = false;
		bgcamera = manager.GetCameraCon.GetBgCamera;
        upcamera = manager.GetCameraCon.GetUpCamera;
        ui_camera = manager.GetUIManager.GetUICamera.cachedCamera;
        if(tapeffectactive== TapEffectActive.ON)
        {
			// A pool component is added only if absent, and only when tap effects are switched on.
			if(this.gameObject.GetComponent<ObjectPool>() == null)
			{
				this.gameObject.AddComponent<ObjectPool>();
			}
            ObjectPool.PoolCheck();
        }
    }

    public void TapEffect(TapEffectTiming timing, Vector3 tappoint)
    {
        if(tapeffectactive == TapEffectActive.ON && tapeffecttiming == timing && tapprefab !=null)
        {
			var tapeffect = ObjectPool.GetGameObject(tapprefab).transform;
			// Only x and y come from the tap point; the pooled object keeps its own z.
			tappoint.z = tapeffect.position.z;
			tapeffect.position = tappoint;
        }
    }

    public void InputUpdate()
    {
        UpdateButton();
    }

    /// <summary>
    /// UIがタップされているか
    /// </summary>
    /// <returns></returns>
    public bool IsUIObject()
    {
        // Only the first touch is examined, because the loop breaks after one pass. With zero
        // touches it returns false and UITapPoint keeps its old value.
        var count = Input.touches.Length;

        if (count == 0) return false;

        for (var i = 0; i < count; ++i)
        {
            var touch = Input.GetTouch(i);
            UITapPoint = ui_camera.ScreenToWorldPoint(touch.position);
            break;
        }

        var hitobj = Physics2D.OverlapPoint(UITapPoint);
        if (hitobj != null)
        {
            // True only when the collider found sits on the layer named "UI"; any other layer lets
            // the tap through.
            return LayerMask.LayerToName(hitobj.gameObject.layer) == "UI";
        }
        return false;
    }

    private void UpdateButton()
    {
        // A UI hit blocks both background and upper-screen handling for every touch this frame.
        if (IsUIObject()) return;

        DeviceTapBg();

        DeviceTapUp();
    }

    /// <summary>
    /// 背景がタップされたか
    /// </summary>
    private void DeviceTapBg()
    {
        // Background taps are skipped while the background object reports IsColl.
        if (manager.GetBgObj.IsColl) return;

        var count = Input.touches.Length;

        if (Input.touches.Length == 0) return;

        for (var i = 0; i < count; ++i)
        {
            var touch = Input.GetTouch(i);
            BgTapPoint = bgcamera.ScreenToWorldPoint(touch.position);
            DeviceTap2D(BgTapPoint, touch, bgobjlayers);
        }
    }

    /// <summary>
    /// 部屋がタップされたか
    /// </summary>
    private void DeviceTapUp()
    {
        // The upper screen needs an active camera and an upper screen that is not IsColl. Each
        // touch is then dispatched by 3D ray or 2D point, according to camera type.
        if (!upcamera.IsActive || manager.GetUpScreen.IsColl) return;

        var count = Input.touches.Length;

        if (Input.touches.Length == 0) return;

        for (var i = 0; i < count; ++i)
        {
            var touch = Input.GetTouch(i);
            UpTapPoint = upcamera.ScreenToWorldPoint(touch.position);
            if (upcamera.cameratype == UpCamera.CameraType.Camera3D)
            {
                DeviceTap3D(touch);
            }
            else
            {
                DeviceTap2D(UpTapPoint, touch, upobjlayers);
            }
        }
    }

    #region マウスタップ
    /// <summary>
    /// マウスで2Dの背景をタップしたか
    /// </summary>
    private void MouseTap2D(Vector2 point, LayerMask hitedlayer)
    {
        // The overlap confirms something is at the point, then a downward raycast from that point
        // picks the collider. A held button both reports stay and updates the drag target.
        var hit2dobj = Physics2D.OverlapPoint(point);

        if (hit2dobj != null)
        {
            var hit = Physics2D.Raycast(point, -Vector2.up, float.PositiveInfinity);
            var hitobj = hit.collider.gameObject;
            // The layer becomes a bit before the mask test, e.g. layer 8 gives 1 << 8 = 256, which
            // must be set in the mask.
            if (hitedlayer.value.HasFlag(1 << hitobj.layer))
            {
                if (Input.GetMouseButtonDown(0))
                {
                    ButtonDown(hit.transform, point);
                }
                else if (Input.GetMouseButton(0))
                {
                    ButtonStay();
                    ButtonMove(hit.transform);
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    ButtonUp(hit.transform, point);
                }
            }
            else
            {
                ButtonMoved();
            }
        }
        else
        {
            ButtonMoved();
        }
    }

    /// <summary>
    /// マウスで3Dの部屋をタップしたか
    /// </summary>
    private void MouseTap3D(Vector3 point)
    {
        RaycastHit hit;

        var ray = upcamera.ScreenPointToRay(point);

        var ishit = Physics.Raycast(ray, out hit, float.PositiveInfinity);

        if (ishit)
        {
            var hitobj = hit.transform.gameObject;
            if (upobjlayers.value.HasFlag(1 << hitobj.layer))
            {
                if (Input.GetMouseButtonDown(0))
                {
                    ButtonDown(hit.transform, point);
                }
                else if (Input.GetMouseButton(0))
                {
                    ButtonStay();
                    ButtonMove(hit.transform);
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    ButtonUp(hit.transform, point);
                }
            }
            else
            {
                ButtonMoved();
            }
        }
        else
        {
            ButtonMoved();
        }
    }

	#endregion

    #region デバイスタップ
    /// <summary>
    /// デバイスで2Dオブジェクトタップしたか
    /// </summary>
    private void DeviceTap2D(Vector3 point, Touch touch, LayerMask hitedlayer)
    {
        // Uses the same hit logic as the mouse version but dispatches by touch phase. A Canceled
        // phase produces no call, and a hit outside the mask or a miss ends any drag.
        var hit2dobj = Physics2D.OverlapPoint(point);

        if (hit2dobj != null)
        {
            var hit = Physics2D.Raycast(point, -Vector2.up, float.PositiveInfinity);

		    var hitobj = hit.collider.gameObject;
		    if(hitedlayer.value.HasFlag(1 << hitobj.layer)) 
		    {
			    if(touch.phase == TouchPhase.Began)
			    {
                    ButtonDown(hit.transform, touch.position);
                }
			    else if(touch.phase == TouchPhase.Moved)
			    {
                    ButtonMove(hit.transform);
                }
			    else if(touch.phase == TouchPhase.Ended)
			    {
                    ButtonUp(hit.transform, touch.position);
                }
			    else if(touch.phase == TouchPhase.Stationary)
			    {
				    //動かさずにタップしている時
				    ButtonStay();
			    }
		    }
		    else
		    {
                ButtonMoved();
            }
        }
	    else
	    {
            ButtonMoved();
        }
    }

    /// <summary>
    /// デバイスで3Dオブジェクトタップしたか
    /// </summary>
    private void DeviceTap3D(Touch touch)
	{
        RaycastHit hit;
        var point = touch.position;
        // The ray is cast from the raw screen position, not from UpTapPoint.
        var ray = upcamera.ScreenPointToRay(point);
		var ishit = Physics.Raycast(ray, out hit, float.PositiveInfinity);
        if (ishit)
		{
			var hitobj = hit.transform.gameObject;
			if (upobjlayers.value.HasFlag(1 << hitobj.layer))
			{
				if(touch.phase == TouchPhase.Began)
				{
                    ButtonDown(hit.transform, touch.position);
                }
				else if(touch.phase == TouchPhase.Moved)
				{
                    ButtonMove(hit.transform);
                }
				else if(touch.phase == TouchPhase.Ended)
				{
                    ButtonUp(hit.transform, touch.position);
                }
				else if(touch.phase == TouchPhase.Stationary)
				{
					//動かさずにタップしている時
					ButtonStay();
				}
			}
			else
		    {
                ButtonMoved();
            }
        }
		else
		{
            ButtonMoved();
        }
	}

    /// <summary>
    /// オブジェクトにタップした時
    /// </summary>
    private void ButtonDown(Transform other, Vector3 touchpos)
    {
        // pre_downevent is recorded even when IsButtonDown is false. Only a Push-type event sets
        // the latch that blocks further downs this frame.
        if (istapdown) return;

        TapEffect(TapEffectTiming.Down, touchpos);

        var evt = other.gameObject.GetComponent<IObjEvent>();

        if (evt != null)
        {
            pre_downevent = evt;
            if (evt.IsButtonDown)
            {
                if (evt.type == IObjEvent.EventType.Push)
                {
                    istapdown = true;
                }
                evt.ButtonDown();
            }
        }
        if(istapdown)
        {
            StartCoroutine(IDownDetection());
        }
    }

    private IEnumerator IDownDetection()
    {
        // Waiting one frame before clearing lets other touches in the same frame see the latch.
        yield return null;
        istapdown = false;
    }

    /// <summary>
    /// オブジェクトからタップが離れた時
    /// </summary>
    private void ButtonUp(Transform other, Vector3 touchpos)
    {
        if (istapup) return;

        TapEffect(TapEffectTiming.Release, touchpos);

        // Both tracked objects are cleared before the notification, so stay calls do nothing until
        // a new down arrives.
        pre_dragevent = null;
        pre_downevent = null;

        var evt = other.gameObject.GetComponent<IObjEvent>();

        if (evt != null)
        {
            if (evt.IsButtonUp)
            {
                if (evt.type == IObjEvent.EventType.Push)
                {
                    istapup = true;
                }
                evt.ButtonUp();
            }
        }
        if (istapup)
        {
            StartCoroutine(IUpDetection());
        }
    }

    private IEnumerator IUpDetection()
    {
        yield return null;
        istapup = false;
    }

    /// <summary>
    /// オブジェクトをタップ継続しながら触れている時
    /// </summary>
    private void ButtonMove(Transform other)
    {
        // The first object dragged over is recorded; a change of object first sends ButtonMoved to
        // the previous one. Every call marks the drag as active.
        var evt = other.gameObject.GetComponent<IObjEvent>();

        if (evt != null)
        {
            if (pre_dragevent == null)
            {
                pre_dragevent = evt;
            }
            else if (pre_dragevent != evt)
            {
                pre_dragevent.ButtonMoved();
                pre_dragevent = evt;
            }
            isdrag = true;
            evt.ButtonMove();
        }
    }

    /// <summary>
    /// オブジェクトをタップ継続しながら外れた時
    /// </summary>
    private void ButtonMoved()
    {
        // Runs only during a drag. It notifies the dragged object once and clears both tracked
        // objects, so repeated misses are harmless.
        if (isdrag && pre_dragevent != null)
        {
            isdrag = false;
            pre_dragevent.ButtonMoved();
            pre_dragevent = null;
            pre_downevent = null;
        }
    }

    /// <summary>
    /// オブジェクトをタップ継続し続けている時
    /// </summary>
    private void ButtonStay()
    {
        // Without a drag the pressed object gets the stay call; during a drag the object under the
        // finger gets it.
        if (!isdrag && pre_downevent != null)
        {
            pre_downevent.ButtonStay();
        }
        else if (isdrag && pre_dragevent != null)
        {
            pre_dragevent.ButtonStay();
        }
    }
    #endregion
}
