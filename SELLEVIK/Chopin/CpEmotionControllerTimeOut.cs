/*
 * Shows emotion bubbles that follow target GameObjects on the UI and hide themselves after a set
 * time. Show starts a bubble through the base controller and records it with its target in a list.
 * Exec, which must be called every frame, moves each listed bubble over its target, advances its
 * timer, and removes entries that timed out or lost their target. AllShow and AllHide resume or
 * pause that per-frame work, and the single OffsetPos set by the latest Show applies to every
 * listed bubble.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin {
    /// -----------------------------------------------------------------------
    ///
    /// <summary>
    /// 吹き出し制御クラス(タイムアウト付き)
    /// </summary>
    ///
    /// -----------------------------------------------------------------------
    public class CpEmotionControllerTimeOut : CpEmotionController {
        /// --------------------------------------------------------------------
        /// <summary>
        /// コンテナクラス
        /// </summary>
        /// --------------------------------------------------------------------
        private class EmotionContainer {
            /// <summary>
            /// One tracked bubble: elapsed_time_ counts seconds since it was listed, is_destroy_
            /// marks it for removal at the end of Exec, and is_show_ false makes Exec skip it.
            /// </summary>
            public CpEmotion emo_;
            public GameObject target_object_;
            public float elapsed_time_;
            public bool is_destroy_;
            public bool is_show_ = true;
        }

        /// --------------------------------------------------------------------
        /// <summary>
        /// エモーション表示が自動消去されるまでの時間
        /// </summary>
        /// --------------------------------------------------------------------
        [SerializeField]
        private float wait_ = 2.0f;

        /// --------------------------------------------------------------------
        /// <summary>
        /// エモーションリスト
        /// </summary>
        /// --------------------------------------------------------------------
        private List<EmotionContainer> emotion_container_ = new List<EmotionContainer>(16);

        /// <summary>
        /// An earlier entry for the same target is hidden and dropped before the new one is added,
        /// and the new bubble is returned. target must not be null, since its transform is read for
        /// the start position.
        /// </summary>
        public CpEmotionController.CpEmotion Show(int emotion_id, GameObject target, float offsetx = 0.0f, float offsety = 0.0f) {
            if (ui_camera_ == null) {
                ui_camera_ = GameObject.FindObjectOfType<CpUICamera>();
            }
            // OffsetPos is one shared value, so this call also shifts bubbles already listed for
            // other targets to the new offset on the next Exec.
            OffsetPos = new Vector2(offsetx, offsety);

            CpEmotion eep = base.Show(emotion_id, target.transform.position, false);
            EmotionContainer ec = new EmotionContainer();
            ec.emo_ = eep;
            ec.target_object_ = target;
            for (int i = 0; i < emotion_container_.Count; i++) {
                if (emotion_container_[i].target_object_ == target) {
                    Hide(emotion_container_[i].emo_.ViewID);
                    emotion_container_[i].elapsed_time_ = 0.0f;
                    emotion_container_[i].is_destroy_ = true;
                    emotion_container_.Remove(emotion_container_[i]);
                }
            }
            emotion_container_.Add(ec);

            return eep;
        }

        public void AllShow() {
            for (int i = 0; i < emotion_container_.Count; i++) {
                emotion_container_[i].is_show_ = true;
            }
        }

        /// <summary>
        /// This only clears is_show_ and hides no bubble; Exec just stops repositioning and timing
        /// these entries until AllShow is called.
        /// </summary>
        public void AllHide() {
            for (int i = 0; i < emotion_container_.Count; i++) {
                emotion_container_[i].is_show_ = false;
            }
        }

        /// <summary>
        /// Walks from the end so that each removal does not shift entries still to be visited;
        /// entries are dropped from the list without a Hide call.
        /// </summary>
        public void AllDestroy() {
            for (int i = emotion_container_.Count - 1; i >= 0; i--) {
                emotion_container_.Remove(emotion_container_[i]);
            }
        }

        /// <summary>
        /// Projects world_pos to the screen with Camera, then to a local point inside
        /// EmotionLocation's RectTransform, using the UI camera found by Show when there is one; z
        /// is always 0.
        /// </summary>
        protected override Vector3 WorldToUIPosition(Vector3 world_pos) {
            Vector2 stick_pos = Vector2.zero;
            Vector2 pos1 = RectTransformUtility.WorldToScreenPoint(Camera, world_pos);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(EmotionLocation.GetComponent<RectTransform>(),
                                                                    pos1,
                                                                    (ui_camera_ != null) ? ui_camera_.UICamera : Camera,
                                                                    out stick_pos);
            return new Vector3(stick_pos.x, stick_pos.y, 0.0f);
        }

        /// -------------------------------------------------------------
        /// <summary>
        /// 毎フレーム更新
        /// </summary>
        /// -------------------------------------------------------------
        public void Exec() {
            for (int i = 0; i < emotion_container_.Count; i++) {
                if (emotion_container_[i].is_show_ == false) {
                    continue;
                }

                // A destroyed target compares equal to null in Unity, so the bubble is marked here
                // and then hidden and removed in the pass below.
                if (emotion_container_[i].target_object_ == null) {
                    emotion_container_[i].is_destroy_ = true;
                    continue;
                }
                Vector3 pos = WorldToUIPosition(emotion_container_[i].target_object_.transform.position);

                //エモーション表示位置合わせ
                GameObject emo = emotion_container_[i].emo_.EmotionObject;
                if (emo != null) {
                    emo.GetComponent<RectTransform>().localPosition = new Vector3(pos.x + OffsetPos.x, pos.y + OffsetPos.y, pos.z);
                }

                // The check comes before the increment: with wait_ 2.0 and deltaTime 0.5, elapsed
                // reads 0, 0.5, 1.0, 1.5 and 2.0 on calls one to five and 2.5 on call six, where
                // the bubble is hidden.
                if (emotion_container_[i].elapsed_time_ > wait_) {
                    Hide(emotion_container_[i].emo_.ViewID);
                    emotion_container_[i].elapsed_time_ = 0.0f;
                    emotion_container_[i].is_destroy_ = true;
                }
                emotion_container_[i].elapsed_time_ += Time.deltaTime;
            }

            // delete list
            for (int i = 0; i < emotion_container_.Count;) {
                if (emotion_container_[i].is_destroy_) {
                    Hide(emotion_container_[i].emo_.ViewID);
                    emotion_container_.Remove(emotion_container_[i]);
                }
                else {
                    i++;
                }
            }
        }
    }
}
