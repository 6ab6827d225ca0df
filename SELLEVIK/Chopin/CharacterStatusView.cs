/*
 * Pages a flick selector with two arrow buttons that it finds by name among the view's
 * descendants. Awake looks the buttons up. OnEnable hooks the right arrow to step one index
 * forward and the left arrow to step one index back. OnDisable unhooks both, so the arrows only
 * act while the view is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CharacterStatusView : CpFlickSelector
    {
        Button eq_btn_arrow_r;
        Button eq_btn_arrow_l;

        // Use this for initialization
        void Awake()
        {
            // The search runs only when the right arrow is unset, and the same pass fills the left
            // arrow.
            if (eq_btn_arrow_r == null)
            {
                // 子孫のGameObjectから名前で検索
                Traverse(this.transform);
            }
        }

        // Runs after Awake and on each reactivation, so the listeners OnDisable removes come back.
        void OnEnable()
        {
            // Clearing first keeps a second listener from stacking on each button.
            eq_btn_arrow_r.onClick.RemoveAllListeners();
            eq_btn_arrow_l.onClick.RemoveAllListeners();
            eq_btn_arrow_r.onClick.AddListener(() => OnClickNext());
            eq_btn_arrow_l.onClick.AddListener(() => OnClickPrev());
        }

        void OnDisable()
        {
            eq_btn_arrow_r.onClick.RemoveAllListeners();
            eq_btn_arrow_l.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Depth-first walk over every descendant; if two objects share a button name, the one
        /// visited last wins, and an object without a Button leaves the field null.
        /// </summary>
        void Traverse(Transform t)
        {
            foreach (Transform child in t)
            {
                switch (child.name)
                {
                    case "eq_btn_arrow_r":
                        eq_btn_arrow_r = child.GetComponent<Button>();
                        break;
                    case "eq_btn_arrow_l":
                        eq_btn_arrow_l = child.GetComponent<Button>();
                        break;
                }

                Traverse(child);
            }
        }

        public void Setup(CpUserInfo _userInfo)
        {
            base.Setup(false);
        }

        void OnClickPrev()
        {
            // Both arrows pass 0.25 as the second argument to SetIndex and differ only in the sign
            // of the step.
            SetIndex(CurrentIndex - 1, 0.25f);
        }

        void OnClickNext()
        {
            SetIndex(CurrentIndex + 1, 0.25f);
        }

        /// <summary>
        /// Returns the base class's toggle list itself, so changes a caller makes to it affect the
        /// selector.
        /// </summary>
        public List<Toggle> GetToggles()
        {
            return pager_toggles_;
        }
    }
}
