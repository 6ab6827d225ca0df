/*
 * Shows one faith entry in a popup and runs its flow as a state machine. Initialize reads the
 * start parameter, creates the popup closed, runs the initialized callback and moves to
 * OpenDetail. OpenDetail subscribes to the popup's events and opens it. Cancel or Back leads
 * through CloseDetail to Exit, which pops the scene and runs the completion callback. An ability
 * icon detours through OpenAbilityDetail and back, and limit break leaves for the "Faith" scene.
 * The static Opened flag is true from Initialize until Exit or SceneDestroy clears it.
 */
using SELLEVIK.Chopin.Core;
using UnityEngine;
using UniRx;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin {

public class FaithDetailScene : CpSceneBaseWithTitlePanelFsm
{
	// グローバルな排他制御用のフラグ
    public static bool Opened = false;
    
    public class SceneParameter
    {
        /// <summary>
        /// Initialize and Exit invoke both callbacks with no null check, so these defaults keep
        /// them callable; a caller that assigns null would make those calls throw.
        /// </summary>
        public SceneParameter()
        {
            FaithInfo = new FaithInfo();
            // nullだともしかして落ちたりしないｶﾅｧ...?
            InitializedCallback = CpChopinGameUtility.DummyFunction;
            CompleteCallback = CpChopinGameUtility.DummyFunction;
        }

        public FaithInfo FaithInfo { get; set; }
        public bool IsActiveLimitbreak { get; set; }
        public bool IsSample { get; set; }

        public System.Action InitializedCallback { get; set; }
        public System.Action CompleteCallback { get; set; }
    }

    /// <summary>
    /// Assigned in Initialize and only read by the later states.
    /// </summary>
    public SceneParameter SceneParam { get; set; }

    /// <summary>
    /// Created from a Resources prefab in Initialize and placed on the foreground canvas; every
    /// state after that uses this one instance.
    /// </summary>
    public FaithDetailPopup FaithDetailPopup { get; set; }

    /// <summary>
    /// Finished is shared by several transitions, so which state it leads to depends on the state
    /// that sends it.
    /// </summary>
    private enum StateEvent
    {
        Finished,
		GotoFaithLimitbreak,
		OpenAbilityDetail,
    }

    /// <summary>
    /// Back from OpenDetail follows the same path as the cancel button, and Destroy is accepted
    /// from any state.
    /// </summary>
    protected override void InitStateTableImpl_()
    {
        AddTransition<Initialize, OpenDetail>((int)StateEvent.Finished);
		AddTransition<OpenDetail, CloseDetail>((int)StateEvent.Finished);
		AddTransition<OpenDetail, OpenAbilityDetail>((int)StateEvent.OpenAbilityDetail);
		// GotoFaithLimitbreak has no outgoing transition here; the scene is left through
		// StartScene instead.
		AddTransition<OpenDetail, GotoFaithLimitbreak>((int)StateEvent.GotoFaithLimitbreak);
		// Coming back re-enters OpenDetail, which subscribes again but skips SetUp and Open
		// because the popup is still open.
		AddTransition<OpenAbilityDetail, OpenDetail>((int)StateEvent.Finished);
		AddTransition<CloseDetail, Exit>((int)StateEvent.Finished);

		// Backキーで信仰一覧に移行
		AddTransition<OpenDetail, CloseDetail>((int)CpSceneBaseFsm.StateEvent.Back);
		AddAnyTransition<SceneDestroy>((int)CpSceneBaseFsm.StateEvent.Destroy);

		SetStartState<Initialize>();
	}

    /// <summary>
    /// 初期化状態
    /// </summary>
    protected class Initialize : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
        public override void Enter()
        {
            // グローバルな排他制御用のフラグ
            FaithDetailScene.Opened = true;
            var scene = Owner as FaithDetailScene;
            // A missing or wrongly typed start parameter falls back to an empty default.
            scene.SceneParam = Owner.StartParameter as FaithDetailScene.SceneParameter ?? new FaithDetailScene.SceneParameter();

            scene.FaithDetailPopup = Object.Instantiate(Resources.Load<FaithDetailPopup>("UI/Faith/FaithDetailPop"));
            scene.AddForeGroundCanvas(scene.FaithDetailPopup);
            // The popup is created closed; OpenDetail opens it only when not already open, so
            // returning from the ability view does not reopen it.
            scene.FaithDetailPopup.Close();

            scene.SceneParam.InitializedCallback();
            // Reset after the call so the callback runs only once.
            scene.SceneParam.InitializedCallback = CpChopinGameUtility.DummyFunction;

            Fsm.SendEvent((int)StateEvent.Finished);
        }
    }
    /// <summary>
    /// 信仰者詳細オープン状態
    /// </summary>
    protected class OpenDetail : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
        /// <summary>
        /// The four handles are created in Enter and released in Exit.
        /// </summary>
        FaithDetailScene scene_;

        System.IDisposable disposable_OnClickCancelEvent_;
		System.IDisposable disposable_OnClickLimitbreakEvent_;
		System.IDisposable disposable_OnSelectAbilityIconEvent_;
		System.IDisposable disposable_OnChangedAbilityViewEvent_;

        public override void Enter()
        {
            scene_ = Owner as FaithDetailScene;

            // Subscriptions live only while in this state and are disposed in Exit, so popup
            // events cannot fire transitions from other states.
            disposable_OnClickCancelEvent_ = scene_.FaithDetailPopup.OnClickCancelEvent.Subscribe(_ => OnClick_CancelBtn());
			disposable_OnClickLimitbreakEvent_ = scene_.FaithDetailPopup.OnClickLimitbreakEvent.Subscribe(OnClick_LimitbreakBtn);
			disposable_OnSelectAbilityIconEvent_ = scene_.FaithDetailPopup.OnSelectAbilityIconEvent.Subscribe(OnSelect_AbilityIcon);
			// Changing the ability view only plays a sound and starts no transition.
			disposable_OnChangedAbilityViewEvent_ = scene_.FaithDetailPopup.OnChangedAbilityViewEvent.Subscribe(_ => scene_.PlaySE(CpSoundEnum.kOkSoundId));

			if (!scene_.FaithDetailPopup.IsOpened)
            {
                scene_.FaithDetailPopup.SetUp(scene_.SceneParam.FaithInfo, scene_, scene_.SceneParam.IsActiveLimitbreak, scene_.SceneParam.IsSample);
                scene_.FaithDetailPopup.Open(CpChopinGameUtility.DummyFunction);
            }
        }
        public override void Exit()
        {
            disposable_OnClickCancelEvent_.Dispose();
			disposable_OnClickLimitbreakEvent_.Dispose();
			disposable_OnSelectAbilityIconEvent_.Dispose();
			disposable_OnChangedAbilityViewEvent_.Dispose();
		}

        private void OnClick_CancelBtn()
        {
            Fsm.SendEvent((int)StateEvent.Finished);
        }
		
		private void OnClick_LimitbreakBtn(FaithInfo faith_info)
		{
			// 信仰限界突破へ
			scene_.PlaySE (CpSoundEnum.kOkSoundId);
			// The FaithInfo travels as the transition parameter that GotoFaithLimitbreak reads.
			Fsm.SendEvent ((int)StateEvent.GotoFaithLimitbreak, faith_info);
		}

		private void OnSelect_AbilityIcon(FaithInfo.FaithAbility faith_ability)
		{
			// The chosen ability becomes the TransitionParameter read by OpenAbilityDetail.
			Fsm.SendEvent((int)StateEvent.OpenAbilityDetail, faith_ability);
		}
	}

	/// <summary>
	/// 信仰者詳細クローズ状態
	/// </summary>
	protected class CloseDetail : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
        public override void Enter()
        {
            var scene = Owner as FaithDetailScene;
            scene.PlaySE (CpSoundEnum.kCancelSoundId);
            // Finished is sent from the close callback, so Exit begins only once the popup reports
            // it has closed.
            scene.FaithDetailPopup.Close(() =>
            {
                Fsm.SendEvent((int)StateEvent.Finished);
            });
        }
    }

    /// <summary>
    /// 信仰者詳細終了状態
    /// </summary>
    protected class Exit : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
        FaithDetailScene scene_;

        public override void Enter()
        {
            scene_ = Owner as FaithDetailScene;

            // Popping is deferred to a coroutine so it can wait for this scene to be on top.
            scene_.StartCoroutineCall(PopSceneCoroutine());
        }

        System.Collections.IEnumerator PopSceneCoroutine()
        {
            // Waits until this scene is on top so PopScene removes this scene and not another
            // pushed above it.
            while(!(scene_.GetGameMain().TopScene is FaithDetailScene))
            {
                yield return null;
            }

            // Cleared before popping so the completion callback can open a new detail scene.
            FaithDetailScene.Opened = false;

            scene_.PopScene();
            // The callback runs after PopScene and is then reset, so it fires at most once.
            scene_.SceneParam.CompleteCallback();
            scene_.SceneParam.CompleteCallback = CpChopinGameUtility.DummyFunction;
        }
    }
	
	/// <summary>
	/// 信仰限界への遷移
	/// </summary>
	protected class GotoFaithLimitbreak : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		public override void Enter ()
		{
			var scene = Owner as FaithDetailScene;
            // A missing or wrongly typed parameter falls back to an empty FaithInfo.
            var faith_info = Fsm.TransitionParameter as FaithInfo ?? new FaithInfo();
			
			// スロットに戻らないのでコールバックはしない
			scene.FaithDetailPopup.Close (() => { });
			// The "Faith" scene starts only after the fade-out finishes, with flags asking it to
			// open limit break directly for this faith.
			scene.FadeOut (() => {
				scene.StartScene("Faith", new FaithSceneFsm.SceneStartParameter() {
					direct_open_limit_break = true,
					direct_limit_break_faith = faith_info
				});
			}, false);
		}
	}
	
	/// <summary>
	/// スキルの詳細を開く
	/// </summary>
	protected class OpenAbilityDetail : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
	{
		public override void Enter ()
		{
			var scene = Owner as FaithDetailScene;
			// A missing parameter yields a default ability; its AbilityInfo must be non-null or
			// this line throws.
			var faith_ability = Fsm.TransitionParameter as FaithInfo.FaithAbility ?? new FaithInfo.FaithAbility();

			// The Finished event is sent from the ability detail's close callback, which returns
			// the flow to OpenDetail.
			scene.ShowAbilityDetail (faith_ability.AbilityInfo.AbilityId, faith_ability.AbilityInfo.AssetCategory, CpAbilityDetailSceneFsm.ViewType.Faith, AbilityInfo.kInitialExp, 
				() => Fsm.SendEvent((int)StateEvent.Finished), false);
		}
	}

    /// <summary>
    /// シーン破棄状態
    /// </summary>
    private class SceneDestroy : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
    {
        public override void Enter()
        {
			Debug.LogFormat ("<color=cyan>[ {0} ] SceneDestroy ###############################</color>", this);
            // Clears the flag here as well, so a scene destroyed without passing through Exit does
            // not leave Opened set.
            FaithDetailScene.Opened = false;
        }
    }
}

}
