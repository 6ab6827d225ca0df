/*
 * Controls a third-person camera that orbits a target by yaw x and pitch y at a distance and
 * height offset. It switches between scripted adjusting modes and a free mode driven by drag,
 * flick and pinch input. Each mode is a strategy set on context_ and initialised with this camera;
 * Free also receives the field bounds and drag coefficient. Exec is public and must be called by
 * its owner: it handles a queued tap, applies pinch zoom, moves target_position_ in Free mode and
 * steps that strategy. FixedUpdate steps the other modes' strategies and falls back to Adjust when
 * one reports done.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 第三者視点カメラのコントローラー.
    /// </summary>
    public class CpThirdpersonCamera : MonoBehaviour
    {
        /// <summary>
        /// Set to Camera.main in Start; taps, long taps, FOV zoom and the collision rays all use
        /// it.
        /// </summary>
        private Camera camera_ = null;
        private Transform rotatetarget = null;                                          // 回転対象
        private Transform targetObj = null;                                             // ロックオン対象
        private Transform targetEnemyObj = null;                                        // エネミーロックオン対象
        private Transform origin_object_;                                               // カメラの視点起点
        /// <summary>
        /// Orbit radius used by Initialize and SetCameraPos; distance pinching clamps it to the
        /// same zoom limits the FOV uses.
        /// </summary>
        private float distance = 30.0f;                                                 // カメラの初期カメラからの距離
        /// <summary>
        /// Written to the camera only in Start and on FOV pinches; the Fov property and
        /// SetZoomLimit just store it.
        /// </summary>
        private float fov_ = 60.0f;                                                     // カメラの視野角
        private float dy = 1.0f;                                                        // カメラのY軸補正
        /// <summary>
        /// Yaw in degrees, used as the Euler Y angle in every rotation built here.
        /// </summary>
        private float x = 45.0f;                                                        // 横回転.
        /// <summary>
        /// Pitch in degrees, used as the Euler X angle; Initialize clamps it to
        /// yMinLimit..yMaxLimit.
        /// </summary>
        private float y = 23.0f;                                                        // 縦回転.

        /// <summary>
        /// Pitch range applied only in Initialize through ClampAngle.
        /// </summary>
        [SerializeField]
        private float yMinLimit = 50.0f;
        [SerializeField]
        private float yMaxLimit = 75.0f;

        /// <summary>
        /// カメラの視野角の上限／下限設定.
        /// </summary>
        private float zoom_limit_min_ = 15.0f;
        /// <summary>
        /// The two limits clamp either the FOV or the distance, depending on DoUpdateDistance.
        /// </summary>
        private float zoom_limit_max_ = 30.0f;

        /// <summary>
        /// 壁とあたり判定.
        /// </summary>
        private int layerMask = 4;

        /// <summary>
        /// Set by RequestMove and cleared after Exec handles the tap, so only the latest requested
        /// position is acted on.
        /// </summary>
        private bool is_move_request_ = false;

        /// <summary>
        /// 移動範囲の制限.
        /// </summary>
        private float limit_x_min_;
        /// <summary>
        /// The four bounds are read in Start and passed to State_Free on each switch to Free mode.
        /// </summary>
        private float limit_x_max_;
        private float limit_z_min_;
        private float limit_z_max_;

        /// <summary>
        /// タップ位置情報
        /// </summary>
        private Vector2 move_request_screen_pos_ = Vector2.zero;

        /// <summary>
        /// ドラッグ終了位置.
        /// </summary>
        private Vector2 dragging_pos_ = Vector2.zero;

        /// <summary>
        /// ドラッグ開始位置.
        /// </summary>
        private Vector2 dragging_start_pos_ = Vector2.zero;

        /// <summary>
        /// ドラッグ位置の差分.
        /// </summary>
        private Vector2 dragging_delta_pos_ = Vector2.zero;

        /// <summary>
        /// ドラッグ反転.
        /// </summary>
        [SerializeField]
        private bool drag_revers_ = true;

        /// <summary>
        /// ステートコンテキスト
        /// </summary>
        private Context context_ = new Context();

        /// <summary>
        /// ドラッグ係数
        /// </summary>
        [SerializeField]
        private float coefficient_ = 15.0f;

        /// <summary>
        /// タップ時のターゲット位置.
        /// </summary>
        public Vector3 target_position_ = Vector3.zero;

        /// <summary>
        /// ピンチイン・アウト座標.
        /// </summary>
        private Vector2 pinch_tap1_ = Vector2.zero;
        /// <summary>
        /// Latest two touch points; their distance is compared with interval_ to compute each zoom
        /// step.
        /// </summary>
        private Vector2 pinch_tap2_ = Vector2.zero;

        /// <summary>
        /// Divides only the FOV change: a 50 px change in finger spread moves the FOV by 5 degrees.
        /// </summary>
        private float zoom_speed = 10.0f;

        public float pinch_dis_;

        public Transform RotateTarget
        {
            get { return rotatetarget; }
            set { rotatetarget = value; }
        }

        public Transform TargetObject
        {
            get { return targetObj; }
            set { targetObj = value; }
        }

        public Transform TargetEnemyObject
        {
            get { return targetEnemyObj; }
            set { targetEnemyObj = value; }
        }

        public Transform OriginObject
        {
            get { return origin_object_; }
            set { origin_object_ = value; }
        }

        public float Fov
        {
            get { return fov_; }
            set { fov_ = value; }
        }

        public float PosY
        {
            get { return dy; }
            set { dy = value; }
        }

        public float Distance
        {
            get { return distance; }
            set { distance = value; }
        }

        public float RotX
        {
            get { return x; }
            set { x = value; }
        }

        public float RotY
        {
            get { return y; }
            set { y = value; }
        }

        /// <summary>
        /// ピンチ状態か.
        /// </summary>
        public bool IsPinched
        {
            get { return is_pinched_; }
        }

        /// <summary>
        /// ドラッグ情報.
        /// </summary>
        public Vector2 DraggingPosition
        {
            set { dragging_pos_ = value; }
            get { return dragging_pos_; }
        }
        public Vector2 DraggingStartPosition
        {
            set { dragging_start_pos_ = value; }
            get { return dragging_start_pos_; }
        }
        public Vector2 DraggingDeltaPosition
        {
            set { dragging_delta_pos_ = value; }
            get { return dragging_delta_pos_; }
        }
        public bool DragRevers
        {
            set { drag_revers_ = value; }
            get { return drag_revers_; }
        }

        /// <summary>
        /// True makes pinching change the orbit distance; false makes it change the field of view.
        /// </summary>
        public bool DoUpdateDistance
        {
            get { return do_update_distance_; }
            set { do_update_distance_ = value; }
        }

        public float DragTime
        {
            get { return drag_time; }
            set { drag_time = value; }
        }

        /// <summary>
        /// Set by the caller along with FlickBeginPos and FlickEndPos; Exec consumes it once, and
        /// only in Free mode.
        /// </summary>
        public bool Flick
        {
            get { return flick; }
            set { flick = value; }
        }

        public Vector3 FlickBeginPos
        {
            get { return flick_begin_pos; }
            set { flick_begin_pos = value; }
        }

        public Vector3 FlickEndPos
        {
            get { return flick_end_pos; }
            set { flick_end_pos = value; }
        }

        /// <summary>
        /// Only stores the values; start is not clamped to the new limits and reaches the camera on
        /// the next Start or FOV pinch.
        /// </summary>
        public void SetZoomLimit( float min, float max, float start )
        {
            zoom_limit_min_ = min;
            zoom_limit_max_ = max;
            fov_ = start;
        }

        /// <summary>
        /// ドラッグ状態かどうか.
        /// </summary>
        public bool IsDragging
        {
            // Either assignment also zeroes the start and delta positions, so a drag counts from
            // zero until they are set again.
            set { is_draging_ = value; dragging_start_pos_ = Vector2.zero; dragging_delta_pos_ = Vector2.zero; }
            get { return is_draging_; }
        }

        /// <summary>
        /// カメラのモードをリセット.
        /// </summary>
        public void ResetMode()
        {
            // Ends pinch zooming only; drag, flick and move requests are left as they are.
            is_pinched_ = false;
        }

        /// <summary>
        /// タップ位置への移動を要求する.
        /// </summary>
        /// <param name="tap_position"></param>
        public void RequestMove( Vector2 tap_position )
        {
            // The ray cast is deferred to the next Exec.
            move_request_screen_pos_ = tap_position;
            is_move_request_ = true;
        }

        public void RequestLongTap( object target )
        {
            LongTap( target );
        }

        public void BeginDragStart( Vector2 tap_position )
        {
            dragging_start_pos_ = tap_position;
            // Starting a drag always switches to Free mode.
            Free();
        }

        public void SetTargetPos( Vector3 tap_position )
        {
            target_position_ = tap_position;
            // Free runs after the assignment; when leaving Adjust it overwrites target_position_
            // with TargetObject.position.
            Free();
        }

        public void UpdateDragPosition( Vector2 tap_position )
        {
            // Stores the current touch point, not a delta; Exec subtracts the start point from it.
            dragging_delta_pos_ = tap_position;
        }

        /// <summary>
        /// ピンチインアウト開始位置を取る.
        /// </summary>
        /// <param name="pinch1"></param>
        /// <param name="pinch2"></param>
        public void BeginPinchInOut( Vector2 pinch1, Vector2 pinch2 )
        {
            pinch_tap1_ = pinch1;
            pinch_tap2_ = pinch2;

            // Starting finger spread; each later zoom step uses the change from the previous
            // spread.
            interval_ = Vector2.Distance( pinch_tap1_, pinch_tap2_ );

            is_pinched_ = true;
        }

        /// <summary>
        /// Only stores the points; the zoom is applied on the next Exec.
        /// </summary>
        public void UpdatePinchInOut( Vector2 pinch1, Vector2 pinch2 )
        {
            pinch_tap1_ = pinch1;
            pinch_tap2_ = pinch2;
        }

        /// <summary>
        /// コリジョン当たり判定
        /// </summary>
        /// <returns></returns>
        public bool ChackRePosition()
        {
            // プレイヤーからカメラに向かって飛ぶレイと、カメラからプレイヤーに向かって飛ぶレイを発射して、どちらも地面のオブジェクトにあたれば、カメラ座標を移動する
            RaycastHit hit;
            // Horizontal direction from camera to target, with heights removed.
            Vector3 v_dir = (new Vector3(TargetObject.transform.position.x, 0, TargetObject.transform.position.z) - new Vector3(transform.position.x, 0, transform.position.z)).normalized;
            // Every layer except "Ignore Raycast" is tested.
            int mask = ~(1 << LayerMask.NameToLayer("Ignore Raycast"));

            Ray ray = new Ray(transform.position, v_dir.normalized);

            // A first hit on an object named Cam_collision toward the target returns true without
            // moving the camera.
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, mask)
                && hit.transform.gameObject.name == "Cam_collision"
            )
            {
                return true;
            }

            // Otherwise casts away from the target up to 100 units; a Cam_collision hit moves the
            // camera 2 units beyond the hit point, further from the target, and false is returned.
            v_dir = (new Vector3(transform.position.x, 0, transform.position.z) - new Vector3(TargetObject.transform.position.x, 0, TargetObject.transform.position.z)).normalized;
            ray = new Ray(transform.position, v_dir.normalized);

            if (Physics.Raycast(ray, out hit, 100, mask) && hit.transform.gameObject.name == "Cam_collision")
            {
                transform.position = hit.point + v_dir * 2;
            }
            return false;
        }

        public void Adjust()
        {
            // Replaces the strategy and hands it this camera; the same pattern is used by
            // Adjustment, EnemyAdjustment and QuickAdjustment.
            context_.Strategy = new State_Adjust();

            var param = new object[] { this };
            context_.Init(param);

            dragging_pos_ = Vector2.zero;
            move_type_ = MoveType.Adjust;
        }

        /// <summary>
        /// Started by Tap after a hit on a non-player collider.
        /// </summary>
        public void Adjustment()
        {
            context_.Strategy = new State_Adjustment();

            var param = new object[] { this };
            context_.Init(param);

            dragging_pos_ = Vector2.zero;
            move_type_ = MoveType.Adjustment;
        }

        /// <summary>
        /// When this strategy finishes, FixedUpdate does not fall back to Adjust, so it stays until
        /// another mode is set.
        /// </summary>
        public void EnemyAdjustment()
        {
            context_.Strategy = new State_EnemyAdjustment();

            var param = new object[] { this };
            context_.Init(param);

            dragging_pos_ = Vector2.zero;
            move_type_ = MoveType.EnemyAdjustment;
        }

        public void QuickAdjustment()
        {
            context_.Strategy = new State_QuickAdjustment();

            var param = new object[] { this };
            context_.Init(param);

            dragging_pos_ = Vector2.zero;
            move_type_ = MoveType.QuickAdjustment;
        }

        private void Free()
        {
            context_.Strategy = new State_Free();

            var param = new object[] { this, limit_x_min_, limit_x_max_, limit_z_min_, limit_z_max_, coefficient_ };
            context_.Init(param);

            // move_type_ still holds the previous mode here, so only a switch from Adjust snaps
            // target_position_ to the target.
            if (move_type_ == MoveType.Adjust)
            {
                target_position_ = TargetObject.position;
            }
            move_type_ = MoveType.Free;
        }
        /// <summary>
        /// 初期化.
        /// </summary>
        void Start()
        {
            camera_ = Camera.main;
            // Each of the xmin, xmax, zmin and zmax children sets one bound from its world x or z;
            // a missing child gives -4000 or 4000 on that side.
            GameObject field_object = GameObject.Find("Field/Field");
            Transform bound_marker = field_object.transform.Find("xmin");
            if (bound_marker != null)
            {
                limit_x_min_ = bound_marker.position.x;
            }
            else
            {
                limit_x_min_ = -4000.0f;
            }
            bound_marker = field_object.transform.Find("xmax");
            if (bound_marker != null)
            {
                limit_x_max_ = bound_marker.position.x;
            }
            else
            {
                limit_x_max_ = 4000.0f;
            }
            bound_marker = field_object.transform.Find("zmin");
            if (bound_marker != null)
            {
                limit_z_min_ = bound_marker.position.z;
            }
            else
            {
                limit_z_min_ = -4000.0f;
            }
            bound_marker = field_object.transform.Find("zmax");
            if (bound_marker != null)
            {
                limit_z_max_ = bound_marker.position.z;
            }
            else
            {
                limit_z_max_ = 4000.0f;
            }
            // Applies the starting FOV, then begins in Adjust mode.
            camera_.fieldOfView = fov_;
            Adjust();
        }

        public void Exec()
        {
            // Exec does nothing while the component is disabled.
            if (enabled == false)
            {
                return;
            }

            if (is_move_request_)
            {
                Tap(move_request_screen_pos_);
                is_move_request_ = false;
            }
            // Pinch zoom runs in every mode, not only Free.
            if (is_pinched_)
            {
                if (do_update_distance_)
                {
                    UpdateDistance(true);
                }
                else
                {
                    UpdateFov(true);
                }
            }

            if (move_type_ == MoveType.Free && is_draging_)
            {
                // The drag is measured from the last processed point, because the start point is
                // moved to the current one after each step. The step is rotated by the orbit
                // angles and subtracted, so the target moves against the finger.
                Vector2 drag = DraggingDeltaPosition - DraggingStartPosition;
                free_elapsedTime = 0.0f;
                var forward = Quaternion.Euler(RotY, RotX, 0);
                // The step follows the screen offset directly, e.g. 2 px gives 2 units before
                // rotation.
                var vec = new Vector3(drag.x, 0.0f, drag.y) / 1.0f;

                Vector3 deltapos = forward * vec;
                target_position_ -= deltapos;
                // Pitch can tilt the rotated step; zeroing y keeps the target on the ground plane.
                target_position_.y = 0.0f;
                dragging_start_pos_ = dragging_delta_pos_;
            }

            if (move_type_ == MoveType.Free && flick)
            {
                flick = false;
                free_elapsedTime = 0.0f;
                // Only the flick direction counts: normalised and halved to length 0.5, then
                // divided by deltaTime and 4, e.g. at deltaTime 0.02 the step is 0.5 / 0.02 / 4 =
                // 6.25 units.
                Vector3 drag = flick_end_pos - flick_begin_pos;
                drag.Normalize();
                drag /= 2;
                var forward = Quaternion.Euler(RotY, RotX, 0);
                var vec = new Vector3(drag.x, 0.0f, drag.y) / Time.deltaTime / 4.0f;
                Vector3 deltapos = forward * vec;
                target_position_ -= deltapos;
                target_position_.y = 0.0f;
            }

            if (move_type_ == MoveType.Free)
            {
                // In Free mode the strategy is stepped here; FixedUpdate steps the other modes.
                context_.Exec();
            }
        }

        private void FixedUpdate()
        {
            // Rigidbody setup waits for the first FixedUpdate after Initialize.
            if (rigidbody_initialize_)
            {
                rigidbody_initialize_ = false;
                RigidBodySetting();
            }
            // 位置調整機能
            if (move_type_ != MoveType.Free)
            {
                // A true result ends the adjust; Adjust is restarted, which re-inits a fresh
                // State_Adjust even when the mode already was Adjust.
                if (context_.Exec())
                {
                    if (move_type_ != MoveType.EnemyAdjustment)
                    {
                        // 通常カメラに戻す
                        Adjust();
                    }
                }
            }
        }

        /// <summary>
        /// FOV更新.
        /// </summary>
        /// <param name="zoom_out"></param>
        private void UpdateFov(bool zoom_out)
        {
            // Spreading the fingers lowers the FOV. E.g. a spread of 300 px after 250 gives 50 /
            // 10 = 5, so FOV 30 becomes 25 before clamping. interval_ then takes the new spread,
            // so each call uses only the change since the last.
            var pinch_distance = Vector2.Distance(pinch_tap1_, pinch_tap2_);
            var fov_delta = (pinch_distance - interval_) / zoom_speed;

            fov_ -= fov_delta;
            fov_ = Mathf.Clamp(fov_, zoom_limit_min_, zoom_limit_max_);
            camera_.fieldOfView = fov_;

            interval_ = pinch_distance;
        }
        /// <summary>
        /// 距離更新.
        /// </summary>
        /// <param name="zoom_out"></param>
        private void UpdateDistance(bool zoom_out)
        {
            var pinch_distance = Vector2.Distance(pinch_tap1_, pinch_tap2_);

            // Distance changes one unit per pixel of spread change, without zoom_speed; e.g.
            // spreading by 20 px shortens it by 20 before clamping.
            distance -= (pinch_distance - interval_);
            distance = Mathf.Clamp(distance, zoom_limit_min_, zoom_limit_max_);
            interval_ = pinch_distance;

            // Always 0 because interval_ was just set to pinch_distance.
            pinch_dis_ = pinch_distance - interval_;
        }

        private enum MoveType
        {
            Adjust,            // カメラプレイヤーに寄る
            Free,              // カメラ自由移動
            Adjustment,        // タップし場所に移動
            EnemyAdjustment,       // Enemy調整型
            QuickAdjustment,        // 早い
        }

        /// <summary>
        /// Defaults to Adjust, the first enum value, until Start calls Adjust.
        /// </summary>
        private MoveType move_type_;

        /// <summary>
        /// タップ処理.
        /// </summary>
        /// <param name="point"></param>
        private void Tap(Vector3 point)
        {
            Ray ray;
            // Casts from the tapped screen point with no distance limit. Misses and Player-tagged
            // hits do nothing; any other hit raises OnTap with the world point and starts
            // Adjustment.
            ray = camera_.ScreenPointToRay(point);

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, float.MaxValue))
            {
                if (hit.collider.tag != "Player")
                {
                    if (OnTap != null)
                    {
                        OnTap(hit.point);
                    }

                    // タップしたら移動調整.
                    Adjustment();
                }
            }
        }
        /// <summary>
        /// Public delegate fields, so assigning one replaces any earlier handler.
        /// </summary>
        public System.Action<Vector3> OnTap;
        public System.Action<object> OnLongTap;

        private bool do_update_distance_ = false;

        /// <summary>
        /// Returns the CpCharacterController of a Player-tagged hit or the ICpFieldGimmick of an
        /// EnemySymbol-tagged hit; no hit or any other tag gives null. It only returns the object;
        /// OnLongTap is raised separately through RequestLongTap.
        /// </summary>
        public object DoLongTap(Vector3 point)
        {
            Ray ray;
            ray = camera_.ScreenPointToRay(point);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, float.MaxValue))
            {
                if (hit.collider.tag == "Player")
                {
                    return hit.collider.GetComponent<CpCharacterController>();
                }
                if (hit.collider.tag == "EnemySymbol")
                {
                    return hit.collider.GetComponent<ICpFieldGimmick>();
                }
            }
            return null;
        }

        /// <summary>
        /// ロングタップ処理.
        /// </summary>
        /// <param name="target"></param>
        private void LongTap(object target)
        {
            if (OnLongTap != null)
            {
                OnLongTap(target);
            }
        }

        private void RigidBodySetting()
        {
            // Gravity is turned off and rotation frozen, then the body is turned to the current
            // pitch and yaw, the same angles used for placement.
            rb_ = gameObject.GetOrAddComponent<Rigidbody>();

            // 重力を無効にする.
            rb_.useGravity = false;

            // 回転を固定.
            rb_.constraints = RigidbodyConstraints.FreezeRotation;

            //回転指定
            Quaternion quaternion = Quaternion.Euler(y, x, 0f);

            rb_.MoveRotation(quaternion);
        }

        public void Initialize()
        {
            // Places the camera on its orbit: (0, PosY, -Distance) rotated by pitch and yaw, added
            // to the target's position, so TargetObject must be set first. With the defaults,
            // pitch 23 is clamped up to 50.
            sphere_collider_ = gameObject.GetOrAddComponent<SphereCollider>();

            y = ClampAngle(y, yMinLimit, yMaxLimit);

            var rotation = Quaternion.Euler(RotY, RotX, 0);

            var vec = new Vector3(0, PosY, -Distance);
            Vector3 position = rotation * vec + TargetObject.position;

            this.transform.position = position;

            layerMask = ~layerMask;

            // Arms the Rigidbody setup done in the next FixedUpdate.
            rigidbody_initialize_ = true;
        }

        /// <summary>
        /// Moves only the position, with no clamping, collider or Rigidbody setup.
        /// </summary>
        public void Initialize(Vector3 position)
        {
            transform.position = position;
        }

        float drag_time;
        bool flick = false;
        bool is_pinched_ = false;
        bool is_draging_ = false;
        Vector3 flick_begin_pos;
        Vector3 flick_end_pos;

        public Rigidbody rb_ = null;
        private SphereCollider sphere_collider_ = null;
        public float free_elapsedTime;
        private float interval_;
        private bool rigidbody_initialize_ = false;

        /// <summary>
        /// Wraps by a single 360 step before clamping, e.g. 400 becomes 40 but 800 stays above 360.
        /// </summary>
        private static float ClampAngle(float angle, float min, float max)
        {
            if (angle < -360)
                angle += 360;
            if (angle > 360)
                angle -= 360;
            return Mathf.Clamp(angle, min, max);
        }

        void OnDestroy()
        {
            // Destroys the Rigidbody and SphereCollider components this camera holds references
            // to.
            if (null != rb_)
            {
                Destroy(rb_);
                rb_ = null;
            }

            if (null != sphere_collider_)
            {
                Destroy(sphere_collider_);
                sphere_collider_ = null;
            }
        }

        /// <summary>
        /// Follows only the latest trigger enter or exit event, not a count of overlapping
        /// colliders.
        /// </summary>
        public bool collision_hit_ = false;

        void OnTriggerEnter(Collider other)
        {
            collision_hit_ = true;
        }

        void OnTriggerStay(Collider other)
        {
        }

        void OnTriggerExit(Collider other)
        {
            collision_hit_ = false;
        }

        /// <summary>
        /// In Free mode only, casts 0.5-unit rays from the camera forward, back, left, right and
        /// up, in that order, and reacts only to the first one that hits an object named
        /// Cam_collision.
        /// </summary>
        public void CameraCollisionDetection()
        {
            if (move_type_ == MoveType.Free)
            {
                RaycastHit hit;
                int mask = ~(1 << LayerMask.NameToLayer("Ignore Raycast"));

                Vector3[] directions = new Vector3[5];
                directions[0] = Vector3.forward;
                directions[1] = Vector3.back;
                directions[2] = Vector3.left;
                directions[3] = Vector3.right;
                directions[4] = Vector3.up;

                for (int i = 0; i < directions.Length; i++)
                {
                    Ray ray = new Ray(camera_.transform.position, directions[i]);

                    if (Physics.Raycast(ray, out hit, 0.5f, mask)
                        && hit.transform.gameObject.name == "Cam_collision"
                    )
                    {
                        // The point one unit off the surface along its normal becomes the wanted
                        // camera position.
                        SetCameraPos(hit.point + hit.normal);
                        return;
                    }
                }
            }
        }
        public void SetCameraPos(Vector3 vPosHit)
        {
            // Inverts the orbit placement: the rotated offset is subtracted from the wanted camera
            // position to get the target point, then flattened. E.g. with no rotation, PosY 1 and
            // Distance 30, camera (0, 2, 0) gives target (0, 0, 30).
            var camera_offset = Quaternion.Euler(RotY, RotX, 0) * new Vector3(0f, PosY, -Distance);

            target_position_ = vPosHit;
            target_position_ -= camera_offset;
            target_position_.y = 0.0f;
        }
    }
}
