/*
 * Shows one job: icon and name, plus level, total power, a detail button and two equipment-kind
 * icons if the user has unlocked it, or a gray icon, a lock mark and the locked description if
 * not. OnSelectedJobDetail fires on an icon tap or a detail click while the stored job
 * IsAvailable, and OnSelectedMeripoHelp fires on the help button. Setup stores the job, resets the
 * panel, fills it, and replaces its merit-point subscription so only one stays live. The
 * five-argument Setup shows the after job, then marks level and power changes when that job is
 * unlocked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx.Triggers;
using UniRx;

namespace SELLEVIK.Chopin
{
	// ジョブ基本情報パネル
	public class StatusViewJobBasic : StatusViewPanel
	{
		// 購読
		private IDisposable	disposable_MeritPoint_ = null;

		// ジョブ情報
		private JobInfo	job_info_ = null;

		// プリント操作クラス
		private readonly Components	ui_ = new Components();	// ui操作クラス

		// 選択したジョブの詳細情報を通知するオブジェクト.
		public Subject<JobInfo>	OnSelectedJobDetail { get; private set; }

		// メリポヘルプボタン押下通知
		public Subject< Unit >	OnSelectedMeripoHelp { get; private set; }

		//
		//! 初期化します。
		//!
		void Awake() {
			// 変数初期化
			this.job_info_ = new JobInfo();

			// 通知イベント初期化
			this.OnSelectedJobDetail = new Subject< JobInfo >().AddTo( gameObject );
			// Both subjects are tied to the GameObject through AddTo, so they are disposed when it
			// is destroyed.
			this.OnSelectedMeripoHelp = new Subject<Unit>().AddTo( gameObject );

			// ui要素をバインドする
			ui_.Bind( transform );
			// job_icon is assigned here, after Bind, as a duplicate at job_icon_locator; Setup and
			// Reset dereference it.
			ui_.job_icon = CpItemIcon.Duplicate( ui_.job_icon_locator );

			// ジョブアイコンが押下された.
			ui_.job_icon.SetButtonAction(
				CpItemIcon.BUTTON_ACTION_TYPE.TAP,
				_ => {
					// ジョブ使用可能ならば、
					if( this.job_info_.IsAvailable ) {
						// 通知する.
						this.OnSelectedJobDetail.OnNext( this.job_info_ );
					}
				});

			// 詳細ボタンが押下された.
			ui_.job_detail_btn_var.OnClickAsObservable( )
				.Where( _ => this.job_info_.IsAvailable ).Subscribe( _ => {
				// 通知する.
				this.OnSelectedJobDetail.OnNext( this.job_info_ );
			});

			// ヘルプボタンが押下された.
			ui_.meritpoint_help_btn.OnClickAsObservable( ).Subscribe( _ => {
				// 通知する.
				this.OnSelectedMeripoHelp.OnNext( Unit.Default );
			});
		}

		//
		//! セットアップ
		//! @param	user_info	ユーザー情報
		//! @param	job_info	ジョブ情報
		//! @param	job_status	ジョブステータス	
		public void Setup( CpUserInfo user_info, JobInfo job_info, CharacterStatusDouble job_status ) {
			// The tap and detail handlers read this stored field, and they check IsAvailable, not
			// the IsValid check used below.
			this.job_info_ = job_info ?? new JobInfo();

			// 一旦リセット
			this.Reset();

			// ジョブ選択可能
			if( this.job_info_.IsValid()) {
				// ジョブアイコン
				ui_.job_icon.gameObject.SetActive( true );
				ui_.job_icon.SetItemImage( this.job_info_.AssetCategory, this.job_info_.JobData.ThumbPath);

				// ジョブ名
				ui_.job_name_var.text = job_info.JobData.JobName;

				// The lock test and the lines below read the job_info argument, not the stored
				// field; the two are the same object whenever the argument is non-null.
				if( user_info.UnlockJobSelect( job_info.JobId ) ) {
					// ロック解除

					// ジョブLv
					ui_.job_level_var.text = job_info.JobLevel.Value.ToString( );

					// ジョブ基礎ステータス
					ui_.job_total_pow_container_var.gameObject.SetActive( true );
					// This shows ToInt().TotalPower, the same value the comparison Setup compares.
					ui_.total_pow_var.text = job_status.ToInt( ).TotalPower.ToString();

					// ジョブ詳細ボタンを活性化
					ui_.job_detail_btn_var.gameObject.SetActive( true );

					// ジョブで装備可能な武器の種類
					// アセットファイル:equipment_kind_job_*
					const string ImageFileNameFormat = "equipment_kind_job_{0}";

					// ジョブ表示
					ui_.eq_genre_icon_01.gameObject.SetActive( true );
					// The sprite name is built from the job id, so JobId 3 gives
					// "equipment_kind_job_3".
					ui_.eq_genre_icon_01.sprite = this.Owner.GetSpriteManager().GetSprite( string.Format( ImageFileNameFormat, job_info.JobId ) );
					ui_.eq_genre_icon_02.gameObject.SetActive( true );
					// The second icon uses the same name pattern with the EquipmentInstallGroup
					// that GetByJobIdToHight returns for this job, so the two names share a format
					// but can differ in number.
					ui_.eq_genre_icon_02.sprite = this.Owner.GetSpriteManager().GetSprite( string.Format( ImageFileNameFormat, EquipmentInstallTablePeer.GetByJobIdToHight( job_info.JobId ).EquipmentInstallGroup ) );
				} else {
					// 解放条件

					ui_.job_icon.Color = Color.gray;

					// 解放条件アイコン
					ui_.job_lock_var.gameObject.SetActive( true );

					// ジョブ詳細
					ui_.job_detail_var.gameObject.SetActive(true);
					// Only the locked branch shows job_detail_var; Reset hides it again on the
					// next call.
					ui_.job_detail_var.text = job_info.JobData.LockedDescription;
				}
			}

			// ポイント
			if( this.disposable_MeritPoint_ != null ) {
				// Disposing the previous subscription keeps one live merit-point writer; without
				// it, each Setup would add another callback writing to meritpoint_text.
				this.disposable_MeritPoint_.Dispose( );
			}
			this.disposable_MeritPoint_ = user_info.UserMeritPoint.Subscribe( meripo => {
				// The text follows later emissions of UserMeritPoint, not just the value present
				// at Setup time.
				ui_.meritpoint_text.text = meripo.ToString( );
			} ).AddTo( gameObject );
		}

		//
		//! セットアップ
		//! @param	user_info		ユーザー情報
		//! @param	job_info		ジョブ情報
		//! @param	job_status		ジョブステータス
		//! @param	after_job_info	変更ジョブ情報
		//! @param	after_job_status	変更ジョブステータス
		public void Setup( CpUserInfo user_info, 
						   JobInfo job_info, 
						   CharacterStatusDouble job_status, 
						   JobInfo after_job_info, 
						   CharacterStatusDouble after_job_status ) {
			// 基本セットアップ
			this.Setup( user_info, after_job_info, after_job_status );
			
			// Change markers appear only for an unlocked new job. For a locked one, the level and
			// power texts stay as Reset left them, and job_info is read only inside this branch.
			if( user_info.UnlockJobSelect( after_job_info.JobId ) ) {
				// ジョブ上昇下降
				this.SetValueUpDown( ui_.job_level_var, job_info.JobLevel.Value, after_job_info.JobLevel.Value, ui_.level_up_var, ui_.level_down_var );
				// ステータス上昇下降
				this.SetValueUpDown( ui_.total_pow_var, job_status.ToInt( ).TotalPower, after_job_status.ToInt( ).TotalPower, ui_.totalpow_up_var, ui_.totalpow_down_var );
			}
		}

		//
		//! リセット
		public void Reset() {
			// アイコン
			ui_.job_icon.Color = Color.white;
			// Reset hides every element Setup can show, so switching from an unlocked job to a
			// locked one leaves no level, power or equipment icons behind.
			ui_.job_icon.gameObject.SetActive( false );
			ui_.job_lock_var.gameObject.SetActive( false );
			ui_.job_name_var.NotSettingString();

			// ジョブレベル
			ui_.job_level_var.NotSettingString();
			// Reset leaves meritpoint_text alone, because the subscription made in Setup owns it.
			ui_.job_level_var.SetColor( EnumDefine.TEXT_COLOR_TYPE.Default );

			// 基礎ステータス
			ui_.job_total_pow_container_var.gameObject.SetActive( false );
			ui_.total_pow_var.NotSettingString();
			ui_.total_pow_var.SetColor( EnumDefine.TEXT_COLOR_TYPE.Default );
			ui_.job_detail_var.gameObject.SetActive( false );

			// ジョブ詳細ボタン
			ui_.job_detail_btn_var.gameObject.SetActive( false );

			// ジョブで装備可能な武器の種類
			ui_.eq_genre_icon_01.gameObject.SetActive( false );
			// Both equipment-kind icons are hidden and get their sprites again only in the
			// unlocked branch of Setup.
			ui_.eq_genre_icon_02.gameObject.SetActive( false );

			// Lv下降
			ui_.level_down_var.gameObject.SetActive( false );

			// Lv上昇
			ui_.level_up_var.gameObject.SetActive( false );

			// ステータス下降
			ui_.totalpow_down_var.gameObject.SetActive( false );

			// ステータス上昇
			ui_.totalpow_up_var.gameObject.SetActive( false );
		}

		// プリント要素かたまり
		class Components: ITransformToClassBinder
		{
			public Transform		job_icon_locator;					// ジョブアイコンロケーター
			public CpItemIcon		job_icon;							// カスタムアイテムアイコン
			public Image			job_lock_var;						// ジョブ未解禁
			public Text				job_name_var;						// ジョブ名

			public Text				job_level_var;						// ジョブLv
			public Transform		level_down_var;						// Lv下降
			public Transform		level_up_var;						// Lv上昇

			public Transform		job_total_pow_container_var;		// 基礎ステータスコンテナ
			public Text				total_pow_var;						// ガバーストータルパワー
			public Transform		totalpow_down_var;					// 基礎ステータス下降
			public Transform		totalpow_up_var;					// 基礎ステータス上昇

			public Image			eq_genre_icon_01;					// ジョブで装備可能な武器の種類01
			public Image			eq_genre_icon_02;					// ジョブで装備可能な武器の種類02
			public Text				job_detail_var;						// ジョブ詳細
			public Text				meritpoint_text;					// メリポ保有数
			public Button			meritpoint_help_btn;				// メリポヘルプコーナー表示ボタン

			public Button			job_detail_btn_var;					// ジョブ詳細ボタン
		}
	}
}
