/*
 * Shows the gem bonus popup as a two-state scene. Initialize loads the bonus list for the current
 * server time. It works out the crystal-based level and the beginner-bonus flag, stores both on
 * the scene, then sends the event that moves to GemBonusDetail. GemBonusDetail creates the popup
 * on its first entry, fills it from that stored state, and routes both the popup's close event and
 * the back key to one close handler, which pops the scene once the popup has closed. The static
 * Opened flag is set on entering Initialize and cleared on leaving GemBonusDetail, and CloseScene
 * lets outside code close a live scene.
 */
using System;
using System.Collections.Generic;


using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Unity5;

namespace SELLEVIK.Chopin
{
	public class CpGemBonusSceneFsm : CpSceneBaseWithTitlePanelFsm
	{
		/// <summary>
		/// Level passed to the popup. In the beginner bonus it is the number of bonus entries
		/// rather than the crystal-based level.
		/// </summary>
		int current_bonus_level_ = 0;
		bool is_beginner_bonus_ = false;
		/// <summary>
		/// Bonus list for the current server time. It stays null until Initialize.Enter fills it,
		/// and GemBonusDetail reads it, so Initialize must run first.
		/// </summary>
		List<GemBonusTable.GemBonusData> datas_ = null;

        /// <summary>
        /// Static, so it is shared by every instance. It is true from Initialize.Enter until
        /// GemBonusDetail.Exit.
        /// </summary>
        public static bool Opened = false;
		
		/// <summary>
		/// 現在所持しているクリスタルの個数に対応したボーナスのレベル
		/// </summary>
		public int CurrentLevel	{
			get { return current_bonus_level_; }
			set { current_bonus_level_ = value; }
		}

		/// <summary>初心者ボーナスかどうか</summary>
		public bool IsBeginnerBonus
		{
			get { return is_beginner_bonus_; }
			set { is_beginner_bonus_ = value; }
		}
		
		/// <summary>ボーナス全種類のデータ</summary>
		public List<GemBonusTable.GemBonusData> GemBonusData
		{
			get { return datas_; }
			set { datas_ = value; }
		}
		
		/// <summary>
		/// Template set in the inspector and cloned into ui_ the first time GemBonusDetail is
		/// entered.
		/// </summary>
		[UnityEngine.SerializeField]
		CpHappyPowerPopup ui_base_;

		/// <summary>ベースのポップアップ</summary>
		public CpHappyPowerPopup HappyPowerPopupBase
		{
			get { return ui_base_; }
		}
		
		/// <summary>
		/// Live popup instance. It is null until the first GemBonusDetail entry and reused after
		/// that.
		/// </summary>
		CpHappyPowerPopup ui_;

		public CpHappyPowerPopup HappyPowerPopup
		{
			get { return ui_; }
			set { ui_ = value; }
		}

		// ------------------------------------------------------------------
		// inherit from CpSceneBaseFsm
		// ------------------------------------------------------------------

		protected override void InitStateTableImpl_()
		{
			// Initialize moves to GemBonusDetail on this event, which Initialize sends itself at
			// the end of Enter.
			state_machine_.AddTransition<Initialize, GemBonusDetail>( (int)StateEvent.GemBonusDetail );
			
			state_machine_.SetStartState< Initialize >();
		}

		protected override float GetCanvasDepth()
		{
			return 5;
		}

		/// <summary>
		/// Finds a live scene of this type and does nothing if there is none. The popup is closed
		/// with no callback and the scene is popped at once, whereas the close button pops only
		/// after the close finishes.
		/// </summary>
		public static void CloseScene()
		{
			var sc = UnityEngine.Object.FindObjectOfType<CpGemBonusSceneFsm>();
			if ( sc != null )
			{
				if ( sc.HappyPowerPopup != null )
				{
					sc.HappyPowerPopup.Close();
				}
				
				sc.PopScene();
			}
		}
		
		
		protected class Initialize : StateBase
		{
			CpGemBonusSceneFsm	scene_ = null;
			CpUserInfo			user_info_ = null;
			CpServerTimeUpdater server_time_updater_;
			
