/*
 * Chases a target Transform along Pathfinder paths, requesting a new path on every Exec call and
 * walking toward the current waypoint at a speed set by the move type. Init reads a positional
 * data array and restarts the chase only when the target has moved since the previous Init. Exec
 * returns true while chasing, and false on an empty path, on landing exactly on the last waypoint,
 * or on leaving the optional range around the spawn point.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class AI_Chase : Strategy
    {
        #region 定数の定義

        const float kRotateSensitivity = 0.3f;  //回転の繊細さ

        #endregion 定数の定義

        private Transform transform_ = null;

        private int target_index_ = 0;
        private Transform target_transform_ = null;
        private bool is_searchpath_ = false;
        private List<Vector3> path_;

        private int move_type_;
        private bool is_player_;

        /// <summary>
        /// Zero or less makes each path callback skip ahead to near the end of the path and place
        /// the character there.
        /// </summary>
        private int target_num_;

        private CpCharacterController target_controller_ = null;

        private bool do_limit_;
        private int limit_;
        
        private float move_speed_ = 6.0f;
        private float base_move_speed_ = 6.0f;

        private Vector3 spawn_position_ = Vector3.zero;
        private Vector3 old_target_position_ = Vector3.zero;

        public AI_Chase() { }

        /// <summary>
        /// Expects data[0] Transform, [1] Animator, [2] target Transform, [3] move type as int, [4]
        /// is-player flag, [5] boxed int speed (read only for non-players), [6] target_num_, [7]
        /// leash flag, [8] spawn Vector3 and [9] boxed int limit, so the array needs at least ten
        /// entries.
        /// </summary>
        public override void Init(object[] data)
        {
            transform_ = data[0] as Transform;
            animator_ = data[1] as Animator;
            target_transform_ = data[2] as Transform;
            move_type_ = (int)data[3];
            is_player_ = (bool)data[4];
            if (!is_player_)
            {
                base_move_speed_ = (int)data[5];
            }
            move_speed_ = base_move_speed_;
            target_num_ = (int)data[6];
            do_limit_ = (bool)data[7];
            spawn_position_ = (Vector3)data[8];
            limit_ = (int)data[9];

            if (move_type_ == (int)CpFieldSymbolAI.MoveType.MoveNone || move_type_ == (int)CpFieldSymbolAI.MoveType.Talk)
            {
                move_speed_ = 0.0f;
            }
            else if (move_type_ == (int)CpFieldSymbolAI.MoveType.MoveHighSpeed)
            {
                // Each Init starts again from the base speed, so the speed is multiplied
                // only once.
                move_speed_ *= 2.5f;
            }

            // A repeated Init with an unchanged target position keeps the current path and
            // waypoint index instead of starting over. The first Init always continues, because
            // target_controller_ is still null.
            if (target_controller_ != null && target_transform_.position == old_target_position_) return;
            old_target_position_ = target_transform_.position;

            target_controller_ = target_transform_.gameObject.GetComponent<CpCharacterController>();

            target_index_ = 0;
            is_searchpath_ = false;
            if (path_ != null) path_.Clear();

            ExecAnimation("Move", AnimationTransitionType.TransitionBool, true);
            ExecSearchPath();
        }

        public override bool Exec()
        {
            // A path is requested on every call, so whenever the callback runs the waypoint index
            // starts again from 0, or from near the end when target_num_ <= 0.
            ExecSearchPath();

            if (!is_searchpath_) return true;
            if (path_.Count == 0) return false;

            Vector3 nextPosition = path_[target_index_];
            // 進行方向に回転する
            if (move_type_ != (int)CpFieldSymbolAI.MoveType.MoveNone && move_type_ != (int)CpFieldSymbolAI.MoveType.Talk)
            {
                if (transform_ != null)
                {
                    // Turns 7% of the way toward the waypoint per call, so turning speed follows
                    // the frame rate.
                    transform_.rotation = Quaternion.Slerp(transform_.rotation, Quaternion.LookRotation(nextPosition - transform_.position),0.07f);
                }
            }

            return Move();
        }


        private void ExecSearchPath()
        {
            if (transform_ == null) return;
            if (target_controller_ == null) return;

            // Until the target's IsCreated is set, the path goes to its InitPosition instead of
            // its current position.
            if (target_controller_.IsCreated)
            {
                Pathfinder.Instance.FindPath(transform_.position, target_transform_.position, CallbackStartPath);
            }
            else
            {
                Pathfinder.Instance.FindPath(transform_.position, target_controller_.InitPosition, CallbackStartPath);
            }
        }

        private void CallbackStartPath(List<Vector3> p)
        {
            // For the player, the final waypoint is replaced by the target's x and z at height 0.
            if (is_player_ && p.Count > 0)
            {
                p[p.Count - 1] = new Vector3(target_transform_.position.x, 0, target_transform_.position.z);
            }
            path_ = p;
            target_index_ = 0;

            // 追跡が優先の場合
            if (target_num_ <= 0)
            {
                if (path_ != null)
                {
                    // Picks the third-from-last waypoint, or the last when there are three or
                    // fewer, and moves there at once. For example, 10 waypoints give index 7 and 3
                    // give index 2. An empty path gives -1, for which NextPosition returns the
                    // current position, so nothing moves.
                    target_index_ = path_.Count > 3 ? path_.Count - 3 : path_.Count - 1;
                    transform_.position = NextPosition();
                }
            }

            SetRotation(transform_.position, NextPosition());
            is_searchpath_ = true;
        }

        private bool Move()
        {
            if (path_ == null) return false;
            if (transform_ == null) return false;

            Vector3 nextPosition = NextPosition();

            transform_.position = Vector3.MoveTowards(transform_.position, nextPosition, move_speed_ * Time.deltaTime);

            float distance = 0;
            // With do_limit_ set, going farther than limit_ units from spawn_position_ ends the
            // chase. The check follows this frame's step, so that step is kept.
            if (do_limit_)
            {
                distance = Vector3.Distance(transform_.position, spawn_position_);
                if (distance > limit_)
                {
                    return false;
                }
            }

            distance = Vector3.Distance(transform_.position, nextPosition);

            // Within 0.2 units, the next waypoint becomes the target. On the last waypoint the
            // chase ends only once MoveTowards lands on it exactly, which happens when the
            // remaining distance fits in one step.
            if (Mathf.Abs(distance) < 0.2f)
            {
                if (path_.Count - 1 > target_index_)
                {
                    target_index_++;
                    SetRotation(transform_.position, NextPosition());
                }
                else if (Mathf.Abs(distance) == 0) return false;
            }

            return true;
        }

        private Vector3 NextPosition()
        {
            if(path_ == null) return transform_.position;
            return path_.Count > target_index_ && target_index_ >= 0 ? path_[target_index_] : transform_.position;
        }

        

        private void SetRotation(Vector3 now, Vector3 next)
        {
        }
    }

}
