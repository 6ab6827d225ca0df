/*
 * A popup with a party recruit button, a room select button and a close button. Each click is
 * passed on as a plain event to whoever subscribed. SetUp must be called before use, since it
 * wires the buttons and hides the recruit button when the area does not allow recruiting.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {
    public class CpQuestMembersEntrance : CpApplicationPopupUIBase
    {
        [Tooltip("パーティ募集出発ボタン")]
        [SerializeField] private Button wanted_members_button_;

        [Tooltip("ルーム指定出発ボタン")]
        [SerializeField] private Button select_room_button_;

        [Tooltip("閉じるボタン")]
        [SerializeField] private Button close_button_;

        public event Action OnClickWantedMembersButtonEvent;

        public event Action OnClickSelectRoomButtonEvent;

        public event Action OnClickCloseButtonEvent;

        /// <summary>
        /// Listeners are removed and references dropped after the base cleanup. Each button is
        /// checked for null first, since it may already be destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (wanted_members_button_ != null)
            {
                wanted_members_button_.onClick.RemoveAllListeners();
            }
            wanted_members_button_ = null;

            if (select_room_button_ != null)
            {
                select_room_button_.onClick.RemoveAllListeners();
            }
            select_room_button_ = null;

            if (close_button_ != null)
            {
                close_button_.onClick.RemoveAllListeners();
            }
            close_button_ = null;
        }

        public override void OpenAnimation(Action callback)
        {
            // 手前に表示する
            this.gameObject.GetComponent<Transform>().SetAsLastSibling();

            base.OpenAnimation(callback);
        }

        public void SetUp(WorldAreaTable.WorldAreaData area_data)
        {
            // Clearing first means repeated SetUp calls leave one listener per button.
            wanted_members_button_.onClick.RemoveAllListeners();
            select_room_button_.onClick.RemoveAllListeners();
            close_button_.onClick.RemoveAllListeners();

            wanted_members_button_.onClick.AddListener(OnClick_WantedMembersButton);
            select_room_button_.onClick.AddListener(OnClick_SelectRoomButton);
            close_button_.onClick.AddListener(OnClick_CloseButton);

            // RecruitFlg decides whether the recruit button is shown at all.
            wanted_members_button_.gameObject.SetActive(area_data.RecruitFlg);
        }

        /// <summary>
        /// Each click handler raises its event only when something is subscribed.
        /// </summary>
        private void OnClick_WantedMembersButton()
        {
            if (this.OnClickWantedMembersButtonEvent != null)
            {
                this.OnClickWantedMembersButtonEvent();
            }
        }

        private void OnClick_SelectRoomButton()
        {
            if (this.OnClickSelectRoomButtonEvent != null)
            {
                this.OnClickSelectRoomButtonEvent();
            }
        }

        private void OnClick_CloseButton()
        {
            if (this.OnClickCloseButtonEvent != null)
            {
                this.OnClickCloseButtonEvent();
            }
        }
    }
}
