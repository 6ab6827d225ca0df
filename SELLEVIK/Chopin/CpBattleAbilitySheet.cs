/*
 * Holds a row of ability buttons under a root transform and sends per-button calls to them by slot
 * index or by ability id. Each lookup rescans the child hierarchy, including inactive children,
 * instead of keeping a list, so buttons added or removed elsewhere are seen on the next call. Open
 * and Close show or hide the sheet and move the root back to the position recorded in Awake or in
 * the first AddButton. Buttons are matched on the Index and AbilityData that each button's Init
 * stores in its data part.
 */
using System;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 能力表
	/// </summary>
	class CpBattleAbilitySheet : MonoBehaviour,CpBattleUICommandControl.ICpBattleUICommandWindow
    {
        /// <summary>
        /// Parent for added buttons; if it is unset, AddButton falls back to this object's own
        /// transform.
        /// </summary>
        [SerializeField]
        Transform root_;

        /// <summary>
        /// The position that Open and Close restore, taken from root_ in Awake, or in AddButton
        /// when root_ was unset.
        /// </summary>
        [SerializeField]
        Vector3 default_root_position_ = Vector3.zero;

        /// <summary>
        ///  能力ボタンを追加
        /// </summary>
        public void AddButton(CpBattleAbilityButton button)
        {
            if (button == null)
            {
                return;
            }

            if (root_ == null)
            {
                root_ = transform;
                default_root_position_ = root_.localPosition;
            }

            // SetParent keeps the world position, so the local scale, rotation and position are
            // reset next to give every new button unit scale at the root's origin.
            button.transform.SetParent(root_);
            button.transform.localScale = Vector3.one;
            button.transform.localRotation = Quaternion.identity;
            button.transform.localPosition = Vector3.zero;
        }

        void Awake()
        {
            if (root_ != null)
            {
                default_root_position_ = root_.localPosition;
            }
        }

        /// <summary>
        /// 指定indexのボタンの状態を設定
        /// </summary>
        public void SetEnable(int index, CpBattleCommandButtonEnable enable)
        {
            // Passing true includes inactive buttons, so hidden ones still get updated.
            var list = GetComponentsInChildren<CpBattleAbilityButton>(true);
            if (list == null)
            {
                return;
            }

            // Takes the first button whose Index matches, so with duplicate indexes the later ones
            // are not updated.
            var button = Array.Find(list, (x) => x.GetData() != null && x.GetData().Index == index);
            if (button == null)
            {
                return;
            }

            button.SetEnable(enable);
        }

        /// <summary>
        ///  能力ボタンのサイズを変更
        /// </summary>
        public void ReSizeContent(float singlesize)
        {
            var button_list = GetComponentsInChildren<CpBattleAbilityButton>(true);
            if (button_list == null)
            {
                return;
            }

            var rect = root_ as RectTransform;
            if (rect == null)
            {
                return;
            }

            var size = rect.sizeDelta;
            // The width scales with the number of buttons while the height is kept, e.g. 4 buttons
            // at 120 each give 480.
            size.x = singlesize * button_list.Length;
            rect.sizeDelta = size;
        }

        public void SetTp(int ability_id,double tp)
        {
            var button_list = GetComponentsInChildren<CpBattleAbilityButton>(true);
            if (button_list == null)
            {
                return;
            }

            // Unlike SetEnable, this matches on ability id and updates every matching button, not
            // only the first.
            for (int i = 0; i < button_list.Length; ++i)
            {
                if (button_list[i].GetData() == null || button_list[i].GetData().AbilityData == null)
                {
                    continue;
                }

                if (button_list[i].GetData().AbilityData.AbilityId != ability_id)
                {
                    continue;
                }

                button_list[i].SetTp(tp);
            }
        }

        public void SetUseCount(int index, int used, int max)
        {
            var button = GetButton(index);
            if (button == null)
            {
                return;
            }

            button.SetUseCount(used, max);
        }

        /// <summary>
        /// Like SetTp, this stores the level on every button whose ability id matches.
        /// </summary>
        public void SetLevel(int ability_id,int level)
        {
            var button_list = GetComponentsInChildren<CpBattleAbilityButton>(true);
            if (button_list == null)
            {
                return;
            }
            for(int i =0; i < button_list.Length; ++i)
            {
                if(button_list[i].GetData()== null || button_list[i].GetData().AbilityData == null)
                {
                    continue;
                }

                if(button_list[i].GetData().AbilityData.AbilityId != ability_id)
                {
                    continue;
                }

                button_list[i].SetLevel(level);
            }
        }

        /// <summary>
        /// Returns the first button whose Index equals index, or null if none does.
        /// </summary>
        public CpBattleAbilityButton GetButton(int index)
        {
            var button_list = GetComponentsInChildren<CpBattleAbilityButton>(true);
            if (button_list == null)
            {
                return null;
            }

            for (int i = 0; i < button_list.Length; ++i)
            {
                // GetData is null-checked here, as in SetTp and SetLevel.
                if (button_list[i].GetData() == null || button_list[i].GetData().Index != index)
                {
                    continue;
                }

                return button_list[i];
            }

            return null;
        }

        /// <summary>
        /// ボタンのMax数を取得
        /// </summary>
        public int GetButtonMaxIndex()
        {
            // Starts at 0, so with no buttons or only negative indexes the result is 0; indexes 0,
            // 1 and 2 give 2.
            int max_index = 0;
            var button_list = GetComponentsInChildren<CpBattleAbilityButton>(true);
            if (button_list == null)
            {
                return max_index;
            }
            for (int i = 0; i < button_list.Length; ++i)
            {
                if (button_list[i].GetData().Index > max_index)
                {
                    max_index = button_list[i].GetData().Index;
                }
            }

            return max_index;
        }

        /// <summary>
        /// ボタン背景UIの有効無効
        /// </summary>
        public void SetBackObjectEnable(bool flg)
        {
            var button_list = GetComponentsInChildren<CpBattleAbilityButton>(true);
            if (button_list == null)
            {
                return;
            }
            for (int i = 0; i < button_list.Length; ++i)
            {
                button_list[i].SetBackObjectEnable(flg);
            }
        }

        /// <summary>
        /// アニメーション再生
        /// </summary>
        public void SetTrigger(string anime)
        {
            // Does nothing if root_ or its Animator is missing.
            Animator animator = null;
            if (root_ != null)
            {
                animator = root_.GetComponent<Animator>();
            }

            if (animator != null)
            {
                animator.SetTrigger(anime);
            }
        }

        /// <summary>
        /// 開く
        /// </summary>
        public void Open()
        {
            // Activates the sheet first, then puts the root back at its recorded position, undoing
            // any movement from while it was open.
            gameObject.SetActive(true);
            if (root_ != null)
            {
                root_.localPosition = default_root_position_;
            }
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public void Close()
        {
            // Also restores the root position, so the next Open starts from the same place.
            gameObject.SetActive(false);

            if (root_ != null)
            {
                root_.localPosition = default_root_position_;
            }
        }

        /// <summary>
        /// リセット
        /// </summary>
        public void Reset()
        {
            // Each button resets only its icon image and index sprite.
            var button_list = GetComponentsInChildren<CpBattleAbilityButton>(true);
            if (button_list == null)
            {
                return;
            }

            for (int i = 0; i < button_list.Length; ++i)
            {
                button_list[i].Reset();
            }
        }
    }
}
