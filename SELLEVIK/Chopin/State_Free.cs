/*
 * Moves a third-person camera toward an orbit point around its target on each Exec call, changing
 * only x and z. Exec first checks that the camera, its target and its rigidbody exist, then runs
 * MoveCameraPos. The camera's CameraCollisionDetection runs only when that step did not hit a
 * "Cam_collision" object, because in that case the camera was already placed along the wall. Init
 * must run first with the camera and limits packed into its data array. Exec always returns false.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    // フリー追従
    public class State_Free : Strategy
    {
        protected float             limit_x_min_;
        protected float             limit_x_max_;
        protected float             limit_z_min_;
        protected float             limit_z_max_;

        protected float             time_           = -1.0f;
        protected float             wait_           = -1.0f;
        protected float             coefficient_    = 10.0f;
        /// <summary>
        /// Speed in units per second, used only by MoveCameraPosConventional, which recomputes it
        /// on every call from the distance left.
        /// </summary>
        protected float             smoothing_      = 10.0f;

        private const float defult_smoothing_ = 30.0f;
        private const float end_smoothing_ = 10.0f;

        /// <summary>
        /// The camera this state drives. Init sets it, and every move reads the orbit settings from
        /// it and writes the position back to it.
        /// </summary>
        CpThirdpersonCamera thirdperspn_;
        // 初期化
        public override void Init(params object[] data)
        {
            // The data order is fixed: camera, then x min, x max, z min and z max, then
            // coefficient. Each cast unboxes, so those five must be boxed floats; a boxed int or
            // double throws InvalidCastException. A wrong type at index 0 gives null, and the
            // velocity line below then throws.
            thirdperspn_    = data[0] as CpThirdpersonCamera;
            limit_x_min_    = (float)data[1];
            limit_x_max_    = (float)data[2];
            limit_z_min_    = (float)data[3];
            limit_z_max_    = (float)data[4];
            coefficient_    = (float)data[5];
            // Clears any velocity the rigidbody carried in, so only the position writes in this
            // state move the camera.
            thirdperspn_.rb_.velocity = Vector3.zero;
        }

        // 更新
        public override bool Exec()
        {
            if (thirdperspn_ == null)
            {
                return(false);
            }
            Transform target = thirdperspn_.TargetObject;
            if (target == null)
            {
                return(false);
            }
            Rigidbody rigid = thirdperspn_.rb_;
            if (rigid == null)
            {
                return (false);
            }
            // True means the ray hit a "Cam_collision" object and SetCameraPos was already called
            // with a point off the wall, so the general collision check is skipped.
            if (!MoveCameraPos())
            {
                thirdperspn_.CameraCollisionDetection();
            }
            return (false);
        }
        // カメラ動かす
        private void MoveCameraPosConventional()
        {

            // 目標地点
            bool collision      = false;
            // Orbit point: the offset (0, PosY, -Distance) is turned by RotY about x and RotX
            // about y, then added to the target position.
            Vector3 target_pos = Quaternion.Euler(thirdperspn_.RotY, thirdperspn_.RotX, 0.0f) * new Vector3(0.0f, thirdperspn_.PosY, -thirdperspn_.Distance) + thirdperspn_.target_position_;
            Vector3 direction = new Vector3(target_pos.x, target_pos.y, target_pos.z) - thirdperspn_.transform.position;
            direction.Normalize();
            // Horizontal gap only; height is ignored, so the speed chosen below depends on the x/z
            // distance alone.
            float length = Vector3.Distance(new Vector3(target_pos.x, thirdperspn_.transform.position.y, target_pos.z), thirdperspn_.transform.position);
            length = Mathf.Abs(length);
            // Within 0.5 units the camera does not move at all, but the collision check at the end
            // still runs.
            if (length < 0.5f)
            {
                smoothing_  = defult_smoothing_;
            }
            else
            {
                if (!thirdperspn_.IsDragging && length < 5.0f)
                {
                    // Slows down near the goal: at 2.5 units rate is 0.5 and SmoothStep(30, 1,
                    // 0.5) gives 15.5; at 4 units rate is 0.2, which gives about 27.
                    float rate = (1.0f - length / 5.0f);
                    smoothing_ = Mathf.SmoothStep(defult_smoothing_, 1.0f, rate);
                }
                else if (length < 1.0f)
                {
                    // Only reached while dragging, since without dragging every length under 5
                    // takes the branch above.
                    smoothing_  = end_smoothing_;
                    smoothing_ = Mathf.SmoothStep(end_smoothing_, 1.0f, 1.0f - length);
                }
                else
                {
                    smoothing_  = defult_smoothing_;
                }

                // 周囲判定
                Vector3 move_value = direction * smoothing_ * Time.deltaTime;


                RaycastHit hit;
                // Every layer except "Ignore Raycast" is tested.
                int mask = ~(1 << LayerMask.NameToLayer("Ignore Raycast"));
                Ray ray = new Ray( thirdperspn_.transform.position, direction.normalized );
                // The ray reaches only as far as this frame's step, so walls further out do not
                // affect the move.
                if (Physics.Raycast(ray, out hit, move_value.magnitude, mask))
                {
                    if (hit.transform.gameObject.name == "Cam_collision")
                    {
                        collision = true;
                        // 壁を沿って動かす
                        Vector3 project = Vector3.Normalize(move_value - 2.0f * Vector3.Dot(move_value, hit.normal) * hit.normal);
                        
                        // 壁に近すぎる場合離しながら動かす
                        Vector3 result = thirdperspn_.transform.position + move_value - hit.point;
                        // Distance from the hit point to where the step would have ended, kept at
                        // 1 or more so the camera stays at least that far from the wall.
                        float re_length = result.magnitude;
                        if (re_length < 1.0f)
                        {
                            re_length = 1.0f;
                        }

                        // Places the camera along the reflected direction from the hit point at
                        // its current height.
                        result = project * re_length + hit.point;
                        result.y = thirdperspn_.transform.position.y;

                        thirdperspn_.transform.position = result;

                        thirdperspn_.SetCameraPos(project * 4.0f + hit.point);

                    }
                    else
                    {
                        thirdperspn_.transform.position += move_value;
                    }
                }
                else
                {
                    thirdperspn_.transform.position += move_value;
                }
            }
            // Set only by the Cam_collision branch, so every other path ends with the general
            // collision check, including the no-move case under 0.5 units.
            if (!collision)
            {
                thirdperspn_.CameraCollisionDetection();
            }
        }

        // カメラ動かす
        private bool MoveCameraPos()
        {

            // 目標地点
            bool collision      = false;
            // Same orbit point as in MoveCameraPosConventional, then flattened to the camera's
            // current height so that only x and z change.
            Vector3 target_pos = Quaternion.Euler(thirdperspn_.RotY, thirdperspn_.RotX, 0.0f) * new Vector3(0.0f, thirdperspn_.PosY, -thirdperspn_.Distance) + thirdperspn_.target_position_;
            
            target_pos.y    = thirdperspn_.transform.position.y;
            float length = Vector3.Distance(new Vector3(target_pos.x, thirdperspn_.transform.position.y, target_pos.z), thirdperspn_.transform.position);
            length = Mathf.Abs(length);
            
            // Within 0.1 units it returns false without moving, which makes Exec run the collision
            // check.
            if (length <= 0.1f)
            {
                return collision;
            }

            // SmoothStep with t at 0.2 eases t to 0.104, so each call covers about 10.4% of the
            // remaining gap: moving from x 0 toward 10, the camera goes to 1.04.
            float x = Mathf.SmoothStep(thirdperspn_.transform.position.x, target_pos.x, 0.2f);
            float z = Mathf.SmoothStep(thirdperspn_.transform.position.z, target_pos.z, 0.2f);

            Vector3 next_pos = new Vector3(x, target_pos.y, z);

            Vector3 move_value = next_pos - thirdperspn_.transform.position;

            // 周囲判定
            RaycastHit hit;
            int mask = ~(1 << LayerMask.NameToLayer("Ignore Raycast"));
            Ray ray = new Ray( thirdperspn_.transform.position, move_value.normalized );
            // The ray covers only this call's step, starting at the current position and pointing
            // along the move.
            if (Physics.Raycast(ray, out hit, move_value.magnitude, mask))
            {
                if (hit.transform.gameObject.name == "Cam_collision")
                {
                    // Reflects the step about the wall normal as v − 2(v·n)n, scales it to 4 and
                    // flattens it. The camera is then set one unit out along the normal plus that
                    // sideways offset.
                    Vector3 project = Vector3.Normalize(move_value - 2.0f * Vector3.Dot(move_value, hit.normal) * hit.normal);
                    project*= 4.0f;
                    project.y = 0.0f;
                    
                    thirdperspn_.SetCameraPos(hit.point + hit.normal + project);

                    collision = true;

                }
                else
                {
                    // A hit on any other object does not block the move.
                    setPos(target_pos, next_pos, length);

                }
            }
            else
            {
                setPos(target_pos, next_pos, length);
            }
            return collision;
        }

        /// <summary>
        /// Writes the stepped position, or snaps straight to the goal when the step would be longer
        /// than the distance left (dis), so the move never passes the goal.
        /// </summary>
        private void setPos(Vector3 target_pos, Vector3 next_pos, float dis)
        {
            float t_length = Vector3.Distance(next_pos, thirdperspn_.transform.position);

            if (dis < t_length)
            {
                thirdperspn_.transform.position = target_pos;
            }
            else
            {
                thirdperspn_.transform.position = next_pos;
            }
        }
    }
}