			public override void Enter()
			{
				Opened = true;
				this.scene_ = Owner as CpGemBonusSceneFsm;
				this.user_info_ = scene_.GetGameMain().UserInfo;
				server_time_updater_ = scene_.GetGameMain ().GetComponent<CpServerTimeUpdater> ();
				scene_.GemBonusData = GemBonusTablePeer.GetGemBonuses(server_time_updater_.ServerTime);
				int max_bonus_level = scene_.GemBonusData.Count;
				// Computed even when the beginner bonus replaces it below.
				int current_bonus_level = GemBonusTablePeer.GetCurrentGemBonusLevel(server_time_updater_.ServerTime, scene_.GetGameMain().UserInfo.CurrentCrystal);
				//	初心者ボーナスの場合、現在所持クリスタルから、どの効果範囲かを決めるのではなく、
				//	もう全部の効果を適応させているということにしたい。
				scene_.IsBeginnerBonus = GetIsBeginnerBonus();
				// Example: with 5 bonus entries a beginner sees level 5 whatever their crystal
				// count; otherwise the crystal-based level is used.
				scene_.CurrentLevel = scene_.IsBeginnerBonus ? max_bonus_level : current_bonus_level;
				
				// Sent last so the next state finds GemBonusData, CurrentLevel and IsBeginnerBonus
				// already set.
				Fsm.SendEvent((int)StateEvent.GemBonusDetail);
			}
			
			private bool GetIsBeginnerBonus ()
			{
				long current_time = server_time_updater_.ServerTime;
				long beginner_end_time = user_info_.BeginnerEndDateTime;
				// Needs an end time above 0 that the server time has not passed; the end instant
				// itself still counts. An end time of 0 means no beginner bonus.
				return (0 < beginner_end_time && current_time <= beginner_end_time);
			}
		}
		
		protected class GemBonusDetail : StateBase
		{
			CpGemBonusSceneFsm scene_;
			
			public override void Enter()
			{
				scene_ = Owner as CpGemBonusSceneFsm;				
				// The first entry builds the popup hidden and adds it to the foreground canvas;
				// later entries reuse it.
				if(scene_.HappyPowerPopup == null ) {
					scene_.HappyPowerPopup = UnityEngine.Object.Instantiate<CpHappyPowerPopup>(scene_.HappyPowerPopupBase);
					scene_.HappyPowerPopup.gameObject.SetActive(false);
					scene_.AddForeGroundCanvas(scene_.HappyPowerPopup);
				}
				
				scene_.HappyPowerPopup.SetUp(scene_.GemBonusData.ToArray(), scene_.GetGameMain().UserInfo.CurrentCrystal, scene_.CurrentLevel, scene_.IsBeginnerBonus);
				// Removing before adding keeps a single subscription if this state is entered
				// again.
				scene_.HappyPowerPopup.CloseCallbackEvent -= OnClickClose;
				scene_.HappyPowerPopup.CloseCallbackEvent += OnClickClose;
				// The back key takes the same path as the close button.
				scene_.SetOnPressBackKeyCallback(OnClickClose);
				scene_.HappyPowerPopup.Open();
			}
			
			private void OnClickClose()
			{
				scene_.PlaySE(CpSoundEnum.kCancelSoundId);
				
				// 開いている間はCENCELは塞ぐ
				scene_.SetOnPressBackKeyCallback(null);
				
				// Unsubscribed before closing so a further close event from the popup does not run
				// this handler again.
				scene_.HappyPowerPopup.CloseCallbackEvent -= OnClickClose;

				// The scene is popped only after the popup's close has completed.
				scene_.HappyPowerPopup.Close( () => {
					scene_.PopScene();
				});
			}
			
			public override void Exit()
			{
				// とある時間にResponse待ちのまま遷移した場合を想定
				// 開いている間はCENCELは塞ぐ
				scene_.SetOnPressBackKeyCallback(null);
				
				// Repeated here because the state can be left without passing through
				// OnClickClose.
				scene_.HappyPowerPopup.CloseCallbackEvent -= OnClickClose;

				Opened = false;
			}
		}
		
		/// <summary>
		/// Event ids for the state machine; the transition table here uses GemBonusDetail.
		/// </summary>
		enum StateEvent
		{
			/** [共通]終了 */
			Finished = 0,
			
			Init = 1,
			
			GemBonusDetail = 2,
		}
	}
}
