using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Damped spring that pulls the local position back to zero after a kick; only X and Y move.
    /// </summary>
    public class CpAdventureCameraShakeController : MonoBehaviour
    {
        float vx;
        float vy;
        bool is_play;

        Vector3 amount_ = Vector3.zero; 
        Vector3 current_ = Vector3.zero;

        /// <summary>
        /// Stiffness near 1 with friction 0.6 makes the oscillation die within a few dozen frames.
        /// </summary>
        float stiffness = 0.98f;
        float friction = 0.6f;

        public void SetUp()
        {

        }

        public void Stop()
        {
            is_play = false;
            this.gameObject.transform.localPosition = Vector3.zero; 
            current_ = Vector3.zero;
        }

        /// <summary>
        /// Starts current_ from rest, so the first frame offsets the object by roughly -amount and
        /// springs toward zero.
        /// </summary>
        public void Shake(float x, float y)
        {
            amount_.x = x;
            amount_.y = y;
            vx = 0;
            vy = 0;

            is_play = true;
        }

        void SpringExercise()
        {
            //  目標値と現在の位置との差分を求める
            float dx = amount_.x - current_.x; 
            float dy = amount_.y - current_.y;

            //  剛性処理
            float ax = dx * stiffness; 
            float ay = dy * stiffness;

            vx += ax; 
            vy += ay;

            //  摩擦力処理
            vx *= friction; 
            vy *= friction;

            //  値に反映
            current_.x += vx; 
            current_.y += vy;

            //  座標に反映
            Vector3 result = this.gameObject.transform.localPosition;
            // Offset is measured from the target, so it reaches zero as current_ settles on amount_.
            result.x = current_.x - amount_.x;
            result.y = current_.y - amount_.y;
            this.gameObject.transform.localPosition = result;

            //  振動終了チェック
            if ((Mathf.Abs(vx) < 0.001) && (Mathf.Abs(vy) < 0.001))
            {
                is_play =false;
                this.gameObject.transform.localPosition = Vector3.zero;
                current_ = Vector3.zero;
            }
        }
        void Update()
        {
            if(is_play)
            {
                SpringExercise();
            }
        }

    }
}
