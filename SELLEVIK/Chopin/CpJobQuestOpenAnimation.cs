/*
 * Plays the animation that opens the job-quest panel and, once the panel is dismissed, the
 * animation that closes it. Awake collects the child icon images and disables the panel's button,
 * and SetUp then loads one sprite for each collected icon. OpenAnimation plays the open state.
 * Once CheckAnimationCompleted sees it finish, it enables the button and hooks it to
 * OnClick_CloseButton, which removes the listener and calls Close. CloseAnimation plays the close
 * state and, when that finishes, runs the base close, its own callback, and then the callback that
 * Open stored. Each animation stops the other's pending completion check, so only the latest one
 * reports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// [2016-ver150]QuestList 職業クエストに入るアニメーション
	/// </summary>
	public class CpJobQuestOpenAnimation : CpApplicationUIBase 
	{
		//----------------------------------------------------------------------   
		//  Member variables
		//----------------------------------------------------------------------   
		#region --------変数定義--------

		private readonly int kHashOpen = Animator.StringToHash ("open");
		/// <summary>
		/// Both hashes name Animator states on layer 0 and are passed to Animator.Play, which
		/// accepts a precomputed hash in place of a state name.
		/// </summary>
		private readonly int kHashClose = Animator.StringToHash ("close");
		/// <summary>
		/// 職業アイコン画像の名前フォーマット
		/// </summary>
		private readonly string kJobIconObjNameFormat = "jobicon_{0}";
		/// <summary>
		/// 職業アイコン画像のパスリスト
		/// </summary>
		private readonly List<string> kJobIconImagePathList = new List<string>() {
			"AssetBundleS://tutorial_job/Package/Tutorial/Sprite/Icon/Job/job_1.png",
			"AssetBundleS://tutorial_job/Package/Tutorial/Sprite/Icon/Job/job_2.png",
			"AssetBundleS://tutorial_job/Package/Tutorial/Sprite/Icon/Job/job_3.png",
			"AssetBundleS://tutorial_job/Package/Tutorial/Sprite/Icon/Job/job_4.png",
			"AssetBundleS://tutorial_job/Package/Tutorial/Sprite/Icon/Job/job_6.png",
			"AssetBundleS://tutorial_job/Package/Tutorial/Sprite/Icon/Job/job_7.png"
		};
		/// <summary>
		/// 職業アイコン画像配列
		/// </summary>
		private List<Image> job_icon_image_list_;

		/// <summary>
		/// Animator
		/// </summary>
		private Animator animator_;

		/// <summary>
		/// ボタン
		/// </summary>
		private Button button_;

		/// <summary>
		/// Openアニメーション再生完了隊内確認
		/// </summary>
		private IEnumerator check_open_animation_completed_;

		/// <summary>
		/// Closeアニメーション再生完了隊内確認
		/// </summary>
		private IEnumerator check_close_animation_completed_;

		/// <summary>
		/// 実行中のアニメーションを特定するためのハッシュ値
		/// </summary>
		private int animation_state_hash_;

		/// <summary>
		/// 閉じたときのコールバック
		/// </summary>
		private Action close_completed_;

		#endregion ----変数定義ここまで----

		//----------------------------------------------------------------------   
		//  Private methods
		//----------------------------------------------------------------------   
		#region --------privateメソッド--------

		/// <summary>
		/// 初期化
		/// </summary>
		void Awake()
		{
			// 職業アイコン画像のを取得
			job_icon_image_list_ = new List<Image> ();
			// Looks for child Image objects named jobicon_1 to jobicon_6, one name per path, and
			// adds them in that numeric order so position i in job_icon_image_list_ lines up with
			// position i in kJobIconImagePathList.
			for (int loop_num = kJobIconImagePathList.Count, index = 0; index < loop_num; index++) {
				// 画像のオブジェクト名
				string icon_obj_name = string.Format (kJobIconObjNameFormat, (index + 1));
				// オブジェクトのImageコンポーネントを探す
				Image[] images = transform.GetComponentsInChildren<Image> ();
				// This overload of GetComponentsInChildren returns only active children, so an
				// icon whose object is inactive at Awake is not collected, and every active child
				// with the matching name is added.
				foreach ( Image image in images ) {
					if (image.name == icon_obj_name) {
						job_icon_image_list_.Add (image);
					}
				}
			}

			//Animatorコンポーネントを取得
			animator_ = gameObject.GetComponent<Animator> ();
			//Buttonを取得
			button_ = gameObject.GetComponent<Button> ();
			//ボタンのクリック禁止
			button_.enabled = false;
		}

		#endregion ----privateメソッドここまで----

		//----------------------------------------------------------------------   
		//  Public methods
		//----------------------------------------------------------------------   
		#region --------publicメソッド--------

		/// <summary>
		/// セットアップ
		/// </summary>
		public void SetUp()
		{
			// Pairs each collected image with the path at the same index; image_obj is a fresh
			// local on each pass, so each LoadSprite callback sets its own image, and an empty
			// sprite array leaves that image unchanged.
			for ( int loop_num = job_icon_image_list_.Count, index = 0; index < loop_num; index++ ) {
				// 対象の画像
				Image image_obj = job_icon_image_list_ [index];
				// 画像のパス
				string image_path = kJobIconImagePathList [index];
				// スプライトをセット
				LoadSprite( image_path, sprite => {
					// ロード成功していたら
					if( sprite.Length > 0 ) {
						// スプライトをセットする
						image_obj.sprite = sprite [0];
					}
				});
			}
		}

		/// <summary>
		/// 開く
		/// </summary>
		/// <param name="closed_callback">閉じたときのコールバック</param>
		public void Open ( Action closed_callback = null )
		{
			// Stored before base.Open so it is in place when a later close completes; passing null
			// means no extra notification is sent.
			close_completed_ = closed_callback;
			base.Open ();
		}

		//--------------------------------------------------------------------
		// Open
		//--------------------------------------------------------------------
		/// <summary>
		/// 開くアニメーション
		/// </summary>
		/// <param name="callback">Callback.</param>
		public override void OpenAnimation(Action callback)
		{
			//Open実行前の初期化
			base.OpenAnimation( ()=>{} );

			//アニメーション再生
			animator_.Play (kHashOpen);

			//別のアニメーションの終了確認を停止
			if (check_close_animation_completed_ != null) {
				// Stopping the pending close check keeps its completion from running
				// base.CloseAnimation and the close callbacks after the panel has started opening
				// again.
				StopCoroutine(check_close_animation_completed_);
			}

			//アニメーションの終了を確認する
			check_open_animation_completed_ = CheckAnimationCompleted( () => {
				//ボタンのクリックアクティブ
				button_.enabled = true;
				//ボタンリスナー登録
				button_.onClick.AddListener ( OnClick_CloseButton );
				// The caller's callback runs only after the button is enabled and listening, so it
				// is notified once the panel can be dismissed.
				callback ();
			});
			StartCoroutine (check_open_animation_completed_);
		}

		//--------------------------------------------------------------------
		// Close
		//--------------------------------------------------------------------
		/// <summary>
		/// 閉じるアニメーション
		/// </summary>
		/// <param name="callback">Callback.</param>
		public override void CloseAnimation(Action callback)
		{
			//アニメーション再生
			animator_.Play (kHashClose);

			//別のアニメーションの終了確認を停止
			if (check_open_animation_completed_ != null) {
				// Without this, a still-running open check could enable the button and register
				// OnClick_CloseButton again while the panel is closing.
				StopCoroutine(check_open_animation_completed_);
			}

			//アニメーションの終了を確認する
			check_close_animation_completed_ = CheckAnimationCompleted( () => {
				//Close実行前の初期化
				base.CloseAnimation( ()=>{} );
				callback ();
				//完了コールバック
				if (close_completed_ != null) {
					// close_completed_ is not cleared here, so the same callback fires on every
					// later close until Open is called again.
					close_completed_ ();
				}
			});
			StartCoroutine (check_close_animation_completed_);
		}

		#endregion ----publicメソッドここまで----


		//----------------------------------------------------------------------   
		//  Private methods
		//----------------------------------------------------------------------   
		#region --------privateメソッド--------

		/// <summary>
		/// アニメーションが終わっているかを確認するコルーチン
		/// </summary>
		/// <param name="callback">Callback.</param>
		private IEnumerator CheckAnimationCompleted ( Action callback )
		{
			//次のフレームまで待つ
			yield return null;
			// Waits one frame first because Animator.Play switches state on the next update;
			// reading earlier would record the previous state's hash.
			animation_state_hash_ = animator_.GetCurrentAnimatorStateInfo (0).fullPathHash;

			//ループで評価
			bool is_playing = true;
			while (is_playing) {
				AnimatorStateInfo current_state = animator_.GetCurrentAnimatorStateInfo (0);
				// Ends when layer 0 leaves the recorded state or normalizedTime reaches 1; for
				// example, at 0.4 the loop keeps waiting and at 1.02 it stops, and a move to any
				// other state also ends the wait.
				is_playing = ( animation_state_hash_ == current_state.fullPathHash ) && ( current_state.normalizedTime < 1.0f );
				// This yield still runs after is_playing turns false, so the callback fires one
				// frame after the end is detected.
				yield return null;
			}
			//完了通知
			callback();
		}

		/// <summary>
		/// 閉じるアニメーション完了クリックコールバック
		/// </summary>
		private void OnClick_CloseButton ()
		{
			//リスナー削除
			button_.onClick.RemoveAllListeners();
			//クローズアニメーション再生
			Close();
		}
		#endregion ----privateメソッドここまで----


	}
}
