/*
 * Shows one mission's title, description and reward icons, and lets the player claim the reward.
 * SetUp wires the popup to its parent popup and to the scene FSM, and takes over the back key.
 * Close hands the back key back and unregisters the OK callback before closing. Claiming sends
 * this mission's user mission id to the parent popup's RewardGet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CpMissionMoguriDetailPopup : CpApplicationPopupUIBase
    {
        [SerializeField]
        private Text text_title_;

        [SerializeField]
        private List<CpItemIcon> img_item_list_;

        [SerializeField]
        private List<Text> text_item_num_list_;

        [SerializeField]
        private Text text_detail_;

        [SerializeField]
        private Button object_housyuu_black_;

        CpMissionMoguriPopup moguri_pop_;
        CpMissionMoguriSceneFsm fsm_;
        private int reward_user_id_;
        /// <summary>
        /// Back-key handler that was active before SetUp; Close restores it.
        /// </summary>
        System.Action back_key_action_;

        // セットアップ
        public void SetUp(CpMissionMoguriPopup moguri_pop, CpMissionMoguriSceneFsm fsm, MissionInfo mi, bool is_reward_ok)
        {
            moguri_pop_ = moguri_pop;
            // Registered so that the parent's common popup OK button also closes this detail;
            // Close removes it again.
            moguri_pop_.AddCommonPopupOkCallback(OnClickDetailCommonPopupOkButton);
            fsm_ = fsm;

            object_housyuu_black_.interactable = is_reward_ok;

            // Every icon and its parent slot start hidden, and only the slots filled by the loop
            // below are shown again.
            img_item_list_.ForEach(element =>
               {
                   element.gameObject.SetActive(false);
                   element.transform.parent.gameObject.SetActive(false);
               });

            // On this early return the texts keep their old values, all slots stay hidden and the
            // back key is not taken over.
            if (mi == null ||
                mi.userData == null ||
                mi.rewardList == null)
            {
                return;
            }

            text_title_.text = mi.title;
            text_detail_.text = mi.description;
            reward_user_id_ = mi.userData.user_mission_id;

            // 個数
            for (int i = 0; i < mi.rewardList.Count && i < img_item_list_.Count; i++)
            {
                CpItemIcon item_icon = img_item_list_[i];
                MissionReward r = mi.rewardList[i];
                var category = (EnumDefine.ASSET_CATEGORY)r.asset_category_id;
                item_icon.gameObject.SetActive(true);
                item_icon.transform.parent.gameObject.SetActive(true);
                item_icon.SetFreeText("" + r.asset_number, category);
                item_icon.SetItemImage(category, r.asset_id);

                // An element_id of -1 leaves the icon's element unset.
                if (r.element_id != -1)
                {
                    item_icon.SetElement((EnumDefine.Element)r.element_id);
                }
            }

            this.back_key_action_ = fsm_.BackKeyEventCallback;
            fsm_.SetOnPressBackKeyCallback(this.OnClick_Close);
        }

        // 閉じる
        public void OnClick_Close()
        {
            Close();

            fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
        }

        public void OnClick_GetPresent()
        {
            fsm_.PlaySE(CpSoundEnum.kOkSoundId);

            var user_mission_id_list = new List<int>();
            user_mission_id_list.Add(this.reward_user_id_);
            moguri_pop_.RewardGet(user_mission_id_list);
        }

        void OnClickDetailCommonPopupOkButton()
        {
            Close();
        }

        void BackKeyCall()
        {
            OnClickDetailCommonPopupOkButton();
        }

        // オープン開始
        public override void Open()
        {
            base.Open();
        }

        // クローズ開始
        public override void Close()
        {
            // Restoring the saved handler before base.Close keeps the scene's back key from still
            // pointing at this popup after it closes.
            this.fsm_.SetOnPressBackKeyCallback(this.back_key_action_);
            moguri_pop_.RemoveCommonPopupOkCallback(OnClickDetailCommonPopupOkButton);
            base.Close();
        }
    }
}
