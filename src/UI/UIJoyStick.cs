/*
 * Moves a joystick knob under the pointer and reports its offset as an input axis. Init sizes the
 * travel radius from the background sprite and fetches the UI camera, and Update does nothing
 * until Init has run. Input hooks call JoyStickDown and JoyStickUp to start and stop tracking.
 * While tracking, Move follows the pointer every frame, clamps the knob to the radius, stores the
 * normalised offset in Axis and passes it to JoyStickEvent.
 */
using UnityEngine;

namespace UI
{
    /// <summary>
    /// ジョイスティック処理
    /// </summary>
    public class UIJoyStick : GameExtention.BaseObject
    {
        public delegate void JoyStickEventDelegate(Vector2 axis);
        [SerializeField]
        private UIBasicSprite joystick;
        [SerializeField]
        private UIBasicSprite bgsprite;
        [MyRange(0, 1)]
        [SerializeField]
        private float MAX_RADIUS_RATE = 0.35f;
        private Camera ui_camera;
        /// <summary>
        /// Travel limit in the knob's local units, set by Init; Move divides by it, so Init must
        /// run first.
        /// </summary>
        private float maxradius;
        public Vector2 Axis { get; private set; }
        private bool istouch;
        private bool isinit;
        public Transform JoyStickInfo { get { return (joystick.cachedTransform); } }
        public Transform JoyStickBgInfo { get { return (bgsprite.cachedTransform); } }
        public JoyStickEventDelegate JoyStickEvent { get; set; }

        /// <summary>
        /// Stops tracking and recentres the knob, so an enabled joystick never resumes an old drag
        /// or keeps an old Axis.
        /// </summary>
        private void OnDisable()
        {
            istouch = false;
            Axis = Vector2.zero;
            JoyStickInfo.localPosition = Vector3.zero;
        }

        public void Init()
        {
            Axis = Vector2.zero;
            // Example: a background 200 high with rate 0.35 gives a radius of 70.
            maxradius = bgsprite.height * MAX_RADIUS_RATE;
            ui_camera = UICamera.mainCamera;
            isinit = true;
            if (IsActive) { IsActive = false; }
        }

        private void Update()
        {
            if (!istouch || !isinit) { return; }
            DisplayConfirmation();
            Move();
        }

        /// <summary>
        /// JoyStickUp recentres the knob but leaves Axis at its last value; only OnDisable and Init
        /// set it to zero.
        /// </summary>
        public void JoyStickDown()
        {
            istouch = true;
        }
        public void JoyStickUp()
        {
            istouch = false;
            JoyStickInfo.localPosition = Vector3.zero;
        }

        private void DisplayConfirmation()
        {
        }

        private void Move()
        {
            // With the background hidden the knob is not moved and the event is not raised, so
            // Axis keeps its previous value.
            if (!bgsprite.cachedGameObject.activeSelf) { return; }
            Vector3 stickworldpos = ui_camera.ScreenToWorldPoint(Input.mousePosition);
            JoyStickInfo.position = stickworldpos;

            // ローカル位置からスティックの入力量を計算する
            float dis = Vector3.Distance(Vector3.zero, JoyStickInfo.localPosition);
            // When the knob is beyond the radius, it is put back on the circle at the same angle.
            // Example: local (140, 0) with radius 70 gives angle 0 and position (70, 0).
            if (dis > maxradius)
            {
                float radian = CalcRadian(Vector3.zero, JoyStickInfo.localPosition);
                Vector3 pos = Vector3.zero;
                pos.x = maxradius * Mathf.Cos(radian);
                pos.y = maxradius * Mathf.Sin(radian);
                JoyStickInfo.localPosition = pos;
            }

            // 入力量
            Vector3 axis = JoyStickInfo.localPosition;
            // Dividing by the radius gives components in -1..1. (70, 0) becomes (1, 0), and (35,
            // 0) becomes (0.5, 0).
            axis.x = axis.x / maxradius;
            axis.y = axis.y / maxradius;
            Axis = axis;
            if (JoyStickEvent != null) { JoyStickEvent.Invoke(Axis); }
        }

        /// <summary>
        /// ラジアンを求める関数
        /// </summary>
        /// <param name="from">始点</param>
        /// <param name="to">終点</param>
        private float CalcRadian(Vector3 from, Vector3 to)
        {
            float dx = to.x - from.x;
            float dy = to.y - from.y;
            return Mathf.Atan2(dy, dx);
        }

    }
}
