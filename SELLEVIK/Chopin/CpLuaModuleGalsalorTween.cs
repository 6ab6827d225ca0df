/*
 * Lets scripts start tweens on a GameObject. Each movement method reads x, y and z from a script
 * table, builds the matching tween object, and hands it to the actor's CpGalsalorTween component
 * together with an easing, a delay and a duration before calling Play. Ease turns the
 * script-facing EaseType into a new easing object for that component. Stop halts the component and
 * every coroutine running on it. A tween set by one call replaces whatever Tween the component
 * held before.
 */
using System;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin {
    /// <summary>
    /// Static methods exposed to scripts; each drives the CpGalsalorTween component already on the
    /// actor and does nothing if the actor has none.
    /// </summary>
    [CpLuaClass]
    public class CpLuaModuleGalsalorTween {
        /// <summary>
        /// イーズ種別
        /// </summary>
        public enum EaseType {
            /// <summary>
            /// Underlying values follow declaration order from 0 (BackIn is 0, Linear is 24,
            /// SineOutIn is 40), so inserting or reordering members changes the number behind every
            /// later name; Ease has exactly one case for each member.
            /// </summary>
            BackIn,
            BackInOut,
            BackOut,
            BackOutIn,
            BounceIn,
            BounceInOut,
            BounceOut,
            BounceOutIn,
            CircIn,
            CircInOut,
            CircOut,
            CircOutIn,
            CubicIn,
            CubicInOut,
            CubicOut,
            CubicOutIn,
            ElasticIn,
            ElasticInOut,
            ElasticOut,
            ElasticOutIn,
            ExpoIn,
            ExpoInOut,
            ExpoOut,
            ExpoOutIn,
            Linear,
            QuadIn,
            QuadInOut,
            QuadOut,
            QuadOutIn,
            QuartIn,
            QuartInOut,
            QuartOut,
            QuartOutIn,
            QuintIn,
            QuintInOut,
            QuintOut,
            QuintOutIn,
            SineIn,
            SineInOut,
            SineOut,
            SineOutIn
        }

        /// <summary>
        /// 注視点を変える
        /// </summary>
        /// <param name="actor">対象オブジェクト</param>
        /// <param name="table">注視点XYZ</param>
        /// <param name="time">時間</param>
        /// <param name="delay">遅延</param>
        /// <param name="easeType">イーズの種類</param>
        public static void LookTo(GameObject actor, CpLuaTable table, float time, float delay, EaseType easeType) {
            // actor must not be null, since GetComponent is called on it; a missing component ends
            // the call before any table value is read, so a malformed table goes unnoticed in that
            // case.
            CpGalsalorTween tween = actor.GetComponent<CpGalsalorTween>();
            if (tween == null) {
                return;
            }
            CpGalsalorTweenLookTo t = new CpGalsalorTweenLookTo();
            // The table must hold "x", "y" and "z". Convert.ToSingle narrows whatever numeric type
            // the script value carries, so a double 1.5 becomes 1.5f, and it throws on a value it
            // cannot convert.
            t.LookPosition = new Vector3(Convert.ToSingle(table["x"]), Convert.ToSingle(table["y"]), Convert.ToSingle(table["z"]));
            // Assigning Tween replaces the component's previous tween object, so a second call on
            // the same actor swaps in the new tween before Play.
            tween.Tween = t;
            // Ease builds a new easing object on each call, so no two tweens share one.
            tween.Ease = Ease(easeType);
            tween.DelayTime = delay;
            // Delay and duration are passed through unchanged in whatever unit the script used;
            // nothing here rejects a zero or negative value.
            tween.DurationTime = time;
            // Play comes last, after the tween, easing, delay and duration are all on the
            // component.
            tween.Play();
        }

        /// <summary>
        /// 移動する
        /// </summary>
        /// <param name="actor">対象オブジェクト</param>
        /// <param name="pos">座標リスト</param>
        /// <param name="time">時間</param>
        public static void MoveTo(GameObject actor, CpLuaTable pos, float time, float delay, EaseType easeType, bool islocal) {
            // Same flow as LookTo, but the target goes to End and islocal is passed through as
            // IsLocal.
            CpGalsalorTween tween = actor.GetComponent<CpGalsalorTween>();
            if (tween == null) {
                return;
            }
            CpGalsalorTweenMoveTo t = new CpGalsalorTweenMoveTo();
            t.End = new Vector3(Convert.ToSingle(pos["x"]), Convert.ToSingle(pos["y"]), Convert.ToSingle(pos["z"]));
            t.IsLocal = islocal;
            tween.Tween = t;
            tween.Ease = Ease(easeType);
            tween.DelayTime = delay;
            tween.DurationTime = time;
            tween.Play();
        }

        /// <summary>
        /// 回転する
        /// </summary>
        /// <param name="actor">対象オブジェクト</param>
        /// <param name="rot">回転</param>
        /// <param name="time">時間</param>
        public static void RotateTo(GameObject actor, CpLuaTable rot, float time, float delay, EaseType easeType) {
            // Same flow as MoveTo without the islocal flag; the table's x, y and z become the
            // rotation End.
            CpGalsalorTween tween = actor.GetComponent<CpGalsalorTween>();
            if (tween == null) {
                return;
            }
            // How the three angles are applied is left to CpGalsalorTweenRotateTo; this method
            // only fills End.
            CpGalsalorTweenRotateTo t = new CpGalsalorTweenRotateTo();
            t.End = new Vector3(Convert.ToSingle(rot["x"]), Convert.ToSingle(rot["y"]), Convert.ToSingle(rot["z"]));
            tween.Tween = t;
            tween.Ease = Ease(easeType);
            tween.DelayTime = delay;
            tween.DurationTime = time;
            tween.Play();
        }

        /// <summary>
        /// 拡縮する
        /// </summary>
        /// <param name="actor">対象オブジェクト</param>
        /// <param name="table">拡縮</param>
        /// <param name="time">時間</param>
        public static void ScaleTo(GameObject actor, CpLuaTable table, float time, float delay, EaseType easeType) {
            // Same flow again, with the table giving the end scale. x, y and z are read
            // separately, so a uniform scale of 2 needs all three keys set to 2.
            CpGalsalorTween tween = actor.GetComponent<CpGalsalorTween>();
            if (tween == null) {
                return;
            }
            CpGalsalorTweenScaleTo t = new CpGalsalorTweenScaleTo();
            t.End = new Vector3(Convert.ToSingle(table["x"]), Convert.ToSingle(table["y"]), Convert.ToSingle(table["z"]));
            tween.Tween = t;
            tween.Ease = Ease(easeType);
            tween.DelayTime = delay;
            tween.DurationTime = time;
            tween.Play();
        }

        /// <summary>
        /// 位置をシェイクする
        /// </summary>
        /// <param name="actor">対象オブジェクト</param>
        /// <param name="table">XYZ</param>
        /// <param name="time">時間</param>
        /// <param name="delay">遅延</param>
        /// <param name="easeType">イーズの種類</param>
        public static void ShakePosition(GameObject actor, CpLuaTable table, float time, float delay, EaseType easeType) {
            // The vector is built only to be split again: its components go to the shake's
            // separate X, Y and Z fields instead of a single End vector.
            CpGalsalorTween tween = actor.GetComponent<CpGalsalorTween>();
            if (tween == null) {
                return;
            }
            CpGalsalorTweenShakePosition t = new CpGalsalorTweenShakePosition();
            Vector3 pos = new Vector3(Convert.ToSingle(table["x"]), Convert.ToSingle(table["y"]), Convert.ToSingle(table["z"]));
            t.X = pos.x;
            t.Y = pos.y;
            t.Z = pos.z;
            tween.Tween = t;
            tween.Ease = Ease(easeType);
            tween.DelayTime = delay;
            tween.DurationTime = time;
            tween.Play();
        }

        /// <summary>
        /// 回転をシェイクする
        /// </summary>
        /// <param name="actor">対象オブジェクト</param>
        /// <param name="table">XYZ</param>
        /// <param name="time">時間</param>
        /// <param name="delay">遅延</param>
        /// <param name="easeType">イーズの種類</param>
        public static void ShakeRotation(GameObject actor, CpLuaTable table, float time, float delay, EaseType easeType) {
            // Identical to ShakePosition apart from the tween class created.
            CpGalsalorTween tween = actor.GetComponent<CpGalsalorTween>();
            if (tween == null) {
                return;
            }
            CpGalsalorTweenShakeRotation t = new CpGalsalorTweenShakeRotation();
            Vector3 pos = new Vector3(Convert.ToSingle(table["x"]), Convert.ToSingle(table["y"]), Convert.ToSingle(table["z"]));
            t.X = pos.x;
            t.Y = pos.y;
            t.Z = pos.z;
            tween.Tween = t;
            tween.Ease = Ease(easeType);
            tween.DelayTime = delay;
            tween.DurationTime = time;
            tween.Play();
        }

        /// <summary>
        /// 拡縮をシェイクする
        /// </summary>
        /// <param name="actor">対象オブジェクト</param>
        /// <param name="table">XYZ</param>
        /// <param name="time">時間</param>
        /// <param name="delay">遅延</param>
        /// <param name="easeType">イーズの種類</param>
        public static void ShakeScale(GameObject actor, CpLuaTable table, float time, float delay, EaseType easeType) {
            // Identical to ShakePosition apart from the tween class created.
            CpGalsalorTween tween = actor.GetComponent<CpGalsalorTween>();
            if (tween == null) {
                return;
            }
            CpGalsalorTweenShakeScale t = new CpGalsalorTweenShakeScale();
            Vector3 pos = new Vector3(Convert.ToSingle(table["x"]), Convert.ToSingle(table["y"]), Convert.ToSingle(table["z"]));
            t.X = pos.x;
            t.Y = pos.y;
            t.Z = pos.z;
            tween.Tween = t;
            tween.Ease = Ease(easeType);
            tween.DelayTime = delay;
            tween.DurationTime = time;
            tween.Play();
        }

        /// <summary>
        /// 位置をパンチする
        /// </summary>
        /// <param name="actor">対象オブジェクト</param>
        /// <param name="pos">位置</param>
        /// <param name="amount">量</param>
        /// <param name="time">時間</param>
        /// <param name="delay">遅延</param>
        /// <param name="easeType">イーズの種類</param>
        public static void PunchPosition(GameObject actor, CpLuaTable pos, CpLuaTable amount, float time, float delay, EaseType easeType) {
            // The x, y and z of pos are copied into the punch's X, Y and Z, the same way the shake
            // methods fill theirs.
            CpGalsalorTween tween = actor.GetComponent<CpGalsalorTween>();
            if (tween == null) {
                return;
            }
            CpGalsalorTweenPunchPosition t = new CpGalsalorTweenPunchPosition();
            Vector3 p = new Vector3(Convert.ToSingle(pos["x"]), Convert.ToSingle(pos["y"]), Convert.ToSingle(pos["z"]));
            t.X = p.x;
            t.Y = p.y;
            t.Z = p.z;
            tween.Tween = t;
            tween.Ease = Ease(easeType);
            tween.DelayTime = delay;
            tween.DurationTime = time;
            tween.Play();
        }

        /// <summary>
        /// 回転をパンチする
        /// </summary>
        /// <param name="actor">対象オブジェクト</param>
        /// <param name="pos">回転</param>
        /// <param name="amount">量</param>
        /// <param name="time">時間</param>
        /// <param name="delay">遅延</param>
        /// <param name="easeType">イーズの種類</param>
        public static void PunchRotation(GameObject actor, CpLuaTable pos, CpLuaTable amount, float time, float delay, EaseType easeType) {
            // Same as PunchPosition, but with a rotation punch object.
            CpGalsalorTween tween = actor.GetComponent<CpGalsalorTween>();
            if (tween == null) {
                return;
            }
            CpGalsalorTweenPunchRotation t = new CpGalsalorTweenPunchRotation();
            Vector3 p = new Vector3(Convert.ToSingle(pos["x"]), Convert.ToSingle(pos["y"]), Convert.ToSingle(pos["z"]));
            t.X = p.x;
            t.Y = p.y;
            t.Z = p.z;
            tween.Tween = t;
            tween.Ease = Ease(easeType);
            tween.DelayTime = delay;
            tween.DurationTime = time;
            tween.Play();
        }

        /// <summary>
        /// 拡縮をパンチする
        /// </summary>
        /// <param name="actor">対象オブジェクト</param>
        /// <param name="pos">拡縮</param>
        /// <param name="amount">量</param>
        /// <param name="time">時間</param>
        /// <param name="delay">遅延</param>
        /// <param name="easeType">イーズの種類</param>
        public static void PunchScale(GameObject actor, CpLuaTable pos, CpLuaTable amount, float time, float delay, EaseType easeType) {
            // Same as PunchPosition, but with a scale punch object.
            CpGalsalorTween tween = actor.GetComponent<CpGalsalorTween>();
            if (tween == null) {
                return;
            }
            CpGalsalorTweenPunchScale t = new CpGalsalorTweenPunchScale();
            Vector3 p = new Vector3(Convert.ToSingle(pos["x"]), Convert.ToSingle(pos["y"]), Convert.ToSingle(pos["z"]));
            t.X = p.x;
            t.Y = p.y;
            t.Z = p.z;
            tween.Tween = t;
            tween.Ease = Ease(easeType);
            tween.DelayTime = delay;
            tween.DurationTime = time;
            tween.Play();
        }

        /// <summary>
        /// 動作を停止する
        /// </summary>
        /// <param name="actor">対象オブジェクト</param>
        public static void Stop(GameObject actor) {
            // Returns early when the actor has no CpGalsalorTween, so stopping such an actor does
            // nothing.
            CpGalsalorTween tween = actor.GetComponent<CpGalsalorTween>();
            if (tween == null) {
                return;
            }
            // StopAllCoroutines is called after Stop, which ends any coroutine running on the
            // CpGalsalorTween component, including ones it started for delays.
            tween.Stop();
            tween.StopAllCoroutines();
        }

        /// <summary>
        /// イージング
        /// </summary>
        /// <param name="type">イーズ種別</param>
        [CpLuaIgnoreBind]
        public static ICpEase Ease(EaseType type) {
            // ease stays null only for a value outside the declared members, such as (EaseType)99,
            // because every named member has a case below.
            ICpEase ease = null;
            // Each case creates a fresh instance, so a call never returns an object handed out by
            // an earlier call; class names follow the enum names one to one.
            switch (type) {
                case EaseType.BackIn:
                    ease = new CpEaseBackIn();
                    break;
                case EaseType.BackInOut:
                    ease = new CpEaseBackInOut();
                    break;
                case EaseType.BackOut:
                    ease = new CpEaseBackOut();
                    break;
                case EaseType.BackOutIn:
                    ease = new CpEaseBackOutIn();
                    break;
                case EaseType.BounceIn:
                    ease = new CpEaseBounceIn();
                    break;
                case EaseType.BounceInOut:
                    ease = new CpEaseBounceInOut();
                    break;
                case EaseType.BounceOut:
                    ease = new CpEaseBounceOut();
                    break;
                case EaseType.BounceOutIn:
                    ease = new CpEaseBounceOutIn();
                    break;
                case EaseType.CircIn:
                    ease = new CpEaseCircIn();
                    break;
                case EaseType.CircInOut:
                    ease = new CpEaseCircInOut();
                    break;
                case EaseType.CircOut:
                    ease = new CpEaseCircOut();
                    break;
                case EaseType.CircOutIn:
                    ease = new CpEaseCircOutIn();
                    break;
                case EaseType.CubicIn:
                    ease = new CpEaseCubicIn();
                    break;
                case EaseType.CubicInOut:
                    ease = new CpEaseCubicInOut();
                    break;
                case EaseType.CubicOut:
                    ease = new CpEaseCubicOut();
                    break;
                case EaseType.CubicOutIn:
                    ease = new CpEaseCubicOutIn();
                    break;
                case EaseType.ElasticIn:
                    ease = new CpEaseElasticIn();
                    break;
                case EaseType.ElasticInOut:
                    ease = new CpEaseElasticInOut();
                    break;
                case EaseType.ElasticOut:
                    ease = new CpEaseElasticOut();
                    break;
                case EaseType.ElasticOutIn:
                    ease = new CpEaseElasticOutIn();
                    break;
                case EaseType.ExpoIn:
                    ease = new CpEaseExpoIn();
                    break;
                case EaseType.ExpoInOut:
                    ease = new CpEaseExpoInOut();
                    break;
                case EaseType.ExpoOut:
                    ease = new CpEaseExpoOut();
                    break;
                case EaseType.ExpoOutIn:
                    ease = new CpEaseExpoOutIn();
                    break;
                // Linear is the one member without In, Out, InOut and OutIn variants.
                case EaseType.Linear:
                    ease = new CpEaseLinear();
                    break;
                case EaseType.QuadIn:
                    ease = new CpEaseQuadIn();
                    break;
                case EaseType.QuadInOut:
                    ease = new CpEaseQuadInOut();
                    break;
                case EaseType.QuadOut:
                    ease = new CpEaseQuadOut();
                    break;
                case EaseType.QuadOutIn:
                    ease = new CpEaseQuadOutIn();
                    break;
                case EaseType.QuartIn:
                    ease = new CpEaseQuartIn();
                    break;
                case EaseType.QuartInOut:
                    ease = new CpEaseQuartInOut();
                    break;
                case EaseType.QuartOut:
                    ease = new CpEaseQuartOut();
                    break;
                case EaseType.QuartOutIn:
                    ease = new CpEaseQuartOutIn();
                    break;
                case EaseType.QuintIn:
                    ease = new CpEaseQuintIn();
                    break;
                case EaseType.QuintInOut:
                    ease = new CpEaseQuintInOut();
                    break;
                case EaseType.QuintOut:
                    ease = new CpEaseQuintOut();
                    break;
                case EaseType.QuintOutIn:
                    ease = new CpEaseQuintOutIn();
                    break;
                case EaseType.SineIn:
                    ease = new CpEaseSineIn();
                    break;
                case EaseType.SineInOut:
                    ease = new CpEaseSineInOut();
                    break;
                case EaseType.SineOut:
                    ease = new CpEaseSineOut();
                    break;
                case EaseType.SineOutIn:
                    ease = new CpEaseSineOutIn();
                    break;
            }
            // The tween methods assign this result straight to the component's Ease, with no null
            // check.
            return ease;
        }
    }
}
