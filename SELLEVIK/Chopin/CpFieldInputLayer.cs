/*
 * Turns pointer events on this object's Image into commands on the third-person camera, tracked by
 * a small state machine in input_mode_. One finger starts Tap mode; release in Tap asks the camera
 * to move, moving far enough switches to Drag, which pans the camera target across the y = 0
 * ground plane, and holding on a long-tap target switches to LongTap. A second finger starts
 * Pinch, and lifting any finger returns the mode to None. ThirdpersonCameraScript must be assigned
 * before events arrive, and Exec must be called every frame by the owner for long taps to fire.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CpFieldInputLayer : MonoBehaviour,
        IPointerDownHandler,
        IPointerUpHandler,
        IDragHandler,
        IEndDragHandler,
        IBeginDragHandler
    {
        /// <summary>
        /// Set on pointer-up in Drag mode; OnEndDrag later compares it with the new flick end to
        /// decide whether to flag a flick.
        /// </summary>
        Vector2 end_drag_pos = Vector2.zero;

        /// <summary>
        /// Read from Time.fixedTime, so the measured drag duration moves in fixed-timestep
        /// increments.
        /// </summary>
        float begin_time;
        public void OnBeginDrag(PointerEventData event_data)
        {
            begin_time = Time.fixedTime;
            
            if (ui_camera_ == null)
            {
                ui_camera_ = GameObject.FindObjectOfType<CpUICamera>();
            }
            
            // A vector (0, 0, d), where d is the distance from this object to the UI camera;
            // adding it to the screen point gives ScreenToWorldPoint a depth of d.
            Vector3 mag = Vector3.Distance(this.transform.position, ui_camera_.UICamera.transform.position) * Vector3.forward;
            mag = ui_camera_.UICamera.ScreenToWorldPoint(new Vector3(event_data.position.x, event_data.position.y, 0f) + mag);
            mag.x /= 1.5f;

            third_person_camera_script_.FlickBeginPos = mag;
        }
        public void OnEndDrag(PointerEventData event_data)
        {
            // A flick is recognised only when the drag ends less than 0.3 s after it began; slower
            // drags leave the camera's flick state alone.
            float time = Time.fixedTime - begin_time;
            begin_time = 0f;
            if (0.3f > time)
            {
                if (ui_camera_ == null)
                {
                    ui_camera_ = GameObject.FindObjectOfType<CpUICamera>();
                }
                  
                Vector3 mag = Vector3.Distance(this.transform.position, ui_camera_.UICamera.transform.position) * Vector3.forward;
                mag = ui_camera_.UICamera.ScreenToWorldPoint(new Vector3(event_data.position.x, event_data.position.y, 0f) + mag);
                mag.x /= 1.5f;

                third_person_camera_script_.FlickEndPos = mag;
                // Flick is raised only when the x or y of the new end point differs from the value
                // saved on pointer-up.
                if (end_drag_pos.x != third_person_camera_script_.FlickEndPos.x ||
                    end_drag_pos.y != third_person_camera_script_.FlickEndPos.y)
                {
                    third_person_camera_script_.Flick = true;
                }
                
            }
        }
        /// <summary>
        /// Caches the Image that Enable and Disable toggle; calling either of them before Awake
        /// runs would hit a null image_.
        /// </summary>
        private void Awake()
        {
            if (image_ == null)
            {
                image_ = gameObject.GetComponent<Image>();
            }
        }
        /// <summary>
        /// Not a Unity message, so nothing advances the long-tap timer unless the owner calls this
        /// each frame; it only counts while a DoLongTap target is armed.
        /// </summary>
        public void Exec()
        {
            if (is_long_tap_)
            {
                longtap_time_ = longtap_time_ + Time.deltaTime;
                // Fires once after the press has been held for more than 0.5 s as a plain tap, then
                // clears the flag so it does not repeat.
                if (longtap_time_ > kLongTapJudgeTime)
                {
                    is_long_tap_ = false;
                    if (input_mode_ == InputMode.Tap)
                    {
                        OnLongTap();
                    }
                }
            }
        }

        // IPointerDownHandlerのインターフェイス定義.
        public void OnPointerDown(PointerEventData event_data)
        {
            // Pointers are counted by id, so a third finger matches neither branch and changes
            // nothing.
            AddPointer(event_data);
            int count = GetPointerCount();
            if (count == 2)
            {
                UpdatePinchInfo(event_data);
                if (input_mode_ != InputMode.Pinch)
                {
                    // ２件目の指を置いた場合は、Pinchを開始する.
                    third_person_camera_script_.BeginPinchInOut(last_pinch_position1_, last_pinch_position2_);
                    input_mode_ = InputMode.Pinch;
                }
            }
            else if (count == 1)
            {
                // UpdatePinchInfo only records pointer ids 0 and 1, so a mouse press (negative id)
                // stores nothing here.
                UpdatePinchInfo(event_data);
                
                input_mode_ = InputMode.Tap;

                start_tap_position_ = event_data.position;

                // A non-null result arms the long-tap timer; null means the press can only become
                // a tap or a drag.
                longtap_target_ = third_person_camera_script_.DoLongTap(event_data.position);
                if (longtap_target_ != null)
                {
                    is_long_tap_ = true;
                    longtap_time_ = 0f;
                }
            }
        }

        // IPointerUpHandlerのインターフェイス定義.
        public void OnPointerUp(PointerEventData event_data)
        {
            // Releasing any finger ends the whole gesture: in Pinch, the finger still down does
            // not become a tap until it is pressed again.
            is_long_tap_ = false;

            DeletePointer(event_data);

            if (input_mode_ == InputMode.Tap)
            {
                // Tapされた処理.
                third_person_camera_script_.RequestMove(event_data.position);
            }

            // After a long tap the mode is LongTap, so neither the move request nor this drag
            // cleanup runs.
            if(input_mode_ == InputMode.Drag)
            {
                end_drag_pos = third_person_camera_script_.DraggingDeltaPosition;
                third_person_camera_script_.IsDragging = false;
            }

            input_mode_ = InputMode.None;

            third_person_camera_script_.ResetMode();
        }

        // IDragHandlerのインターフェイス定義.
        public void OnDrag(PointerEventData event_data)
        {
            CalcScreenLength();

            // Rays from the screen centre find the ground point the camera is looking at when a
            // drag starts.
            Vector3 screen_center = new Vector3(Screen.width / 2.0f, Screen.height / 2.0f, 0);

            if (input_mode_ == InputMode.Tap ||
                input_mode_ == InputMode.LongTap)
            {
                // Drag開始待機状態
                // ドラッグによるスクロールのための指の移動量を算出する.
                Vector3 tap_interval_vector = event_data.position - start_tap_position_;
                float tap_interval_distance = tap_interval_vector.magnitude;
                
                // Compares a fixed 2 against the finger travel converted to millimetres by
                // CpUtility, so a travel of, say, 2.5 starts a drag. If the centre ray misses the
                // ground plane, the mode stays Tap and the check repeats on the next drag event.
                if (GetDistanceToDetermineDragging() <= CpUtility.ConvertVecto3ToMilliMeter(tap_interval_distance))
                {
                    begin_drag_pos_ = event_data.position;

                    if (CalcMousePosition(out begin_center_pos_, screen_center))
                    {
                        input_mode_ = InputMode.Drag;
                    }
                }
            }

            if (input_mode_ == InputMode.Drag)
            {
                // Drag中の処理
                // スクリーンスペースにおけるドラッグの移動量(Pixel単位)をワールド座標上の距離に変換する.
                float x = screen_length_rate * (event_data.position.x - begin_drag_pos_.x);
                float z = screen_length_rate * (event_data.position.y - begin_drag_pos_.y);

                Vector3 move = new Vector3(x, 0, z);
                // Rotating 45 degrees about the up axis turns a pure screen-x move of (1, 0, 0)
                // into (0.707, 0, -0.707).
                move = Quaternion.Euler(0, 45.0f, 0) * move;

                // 画面中央が地面と接する座標を算出.
                Vector3 target_position = begin_center_pos_ - move;
                third_person_camera_script_.SetTargetPos(target_position);
            }

            if (input_mode_ == InputMode.Pinch)
            {
                // ピンチ中の処理
                UpdatePinchInfo(event_data);
                third_person_camera_script_.UpdatePinchInOut(last_pinch_position1_, last_pinch_position2_);
            }
        }

        // スクリーンの中心点の画像タップ時の距離.
        private void CalcScreenLength()
        {
            // Runs once: rays from the bottom-left (0, 0) and top-left (0, height) pixels hit the
            // ground plane, and their z gap divided by the height gives world units per pixel. For
            // example, 20 units over 1000 px gives 0.02. Later camera or resolution changes are
            // not picked up, and a missed ray counts as the origin.
            if (calced_ == false)
            {
                float height = Screen.height;

                Vector3 screen_center_1;
                CalcMousePosition(out screen_center_1, new Vector3(0, 0));

                Vector3 screen_center_2;
                CalcMousePosition(out screen_center_2, new Vector3(0, height));

                float length = Mathf.Abs(screen_center_2.z - screen_center_1.z);
                screen_length_rate = length / height;

                calced_ = true;
            }
        }

        /// <summary>
        /// Casts through Camera.main onto the y = 0 plane; ui_camera_ is only looked up here, not
        /// used. When the ray is parallel to the plane or points away from it, the result is the
        /// zero vector and false.
        /// </summary>
        private bool CalcMousePosition(out Vector3 worldPos, Vector3 mousePostion)
        {
            if (ui_camera_ == null)
            {
                ui_camera_ = GameObject.FindObjectOfType<CpUICamera>();
            }
            float distance;
            bool returnvalue = false;
            Ray ray = Camera.main.ScreenPointToRay(mousePostion);

            if (ray_plane_.Raycast(ray, out distance))
            {
                worldPos = ray.origin + ray.direction * distance;
                returnvalue = true;
            }
            else
            {
                worldPos = Vector3.zero;
                returnvalue = false;
            }
            return returnvalue;
        }

        private void OnLongTap()
        {
            input_mode_ = InputMode.LongTap;
            third_person_camera_script_.RequestLongTap(longtap_target_);
        }

        // ピンチのタッチ情報を取得する.
        protected void UpdatePinchInfo(PointerEventData event_data)
        {
            // Pinch positions are kept only for pointer ids 0 and 1; events from any other id
            // leave both positions unchanged.
            switch (event_data.pointerId)
            {
                case 0:
                    last_pinch_position1_ = event_data.position;
                    break;
                case 1:
                    last_pinch_position2_ = event_data.position;
                    break;
            }
        }

        // ドラッグ検出を行うための移動距離を取得する.
        protected float GetDistanceToDetermineDragging()
        {
            return 2;
        }

        private void AddPointer(PointerEventData event_data)
        {
            list_pointer_id_.Add(event_data.pointerId);
        }
        private void DeletePointer(PointerEventData event_data)
        {
            // List.Remove drops only the first matching id and does nothing if the id is absent.
            list_pointer_id_.Remove(event_data.pointerId);
        }
        private int GetPointerCount()
        {
            if (list_pointer_id_ == null)
            {
                return 0;
            }
            return list_pointer_id_.Count;
        }

        public CpThirdpersonCamera ThirdpersonCameraScript
        {
            get
            {
                return third_person_camera_script_;
            }
            set
            {
                third_person_camera_script_ = value;
            }
        }

        public enum InputMode : int
        {
            None = 0,
            Tap,
            Drag,
            Pinch,
            LongTap
        };

        /// <summary>
        /// Drops all tracked pointers and any armed long tap, so the next press starts from a clean
        /// state.
        /// </summary>
        public void Reset()
        {
            input_mode_ = InputMode.None;
            list_pointer_id_.Clear();

            is_long_tap_ = false;
            longtap_target_ = null;

            // The camera may not be assigned yet, so its reset is skipped in that case.
            if (third_person_camera_script_ != null )
            {
                third_person_camera_script_.ResetMode();
            }
        }
         
        /// <summary>
        /// With the Image disabled, Unity's graphic raycaster no longer hits it, so this object
        /// stops receiving pointer events.
        /// </summary>
        public void Enable()
        {
            image_.enabled = true;
        }
        public void Disable()
        {
            image_.enabled = false;
        }

        protected InputMode input_mode_;

        protected CpThirdpersonCamera third_person_camera_script_;
        protected List<int> list_pointer_id_ = new List<int>();

        protected Vector2 start_tap_position_ = Vector2.zero;

        protected Vector2 last_pinch_position1_ = Vector2.zero;  // ピンチ情報1
        protected Vector2 last_pinch_position2_ = Vector2.zero;  // ピンチ情報2

        private bool calced_;

        // ドラッグ実現に必要な変数.
        //-------------------------
        private Vector3 begin_drag_pos_;       // ドラッグ開始時の指の座標.
        private Vector3 begin_center_pos_;     // ドラッグ開始時の視点座標.
        /// <summary>
        /// The horizontal plane through the origin, facing up; it is the ground used for every drag
        /// and screen-scale raycast.
        /// </summary>
        private Plane  ray_plane_ = new Plane(Vector3.up, Vector3.zero);
        private float  screen_length_rate;            // 画面タッチでの距離.

        // 長押しの判定に必要な変数.
        //--------------------------
        private const float kLongTapJudgeTime = 0.5f;
        private bool   is_long_tap_;
        private float  longtap_time_;
        /// <summary>
        /// Opaque value returned by DoLongTap and passed back unchanged to RequestLongTap.
        /// </summary>
        private object longtap_target_;
        /// <summary>
        /// Found lazily with FindObjectOfType the first time it is needed, and reused after that.
        /// </summary>
        private CpUICamera ui_camera_;
        private Image image_;
    }
}
