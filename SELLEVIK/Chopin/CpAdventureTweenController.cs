/*
 * Drives position, rotation, scale and numeric value tweens for GameObjects by attaching one
 * CpGalsalorTween component per tween and tracking it in a per-actor TweenInfo. Starting a tween
 * of a kind already tracked for the actor destroys the old component first, so each actor holds at
 * most one tracked move, rotate and scale tween, and one value tween per key. Value tweens are
 * also registered in value_info_dec_. This controller is set as their listener and turns each
 * update into an interpolated number passed to the caller's delegate. Stop methods halt a tween
 * but keep its component, while Clear destroys every tracked component and drops both
 * dictionaries.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public class CpAdventureTweenController : ICpGalsalorTweenListener
    {
        /// <summary>
        /// Receives the number computed in OnTweenUpdate for a ValueTo tween, once per update the
        /// component reports.
        /// </summary>
        public delegate void ValueUpdate(float value);
        /// <summary>
        /// Holds one TweenInfo per actor, created by the first MoveTo, RotateTo, ScaleTo or ValueTo
        /// call for that actor and kept until Clear.
        /// </summary>
        private Dictionary<GameObject, TweenInfo> tween_dict_ = new Dictionary<GameObject, TweenInfo>();
        /// <summary>
        /// Maps each value tween component to the range and delegate that OnTweenUpdate needs; only
        /// ValueTo adds entries here.
        /// </summary>
        private Dictionary<CpGalsalorTween, ValueToInfo> value_info_dec_ = new Dictionary<CpGalsalorTween, ValueToInfo>();

        /// <summary>
        /// Range and delegate for one value tween; Context points back at the component that drives
        /// it, which is also its key in value_info_dec_.
        /// </summary>
        public class ValueToInfo
        {
            public float from_value;
            public float to_value;
            public ValueUpdate update_call;
            public CpGalsalorTween Context;
        }

        // 座標制御用コントローラクラス
        public class TweenInfo
        {
            public CpGalsalorTween move_to = null;
            public CpGalsalorTween rotate_to = null;
            public CpGalsalorTween scale_to = null;

            // 各数値の対応辞書
            public Dictionary<int, CpGalsalorTween> value_to_dict = new Dictionary<int, CpGalsalorTween>();
        }

        /// <summary>
        /// Tweens the actor toward vec, starting after delay seconds and lasting time seconds,
        /// using the given ease.
        /// </summary>
        public void MoveTo(GameObject actor, Vector3 vec, float time, float delay, ICpEase easeType = null, Action callback = null)
        {
            TweenInfo info;
            // Gets or creates the actor's TweenInfo; the same lookup opens every method that
            // starts a tween.
            if (tween_dict_.ContainsKey(actor))
            {
                info = tween_dict_[actor];
            }
            else
            {
                info = new TweenInfo();
                tween_dict_[actor] = info;
            }

            // The previous move component is destroyed rather than stopped, so only the newest one
            // stays on the actor as move_to.
            if (info.move_to != null)
            {
                TweenDestroy(info.move_to);
            }

            // Each call adds a new CpGalsalorTween component to the actor; the old one is removed via
            // TweenDestroy.
            CpGalsalorTween galsalor = actor.AddComponent<CpGalsalorTween>();
            info.move_to = galsalor;
            // With this controller as listener, updates reach OnTweenUpdate, which ignores this
            // tween because it is not in value_info_dec_.
            galsalor.Listener = this;

            var moveTo = new CpGalsalorTweenMoveTo();
            moveTo.End = vec;
            moveTo.IsLocal = true;
            galsalor.Tween = moveTo;

            galsalor.Ease = easeType;
            galsalor.DelayTime = delay;
            galsalor.DurationTime = time;

            // Play comes last, after the target, ease, delay and duration are all set on the
            // component.
            galsalor.Play();
        }

        /// <summary>
        /// Does nothing for an actor never tweened or for a known actor with no move tween yet.
        /// </summary>
        public void MoveStop(GameObject actor)
        {
            TweenInfo info;
            if (tween_dict_.ContainsKey(actor))
            {
                info = tween_dict_[actor];
            }
            else
            {
                return;
            }

            CpGalsalorTween galsalor = info.move_to;
            // Stop leaves the component on the actor and in info.move_to; it is destroyed only
            // when the next MoveTo replaces it or Clear runs.
            if (galsalor != null) galsalor.Stop();
        }

        /// <summary>
        /// Follows the same replace-then-play sequence as MoveTo, with rot as the rotation target;
        /// easeType has no default here and must be passed.
        /// </summary>
        public void RotateTo(GameObject actor, Vector3 rot, float time, float delay, ICpEase easeType, Action callback = null)
        {
            TweenInfo info;
            if (tween_dict_.ContainsKey(actor))
            {
                info = tween_dict_[actor];
            }
            else
            {
                info = new TweenInfo();
                tween_dict_[actor] = info;
            }

            if (info.rotate_to != null)
            {
                TweenDestroy(info.rotate_to);
            }

            CpGalsalorTween galsalor = actor.AddComponent<CpGalsalorTween>();
            info.rotate_to = galsalor;
            galsalor.Listener = this;

            var rotateTo = new CpGalsalorTweenRotateTo();
            rotateTo.End = rot;
            rotateTo.IsLocal = true;
            galsalor.Tween = rotateTo;

            galsalor.Ease = easeType;
            galsalor.DelayTime = delay;
            galsalor.DurationTime = time;

            galsalor.Play();
        }

        /// <summary>
        /// Does nothing for an unknown actor or one with no rotate tween; otherwise stops without
        /// destroying, like MoveStop.
        /// </summary>
        public void RotateStop(GameObject actor)
        {
            TweenInfo info;
            if (tween_dict_.ContainsKey(actor))
            {
                info = tween_dict_[actor];
            }
            else
            {
                return;
            }

            CpGalsalorTween galsalor = info.rotate_to;
            if (galsalor != null) galsalor.Stop();
        }

        /// <summary>
        /// Follows the same replace-then-play sequence for the scale target vec, tracked in
        /// info.scale_to.
        /// </summary>
        public void ScaleTo(GameObject actor, Vector3 vec, float time, float delay, ICpEase easeType, Action callback = null)
        {
            TweenInfo info;
            if (tween_dict_.ContainsKey(actor))
            {
                info = tween_dict_[actor];
            }
            else
            {
                info = new TweenInfo();
                tween_dict_[actor] = info;
            }

            if (info.scale_to != null)
            {
                TweenDestroy(info.scale_to);
            }

            CpGalsalorTween galsalor = actor.AddComponent<CpGalsalorTween>();
            info.scale_to = galsalor;

            var scaleTo = new CpGalsalorTweenScaleTo();
            scaleTo.End = vec;
            galsalor.Tween = scaleTo;

            galsalor.Ease = easeType;
            galsalor.DelayTime = delay;
            galsalor.DurationTime = time;

            galsalor.Play();
        }

        /// <summary>
        /// Does nothing for an unknown actor or one with no scale tween; otherwise stops without
        /// destroying.
        /// </summary>
        public void ScaleStop(GameObject actor)
        {
            TweenInfo info;
            if (tween_dict_.ContainsKey(actor))
            {
                info = tween_dict_[actor];
            }
            else
            {
                return;
            }

            CpGalsalorTween galsalor = info.scale_to;
            if (galsalor != null) galsalor.Stop();
        }

        /// <summary>
        /// key distinguishes value tweens on the same actor, so several can run at once under
        /// different keys while a repeated key replaces the earlier one.
        /// </summary>
        public void ValueTo(GameObject actor, int key, float from_value, float to_value, ValueUpdate update_call, float time, float delay, ICpEase easeType)
        {
            TweenInfo info;

            if (tween_dict_.ContainsKey(actor))
            {
                info = tween_dict_[actor];
            }
            else
            {
                info = new TweenInfo();
                tween_dict_[actor] = info;
            }

            // 同一のコントローラにて同じキーの検知があった場合は、以前のアニメーションに停止命令を出す
            if (info.value_to_dict.ContainsKey(key))
            {
                TweenDestroy(info.value_to_dict[key]);
            }

            var valueInfo = new ValueToInfo();

            CpGalsalorTween galsalor = actor.AddComponent<CpGalsalorTween>();
            info.value_to_dict[key] = galsalor;
            // Add cannot hit a duplicate key here, because galsalor is a component created on the
            // line above.
            value_info_dec_.Add(galsalor, valueInfo);

            valueInfo.update_call = update_call;
            valueInfo.from_value = from_value;
            valueInfo.to_value = to_value;
            galsalor.Listener = this;
            valueInfo.Context = galsalor;

            galsalor.DelayTime = delay;

            var valueTo = new CpGalsalorTweenValueTo();
            valueTo.From = from_value;
            valueTo.To = to_value;
            galsalor.Tween = valueTo;

            galsalor.DurationTime = time;

            if (easeType == null)
            {
                easeType = new CpEaseCubicOut();
            }
            galsalor.Ease = new CpEaseCubicOut();

            galsalor.Play();
        }

        /// <summary>
        /// Does nothing for an unknown actor or key; the stopped component stays in value_to_dict
        /// and keeps its value_info_dec_ entry.
        /// </summary>
        public void ValueStop(GameObject actor, int key)
        {
            if (tween_dict_.ContainsKey(actor))
            {
                var info = tween_dict_[actor];
                if (info.value_to_dict.ContainsKey(key))
                {
                    CpGalsalorTween galsalor = info.value_to_dict[key];
                    galsalor.Stop();
                }
            }
        }

        // eventvlistener関連
        public void OnTweenComplete(CpGalsalorTween context)
        {
        }

        public void OnTweenPause(CpGalsalorTween context)
        {
        }

        public void OnTweenStart(CpGalsalorTween context)
        {
        }

        /// <summary>
        /// Every tween with this controller as listener reports here, and only those registered by
        /// ValueTo produce a delegate call.
        /// </summary>
        public void OnTweenUpdate(float value, CpGalsalorTween context)
        {
            if (value_info_dec_.ContainsKey(context))
            {
                var valueInfo = value_info_dec_[context];
                // Maps value linearly onto the range: with from_value 10, to_value 30 and value
                // 0.25, nextValue is 10 + 0.25 * 20 = 15, and value 0 or 1 gives the endpoints.
                float nextValue = valueInfo.from_value + value * (valueInfo.to_value - valueInfo.from_value);

                if (valueInfo.update_call != null)
                {
                    valueInfo.update_call(nextValue);
                }
            }
        }

        /// <summary>
        /// Detaches and destroys one component; null is accepted, so callers can pass an unset
        /// move_to, rotate_to or scale_to.
        /// </summary>
        private void TweenDestroy(CpGalsalorTween tween)
        {
            if (tween == null)
            {
                return;
            }
            // Destroy on a component takes effect at the end of the frame, so clearing Listener
            // and Tween first cuts its link to this controller immediately.
            tween.Listener = null;
            tween.Tween = null;
            MonoBehaviour.Destroy(tween);
        }

        /// <summary>
        /// Destroys every tracked component on every actor, including stopped ones still held in
        /// TweenInfo.
        /// </summary>
        public void Clear()
        {
            foreach (var item in tween_dict_)
            {
                var info = item.Value;


                TweenDestroy(info.move_to);
                TweenDestroy(info.rotate_to);
                TweenDestroy(info.scale_to);

                foreach (var value_entry in info.value_to_dict)
                {
                    TweenDestroy(value_entry.Value);
                }
                info.value_to_dict.Clear();
                info.value_to_dict = null;
            }

            tween_dict_.Clear();
            // Both dictionaries are set to null rather than left empty, so the controller is not
            // meant to start new tweens after Clear.
            tween_dict_ = null;

            value_info_dec_.Clear();
            value_info_dec_ = null;

        }
    }

}
