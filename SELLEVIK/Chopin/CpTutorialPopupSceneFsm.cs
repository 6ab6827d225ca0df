/*
 * Shows a run of tutorial popups, selected by a key, one after another, then closes the scene.
 * Callers put the parameters in the static StaticParam. Initialize takes and clears them, loads
 * the matching rows, and hands over to Next. Next advances CurrentIndex and ends the scene after
 * the last row. Popup shows the current row and returns to Next once OK or Back is pressed and the
 * close animation finishes. Opened is set to false on each exit path shown here.
 */
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チュートリアルポップアップシーン
	/// </summary>
	public class CpTutorialPopupSceneFsm : CpSceneBaseWithTitlePanelFsm
	{
		/// <summary>
		/// 開いているかどうか.
		/// </summary>
		public static bool Opened = false;

		/// <summary>
		/// シーン情報.
		/// </summary>
		public class CpTutorialPopupSceneParam
		{
			/// <summary>
			/// key
			/// </summary>
			public string key;

			/// <summary>
			/// 閉じたとき実行するコールバック
			/// </summary>
			public System.Action closed_callback;

			/// <summary>
			/// ボタンのテキスト.
			/// </summary>
			public string btn_label;
		}

		/// <summary>
		/// Read once and nulled by Initialize, so each value set here serves a single scene start.
		/// </summary>
		public static CpTutorialPopupSceneParam StaticParam;

		public List<TutorialPopupTable.TutorialPopupData> TutorialPopupDatas { get; set; }
		public System.Action ClosedCallback { get; set; }
		public string BtnLabel { get; set; }

		public int CurrentIndex { get; set; }
		public CpTutorialPopup TutorialPopup { get; set; }

		[SerializeField]
		CpTutorialPopup popup_base_;

		// 状態の遷移テーブルを作成
		protected override void InitStateTableImpl_()
		{
			/*		Initialize			_Nextへ
			 * 		Next				_終了処理かPopupへ
			 * 		Popup				_Nextへ
			 */

			AddTransition<Initialize, Next>((int)StateEvent.Next);
			// No transition leads out of the cycle; ending happens through SelfDestruction
			// instead.
			AddTransition<Next, Popup>((int)StateEvent.Popup);
			AddTransition<Popup, Next>((int)StateEvent.Next);

			SetStartState<Initialize>();
		}

		/// <summary>
		/// CanvasのDepth指定
		/// </summary>
		/// <returns></returns>
		protected override float GetCanvasDepth()
		{
			return 5f;
		}

		/// <summary>
		/// シーン終了処理
		/// </summary>
		public void SelfDestruction()
		{
			// Pops only when the top scene is of this type; it checks the type, not that the top
			// scene is this instance.
			var scene = GetGameMain().TopScene;
			if (scene as CpTutorialPopupSceneFsm != null)
			{
				PopScene();
			}
		}

		#region State

		private enum StateEvent
		{
			Finished = 0,
			Init = 1,
			/// <summary>
			/// Implicitly 2, and Popup is 3, following Init = 1.
			/// </summary>
			Next,
			Popup,
		}

		/// <summary>
		/// 初期化
		/// </summary>
		protected class Initialize : StateBase
		{
			public override void Enter()
			{
				var fsm = Owner as CpTutorialPopupSceneFsm;

				//パラメータをシーンから取得
				var param = StaticParam;
				StaticParam = null;

				if (param == null)
				{
					Opened = false;

					fsm.SelfDestruction();
					return;
				}

				fsm.TutorialPopupDatas = TutorialPopupTablePeer.GetBySearchKey(param.key);
				fsm.ClosedCallback = param.closed_callback;
				// Starts at −1 so that the first Next makes it 0.
				fsm.CurrentIndex = -1;
				// A null label leaves BtnLabel unchanged.
				if (param.btn_label != null)
				{
					fsm.BtnLabel = param.btn_label;
				}

				// With no rows, the closed callback runs before the scene is popped; in Next, it
				// runs after.
				if (fsm.TutorialPopupDatas.Count < 1)
				{
					Opened = false;
					if (fsm.ClosedCallback != null)
					{
						fsm.ClosedCallback();
					}
					fsm.SelfDestruction();
					return;
				}

				Fsm.SendEvent((int)StateEvent.Next);
			}
		}

		/// <summary>
		/// インデックスを進める&終了チェック
		/// </summary>
		protected class Next : StateBase
		{
			public override void Enter()
			{
				var fsm = Owner as CpTutorialPopupSceneFsm;

				// With 3 rows, indices 0, 1 and 2 are shown; the fourth entry here makes it 3,
				// which is at least Count, so the scene ends.
				fsm.CurrentIndex++;

				//終了チェック
				if (fsm.TutorialPopupDatas.Count <= fsm.CurrentIndex)
				{
					Opened = false;
					fsm.SelfDestruction();
					if (fsm.ClosedCallback != null)
					{
						fsm.ClosedCallback();
					}
					return;
				}

				Fsm.SendEvent((int)StateEvent.Popup);
			}
		}

		/// <summary>
		/// ポップアップ
		/// </summary>
		protected class Popup : StateBase, ICpSpriteManagerListener
		{
			private CpTutorialPopupSceneFsm scene_;

			public override void Enter()
			{
				scene_ = Owner as CpTutorialPopupSceneFsm;

				// The popup is created once and reused for later rows. It starts inactive and in
				// its closed state so that Open can animate it in.
				if(scene_.TutorialPopup == null)
				{
					scene_.TutorialPopup = UnityEngine.Object.Instantiate(scene_.popup_base_);
					scene_.TutorialPopup.gameObject.SetActive(false);

					scene_.AddForeGroundCanvas(scene_.TutorialPopup);
					scene_.TutorialPopup.Closed();
				}

				//データをセット
				scene_.TutorialPopup.SetUp(scene_.TutorialPopupDatas[scene_.CurrentIndex], scene_.BtnLabel);

				//イベント登録
				scene_.TutorialPopup.OnClickOkEvent += HandleOnClickCloseEvent;

				//画像設定
				var image_path = scene_.TutorialPopupDatas[scene_.CurrentIndex].TutorialPopupImgPath;

				// The image path serves as both the resource key and the user data. Loading is
				// asynchronous, so the image can arrive after Open; on failure, the popup simply
				// has no image.
				scene_.GetSpriteManager().Load(image_path, image_path,
				success =>
				{
					OnSpriteLoadSuccess(success.LoadedSpriteList, success.UserData);
				},
				failed =>
				{
					OnSpriteLoadFailed(new CpResourceURI(failed.URI), failed.UserData);
				});

				scene_.TutorialPopup.SetIcon(scene_.TutorialPopupDatas[scene_.CurrentIndex].IconSpriteName);

				//バックキーの設定
				scene_.SetOnPressBackKeyCallback(HandleOnClickCloseEvent, false);

				//１フレーム後に登場開始
				scene_.Wait(
				0f, () =>
				{
					// The check runs because the delayed callback fires after Enter has returned.
					if (scene_.TutorialPopup != null)
					{
						scene_.TutorialPopup.Open();
					}
				});
			}


			public override void Exit()
			{
				scene_.TutorialPopup.OnClickOkEvent -= HandleOnClickCloseEvent;

			}

			/// <summary>
			/// Handles both OK and the back key. It unsubscribes before Close so that a second
			/// press during the close animation does nothing, and it sends Next only after the
			/// close finishes.
			/// </summary>
			private void HandleOnClickCloseEvent()
			{
				scene_.PlaySE(CpSoundEnum.kOkSoundId);
				scene_.TutorialPopup.OnClickOkEvent -= HandleOnClickCloseEvent;
				scene_.TutorialPopup.Close(() => { Fsm.SendEvent((int)StateEvent.Next); });
			}

			public void OnSpriteLoadSuccess(Sprite[] sprite_list, object user_data)
			{
				// The common loading indicator is hidden only on success; the failure handler
				// leaves it unchanged.
				scene_.GetCommonLoading().Hide();

				if (sprite_list != null && sprite_list.Length > 0 && scene_.TutorialPopup != null)
				{
					scene_.TutorialPopup.SetImage(sprite_list[0]);
				}
			}

			public void OnSpriteLoadFailed(CpResourceURI uri, object user_data)
			{
				//画像読み込み失敗
				//NoImage
			}
		}
		#endregion
	}
}
