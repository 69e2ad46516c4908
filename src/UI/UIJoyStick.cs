/*
 * On-screen joystick that, while it is being touched, moves its knob to the pointer, keeps it
 * inside a circle around the local origin and reports the offset as Axis, scaled so that each
 * component lies in -1..1. JoyStickDown and JoyStickUp turn tracking on and off, and Update calls
 * Move only when touched and after Init. Init must run first because it derives maxradius from the
 * background height and caches the UI camera. Releasing the stick or disabling the object puts the
 * knob back at the centre and sets Axis to zero.
 */
using UnityEngine;

namespace UI
{
    /// <summary>
    /// ジョイスティック. UIに配置.
    /// </summary>
    public class UIJoyStick : GameExtention.BaseObject
    {
        /// <summary>
        /// A fraction of the background height; for example, a height of 200 with 0.35 gives a
        /// maxradius of 70.
        /// </summary>
        [SerializeField]
        [MyRange(0f, 1f)]
        private float MAX_RADIUS_RATE = 0.35f;
        [SerializeField]
        private UIBasicSprite joystick;
        [SerializeField]
        private UIBasicSprite bgsprite;

        private Camera ui_camera; //< UIカメラ.
        private float maxradius; //< 行動範囲の最大半径
        private bool istouch;
        private bool isinit;

        /// <summary>
        /// 現在の移動入力
        /// </summary>
        public Vector2 Axis { get; private set; }

        /// <summary>
        /// ジョイスティックの情報
        /// </summary>
        public Transform JoyStickInfo
        {
            get { return joystick.cachedTransform; }
        }

        public Transform JoyStickBgInfo
        {
            get { return bgsprite.cachedTransform; }
        }

        /// <summary>
        /// ジョイスティック操作イベント
        /// </summary>
        public JoyStickEventDelegate JoyStickEvent { get; set; }

        private void OnDisable()
        {
            istouch = false;
            Axis = Vector2.zero;
            JoyStickInfo.localPosition = Vector3.zero;
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        public void Init()
        {
            Axis = Vector2.zero;

            maxradius = bgsprite.height * MAX_RADIUS_RATE;
            ui_camera = UICamera.mainCamera;
            isinit = true;

            // The joystick hides itself on Init.
            if (IsActive)
                IsActive = false;
        }

        private void Update()
        {
            if (!istouch || !isinit)
                return;

            DisplayConfirmation();
            Move();
        }

        public void JoyStickDown()
        {
            istouch = true;
        }

        public void JoyStickUp()
        {
            istouch = false;
            Axis = Vector2.zero;
            JoyStickInfo.localPosition = Vector3.zero;
        }

        private void DisplayConfirmation()
        {
        }

        /// <summary>
        /// ジョイスティックの作動
        /// </summary>
        private void Move()
        {
            // When the background is inactive nothing is updated, so Axis keeps its last value.
            if (!bgsprite.cachedGameObject.activeSelf)
                return;

            // マウスのワールド座標.
            Vector3 mousepos = ui_camera.ScreenToWorldPoint(Input.mousePosition);
            // The knob is placed at the pointer in world space, and the clamp below then works in
            // its local space.
            JoyStickInfo.position = mousepos;

            // 距離が制限を超えているかどうか.
            float distance = Vector3.Distance(Vector3.zero, JoyStickInfo.localPosition);
            // Keeps the direction and cuts the length to maxradius; for example, with a radius of
            // 70 a local position of (140, 0) becomes (70, 0).
            if (distance > maxradius)
            {
                float radian = CalcRadian(Vector3.zero, JoyStickInfo.localPosition);
                Vector3 vpos = Vector3.zero;
                vpos.x = (maxradius * Mathf.Cos(radian));
                vpos.y = (maxradius * Mathf.Sin(radian));
                JoyStickInfo.localPosition = vpos;
            }

            // 入力量の計算
            Vector3 vinput = JoyStickInfo.localPosition;
            // Dividing by maxradius maps the knob offset onto -1..1, so (70, 0) gives an Axis of
            // (1, 0); maxradius must not be zero.
            vinput.x /= maxradius;
            vinput.y /= maxradius;

            Axis = vinput;

            if (JoyStickEvent != null)
                JoyStickEvent(Axis);
        }

        /// <summary>
        /// 目標地点への角度を計算
        /// </summary>
        private float CalcRadian(Vector3 from, Vector3 to)
        {
            float length_x = to.x - from.x;
            float length_y = to.y - from.y;

            //回転角を取得
            return Mathf.Atan2(length_y, length_x);
        }

        public delegate void JoyStickEventDelegate(Vector2 axis);
    }
}
