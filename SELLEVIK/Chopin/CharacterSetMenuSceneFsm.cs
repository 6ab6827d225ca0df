/*
 * Runs a scene that shows either the job menu or the equipment menu popup, chosen by the start
 * parameter's NextState, and passes the player's choice on to the CharacterSet scene.
 * InitializeState instantiates the menu prefab, finds the matching popup, sets its lock state,
 * wires Back and Select into it and opens it. Once opening completes, it plays a one-time unlock
 * animation guarded by a saved event flag. Select either refuses a locked sub slot with a help
 * popup, or destroys the menu and fades into CharacterSet with a key naming the chosen submenu;
 * Back destroys the menu and pops the scene.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CharacterSetMenuSceneFsm : CpSceneBaseWithTitlePanelFsm
    {
        /// <summary>
        /// 武器追加解放階級のキー
        /// </summary>
        public static readonly string kUnlockWeaponRankFormat = "Rank{0}";

        /// <summary>
        /// 開始パラメーター
        /// </summary>
        public class CharacterSetMenuSceneParam
        {
            /// <summary>
            /// 次のステートの列挙体
            /// </summary>
            public NEXT_STATE NextState { get; set; }

            /// <summary>
            /// 終了時のコールバック
            /// </summary>
            public Action<int> EndCallback { get; set; }
        }

        /// <summary>
        /// 次のステートの列挙体
        /// </summary>
        public enum NEXT_STATE
        {
            JobMenu,
            EquipMenu
        }

        /// <summary>
        /// ステートイベント
        /// </summary>
        private enum StateEvent
        {
            /// <summary>
            /// 終了時
            /// </summary>
            Finished,
        }

		/// <summary>
		/// CharacterSetMenuの初期化
		/// </summary>
		protected override void InitStateTableImpl_()
        {
            // InitializeState is the only state registered here; its handlers leave the scene
            // through StartScene or PopScene rather than through state transitions.
            state_machine_.SetStartState<InitializeState>();
        }

        /// <summary>
        /// 初期化ステート
        /// </summary>
        protected class InitializeState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            /// <summary>
            ///キャラセFSM
            /// </summary>
            private CharacterSetMenuSceneFsm fsm_;
            
            private CharacterSetMenuPopup menu_pop_;

            /// <summary>
            /// 開始パラメータ
            /// </summary>
            private CharacterSetMenuSceneParam start_param_;

            private GameObject root_;

            /// <summary>
            /// Starts at 100 and is only ever lowered by IsLockedAuxEquip, so it holds the smallest
            /// level seen across calls; it stays 100 if no support-equipment entry is found.
            /// </summary>
            private int unlock_min_rank_ = 100;

            /// <summary>
            /// ステート開始
            /// </summary>
            public override void Enter()
            {
                fsm_ = Owner as CharacterSetMenuSceneFsm;
                var prefab    = Resources.Load<GameObject>("UI/CharaSet/CharaSetMenu");
                // The instance is kept in root_ so that Select and Back can destroy the whole menu
                // before leaving.
                root_ = Instantiate(prefab);
                fsm_.GetForeGroundCanvas().AddUI(root_);
                
                // Must be set before Traverse, which reads NextState to decide which popup to
                // keep.
                start_param_ = fsm_.StartParameter as CharacterSetMenuSceneParam;

                if (menu_pop_ == null)
                {
                    Traverse(root_.transform);
                }
                menu_pop_.enabled = true;

                if (start_param_.NextState == NEXT_STATE.EquipMenu)
                {
                    // Called for its side effect: it lowers unlock_min_rank_ so the condition text
                    // shows the real rank instead of 100.
                    IsLockedAuxEquip();
                    menu_pop_.SetCondition(CharacterSetMenuPopup.EQUIP_MENU.SUB_EQUIP, string.Format(kUnlockWeaponRankFormat, unlock_min_rank_));
                }
                CheckUnlock();
                menu_pop_.SetUp(Back, Select);
                // The unlock animation is deferred to the open callback so that it plays on the
                // opened popup.
                menu_pop_.Open(() => CheckUnlockAnimation());
            }

            /// <summary>
            /// Depth-first search of the whole hierarchy; the other menu's popup is skipped, and if
            /// several children match, the last one visited wins.
            /// </summary>
            private void Traverse(Transform t)
            {
                foreach (Transform child in t)
                {
                    switch (child.name)
                    {
                        case "job_menu_pop":
                            if (start_param_.NextState == NEXT_STATE.JobMenu)
                            {
                                menu_pop_ = child.GetComponent<CharacterSetMenuPopup>();
                            }
                            break;
                        case "equip_menu_pop":
                            if (start_param_.NextState == NEXT_STATE.EquipMenu)
                            {
                                menu_pop_ = child.GetComponent<CharacterSetMenuPopup>();
                            }
                            break;
                        default:
                            break;
                    }
                    Traverse(child);
                }
            }

            private void CheckUnlock()
            {
                if (start_param_.NextState == NEXT_STATE.EquipMenu)
                {
                    var isLocked = IsLockedAuxEquip();
                    menu_pop_.SetCondition(CharacterSetMenuPopup.EQUIP_MENU.SUB_EQUIP, string.Format(kUnlockWeaponRankFormat, unlock_min_rank_));
                    // With the effect flag set, the lock simply mirrors the current state. Without
                    // it, the lock is applied only while still locked, so a newly unlocked slot
                    // keeps the prefab's lock visuals for CheckUnlockAnimation to open.
                    if (CpGameEventFlagAccessor.GetFlag(CpCharacterSetSceneFsm.kAuxEquipUnlockEffectFlagKey))
                    {
                        menu_pop_.ChangeLock(CharacterSetMenuPopup.EQUIP_MENU.SUB_EQUIP, isLocked);
                    }
                    else if (isLocked)
                    {
                        menu_pop_.ChangeLock(CharacterSetMenuPopup.EQUIP_MENU.SUB_EQUIP, isLocked);
                    }
                }
                else
                {
                    var isLocked = IsLockedSubJob();
                    if (CpGameEventFlagAccessor.GetFlag(CpCharacterSetSceneFsm.kSubJobUnlockEffectFlagKey))
                    {
                        menu_pop_.ChangeLock(CharacterSetMenuPopup.JOB_MENU.SUB_JOB, isLocked);
                    }else if (isLocked){
                        menu_pop_.ChangeLock(CharacterSetMenuPopup.JOB_MENU.SUB_JOB, isLocked);
                    }
                }
            }

            private void CheckUnlockAnimation()
            {
                if (start_param_.NextState == NEXT_STATE.EquipMenu)
                {
                    var isLocked = IsLockedAuxEquip();
                    // Acts only while the flag is unset: the first time the slot is found
                    // unlocked, the flag is set, the animation plays and the flags are saved with
                    // the result ignored.
                    if (!CpGameEventFlagAccessor.GetFlag(CpCharacterSetSceneFsm.kAuxEquipUnlockEffectFlagKey) && !isLocked)
                    {
                        CpGameEventFlagAccessor.SetFlag(CpCharacterSetSceneFsm.kAuxEquipUnlockEffectFlagKey, true);
                        menu_pop_.StartUnlockAnimation(CharacterSetMenuPopup.EQUIP_MENU.SUB_EQUIP);
                        fsm_.RequestEventFlgSave((success, message) => { });
                    }
                }
                else
                {
                    var isLocked = IsLockedSubJob();
                    if (!CpGameEventFlagAccessor.GetFlag(CpCharacterSetSceneFsm.kSubJobUnlockEffectFlagKey) && !isLocked)
                    {
                        CpGameEventFlagAccessor.SetFlag(CpCharacterSetSceneFsm.kSubJobUnlockEffectFlagKey, true);
                        menu_pop_.StartUnlockAnimation(CharacterSetMenuPopup.JOB_MENU.SUB_JOB);
                        fsm_.RequestEventFlgSave((success, message) => { });
                    }
                }
            }

            private void Select()
            {
                // A tap on id 1, the sub slot, while it is locked plays the NG sound and shows
                // help row 2 (equipment) or 5 (job), leaving the menu open; any other tap leaves
                // the scene.
                if (start_param_.NextState == NEXT_STATE.EquipMenu)
                {
                    if (IsLockedAuxEquip())
                    {
                        var index = 1;
                        if (menu_pop_.SelectButtonIndex == index)
                        {
                            fsm_.PlaySE(CpSoundEnum.kNgSoundId);//NG用の音再生
                            var by_primary      = UnlockHelpTablePeer.GetByPrimaryKey(2);
                            fsm_.ShowCommonPopS1Btn(by_primary.UnlockHelpDetail, null, "ＯＫ");
                            return;
                        }
                    }
                }
                else
                {
                    if (IsLockedSubJob())
                    {
                        var index = 1;
                        if (menu_pop_.SelectButtonIndex == index)
                        {
                            fsm_.PlaySE(CpSoundEnum.kNgSoundId);//NG用の音再生
                            var by_primary      = UnlockHelpTablePeer.GetByPrimaryKey(5);
                            fsm_.ShowCommonPopS1Btn(by_primary.UnlockHelpDetail, null, "ＯＫ");
                            return;
                        }
                    }
                }
                // The menu is destroyed before the fade; the next scene is started from the
                // fade-out callback.
                Destroy(root_);
                fsm_.PlaySE(CpSoundEnum.kTapSoundId);
                if (start_param_.NextState == NEXT_STATE.JobMenu)
                {
                    fsm_.FadeOut(GoJobScene);
                }else
                {
                    fsm_.FadeOut(GoEquipScene);
                }
            }

            private void GoEquipScene()
            {
                var param = new Dictionary<string, object>();
                // Button ids 0 to 3 each map to one direct-call key; any other id starts
                // CharacterSet with an empty dictionary.
                switch (menu_pop_.SelectButtonIndex)
                {
                    case 0:
                        param.Add(CpCharacterSetSceneFsm.kEquipmentSceneDirectCallKey, true);//CharacterSetSceneのenableIndexに装備を行うパラメータ
                        break;
                    case 1:
                        param.Add(CpCharacterSetSceneFsm.kAuxiliaryEquipmentSceneDirectCallKey, true);//CharacterSetSceneのenableIndexに補助装備を行うパラメータ
                        break;
                    case 2:
                        param.Add(CpCharacterSetSceneFsm.kAvatarEquipmentSceneDirectCallKey, true);//CharacterSetSceneのenableIndexにアバター装備を行うパラメータ
                        break;
                    case 3:
                        param.Add(CpCharacterSetSceneFsm.kEquipmentAbilityDirectCallKey, true);//CharacterSetSceneのenableIndexに能力差分を行うパラメータ
                        break;

                }
                fsm_.StartScene("CharacterSet", param);
            }
            private void GoJobScene()
            {
                var param = new Dictionary<string, object>();
                // Ids 0 and 1 pick the main or sub job screen; other ids pass no key.
                switch (menu_pop_.SelectButtonIndex)
                {
                    case 0:
                        param.Add(CpCharacterSetSceneFsm.kChangeMainJobSceneDirectCallKey, true);
                        break;
                    case 1:
                        param.Add(CpCharacterSetSceneFsm.kChangeSubJobSceneDirectCallKey, true);
                        break;
                }
                fsm_.StartScene("CharacterSet", param);
            }

            /// <summary>
            /// Unlike Select, this plays no sound and uses no fade; the scene is popped right after
            /// the menu is destroyed.
            /// </summary>
            private void Back()
            {
                Destroy(root_);
                fsm_.PopScene();
            }

            protected bool IsLockedSubJob()
            {
                // Locked until the dungeon whose id is the constant table's QUEST_125 value has
                // been cleared.
                return !(fsm_.GetMasterData().CheckClearedDungeon((int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.QUEST_125)));
            }

            protected bool IsLockedAuxEquip()
            {

                // Takes the support-equipment enhance entries up to the table's maximum level and
                // keeps the lowest Level. For example, entries at 30 and 20 give 20; with user
                // level 15 the slot is locked, and at level 20 it is unlocked.
                var maxLevel = fsm_.GetGameMain().MasterData.GetMaxLevelInUserEnhanceTable();
                var list = fsm_.GetGameMain().MasterData.GetUserEnhanceInfoAtUserRankOrLess((int)EnumDefine.USER_ENHANCE_ASSET_CATEGORY.SUPPORT_EQUIP, maxLevel);
                foreach (var enhanceData in list)
                {
                    if (unlock_min_rank_ > enhanceData.Level)
                    {
                        unlock_min_rank_ = enhanceData.Level;
                    }
                }
                return unlock_min_rank_ > fsm_.GetGameMain().UserInfo.UserLv.Value;
            }

        }
    }
}
