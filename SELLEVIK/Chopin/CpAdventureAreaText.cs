/*
 * Fades a place-name label, a second label and a decorative image together by writing one shared
 * alpha to all three. Show and Hide set a starting alpha and call ChangeAlpha, which either
 * applies the target at once or drives a tween that is added to the object on first use. The tween
 * reports eased progress from 0 to 1 through the listener methods, and each update moves the
 * current alpha part of the way toward to_alpha_. On completion the exact target is applied, the
 * object is deactivated when the target is zero or below, and the stored callback runs once.
 */
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin { 
    public class CpAdventureAreaText : MonoBehaviour, ICpGalsalorTweenListener
    {
        [Tooltip("地名"),SerializeField]
        private Text text_;

        [Tooltip("下に表示される文字（使ってない）"), SerializeField]
        private Text sub_text_;

        [Tooltip("装飾"), SerializeField]
        private Image line;

        private CpGalsalorTween tween_;
        private System.Action tweenCompleteCallback_;

        private float to_alpha_;

        public void SetUp()
        {
            sub_text_.text = string.Empty;
            gameObject.SetActive(false);
        }

        public void SetText(string str)
        {
            text_.text = str;
        }

        public void SetSubText(string str)
        {
            sub_text_.text = str;
        }

        public void Stop()
        {
            // The callback is dropped first, so any completion reported after Stop finds nothing
            // to run.
            tweenCompleteCallback_ = null;
            if (null != tween_)
            {
                tween_.Stop();
            }
        }

        public void Show( float sec )
        {
            SetAlpha( 0 );
            gameObject.SetActive(true);
            ChangeAlpha( 1, sec, null, new CpEaseLinear() );
        }

        public void Hide( float sec )
        {
            SetAlpha( 1 );
            gameObject.SetActive(true);
            ChangeAlpha( 0, sec, null, new CpEaseLinear() );
        }

        public void ChangeAlpha( float alpha, float sec, System.Action callback = null, ICpEase ease = null )
        {
            to_alpha_ = alpha;

            if ( null == gameObject )
            {
                return;
            }

            // A zero or negative duration applies the alpha and runs the callback at once, without
            // creating a tween.
            if (sec <= 0)
            {
                SetAlpha( alpha );

                if( null != callback )
                {
                    callback();
                }

                return;
            }
            
            if ( null == tween_ )
            {
                tween_ = gameObject.AddComponent<CpGalsalorTween>();
                tween_.Listener = this;
            }

            tweenCompleteCallback_ = callback;

            CpGalsalorTweenValueTo tw = new CpGalsalorTweenValueTo();
            // The tween only produces 0 to 1 progress; the real alpha is worked out in
            // OnTweenUpdate from to_alpha_.
            tw.From = 0;
            tw.To = 1 ;
            tween_.Tween = tw;
            tween_.DurationTime = sec;
            if (null == ease)
            {
                tween_.Ease = new CpEaseCubicOut();
            }
            else {
                tween_.Ease = ease;
            }
            tween_.Play();
        }

        public void OnTweenComplete(CpGalsalorTween context)
        {
            SetAlpha( to_alpha_ );

            if( to_alpha_ <= 0 )
            {
                gameObject.SetActive(false);
            }

            if (null != tweenCompleteCallback_)
            {
                // Copied and cleared before the call, so a callback that starts a new fade keeps
                // its own new callback.
                System.Action callback = tweenCompleteCallback_;
                tweenCompleteCallback_ = null;
                callback();
            }
        }

        public void OnTweenPause(CpGalsalorTween context){}

        public void OnTweenStart(CpGalsalorTween context)
        {
            gameObject.SetActive(true);
        }

        public void OnTweenUpdate(float value, CpGalsalorTween context)
        {
            // The blend starts from the current alpha, not a fixed start, so each frame closes the
            // value fraction of what remains. From 0 toward 1, progress 0.5 gives 0.5, and then
            // progress 0.6 gives (1-0.5)*0.6+0.5 = 0.8. Progress 1 lands exactly on the target.
            SetAlpha(( to_alpha_ - text_.color.a )*value + text_.color.a);
        }

        private void SetAlpha(float value)
        {
            // The colour of text_ is copied whole, so sub_text_ and line take on its RGB as well
            // as the alpha.
            Color c = text_.color;
            c.a = value;
            text_.color = c;
            sub_text_.color = c;
            line.color = c;
        }

        void OnDestroy()
        {
        }
    }
}
