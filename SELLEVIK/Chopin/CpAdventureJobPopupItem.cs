/*
 * Shows a popup of job-release icons and a text. Setup fills icon slots from a list of ids, issues
 * a sprite load for each id that has an effect table entry, and counts those requests. LoadSuccess
 * counts completions. The Open animation can only start once both counts match. While the popup
 * animates, a single finished touch asks the animator to close it, and IconPopupEnd hides it.
 * ShowFlag answers whether an event flag is being seen for the first time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public class CpAdventureJobPopupItem : CpUIChangeSprite
    {

        [Tooltip("icon")]
        [SerializeField]
        private Image[] job_release_icon_var;
        [SerializeField]
        private GameObject[] icon_obj;
        [SerializeField]
        private GameObject[] icon_effect_obj;
        [Tooltip("animation")]
        [SerializeField]
        private Animator animation_;
        [Tooltip("text")]
        [SerializeField]
        private Text job_release_text_var;

        private AnimatorStateInfo animation_info_;

        private bool is_animation_;
        public bool IsAnimation
        {
            get { return is_animation_; }
        }

        /// <summary>
        /// Loading is complete when the success count reaches the number of sprite requests issued by Setup.
        /// </summary>
        private int load_icon_max_num = 0;
        private int load_icon_count = 0;
        private void LoadSuccess()
        {
            load_icon_count++;
        }

        public void Setup(List<int> uri, string job_text)
        {
            // The expected count covers only the sprite requests actually issued; ids with no
            // effect table entry and ids beyond the icon slots are not counted.
            load_icon_max_num = 0;
            load_icon_count = 0;
            is_animation_ = false;

            // job_release_icon_var sets the slot count, and icon_obj and icon_effect_obj are
            // indexed alongside it, so they need at least as many entries. Example: with 3 slots
            // and ids {A, B}, where B has no effect table entry, slots 0 and 1 are shown, slot 2
            // is hidden, and load_icon_max_num ends at 1.
            for (int i = 0; i < job_release_icon_var.Length; i++)
            {
                if (i < uri.Count)
                {
                    icon_obj[i].SetActive(true);
                    icon_effect_obj[i].SetActive(true);
                    var effect_table = AdvEffectTablePeer.GetByPk(uri[i]);
                    if (effect_table == null) continue;

                    var effect_uri = effect_table.AssetbundlePath;
                    load_icon_max_num++;

                    SpriteLoadRequest(
                        effect_uri,
                       job_release_icon_var[i].gameObject,
                       LoadSuccess
                   );
                }
                else
                {
                    icon_obj[i].SetActive(false);
                    icon_effect_obj[i].SetActive(false);
                }
            }

            job_release_text_var.text = job_text;
        }
        public bool IsLoadEnd()
        {
            return (load_icon_count == load_icon_max_num);
        }
        public void Play()
        {
            // Does nothing until every issued sprite load has succeeded, so callers poll IsLoadEnd
            // and call Play again.
            if (load_icon_count == load_icon_max_num)
            {
                is_animation_ = true;
                animation_.SetTrigger("Open");
            }
        }
        public void Skip()
        {
            // Close is triggered only when layer 0 is in the Idle state; a tap during Open or
            // another state is ignored.
            animation_info_ = animation_.GetCurrentAnimatorStateInfo(0);
            if (animation_info_.fullPathHash == Animator.StringToHash("Base Layer.Idle"))
            {
                animation_.SetTrigger("Close");
            }
        }
        private void Update()
        {
            if (is_animation_)
            {
                if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Ended)
                {
                    Skip();
                }
            }
        }

        public bool ShowFlag(int id)
        {
            // Returns true only the first time for an id whose event flag was unset, setting the
            // flag in passing; an id with no table data returns false.
            bool result = false;
            var effect_data = EventFlagTablePeer.GetData(id);
            if (effect_data != null
                && !CpGameEventFlagAccessor.GetFlag(effect_data.SearchKey))
            {
                CpGameEventFlagAccessor.SetFlag(effect_data.SearchKey, true);
                result = true;
            }
            return result;
        }

        public void IconPopupEnd()
        {
            animation_.gameObject.SetActive(false);
            is_animation_ = false;
        }
    }
}
