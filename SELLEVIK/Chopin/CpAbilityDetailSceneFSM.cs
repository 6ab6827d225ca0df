/*
 * Runs the ability detail popup as a two-state machine. Initialize turns the start parameter into
 * either a plain ability info or a job ability info stored on the scene, then fires Finished to
 * move into Detail. Detail has no outgoing transition, so the machine stays there. Detail creates
 * the detail popup once, fills it from whichever info was stored, and binds its buttons only after
 * it has opened. For job abilities, Level Up opens a normal or mythic confirm popup; OK sends a
 * strengthen request and, on success, writes the new level and merit points into the user info,
 * refreshes the detail popup and rebinds it. The static Opened flag is set on entry and cleared on
 * close or Exit.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// アビリティ詳細ポップ
    /// </summary>
    public class CpAbilityDetailSceneFsm : CpSceneBaseWithTitlePanelFsm
    {
		#region Fsm
        /// <summary>
        /// 状態遷移設定
        /// </summary>
        protected override void InitStateTableImpl_()
        {
            // This is the table's only transition: Initialize moves to Detail when it sends
            // Finished.
            AddTransition<Initialize, Detail>((int)StateEvent.Finished);
            SetStartState<Initialize>();
        }

        /// <summary>
        /// イベント
        /// </summary>
        private enum StateEvent
        {
            /// <summary>
            /// The int value of Finished must match the cast used in AddTransition and in SendEvent
            /// inside Initialize.Enter.
            /// </summary>
            Finished = 0,
            Init,
            Detail,
        }
        #endregion

		#region StartParameterParam
        /// <summary>
        /// 起動時パラメータ
        /// </summary>
        public class CpAbilityDetailSceneParam
        {
            /// <summary>
            /// These defaults let Initialize run even without a start parameter. JobAbilityInfo is
            /// never null here, so the JobAbilityId check in Initialize always has an object to
            /// read, and ClosedCallback is a no-op instead of null.
            /// </summary>
            public CpAbilityDetailSceneParam()
            {
                ViewType = ViewType.Default;
                AssetCategory = EnumDefine.ASSET_CATEGORY.INVALID;
                JobAbilityInfo = new JobAbilityInfo();
                ClosedCallback = () => { };
            }
            /// <summary>
            /// アビリティID
            /// </summary>
            public int AbilityId { get; set; }
            /// <summary>
            /// アビリティ表示タイプ
            /// </summary>
            public ViewType ViewType { get; set; }
            /// <summary>
            /// 取得経験値
            /// </summary>
            public long Exp { get; set; }

            /// <summary>
            /// 取得したアセットカテゴリー
            /// </summary>
            public EnumDefine.ASSET_CATEGORY AssetCategory { get; set; }

            /// <summary>
            /// JobAbilityInfo
            /// </summary>
            public JobAbilityInfo JobAbilityInfo { get; set; }

            /// <summary>
            /// ポップ画面を閉じた時の通知先
            /// </summary>
            public Action ClosedCallback { get; set; }
        };
        #endregion

		#region PublicMethod
        /// <summary>
        /// 開いてるか？
        /// </summary>
        public static bool Opened = false;
		#endregion

		#region PrivateMethod
        /// <summary>
        /// 初期化処理
        /// </summary>
        protected class Initialize : StateBase
        {
            public override void Enter()
            {
                // Opened is cleared again in the close callback and in Detail.Exit.
                Opened = true;

                CpAbilityDetailSceneFsm _scene = Owner as CpAbilityDetailSceneFsm;
                // A missing StartParameter, or one of another type, makes `as` return null. In
                // that case a default parameter is used instead.
                var _param = Owner.StartParameter as CpAbilityDetailSceneParam ?? new CpAbilityDetailSceneParam();

                var _info = new AbilityInfoBase();
                // A positive AbilityId takes priority. The job ability path is tried only when
                // AbilityId is zero or negative.
                if (_param.AbilityId > 0)
                {
                    // アビリティ情報設定
                    if (_param.ViewType == ViewType.Default)
                    {
                        // The user's owned copy is preferred. If the container returns an info
                        // with a different id, the ability is not owned, and a fresh info is built
                        // from the parameter's id, category and Exp.
                        _info = _scene.GetGameMain().UserInfo.AbilityContainer.GetAbility(_param.AbilityId, _param.AssetCategory);
                        if (_info.AbilityId != _param.AbilityId)
                        {
                            _info = new AbilityInfo(_param.AbilityId, _param.AssetCategory, _param.Exp);
                        }
                    }
                    else if (_param.ViewType == ViewType.Sample)
                    {
                        // Sample mode shows the ability at its maximum level. If the user owns it,
                        // PossesionLevel records the owned level, which Detail passes to the popup
                        // as its last argument.
                        _info = AbilityUtil.CreateLevelMaxAbilityInfo(_param.AbilityId, _param.AssetCategory);
                        AbilityInfo _abilityInfo;
                        if (_scene.GetGameMain().UserInfo.AbilityContainer.TryGetAbility(_info.AbilityId, _info.AssetCategory, out _abilityInfo))
                        {
                            _scene.PossesionLevel = _abilityInfo.Level;
                        }
                    }
                    else
                    {
                        // OtherUser, Battle and Faith views build the info purely from the
                        // parameter's id, category and Exp.
                        _info = new AbilityInfo(_param.AbilityId, _param.AssetCategory, _param.Exp);
                    }
                }
                else if (_param.JobAbilityInfo.JobAbilityId > 0)
                {
                    // Detail picks the job ability display only when JobAbilityInfo is non-null,
                    // and this is the only place Initialize sets it.
                    _scene.JobAbilityInfo = _param.JobAbilityInfo;
                }
                // AbilityInfoBase is always assigned; in the job ability path it is the empty
                // AbilityInfoBase created above.
                _scene.AbilityInfoBase = _info;
                _scene.ClosedCallback = _param.ClosedCallback;
                // Sending Finished moves the machine into Detail through the transition set up in
                // InitStateTableImpl_.
                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }
        /// <summary>
        /// アビリティ詳細状態
        /// </summary>
        protected class Detail : StateBase
        {
            /// <summary>
            /// シーン
            /// </summary>
            private CpAbilityDetailSceneFsm scene_;

            public override void Enter()
            {
                scene_ = Owner as CpAbilityDetailSceneFsm;
                var _user = scene_.GetGameMain().UserInfo;
                // The popup is created once, hidden, and added to the foreground canvas. Later
                // entries reuse the same instance.
                if (scene_.DetailPopup == null)
                {
                    scene_.DetailPopup = UnityEngine.Object.Instantiate(scene_.ab_detail_popup_base_);
                    scene_.DetailPopup.gameObject.SetActive(false);
                    scene_.AddForeGroundCanvas(scene_.DetailPopup);
                }

                if (scene_.JobAbilityInfo != null)
                {
                    // When the current character has the job, the popup gets the character's own
                    // job ability, with its current level.
                    var _job = _user.CurrentCharacter.JobContainer.GetJob(scene_.JobAbilityInfo.JobAbilityData.JobId);
                    if (_job != null)
                    {
                        // The popup is given the scene itself along with the job, the job ability
                        // and the user.
                        scene_.DetailPopup.SetUp(scene_, _job, _job.AbilityContainer.GetJobAbility(scene_.JobAbilityInfo.JobAbilityId), _user);
                    }
                    else
                    {
                        // When the character lacks the job, a new JobInfo is built from the
                        // ability's JobId. A JobAbilityInfo carrying only the three data tables is
                        // built beside it, so the popup can still show the ability.
                        _job = new JobInfo(scene_.JobAbility.JobId, 0, false);
                        var _job_info = new JobAbilityInfo()
                        {
                            AbilityData = scene_.JobAbilityInfo.AbilityData,
                            AbilityStatusData = scene_.JobAbilityInfo.AbilityStatusData,
                            JobAbilityData = scene_.JobAbilityInfo.JobAbilityData,
                        };
                        scene_.DetailPopup.SetUp(scene_, _job, _job_info, _user);
                    }
                }
                else
                {
                    var _param = Owner.StartParameter as CpAbilityDetailSceneParam ?? new CpAbilityDetailSceneParam();
                    // The five flags come from ViewType. The first is true only for Sample, the
                    // third is false for Battle and Faith, and the last two are false only for
                    // Faith. For example, Battle gives false, false, false, true, true, and
                    // Default gives false, false, true, true, true.
                    scene_.DetailPopup.SetUp(
                        scene_,
                        scene_.AbilityInfoBase,
                        _param.ViewType == ViewType.Sample,
                        false,
                        _param.ViewType == ViewType.Battle || _param.ViewType == ViewType.Faith ? false : true,
                        _param.ViewType == ViewType.Faith ? false : true,
                        _param.ViewType == ViewType.Faith ? false : true,
						scene_.PossesionLevel
                    );
                }

                // Buttons and the back key are bound only when Open calls AddEvent back.
                scene_.DetailPopup.Open(AddEvent);
            }

            /// <summary>
            /// 閉じるボタン押下
            /// </summary>
            private void HandleOnClickCloseEvent()
            {
                // A close request that arrives while the popup is not open is dropped.
                if (!scene_.DetailPopup.IsOpened)
                {
                    return;
                }

                scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                // The close handler and back key are disarmed before the close animation starts,
                // so a second tap or back press during it does nothing.
                scene_.DetailPopup.OnClickCloseEvent = CpChopinGameUtility.DummyFunction;
                scene_.SetOnPressBackKeyCallback(null);
                scene_.DetailPopup.Close(() =>
                {
                    // ClosedCallback is invoked once and then nulled, so it cannot fire a second
                    // time.
                    if (scene_.ClosedCallback != null)
                    {
                        scene_.ClosedCallback();
                        scene_.ClosedCallback = null;
                    }

                    Opened = false;
                    // The scene is popped only when the top scene is a CpAbilityDetailSceneFsm.
                    var _popup = scene_.GetGameMain().TopScene;
                    if (_popup as CpAbilityDetailSceneFsm != null)
                    {
                        scene_.PopScene();
                    }
                });
            }

            /// <summary>
            /// レベルアップ押下
            /// </summary>
            private void OnTapLevelUp()
            {
                // The detail popup's buttons are muted while a confirm popup is in front of it.
                ClearEvent();

                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                CpUserInfo _user = scene_.GetGameMain().UserInfo;

                // Mythic job abilities use their own confirm popup. Both popups are created
                // lazily, on first use, the same way as the detail popup.
                if (scene_.JobAbility.AbilityType == (int)EnumDefine.JOB_ABILITY_TYPE.MYTHIC)
                {
                    var _job = _user.CurrentCharacter.JobContainer.GetJob(scene_.JobAbilityInfo.JobAbilityData.JobId);
                    if (scene_.MythicConfirmPopup == null)
                    {
                        scene_.MythicConfirmPopup = UnityEngine.Object.Instantiate(scene_.mythic_detail_confirm_popup_base_);
                        scene_.MythicConfirmPopup.gameObject.SetActive(false);
                        scene_.AddForeGroundCanvas(scene_.MythicConfirmPopup);
                    }
                    // The mythic popup is set up with the scene, while the normal one takes only
                    // the user and the job ability.
                    scene_.MythicConfirmPopup.SetUp(scene_, scene_.JobAbilityInfo, _user);
                    scene_.MythicConfirmPopup.Open(AddMythicConfirmPopEvent);
                }
                else
                {
                    if (scene_.ConfirmPopup == null)
                    {
                        scene_.ConfirmPopup = UnityEngine.Object.Instantiate(scene_.ab_confirm_popup_base_);
                        scene_.ConfirmPopup.gameObject.SetActive(false);
                        scene_.AddForeGroundCanvas(scene_.ConfirmPopup);
                    }

                    scene_.ConfirmPopup.SetUp(_user, scene_.JobAbilityInfo);
                    scene_.ConfirmPopup.Open(AddConfirmPopEvent);
                }
            }

            /// <summary>
            /// はいボタン押下
            /// </summary>
            private void OnTapOk()
            {
                // OK is shared by both confirm popups, so it clears whichever one is showing. This
                // keeps a second tap from sending another request.
                if (scene_.JobAbility.AbilityType == (int)EnumDefine.JOB_ABILITY_TYPE.MYTHIC)
                {
                    ClearMythicConfirmPopEvent();
                }
                else
                {
                    ClearConfirmPopEvent();
                }
                scene_.PlaySE(CpSoundEnum.kOkSoundId);

                // 通信中表示
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent,
                    CpCommonLoading.CpStateTextType.Communicating);

                // 通信
                GenericClient<JobAbilityStrengthenRequest, JobAbilityStrengthenResponse>.DoRequest(
                    (r) =>
                    {
                        // The request carries only the job ability id.
                        r.job_ability_id = scene_.JobAbility.JobAbilityId;
                    },
                    (r) =>
                    {
                        // The loading overlay is hidden before the response is handled, on both
                        // success and failure.
                        scene_.GetCommonLoading().Hide();
                        OnCompleteConnection(r);
                    }, true);
            }
            /// <summary>
            /// キャンセルボタン押下
            /// </summary>
            private void OnTapCancel()
            {
                // Cancel clears the confirm bindings and, once the popup has closed, rebinds the
                // detail popup through AddEvent.
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                ClearConfirmPopEvent();
                scene_.ConfirmPopup.Close(AddEvent);
            }
            /// <summary>
            /// 確認ポップにイベント追加
            /// </summary>
            private void AddConfirmPopEvent()
            {
                scene_.ConfirmPopup.mCallbackOK = OnTapOk;
                scene_.ConfirmPopup.mCallbackCancel = OnTapCancel;
                // The back key is routed to the same cancel handler as the Cancel button.
                scene_.SetOnPressBackKeyCallback(OnTapCancel);
            }
            /// <summary>
            /// 確認ポップのイベント破棄
            /// </summary>
            private void ClearConfirmPopEvent()
            {
                scene_.ConfirmPopup.mCallbackOK = null;
                scene_.ConfirmPopup.mCallbackCancel = null;
                scene_.SetOnPressBackKeyCallback(null);
            }
            /// <summary>
            /// キャンセルボタン押下
            /// </summary>
            private void OnTapMythicCancel()
            {
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                ClearMythicConfirmPopEvent();
                scene_.MythicConfirmPopup.Close(AddEvent);
            }
            /// <summary>
            /// 確認ポップにイベント追加
            /// </summary>
            private void AddMythicConfirmPopEvent()
            {
                scene_.MythicConfirmPopup.OnClickLevelUpEvent = OnTapOk;
                scene_.MythicConfirmPopup.OnClickCloseEvent = OnTapMythicCancel;
                // The back key follows the mythic popup's close handler, just as it follows Cancel
                // on the normal popup.
                scene_.SetOnPressBackKeyCallback(OnTapMythicCancel);
            }
            /// <summary>
            /// 確認ポップのイベント破棄
            /// </summary>
            private void ClearMythicConfirmPopEvent()
            {
                scene_.MythicConfirmPopup.OnClickLevelUpEvent = null;
                scene_.MythicConfirmPopup.OnClickCloseEvent = null;
                scene_.SetOnPressBackKeyCallback(null);
            }
            /// <summary>
            /// レベルアップ通信完了時
            /// </summary>
            /// <param name="_res">レスポンス</param>
            private void OnCompleteConnection(JobAbilityStrengthenResponse _res)
            {
                // On a non-zero result the confirm popup stays open. The message's close callback
                // restores the bindings that OnTapOk cleared, so the user can retry or cancel.
                if (_res.result != 0)
                {
                    if (scene_.JobAbility.AbilityType == (int)EnumDefine.JOB_ABILITY_TYPE.MYTHIC)
                    {
                        scene_.ShowCommonPopS1Btn(_res.detail, AddMythicConfirmPopEvent);
                    }
                    else
                    {
                        scene_.ShowCommonPopS1Btn(_res.detail, AddConfirmPopEvent);
                    }
                    return;
                }

                // データを更新
                var _user_info = scene_.GetGameMain().UserInfo;
                // The server's new level and merit points are written into the local user info
                // first. The refreshed popup, and the next ConfirmPopup.SetUp, read from there.
                _user_info.CurrentCharacter.JobContainer.GetJob(scene_.JobAbility.JobId).AbilityContainer.SetJobAbilityLevel(_res.job_ability_id, _res.ability_level);
                scene_.GetGameMain().UserInfo.UserMeritPoint.Value = _res.meripo;

                // 表示更新
                var _job = scene_.GetGameMain().UserInfo.CurrentCharacter.JobContainer.GetJob(scene_.JobAbility.JobId);
                // The job ability is read back from the container, so the popup shows the level
                // that was just set.
                scene_.DetailPopup.SetUp(scene_, _job, _job.AbilityContainer.GetJobAbility(scene_.JobAbilityInfo.JobAbilityId), _user_info);

                // 職ページのリフレッシュ通知
                var _job_change_scene = UnityEngine.Object.FindObjectOfType<CpJobChangeSceneFsm>();
                // If a job change scene exists, it is flagged to refresh, because the job's
                // ability levels have changed.
                if (_job_change_scene != null)
                {
                    _job_change_scene.IsNeedRefresh = true;
                }

                if (scene_.JobAbility.AbilityType == (int)EnumDefine.JOB_ABILITY_TYPE.MYTHIC)
                {
                    // After the confirm popup closes, the detail popup is reactivated, animated
                    // and rebound, the same as in the normal branch below.
                    scene_.MythicConfirmPopup.Close(()=> {
                        scene_.DetailPopup.SetActive(true);
                        scene_.DetailPopup.PlayAnim();
                        AddEvent();
                    });
                }
                else
                {
                    scene_.ConfirmPopup.Close(()=>{
                        scene_.DetailPopup.SetActive(true);
                        scene_.DetailPopup.PlayAnim();
                        AddEvent();
                    });
                }
            }

            /// <summary>
            /// ボタンにイベント追加
            /// </summary>
            private void AddEvent()
            {
                // The back key maps to the same close handler as the Close button.
                scene_.DetailPopup.OnClickLevelUpEvent = OnTapLevelUp;
                scene_.DetailPopup.OnClickCloseEvent = HandleOnClickCloseEvent;
                scene_.SetOnPressBackKeyCallback(HandleOnClickCloseEvent);

                // レイヤー再設定
                scene_.GetForeGroundCanvas().ReorderUI();
            }

            /// <summary>
            /// ボタンのイベント破棄
            /// </summary>
            private void ClearEvent()
            {
                // The detail buttons get the dummy function rather than null, so taps do nothing
                // until AddEvent rebinds them.
                scene_.DetailPopup.OnClickCloseEvent = CpChopinGameUtility.DummyFunction;
                scene_.DetailPopup.OnClickLevelUpEvent = CpChopinGameUtility.DummyFunction;
                scene_.SetOnPressBackKeyCallback(null);
            }

            public override void Exit()
            {
                // Leaving the state clears Opened, the popup's tween completion handler and the
                // button bindings.
                Opened = false;
                scene_.DetailPopup.OnTweenComplete(null);
                ClearEvent();
            }
        }
		#endregion

		#region PublicProperty

        /// <summary>
        /// 表示タイプ
        /// </summary>
        public enum ViewType : int
        {
            /// <summary>
            /// Initialize and Detail branch on these values.
            /// </summary>
            Default = 0, //!< 通常
            OtherUser = 1, //!< 自分以外の他ユーザー情報
            Sample = 2, //!< サンプル用
            Battle = 3, //<! バトル中
            Faith = 4, //<! 信仰詳細
        }

        /// <summary>
        /// 表示情報
        /// </summary>
        public AbilityInfoBase AbilityInfoBase { get; set; }
        /// <summary>
        /// 職業アビリティ
        /// </summary>
        public JobAbilityInfo JobAbilityInfo { get; set; }
        /// <summary>
        /// 表示情報_職業アビリティ
        /// </summary>
        public JobAbilityTable.JobAbilityData JobAbility { get { return JobAbilityInfo.JobAbilityData; } }

		/// <summary>
		/// 所持数
		/// </summary>
		public int PossesionLevel { get; set; }

        /// <summary>
        /// アビリティポップを閉じた時の呼び出し先
        /// </summary>
        public Action ClosedCallback { get; set; }

        #endregion

        /// <summary>
        /// アビリティ詳細ポップ
        /// </summary>
        public CpAbilityDetailPopup DetailPopup { get; set; }
        /// <summary>
        /// アビリティ強化確認ポップ
        /// </summary>
        public CpAbilityDetailConfirm ConfirmPopup { get; set; }
        /// <summary>
        /// アビリティ（神話）強化確認ポップ
        /// </summary>
        public CpMythicAbilityDetailConfirm MythicConfirmPopup { get; set; }
        /// <summary>
        /// アビリティ情報Popup
        /// </summary>
        [SerializeField]
        CpAbilityDetailPopup ab_detail_popup_base_;
        /// <summary>
        /// アビリティ強化ポップ
        /// </summary>
        [SerializeField]
        CpAbilityDetailConfirm ab_confirm_popup_base_;
        /// <summary>
        /// アビリティ（神話）強化ポップ
        /// </summary>
        [SerializeField]
        CpMythicAbilityDetailConfirm mythic_detail_confirm_popup_base_;
    }
}
