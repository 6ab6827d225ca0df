/*
 * A confirmation popup for entering a dungeon. SetUp fills the title and body from two text table
 * entries using the area name, dungeon name and stamina cost, and it creates a stamina bar at its
 * attach point. It then adds one colored row per entry condition below the condition title and
 * connects the OK and Cancel buttons to events. OpenAnimation moves the popup to the end of its
 * parent before the base animation, so it draws above its siblings.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    public class CpQuestInviteCodeInputNbEntrance : CpApplicationPopupUIBase
    {
        [SerializeField, Tooltip("タイトル")]
        private Text title_text_;

        [SerializeField, Tooltip("本文")]
        private Text body_text_;

        [SerializeField, Tooltip("挑戦条件タイトル")]
        private GameObject enter_conditon_title_;

        [SerializeField, Tooltip("スタミナバー配置ポイント")]
        private GameObject stamina_bar_attach_point_;

        [SerializeField, Tooltip("OKボタン")]
        private Button ok_button_;

        [SerializeField, Tooltip("キャンセルボタン")]
        private Button cancel_button_;

        public event Action OnClickOkButtonEvent;

        public event Action OnClickCancelButtonEvent;

        protected override void OnDestroy()
        {
            base.OnDestroy();

            title_text_ = null;
            body_text_ = null;
            stamina_bar_attach_point_ = null;

            if (ok_button_ != null)
            {
                ok_button_.onClick.RemoveAllListeners();
            }
            ok_button_ = null;

            if (cancel_button_ != null)
            {
                cancel_button_.onClick.RemoveAllListeners();
            }
            cancel_button_ = null;
        }

        public override void OpenAnimation(Action complete_open)
        {
            // Being last among siblings makes Unity UI render this popup on top within its parent.
            gameObject.GetComponent<Transform>().SetAsLastSibling();
            base.OpenAnimation(complete_open);
        }

        public void SetUp(WorldAreaTable.WorldAreaData area_data, WorldDungeonTable.WorldDungeonData dungeon_data, List<DungeonCondition> enter_condition_list, CpUserStaminaInfo user_stamina_info)
        {
            // 難関エリア名、難関ダンジョン名
            title_text_.text = string.Format(TextTablePeer.GetText(23006), area_data.AreaName, dungeon_data.WorldDungeonName);

            // 消費スタミナ、難関エリア名、難関ダンジョン名
            body_text_.text = string.Format(TextTablePeer.GetText(23007), dungeon_data.StaminaNumber, area_data.AreaName, dungeon_data.WorldDungeonName);

            // 所持スタミナ、消費スタミナ
            CpQuestNbStaminaBar.Create(stamina_bar_attach_point_, user_stamina_info, dungeon_data.StaminaNumber);

            // 難関入場条件追加
            var condition_count = enter_condition_list.Count;
            // An empty condition list adds no rows and leaves only the title.
            for (var i = 0; i < condition_count; ++i)
            {
                var condition = enter_condition_list[i];
                // Each row goes into the title's parent at the title's index plus i plus 1, so the
                // rows follow the title in list order, named EnterCondition_0, EnterCondition_1
                // and so on.
                var condition_list_cell = CpQuestDetailConditionListCell.Create(enter_conditon_title_.transform.parent.gameObject, this, string.Format("EnterCondition_{0}", i), enter_conditon_title_.transform.GetSiblingIndex() + i + 1);
                // Met conditions are drawn white and unmet ones red.
                condition_list_cell.SetUp(condition.discription_text, null, null, condition.ok ? Color.white : Color.red);
            }

            // Listeners are cleared before being added, so calling SetUp again does not fire the
            // events twice.
            ok_button_.onClick.RemoveAllListeners();
            cancel_button_.onClick.RemoveAllListeners();
            ok_button_.onClick.AddListener(OnClick_OkButton);
            cancel_button_.onClick.AddListener(OnClick_CancelButton);
        }

        private void OnClick_OkButton()
        {
            // ダイアログマネージャーにイベント通知
            if (OnClickOkButtonEvent != null)
            {
                OnClickOkButtonEvent();
            }
        }

        private void OnClick_CancelButton()
        {
            // ダイアログマネージャーにイベント通知
            if (OnClickCancelButtonEvent != null)
            {
                OnClickCancelButtonEvent();
            }
        }
    }
}
