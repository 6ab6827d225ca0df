/*
 * Runs a scene that shows the sort-and-filter popup and reports the outcome through callbacks held
 * in its start parameter. Its state machine goes from Initialize to View to Exit. Initialize takes
 * the start parameter, or a default one, and fires InitializedCallback once. View opens the popup
 * on a copy of the current info and subscribes to its execute, cancel and selection streams. Exit
 * closes and destroys the popup, waits until this scene is on top, pops it, and then calls
 * CompleteCallback with the success flag and the stored info.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using SELLEVIK.Chopin.Core;
using UniRx;

namespace SELLEVIK.Chopin
{
	public class SortAndFilterScene : CpSceneBaseWithTitlePanelFsm
	{
		#region Scene Start Parameter Class

		public class SceneStartParameter
		{
			#region 初期化デリゲート

			public Action InitializedCallback { get; set; }

			#endregion

			#region 完了デリゲート

			public Action<bool, SortAndFilterInfo> CompleteCallback { get; set; }

			#endregion

			#region ソート＆フィルター情報

			public SortAndFilterInfo SortAndFilterInfo { get; set; }

			#endregion

			#region ソート＆フィルターポップアップ開始パラメータ

			public List<SortAndFilterInfo.SORT_TYPE> EnableSortList { get; set; }

			public List<SortAndFilterInfo.FILTER_TYPE> EnableFilterList { get; set; }

			#endregion

			#region コンストラクタ

			/// <summary>
			/// Defaults are no-op callbacks, an empty info and empty lists, so the states can
			/// invoke and read them without null checks.
			/// </summary>
			public SceneStartParameter()
			{
				InitializedCallback = () => { };
				CompleteCallback = ( is_success, info ) => { };
				SortAndFilterInfo = new SortAndFilterInfo();
				EnableSortList = new List<SortAndFilterInfo.SORT_TYPE>();
				EnableFilterList = new List<SortAndFilterInfo.FILTER_TYPE>();
			}

			#endregion
		}

		#endregion
		#region Member

		public SceneStartParameter SceneStartParam { get; set; }

		public SortAndFilterPopup Popup { get; set; }

		#endregion

		#region スタートアップ処理

		protected override void InitStateTableImpl_()
		{
			state_machine_.AddTransition<InitializeState, ViewState>( (int)StateEvent.Finished );
			state_machine_.AddTransition<ViewState, ExitState>( (int)StateEvent.Finished );
			// Back leaves the popup through ExitState just like Finished does, but it carries no
			// success value from this class.
			state_machine_.AddTransition<ViewState, ExitState>( (int)CpSceneBase.Event.Back );

			state_machine_.SetStartState<InitializeState>();
		}

		private enum StateEvent
		{
			Finished,
		}

		#endregion

		#region 初期化

		protected class InitializeState : StateBase
		{
			public override void Enter()
			{
				var self = Owner as SortAndFilterScene;

				// A missing StartParameter, or one of another type, falls back to a default
				// parameter whose callbacks do nothing.
				self.SceneStartParam = self.StartParameter as SceneStartParameter ?? new SceneStartParameter();

				self.SceneStartParam.InitializedCallback();
				// Cleared after its single call so the caller's delegate is not kept by the scene.
				self.SceneStartParam.InitializedCallback = null;

				Fsm.SendEvent( (int)StateEvent.Finished );
			}
		}

		#endregion
		#region ポップアップ表示中

		protected class ViewState : StateBase
		{
			private SortAndFilterScene scene_;

			public override void Enter()
			{
				scene_ = Owner as SortAndFilterScene;

				scene_.Popup = Instantiate( Resources.Load<SortAndFilterPopup>( "UI/Common/SortAndFilter/SortAndFilterPopup" ) );
				scene_.AddForeGroundCanvas( scene_.Popup.gameObject );

				// The popup edits a clone, so the stored info changes only on execute and stays as
				// it was after a cancel.
				scene_.Popup.Setup( scene_.SceneStartParam.SortAndFilterInfo.Clone(), scene_.SceneStartParam.EnableSortList, scene_.SceneStartParam.EnableFilterList );
				// Subscriptions are made in Open's completion callback, so no popup choice is
				// handled before the popup has finished opening.
				scene_.Popup.Open( () =>
				{
					scene_.Popup.OnExecute.Subscribe( OnExecute_SortAndFilter );
				    scene_.Popup.OnCancel.Subscribe( OnCancel_SortAndFilter );
				    scene_.Popup.OnSelectedCondition.Subscribe( OnSelectedCondition_SortAndFilter );
                } );
			}

			private void OnExecute_SortAndFilter( SortAndFilterInfo info )
			{
				scene_.PlaySE( CpSoundEnum.kOkSoundId );
				scene_.SceneStartParam.SortAndFilterInfo = info;

				// True is sent as the transition parameter, and ExitState reads it as the success
				// flag.
				Fsm.SendEvent( (int)StateEvent.Finished, true );
			}

			private void OnCancel_SortAndFilter( UniRx.Unit unit )
			{
				scene_.PlaySE( CpSoundEnum.kCancelSoundId );
				// False becomes the success flag that ExitState reads.
				Fsm.SendEvent( (int)StateEvent.Finished, false );
			}

            private void OnSelectedCondition_SortAndFilter( UniRx.Unit unit )
            {
                scene_.PlaySE( CpSoundEnum.kOkSoundId );
            }
        }

		#endregion
		#region 終了

		protected class ExitState : StateBase
		{
			private SortAndFilterScene scene_;
			private bool is_success_;

			public override void Enter()
			{
				scene_ = Owner as SortAndFilterScene;

				// Convert.ToBoolean turns a null parameter into false.
				is_success_ = Convert.ToBoolean( scene_.state_machine_.TransitionParameter );

				scene_.Popup.Close( () =>
				{
					DestroyObject( scene_.Popup.gameObject );
					scene_.StartCoroutineCall( PopSceneCoroutine() );
				} );
			}
			private IEnumerator PopSceneCoroutine()
			{
				// Waits one frame at a time until a SortAndFilterScene is the top scene before
				// popping.
				while ( !( scene_.GetGameMain().TopScene is SortAndFilterScene ) )
					yield return null;

				scene_.PopScene();

				// Runs after the pop with the stored info: the executed info on success, or the
				// unchanged original otherwise.
				scene_.SceneStartParam.CompleteCallback( is_success_, scene_.SceneStartParam.SortAndFilterInfo );
				scene_.SceneStartParam.CompleteCallback = null;
			}

		}

		#endregion
	}
}
