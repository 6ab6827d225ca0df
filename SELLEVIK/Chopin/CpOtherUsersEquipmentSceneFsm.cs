/*
 * Scene state machine that fetches another user's equipment details from the server and displays
 * them. Initialize reads the start parameter, shows a loading overlay and requests the equipment.
 * On a usable response it stores the result in EquipmentStatusInfo and sends Finished, which moves
 * the machine to EquipmentDetail. EquipmentDetail shows the details, and closing them calls the
 * parameter's callback and pops the scene. If the response has no usable equipment, the scene
 * calls the callback and pops without reaching EquipmentDetail.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;
using System.Collections.ObjectModel;       // ReadOnlyCollection
using Random = UnityEngine.Random;

using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
    public class CpOtherUsersEquipmentSceneFsm : CpSceneBaseWithTitlePanelFsm
    {
        /// <summary>
        /// 状態遷移に利用するイベント.
        /// </summary>
        private enum StateEvent
        {
            Finished,             ///< 終了.
        }

        /// <summary>
        /// セットアップで利用する画面パラメータ.
        /// </summary>
        public class CpOtherUserEquipmentSceneParam
        {
            /// <summary>
            /// Defaulting to a dummy function lets the states call callback() without a null check
            /// when the caller never assigns one.
            /// </summary>
            public CpOtherUserEquipmentSceneParam()
            {
                callback = CpChopinGameUtility.DummyFunction;
            }

            /// <summary> 対象ユーザのＩＤ </summary>
            public long user_id;

            /// <summary> 装備詳細したユーザ装備ＩＤ </summary>
            public ulong user_equipment_id;

            /// <summary> シーン戻るコールバック </summary>
            public Action callback;
        }

        /// <summary>
        /// シーン初期化.
        /// </summary>
        protected class Initialize : StateBase
        {
            public override void Enter()
            {
                CpOtherUsersEquipmentSceneFsm scene = Owner as CpOtherUsersEquipmentSceneFsm;
                // A missing or differently typed start parameter falls back to a default one with
                // zero IDs and the dummy callback.
                scene.SceneParam = Owner.StartParameter as CpOtherUserEquipmentSceneParam ?? new CpOtherUserEquipmentSceneParam();

                // 通信中.
                scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                new CpEquipmentDetailClient().DoRequest(scene.SceneParam.user_id, scene.SceneParam.user_equipment_id, (response) =>
                {
                    // 通信完了待ち.
                    scene.GetCommonLoading().Hide();

                    Map77_equipmentStatusInfo status_info = response.equipmentStatusInfo;
                    // A null status or a negative ei counts as no equipment. In that case the
                    // callback runs before the scene is popped, and no state change is sent.
                    if (status_info == null || status_info.ei < 0)
                    {// 装備情報が無い場合は戻るのみ.
                        scene.SceneParam.callback();
                        scene.PopScene();
                        return;
                    }

                    // 装備情報を登録.
                    CpEquipmentStatusInfo equipment_status = new CpEquipmentStatusInfo().ImportReflection(status_info);

                    if ((equipment_status.EquipmentData) == null)
                    {// 装備情報データが無い場合は戻るのみ.
                        scene.SceneParam.callback();
                        scene.PopScene();
                        return;
                    }
                    scene.EquipmentStatusInfo = equipment_status;
                    // Only reached once EquipmentStatusInfo is set, which EquipmentDetail.Enter
                    // then reads.
                    Fsm.SendEvent((int)StateEvent.Finished);
                });
            }
        }

        /// <summary>
        /// 装備詳細表示.
        /// </summary>
        protected class EquipmentDetail : StateBase
        {
            public override void Enter()
            {
                CpOtherUsersEquipmentSceneFsm scene = Owner as CpOtherUsersEquipmentSceneFsm;

                // The close action keeps the same order as the early exits in Initialize: callback
                // first, then pop.
                scene.ShowEquipmentDetail(scene.EquipmentStatusInfo, () =>
                {
                    scene.SceneParam.callback();
                    scene.PopScene();
                });
            }
        }

        /// <summary>
        /// シーン初期化のパラメータ取得.
        /// </summary>
        public CpOtherUserEquipmentSceneParam SceneParam
        {
            get;
            set;
        }

        /// <summary>
        /// ユーザ装備にひもづく、装備情報.
        /// </summary>
        public CpEquipmentStatusInfo EquipmentStatusInfo
        {
            get;
            set;
        }

        protected override void InitStateTableImpl_()
        {
            //  各ステートの登録.
            this.AddTransition<Initialize, EquipmentDetail>((int)StateEvent.Finished);

            // Initialize is entered first, and Finished is the only registered transition.
            this.SetStartState<Initialize>();
        }
    }
}
