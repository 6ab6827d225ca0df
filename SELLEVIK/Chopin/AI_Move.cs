/*
 * Walks a character to a fixed position along a path from Pathfinder, turning toward the current
 * waypoint as it goes. Init reads a positional data array, picks the speed from the data or from
 * the player default, resets animator flags and requests the path once. The callback stores the
 * path and sets is_searchpath_. Exec returns true while the path is pending or being walked, and
 * false when the move type does not move, the path is empty or the last waypoint is reached
 * exactly.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 移動処理
    /// </summary>
    public class AI_Move : Strategy
    {
        #region 定数の定義

        private const float kRotateSensitivity = 0.3f;  //回転の繊細さ

        #endregion 定数の定義

        private Transform transform_ = null;

        private List<Vector3> path_ = new List<Vector3>();

        private int target_index_ = 0;
        private bool is_searchpath_ = false;

        private int move_type_ = 0;
        private bool is_player_ = false;


        private float move_speed_ = 6.0f;
        private Vector3 target_position_ = Vector3.zero;

        bool is_move_ = true;

        /// <summary>
        /// Captured from the initial move_speed_ of 6 in the constructor, so players use 6 whatever
        /// earlier Init calls set.
        /// </summary>
        private readonly float player_move_speed_;

        public AI_Move() { player_move_speed_ = move_speed_; }


        /// <summary>
        /// Expects data[0] Transform, [1] Animator, [2] target Vector3, [3] move type as int, [4]
        /// is-player flag, [5] boxed int speed read only for non-players, and [6] an animator bool
        /// name or null.
        /// </summary>
        public override void Init(object[] data)
        {
            transform_ = data[0] as Transform;
            animator_ = data[1] as Animator;
            target_position_ = (Vector3)data[2];
            move_type_ = (int)data[3];
            is_player_ = (bool)data[4];

            if (!is_player_)
            {
                move_speed_ = (int)data[5];
            }
            else
            {
                move_speed_ = player_move_speed_;
            }
            string trigger_name = data[6] as string;

            is_move_ = true;
            // MoveNone and Talk do not move: Exec returns false immediately. MoveHighSpeed moves at
            // 2.5 times the speed, for example 6 becomes 15.
            if (move_type_ == (int)CpFieldSymbolAI.MoveType.MoveNone || move_type_ == (int)CpFieldSymbolAI.MoveType.Talk)
            {
                move_speed_ = 0.0f;
                is_move_ = false;
            }
            else if (move_type_ == (int)CpFieldSymbolAI.MoveType.MoveHighSpeed)
            {
                move_speed_ *= 2.5f;
            }

            target_index_ = 0;

            // These go to the Animator directly rather than through ExecAnimation. Objects tagged
            // EnemySymbol skip the Stop trigger.
            if (!string.IsNullOrEmpty(trigger_name)) animator_.SetBool(trigger_name, false);
            if (!transform_.CompareTag("EnemySymbol")) animator_.SetTrigger("Stop");

            if (is_move_)
            {
                ExecAnimation("Move", AnimationTransitionType.TransitionBool, true);
                ExecSearchPath();
            }
        }

        public override bool Exec()
        {
            if (!is_move_) return false;

            if (!is_searchpath_) return true;
            if (path_.Count == 0) return false;

            Vector3 nextPosition = path_[target_index_];

            if (transform_ != null)
            {
                // 進行方向に回転する
                if (move_type_ != (int)CpFieldSymbolAI.MoveType.MoveNone && move_type_ != (int)CpFieldSymbolAI.MoveType.Talk)
                {
                    var direction = nextPosition - transform_.position;
                    // Skips the turn when standing on the waypoint, where LookRotation would get a
                    // zero vector.
                    if (direction != Vector3.zero)
                    {
                        if (transform_ != null)
                        {
                            transform_.rotation = Quaternion.Slerp(transform_.rotation, Quaternion.LookRotation(nextPosition - transform_.position), kRotateSensitivity);
                        }
                    }
                }
            }
            return Move();
        }


        private void ExecSearchPath()
        {
            Pathfinder.Instance.FindPath(transform_.position, target_position_, CallbackStartPath);
        }

        private void CallbackStartPath(List<Vector3> p)
        {
            if (is_player_ && p.Count > 0)
            {
                // For the player, the final waypoint becomes the target's x and z at height 0.
                p[p.Count - 1] = new Vector3(target_position_.x, 0, target_position_.z);
            }

            path_ = p;
            target_index_ = 0;

            SetRotation(transform_.position, (path_.Count > target_index_ ? path_[target_index_] : transform_.position));
            is_searchpath_ = true;
        }

        private bool Move()
        {
            if (path_ == null) return false;
            if (transform_ == null) return false;

            Vector3 nextPosition = (path_.Count > target_index_ ? path_[target_index_] : transform_.position);

            transform_.position = Vector3.MoveTowards(transform_.position, nextPosition, move_speed_ * Time.deltaTime);

            float distance = Vector3.Distance(transform_.position, nextPosition);

            // Within 0.2 units of a waypoint, the next one becomes the target. The last one ends
            // the move only once MoveTowards lands on it exactly. For example, at speed 6 and
            // 0.016-second frames a step is 0.096 units, so it lands once less than that remains.
            if (Mathf.Abs(distance) < 0.2f)
            {
                if (path_.Count - 1 > target_index_)
                {
                    target_index_++;
                    SetRotation(transform_.position, (path_.Count > target_index_ ? path_[target_index_] : transform_.position));
                }
                else if (Mathf.Abs(distance) == 0) return false;
            }

            return true;
        }

        private void SetRotation(Vector3 now, Vector3 next)
        {
        }

        public List<Vector3> Path { get { return path_; } }
    }
}
